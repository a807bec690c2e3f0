/*
 * Shows an expandable list with swipe-to-refresh, allowing refresh only while the activity's app
 * bar is fully expanded. OnCreateView inflates the layout through the binding layer, sets up the
 * list and binds the view model's Interaction. Its requests switch between the list and the empty
 * text on the UI thread. The app-bar handler is stored so OnDestroyView can remove it, and the
 * child-bind handler is attached only between OnStart and OnStop.
 */
using Acr.UserDialogs;
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.AdvancedRecyclerView;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using LansaNia.Core.ViewModels.Main;
using MvvmCross.ViewModels;
using Xamarin.Essentials;
using Android.Widget;
using Android.Animation;
using MvvmCross.Presenters.Attributes;
using Google.Android.Material.AppBar;
using MvvmCross.Presenters;
using LansaNia.Droid.Activities;
using MvvmCross.AdvancedRecyclerView.ViewHolders;
using MvvmCross.AdvancedRecyclerView.Data.EventArguments;
using Calendar = Android.Widget.CalendarView;
using System.Linq.Expressions;
using Android.Gms.Ads;

namespace LansaNia.Droid.Fragments.Main
{
    [Register("LansaNia.Droid.Fragments.Main.RecyclerViewFragment")]
    public class RecyclerViewFragment : MvxFragment<RecyclerViewModel>
    {
        private IDisposable _itemSelectedToken;

        private MvxAdvancedExpandableRecyclerView _recyclerView;
        private TextView _emptyView;
        private EventHandler<AppBarLayout.OffsetChangedEventArgs> _appBarOffsetChanged;

        private IMvxInteraction<bool> _interaction;
        /// <summary>
        /// Set by the one-way binding. Each assignment moves the handler from the old interaction
        /// to the new one, and the new value must be non-null.
        /// </summary>
        public IMvxInteraction<bool> Interaction
        {
            get => _interaction;
            set
            {
                if (_interaction != null)
                    _interaction.Requested -= OnInteractionRequested;

                _interaction = value;
                _interaction.Requested += OnInteractionRequested;
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var viewRoot = base.OnCreateView(inflater, container, savedInstanceState);
            // Inflated through the binding layer with no parent, so its bindings use this
            // fragment's view model; this is the view the method returns.
            var view = this.BindingInflate(Resource.Layout.FragmentSports, null);
            _emptyView = view.FindViewById<TextView>(Resource.Id.emptyText);
            _recyclerView = view.FindViewById<MvxAdvancedExpandableRecyclerView>(Resource.Id.fragment_list);

            if (_recyclerView != null)
            {
                // Adds vertical dividers between rows and gives the list a fixed size and a linear
                // vertical layout.
                _recyclerView.AddItemDecoration(new DividerItemDecoration(Context, DividerItemDecoration.Vertical));
                _recyclerView.HasFixedSize = true;
                var layoutManager = new LinearLayoutManager(Activity);
                _recyclerView.SetLayoutManager(layoutManager);
            }

            var set = this.CreateBindingSet<RecyclerViewFragment, RecyclerViewModel>();
            set.Bind(this).For(v => v.Interaction).To(viewModel => viewModel.Interaction).OneWay();
            set.Apply();

            var swipeToRefresh = view.FindViewById<MvxSwipeRefreshLayout>(Resource.Id.swipeContainer);

            // App Visibility Appbar Event
            var mAppbarLayout = Activity.FindViewById<AppBarLayout>(Resource.Id.app_bar);
            if (mAppbarLayout != null)
            {
                // Kept so that OnDestroyView can take it off the activity's app bar again.
                _appBarOffsetChanged = (sender, args) =>
                {
                    // Offset 0 means the bar is fully expanded; any scroll of the bar makes the
                    // offset negative and turns refresh off.
                    swipeToRefresh.Enabled = args.VerticalOffset == 0;
                };
                mAppbarLayout.OffsetChanged += _appBarOffsetChanged;
            }

            return view;
        }

        public override void OnStart()
        {
            base.OnStart();

            // Paired with the removal in OnStop, so repeated start/stop cycles never leave two
            // copies of the handler on the adapter.
            _recyclerView.ExpandableItemAdapter.ChildItemBound += ExpandableItemAdapterOnChildItemBound;
        }

        public override void OnStop()
        {
            base.OnStop();

            _recyclerView.ExpandableItemAdapter.ChildItemBound -= ExpandableItemAdapterOnChildItemBound;
        }

        /// <summary>
        /// Calls the view holder's attach step each time a child row is bound.
        /// </summary>
        private void ExpandableItemAdapterOnChildItemBound(MvxExpandableItemAdapterBoundedArgs obj)
        {
            ((MvxAdvancedRecyclerViewHolder)obj.ViewHolder).OnAttachedToWindow();
        }

        private async void OnInteractionRequested(object sender, MvxValueEventArgs<bool> eventArgs)
        {
            // Posted to the main thread because the request may be raised on another thread. True
            // hides the list and shows the empty text; false does the reverse.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                if (eventArgs.Value == true)
                {
                    _recyclerView.Visibility = ViewStates.Gone;
                    _emptyView.Visibility = ViewStates.Visible;
                }
                else
                {
                    _recyclerView.Visibility = ViewStates.Visible;
                    _emptyView.Visibility = ViewStates.Gone;
                }
            });
        }

        public override void OnDestroyView()
        {
            // Removes the same delegate instance added in OnCreateView. If no app bar was found
            // then, the field is null and this removes nothing.
            var appBarLayout = Activity.FindViewById<AppBarLayout>(Resource.Id.app_bar);
            if (appBarLayout != null)
                appBarLayout.OffsetChanged -= _appBarOffsetChanged;
            base.OnDestroyView();
        }
    }
}

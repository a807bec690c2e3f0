/*
 * Shows a league's events in an expandable list with a banner ad below it, hosted in the main
 * content frame and added to the back stack. OnCreateView takes the view from the base class and
 * sets up the list. It then either loads the ad or hides it, binds the view model's Interaction
 * and turns on the activity's back button. Each interaction request switches between the list and
 * an empty-text view on the UI thread. The ad view follows the fragment's resume, pause and
 * destroy calls, and the child-bind handler is attached only between OnStart and OnStop.
 */
using Android.OS;
using Android.Views;
using Android.App;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using LansaNia.Core.ViewModels.Leagues;
using LansaNia.Core.ViewModels.Main;
using MvvmCross.AdvancedRecyclerView;
using MvvmCross.Binding.BindingContext;
using Microsoft.AppCenter.Analytics;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Presenters.Attributes;
using Xamarin.Essentials;
using MvvmCross.ViewModels;
using MvvmCross.Base;
using UserDialogs = Acr.UserDialogs.UserDialogs;
using LansaNia.Droid.Activities;
using Android.Gms.Ads;
using Android.Runtime;

namespace LansaNia.Droid.Fragments.Leagues
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, true)]
    [Register("LansaNia.Droid.Fragments.Leagues.LeagueEventsFragment")]
    public class LeagueEventsFragment : BaseFragment<LeagueEventsViewModel>
    {
        private MvxAdvancedExpandableRecyclerView _recyclerView;
        private TextView _emptyView;
        private AdView _mAdView;

        protected override int FragmentId => Resource.Layout.FragmentLeagueEvents;

        private IMvxInteraction<bool> _interaction;
        /// <summary>
        /// Filled by the one-way binding in OnCreateView. On each assignment the handler moves off
        /// the old interaction and onto the new one, so only the latest interaction drives the
        /// view. The assigned value must be non-null, because the handler is attached to it without
        /// a check.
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
            var view = base.OnCreateView(inflater, container, savedInstanceState);

            Analytics.TrackEvent("Open League Events");

            _emptyView = view.FindViewById<TextView>(Resource.Id.emptyText);
            _recyclerView = view.FindViewById<MvxAdvancedExpandableRecyclerView>(Resource.Id.fragment_list);

            if (_recyclerView != null)
            {
                _recyclerView.AddItemDecoration(new DividerItemDecoration(Context, DividerItemDecoration.Vertical));
                _recyclerView.HasFixedSize = true;
                var layoutManager = new LinearLayoutManager(Activity);
                _recyclerView.SetLayoutManager(layoutManager);
            }

            // Defaults to false when the key was never stored, so ads show until a purchase flag
            // is saved.
            var item_purchased = Preferences.Get("item_purchased", false);
            // A view made again from the back stack brings a new banner; the old one is released.
            _mAdView?.Destroy();
            _mAdView = view.FindViewById<AdView>(Resource.Id.fragment_ad);

            // When nothing was purchased, a banner is requested and loaded; otherwise the ad view
            // is collapsed to Gone, so it takes no space and no request is made.
            if (item_purchased == false)
            {
                var adRequest = new AdRequest.Builder().Build();
                _mAdView.LoadAd(adRequest);
            }
            else
            {
                _mAdView.Visibility = ViewStates.Gone;
            }

            var set = this.CreateBindingSet<LeagueEventsFragment, LeagueEventsViewModel>();
            // One-way from the view model, so a new Interaction object there reassigns the
            // property and rewires the handler.
            set.Bind(this).For(v => v.Interaction).To(viewModel => viewModel.Interaction).OneWay();
            set.Apply();

            ((MainActivity)Activity).ShowBackButton(true);

            return view;
        }

        public override void OnResume()
        {
            // Resumes the banner when the fragment comes back to the foreground; OnPause pauses it
            // before the base call, so the banner is paused while the fragment is paused.
            if (_mAdView != null)
                _mAdView.Resume();

            base.OnResume();
        }

        public override void OnPause()
        {
            if (_mAdView != null)
                _mAdView.Pause();

            base.OnPause();
        }

        /// <summary>
        /// Destroy releases the ad view's resources; it is done in OnDestroy, not OnDestroyView,
        /// and for an earlier view's banner when the view is made again.
        /// </summary>
        public override void OnDestroy()
        {
            if (_mAdView != null)
                _mAdView.Destroy();

            base.OnDestroy();
        }

        public override void OnStart()
        {
            base.OnStart();

            // Subscribed here and removed in OnStop, so the handler is attached once per start and
            // is not left on the adapter while the fragment is stopped.
            _recyclerView.ExpandableItemAdapter.ChildItemBound += ExpandableItemAdapterOnChildItemBound;
        }

        public override void OnStop()
        {
            base.OnStop();

            _recyclerView.ExpandableItemAdapter.ChildItemBound -= ExpandableItemAdapterOnChildItemBound;
        }

        /// <summary>
        /// Runs for each bound child row and calls that view holder's attach step directly at bind
        /// time.
        /// </summary>
        private void ExpandableItemAdapterOnChildItemBound(MvvmCross.AdvancedRecyclerView.Data.EventArguments.MvxExpandableItemAdapterBoundedArgs obj)
        {
            ((MvvmCross.AdvancedRecyclerView.ViewHolders.MvxAdvancedRecyclerViewHolder)obj.ViewHolder).OnAttachedToWindow();
        }

        private async void OnInteractionRequested(object sender, MvxValueEventArgs<bool> eventArgs)
        {
            // The request may be raised off the UI thread, so the visibility change is posted to
            // the main thread. True means there is nothing to show: the list is hidden and the
            // empty text shown. False does the reverse.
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
    }
}

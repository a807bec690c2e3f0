/*
 * Shows one combo list inside a pager page. It switches between the list and an empty-state label,
 * and fades a pro-only label in and out. OnCreateView finds the views and sets up the adapter and
 * layout manager, then binds two view-model interactions one way onto this fragment's properties.
 * Each property setter moves its handler from the old interaction to the new one. The handlers
 * post their view changes to the main thread, so the views found in OnCreateView must exist before
 * the view model raises a request.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.ViewModels;
using LansaNia.Core.ViewModels.Combos;
using LansaNia.Droid.Controls.Adapters;
using Xamarin.Essentials;

namespace LansaNia.Droid.Fragments.Combos
{
    [Register("LansaNia.Droid.Fragments.Combos.ComboListFragment")]
    public class ComboListFragment : BaseFragment<ComboListViewModel>
    {

        protected override int FragmentId => Resource.Layout.fragment_combolist;
        MvxRecyclerView _recyclerView;
        TextView _emptyView;
        TextView _noProLbl;
        /// <summary>
        /// A true value from this interaction means the list has no items.
        /// </summary>
        IMvxInteraction<bool> _interaction;
        IMvxInteraction<bool> _proBoughtinteraction;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);

            _emptyView = view.FindViewById<TextView>(Resource.Id.emptyTxt);
            _noProLbl = view.FindViewById<TextView>(Resource.Id.noProLbl);
            _recyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.recyclerView);
            // If the layout has no recycler view, no adapter or layout manager is set.
            if (_recyclerView != null)
            {
                _recyclerView.HasFixedSize = true;
                // The adapter gets this fragment's binding context, so item views bind against it.
                NestedHorizontalRecyclerViewAdapter adapter = new NestedHorizontalRecyclerViewAdapter(BindingContext);
                _recyclerView.Adapter = adapter;

                LinearLayoutManager linearLayoutManager = new LinearLayoutManager(Activity);
                _recyclerView.SetLayoutManager(linearLayoutManager);
            }

            var set = this.CreateBindingSet<ComboListFragment, ComboListViewModel>();
            // Apply pushes the current view-model values through the property setters below, which
            // subscribe the handlers.
            set.Bind(this).For(v => v.Interaction).To(viewModel => viewModel.Interaction).OneWay();
            set.Bind(this).For(v => v.ProBoughtinteraction).To(viewModel => viewModel.ProBoughtinteraction).OneWay();
            set.Apply();

            return view;
        }

        public IMvxInteraction<bool> Interaction
        {
            get => _interaction;
            set
            {
                // Unsubscribing from the old interaction first keeps exactly one handler attached
                // when the view model swaps in a new one.
                if (_interaction != null)
                    _interaction.Requested -= OnInteractionRequested;
                _interaction = value;
                _interaction.Requested += OnInteractionRequested;
            }
        }

        public IMvxInteraction<bool> ProBoughtinteraction
        {
            get => _proBoughtinteraction;
            set
            {
                if (_proBoughtinteraction != null)
                    _proBoughtinteraction.Requested -= OnProInteractionRequested;
                _proBoughtinteraction = value;
                _proBoughtinteraction.Requested += OnProInteractionRequested;
            }
        }

        private async void OnProInteractionRequested(object sender, MvxValueEventArgs<bool> eventArgs)
        {
            // Animations must start on the UI thread, and the interaction may be raised from
            // another thread.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                Animation fadeIn = new AlphaAnimation(0, 1);
                fadeIn.Interpolator = new DecelerateInterpolator();
                fadeIn.Duration = 1000;

                Animation fadeOut = new AlphaAnimation(1, 0);
                fadeOut.Interpolator = new AccelerateInterpolator();
                // Timing: the fade-in runs from 0 to 1000 ms, and the fade-out starts at 1500 ms
                // and ends at 2500 ms.
                fadeOut.StartOffset = 1500;
                fadeOut.Duration = 1000;

                // Passing false lets each child animation keep its own interpolator.
                AnimationSet animation = new AnimationSet(false);
                animation.AddAnimation(fadeIn);
                animation.AddAnimation(fadeOut);
                _noProLbl.StartAnimation(animation);
            }); 
        }

        async void OnInteractionRequested(object sender, MvxValueEventArgs<bool> eventArgs)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                // True hides the list and shows the empty label. False does the reverse.
                if (eventArgs.Value)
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

/*
 * Shows the leagues in an expandable list with dividers, plus a banner ad unless the pro flag is
 * stored. OnCreateView sets up the list and the ad. OnStart subscribes to the adapter's
 * child-bound event and OnStop unsubscribes, so the handler is attached only while the fragment is
 * started. For each bound child row, the handler calls the view holder's OnAttachedToWindow
 * directly.
 */
using Android.Gms.Ads;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Microsoft.AppCenter.Analytics;
using MvvmCross.AdvancedRecyclerView;
using MvvmCross.AdvancedRecyclerView.Data.EventArguments;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using LansaNia.Core.ViewModels.Leagues;
using LansaNia.Core.ViewModels.Main;
using LansaNia.Droid.Activities;
using Xamarin.Essentials;

namespace LansaNia.Droid.Fragments.Leagues
{
    [Register("LansaNia.Droid.Fragments.Leagues.LeagueListFragment")]
    [MvxFragmentPresentationAttribute(typeof(MainViewModel), Resource.Id.content_frame, true)]
    public class LeagueListFragment : BaseFragment<LeagueListViewModel>
    {
        /// <summary>
        /// Assigned in OnCreateView and used in OnStart and OnStop without a null check, so the
        /// layout must contain it.
        /// </summary>
        MvxAdvancedExpandableRecyclerView mvxRecyclerView;
        AdView _mAdView;

        protected override int FragmentId => Resource.Layout.fragment_leaguelist;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);
            Analytics.TrackEvent("Open League List");

            mvxRecyclerView = view.FindViewById<MvxAdvancedExpandableRecyclerView>(Resource.Id.recyclerView);
            if (mvxRecyclerView != null)
            {
                // Draws a divider line between vertically stacked rows.
                mvxRecyclerView.AddItemDecoration(new DividerItemDecoration(this.Context, DividerItemDecoration.Vertical));
                mvxRecyclerView.HasFixedSize = true;
                LinearLayoutManager linearLayoutManager = new LinearLayoutManager(Activity);
                mvxRecyclerView.SetLayoutManager(linearLayoutManager);
            }

            var isProUpgraded = Preferences.Get("item_purchased", false);
            _mAdView = view.FindViewById<AdView>(Resource.Id.mAdView);
            if (!isProUpgraded)
            {
                AdRequest adRequest = new AdRequest.Builder().Build();
                _mAdView.LoadAd(adRequest);
            }
            else
            {
                _mAdView.Visibility = ViewStates.Gone;
            }

            return view;
        }

        public override void OnResume()
        {
            if (_mAdView != null)
            {
                _mAdView.Resume();
            }

            base.OnResume();
        }

        public override void OnPause()
        {
            if (_mAdView != null)
            {
                _mAdView.Pause();
            }

            base.OnPause();
        }

        public override void OnDestroy()
        {
            if (_mAdView != null)
            {
                _mAdView.Destroy();
            }

            base.OnDestroy();
        }

        public override void OnStart()
        {
            base.OnStart();
            // Paired with the removal in OnStop, so repeated start and stop cycles never stack
            // duplicate handlers.
            mvxRecyclerView.ExpandableItemAdapter.ChildItemBound += ExpandableItemAdapterOnChildItemBound;
        }

        public override void OnStop()
        {
            base.OnStop();
            mvxRecyclerView.ExpandableItemAdapter.ChildItemBound -= ExpandableItemAdapterOnChildItemBound;
        }

        /// <summary>
        /// Runs the view holder's attach callback right after the bind, without waiting for the
        /// RecyclerView to attach the row.
        /// </summary>
        void ExpandableItemAdapterOnChildItemBound(MvxExpandableItemAdapterBoundedArgs obj)
        {
            obj.ViewHolder.OnAttachedToWindow();
        }
    }
}

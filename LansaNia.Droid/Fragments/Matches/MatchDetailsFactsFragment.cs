/*
 * Sets up the statistics page of the match details pager: it calls the base fragment to build the
 * view, shows the main activity's back button, and gives the home and away score lists horizontal
 * layouts.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using LansaNia.Core.Models.Events;
using LansaNia.Core.ViewModels.Main;
using LansaNia.Core.ViewModels.Matches;
using LansaNia.Droid.Activities;
using LansaNia.Droid.Controls.Adapters;
using Xamarin.Essentials;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace LansaNia.Droid.Fragments.Matches
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, true)]
    [Register ("LansaNia.Droid.Fragments.Matches.MatchDetailsFactsFragment")]
    public class MatchDetailsFactsFragment : BaseFragment<MatchDetailsFactsViewModel>
    {
        protected override int FragmentId => Resource.Layout.match_fragment_details_facts;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
	        var view = base.OnCreateView(inflater, container, savedInstanceState);
	        ((MainActivity) Activity).ShowBackButton(true);

			var recyclerViewHome = view.FindViewById<MvxRecyclerView>(Resource.Id.recyclerViewHomeScore);
	        // The layout may not contain this list; in that case the null check skips its setup.
	        if (recyclerViewHome != null)
	        {
		        // Tells the RecyclerView that item changes never alter its own size, so it can
		        // skip re-measuring itself when items change.
		        recyclerViewHome.HasFixedSize = true;
		        // Each list gets its own layout manager because Android does not allow one
		        // LinearLayoutManager to be attached to two RecyclerViews.
		        LinearLayoutManager mLayoutManager = new LinearLayoutManager(view.Context, LinearLayoutManager.Horizontal, false);
		        recyclerViewHome.SetLayoutManager(mLayoutManager);
			}

			var recyclerViewAway = view.FindViewById<MvxRecyclerView>(Resource.Id.recyclerViewAwayScore);
	         if (recyclerViewAway != null)
	        {
		        recyclerViewAway.HasFixedSize = true;
		        LinearLayoutManager mLayoutManager = new LinearLayoutManager(view.Context, LinearLayoutManager.Horizontal, false);
		        recyclerViewAway.SetLayoutManager(mLayoutManager);
			}

	        return view;
        }
    }
}

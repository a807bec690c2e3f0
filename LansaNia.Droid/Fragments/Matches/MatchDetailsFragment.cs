/*
 * Builds the match details screen. It is a two-tab pager, with predictions and statistics pages
 * that each receive the same event as JSON. It also shows a banner ad and, on every second
 * opening, an interstitial ad. An opening counter and a purchase flag are kept in Preferences, and
 * a purchase hides the banner and skips both ads. The banner follows the fragment's resume, pause
 * and destroy calls, and the nested AdListener shows the interstitial once it has loaded.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Gms.Ads;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using Google.Android.Material.Tabs;
using Microsoft.AppCenter.Analytics;
using MvvmCross;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using LansaNia.Core.Models.Events;
using LansaNia.Core.ViewModels.Main;
using LansaNia.Core.ViewModels.Matches;
using LansaNia.Droid.Activities;
using LansaNia.Droid.Controls.Adapters;
using Xamarin.Essentials;
using Fragment = AndroidX.Fragment.App.Fragment;
using FragmentManager = AndroidX.Fragment.App.FragmentManager;
using Thread = System.Threading.Thread;

namespace LansaNia.Droid.Fragments.Matches
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, true)]
    [Register("LansaNia.Droid.Fragments.Matches.MatchDetailsFragment")]
    public class MatchDetailsFragment : BaseFragment<MatchDetailsViewModel>
    {
	    /// <summary>
	    /// Created only on even-numbered openings; the nested AdListener reads it back through the
	    /// fragment reference when the ad loads.
	    /// </summary>
	    private InterstitialAd mInterstitialAd;
		private ViewPager viewPager;
		private TabLayout tabLayout;
        /// <summary>
        /// The child manager nests the page fragments inside this fragment rather than in the
        /// activity.
        /// </summary>
        private FragmentManager childFragMang;
        private AdView _mAdView;

	    protected override int FragmentId => Resource.Layout.match_fragment_details;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);
            Analytics.TrackEvent("Open Match Details");
            viewPager = view.FindViewById<ViewPager>(Resource.Id.pager);
            tabLayout = view.FindViewById<TabLayout>(Resource.Id.tab_layout);
            // A view made again from the back stack brings a new banner; the old one is released.
            _mAdView?.Destroy();
            _mAdView = view.FindViewById<AdView>(Resource.Id.adView);
            childFragMang = ChildFragmentManager;

            if (viewPager != null)
			{
				// Each page gets its own bundle holding the same event serialized as JSON under
				// "ev"; the page view models take the event from MatchDetailsViewModel's message.
				var predictionsBundle = CreateBundle(ViewModel.Event);
				var factsBundle = CreateBundle(ViewModel.Event);

				var items = new List<MvxViewPagerFragmentInfo>
				{
					new MvxViewPagerFragmentInfo("RecyclerView 0", "0",typeof(MatchDetailsPredictionsFragment), new MvxViewModelRequest(typeof(MatchDetailsPredictionsViewModel), predictionsBundle)),
					new MvxViewPagerFragmentInfo("RecyclerView 1", "1",typeof(MatchDetailsFactsFragment), new MvxViewModelRequest(typeof(MatchDetailsFactsViewModel), factsBundle)),
				};
				viewPager.Adapter = new CustomPagerAdapter(Activity, childFragMang, items);
			}
			// SetupWithViewPager makes one tab per adapter page, so tabs 0 and 1 exist only after
			// this call.
			tabLayout.SetupWithViewPager(viewPager);

			tabLayout.GetTabAt(0).SetCustomView(SetTabTitle(Android.App.Application.Context, 0));
			tabLayout.GetTabAt(1).SetCustomView(SetTabTitle(Android.App.Application.Context, 1));

			// Every opening increments the stored count. For example, a stored 3 becomes 4, which
			// is even, so the interstitial is requested; a stored 4 becomes 5, so it is not.
			var item_purchased = Preferences.Get("item_purchased", false);
			int count = Preferences.Get("openMatchDetailsPageCount", 0);
			count ++;
			if (!item_purchased)
			{
				// Show Banner Ad
				AdRequest adRequest = new AdRequest.Builder().Build();
				_mAdView.LoadAd(adRequest);
				// Show Interstitial Ad every second time
				if (count % 2 == 0)
				{
					// The interstitial is built with the application context rather than the
					// activity.
					mInterstitialAd = new InterstitialAd(Android.App.Application.Context);
					mInterstitialAd.AdUnitId = GetString(Resource.String.interstitial_ad_unit_id);

					AdRequest request = new AdRequest.Builder().Build();
					mInterstitialAd.LoadAd(request);

					// Once the ad has loaded, the listener shows it immediately.
					mInterstitialAd.AdListener = new AdListener(this);
				}
			}
			else
			{
				// After a purchase the banner is hidden and never loaded.
				_mAdView.Visibility = ViewStates.Gone;
			}
			// The count is saved even after a purchase, so the even and odd rhythm carries on.
			Preferences.Set("openMatchDetailsPageCount", count);
			((MainActivity)Activity).ShowBackButton(true);
            return view;
        }

        /// <summary>
        /// Both pages read the event from the "ev" key, so the key must match what their view
        /// models expect.
        /// </summary>
        private MvxBundle CreateBundle(EventItemModel eventItem)
        {
            var bundle = new MvxBundle();
            bundle.Data.Add("ev", JsonConvert.SerializeObject(eventItem));
            return bundle;
        }


        /// <summary>
        /// Position 0 gets "PREDICTIONS" and any other position gets "STATISTICS". The text is
        /// wrapped in a centred vertical layout so it can serve as the tab's custom view.
        /// </summary>
        private LinearLayout SetTabTitle(Context context, int position)
        {
	        TextView textTitle = new TextView(context) { };
			if (position == 0)
			{
				textTitle.Text = "PREDICTIONS";
			}
			else
			{
				textTitle.Text = "STATISTICS";
			}
			textTitle.TextSize = 16;
	        textTitle.TextAlignment = TextAlignment.Center;
	        textTitle.Gravity = GravityFlags.Center;
			textTitle.SetTextColor(Color.White); 

			var layout = new LinearLayout(context);
	        layout.SetGravity(GravityFlags.Center);
			layout.Orientation = Orientation.Vertical;
			layout.AddView(textTitle);
			return layout;
		}

        /// <summary>
        /// Resumes the banner when the fragment returns to the foreground.
        /// </summary>
        public override void OnResume()
        {
	        if (_mAdView != null)
	        {
				_mAdView.Resume();
			}
	        base.OnResume();
        }

        /// <summary>
        /// Pauses the banner while the fragment is not in the foreground.
        /// </summary>
        public override void OnPause()
        {
	        if (_mAdView != null)
	        {
		        _mAdView.Pause();
	        }
	        base.OnPause();
        }

        /// <summary>
        /// Releases the banner when the fragment itself is destroyed.
        /// </summary>
        public override void OnDestroy()
        {
	        if (_mAdView != null)
	        {
		        _mAdView.Destroy();
	        }
	        base.OnDestroy();
        }

        /// <summary>
        /// Holds the fragment so that, once loaded, the interstitial stored in the fragment can be
        /// shown.
        /// </summary>
        class AdListener : Android.Gms.Ads.AdListener
        {
	        private MatchDetailsFragment _fragment;

	        public AdListener(MatchDetailsFragment fragment)
	        {
		        _fragment = fragment;
	        }
	        public override void OnAdLoaded()
	        {
		        base.OnAdLoaded();
		        _fragment.mInterstitialAd.Show();
	        }
        }
	}
}

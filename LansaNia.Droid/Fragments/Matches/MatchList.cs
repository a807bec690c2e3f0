/*
 * Builds the match list screen. It has seven pager pages: six day lists from three days ago
 * through two days ahead, with today fourth, and a calendar page. Each page receives its date
 * through a bundle. Custom tab headers show weekday and date, today's tab is widened and selected,
 * and selecting or reselecting the calendar tab shows or toggles that page's calendar. Unless a
 * purchase is stored in Preferences, a banner ad is loaded, and its pause, resume and destroy
 * calls follow the fragment.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Android.App;
using Android.Content;
using Android.Gms.Ads;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using AndroidX.Fragment.App;
using Google.Android.Material.Tabs;
using Microsoft.AppCenter.Analytics;
using MvvmCross;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using LansaNia.Core.ViewModels.Main;
using LansaNia.Core.ViewModels.Matches;
using LansaNia.Droid.Activities;
using LansaNia.Droid.Controls.Adapters;
using LansaNia.Droid.Fragments.Main;
using Xamarin.Essentials;
using AdListener = Android.Gms.Ads.AdListener;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace LansaNia.Droid.Fragments.Matches
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, true)]
    [Register("LansaNia.Droid.Fragments.Matches.MatchList")]
    public class MatchList : BaseFragment<MatchListViewModel>,
	    ViewPager.IOnPageChangeListener,
	    TabLayout.IOnTabSelectedListener
	{
        /// <summary>
        /// Kept so the tab listener can reach the pager adapter's registered fragments.
        /// </summary>
        private ViewPager viewPager;
        private AdView _mAdView;

        protected override int FragmentId => Resource.Layout.match_fragment_list;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);


            viewPager = view.FindViewById<ViewPager>(Resource.Id.pager);
            // Taking the time once means every bundle and tab title uses the same instant;
            // separate reads near midnight could mix two days.
            var now = DateTime.Now;
            Analytics.TrackEvent("Open Match List");
            if (viewPager != null)
            {
	            // The page-change callbacks below are all empty.
	            viewPager.AddOnPageChangeListener(this);

				// The day offsets -3 to 2 map to page indices 0 to 5, so today is index 3.
				MvxBundle threeDaysAgo = CreateBundle(now, -3);
				MvxBundle twoDaysAgo = CreateBundle(now, -2);
				MvxBundle yesterday = CreateBundle(now, -1);
				MvxBundle today = CreateBundle(now, 0);
				MvxBundle tomorrow = CreateBundle(now, 1);
				MvxBundle inTwoDays = CreateBundle(now, 2);
				// The calendar page also starts at today's date.
				MvxBundle calendar = CreateBundle(now, 0);

				var items = new List<MvxViewPagerFragmentInfo>
				{
					new MvxViewPagerFragmentInfo("RecyclerView 0", "0",typeof(RecyclerViewFragment), new MvxViewModelRequest(typeof(RecyclerViewModel), threeDaysAgo)),
					new MvxViewPagerFragmentInfo("RecyclerView 1", "1",typeof(RecyclerViewFragment), new MvxViewModelRequest(typeof(RecyclerViewModel), twoDaysAgo)),
					new MvxViewPagerFragmentInfo("RecyclerView 2", "2",typeof(RecyclerViewFragment), new MvxViewModelRequest(typeof(RecyclerViewModel), yesterday)),
					new MvxViewPagerFragmentInfo("TODAY", "3",typeof(RecyclerViewFragment), new MvxViewModelRequest(typeof(RecyclerViewModel), today)),
					new MvxViewPagerFragmentInfo("RecyclerView 4", "4",typeof(RecyclerViewFragment), new MvxViewModelRequest(typeof(RecyclerViewModel), tomorrow)),
					new MvxViewPagerFragmentInfo("RecyclerView 5", "5",typeof(RecyclerViewFragment), new MvxViewModelRequest(typeof(RecyclerViewModel), inTwoDays)),
					new MvxViewPagerFragmentInfo("RecyclerView 6", "6",typeof(RecyclerCalendarViewFragment), new MvxViewModelRequest(typeof(RecyclerCalendarViewModel), calendar))
				};
				viewPager.Adapter = new CustomPagerAdapter(Activity, ChildFragmentManager, items);
			}


			var tabLayout = view.FindViewById<TabLayout>(Resource.Id.tab_layout);
			// The tabs are created here, one per page, so indices 0 to 6 match the items list.
			tabLayout.SetupWithViewPager(viewPager);
			tabLayout.SetOnTabSelectedListener(this);

			tabLayout.GetTabAt(0).SetCustomView(SetTabTitle(view.Context, now, -3));
			tabLayout.GetTabAt(1).SetCustomView(SetTabTitle(view.Context, now, -2));
			tabLayout.GetTabAt(2).SetCustomView(SetTabTitle(view.Context, now, -1));
			// SetCustomView returns the tab, and today's tab is kept here so it can be selected
			// later.
			var tab = tabLayout.GetTabAt(3).SetCustomView(SetTabTitle(view.Context, now, 0));
			tabLayout.GetTabAt(4).SetCustomView(SetTabTitle(view.Context, now, 1));
			tabLayout.GetTabAt(5).SetCustomView(SetTabTitle(view.Context, now, 2));
			tabLayout.GetTabAt(6).SetCustomView(SetTabCalendar(view.Context));

			// Child 0 of the TabLayout is the strip that holds the tab views, and its child 3 is
			// today's tab. A weight of 1.2 makes that tab wider than the others.
			var current = ((LinearLayout)((ViewGroup)tabLayout.GetChildAt(0)).GetChildAt(3));
			var current_params = (LinearLayout.LayoutParams)current.LayoutParameters;
			current_params.Weight = 1.2f;
			current.LayoutParameters = current_params;

			// Through the listener added by SetupWithViewPager, selecting the tab also moves the
			// pager to today's page.
			tab.Select();
			var item_purchased = Preferences.Get("item_purchased", false);

			// A view made again from the back stack brings a new banner; the old one is released.
			_mAdView?.Destroy();
			// After a purchase the banner is hidden and never loaded.
			_mAdView = view.FindViewById<AdView>(Resource.Id.adView);
			if (!item_purchased)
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

		/// <summary>
		/// Sets the layout weight of the tab view at position, in the same way today's tab is
		/// widened above.
		/// </summary>
		private void SetTabLayout(int position, float weight,TabLayout tabLayout)
		{
			var tabView = ((LinearLayout)((ViewGroup)tabLayout.GetChildAt(0)).GetChildAt(position));
			var layout_params = (LinearLayout.LayoutParams)tabView.LayoutParameters;
			layout_params.Weight = weight;
			tabView.LayoutParameters = layout_params;
		}

		private MvxBundle CreateBundle(DateTime now, int days)
        {
            var bundle = new MvxBundle();
            // ToString() uses the current culture's format, so whatever reads "date" must parse it
            // under the same culture.
            bundle.Data.Add("date", now.AddDays(days).ToString());
            return bundle;
        }

        /// <summary>
        /// Formatting uses en-US, so weekday and month names are English whatever the device
        /// language. Offset 0 shows "TODAY"; other offsets show the upper-cased short weekday, such
        /// as "MON". Beneath it is the two-digit day and short month.
        /// </summary>
        private LinearLayout SetTabTitle(Context context, DateTime now, int days)
        {
            var info = CultureInfo.CreateSpecificCulture("en-US");
            TextView textDay = new TextView(context) { };
            if (days == 0)
                textDay.Text = "TODAY";
            else
                textDay.Text = now.AddDays(days).ToString("ddd", info).ToUpper();
            textDay.TextSize = 12;
            textDay.TextAlignment = TextAlignment.Center;
            textDay.SetTextColor(Color.White);

            TextView textDate = new TextView(context) { };
            textDate.Text = now.AddDays(days).ToString("dd MMM", info).ToUpper();
            textDate.TextSize = 8;
            textDate.TextAlignment = TextAlignment.Center;
            textDate.SetTextColor(Color.White);

            var layout = new LinearLayout(context);
            layout.Orientation = Orientation.Vertical;
            layout.AddView(textDay);
            layout.AddView(textDate);
            return layout;
        }

        /// <summary>
        /// SetMaxHeight only takes effect when SetAdjustViewBounds is true, which caps the icon at
        /// 110 pixels.
        /// </summary>
        private LinearLayout SetTabCalendar(Context context)
        {
            ImageView imgview = new ImageView(context) { };
            imgview.SetImageResource(Resource.Drawable.calendar);
            imgview.TextAlignment = TextAlignment.Center;
            imgview.SetScaleType(ImageView.ScaleType.CenterInside);
            imgview.SetMaxHeight(110);
            imgview.SetAdjustViewBounds(true);

            var layout = new LinearLayout(context);
            layout.Orientation = Orientation.Vertical;
            layout.AddView(imgview);
            return layout;
        }

        /// <summary>
        /// These page-change callbacks only satisfy ViewPager.IOnPageChangeListener and do nothing.
        /// </summary>
        public void OnPageScrollStateChanged(int state)
        {
        }
        public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
        {
        }

        public void OnPageSelected(int position)
        {
        }
        /// <summary>
        /// Reselecting the calendar tab toggles the calendar. The fragment can be null when the
        /// adapter has not registered it yet, and then nothing happens.
        /// </summary>
        public void OnTabReselected(TabLayout.Tab tab)
        {
            if (tab.Position == 6)
            {
                var fragment = ((CustomPagerAdapter)viewPager.Adapter).GetRegisteredFragment(tab.Position);
                if (fragment != null)
                {
                    ((RecyclerCalendarViewFragment)fragment).ToggleCalendar();
                }
            }

        }

        /// <summary>
        /// Only the calendar tab, at index 6, reacts to being selected, by showing its calendar;
        /// the day tabs rely on the pager to switch pages.
        /// </summary>
        public void OnTabSelected(TabLayout.Tab tab)
        {
            if (tab.Position == 6)
            {
                var fragment = ((CustomPagerAdapter)viewPager.Adapter).GetRegisteredFragment(tab.Position);
                if (fragment != null)
                {
                    ((RecyclerCalendarViewFragment)fragment).ShowCalendar();
                }
            }
        }

        //Ignoring
        public void OnTabUnselected(TabLayout.Tab tab)
        {}
    }
}

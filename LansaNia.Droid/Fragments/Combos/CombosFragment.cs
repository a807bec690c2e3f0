/*
 * Hosts two tabs of combo lists and puts a rewarded video in front of non-pro users once a day.
 * OnCreateView builds a pager with two ComboListFragment pages, each given its combo type in a
 * bundle. It sets custom icon-and-text views on the tabs, and loads a banner ad when the pro flag
 * is unset. If the last reward time is more than a day old, it also loads a rewarded video, which
 * plays as soon as it loads. Watching it stores a new time; closing it unwatched sends the user
 * back. The lifecycle overrides pass resume, pause and destroy on to both ads.
 */
using System;
using System.Collections.Generic;
using Android.Gms.Ads;
using Android.Gms.Ads.Reward;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using Google.Android.Material.Tabs;
using Microsoft.AppCenter.Analytics;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.ViewModels;
using LansaNia.Core.ViewModels.Combos;
using LansaNia.Core.ViewModels.Main;
using LansaNia.Droid.Activities;
using LansaNia.Droid.Controls.Adapters;
using Xamarin.Essentials;

namespace LansaNia.Droid.Fragments.Combos
{
    [MvxFragmentPresentationAttribute(typeof(MainViewModel), Resource.Id.content_frame, true)]
    [Register("LansaNia.Droid.Fragments.Combos.CombosFragment")]
    public class CombosFragment : BaseFragment<CombosViewModel>, IRewardedVideoAdListener
    {

        ViewPager viewPager;
        AdView _mAdView;
        /// <summary>
        /// Created only when a reward is due. Otherwise it stays null, which the lifecycle
        /// overrides check.
        /// </summary>
        IRewardedVideoAd _rewardedVideoAd;
        /// <summary>
        /// Only OnRewarded sets this. It is read when the video closes to decide whether to leave
        /// the screen.
        /// </summary>
        bool _rewardWatched;

        protected override int FragmentId => Resource.Layout.fragment_combos;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);

            Analytics.TrackEvent("Open Combo List");

            viewPager = view.FindViewById<ViewPager>(Resource.Id.viewpager);
            if (viewPager != null)
            {
                // Page 0 gets combo type 0 and page 1 gets combo type 1.
                var bundle0 = CreateBundle(0);
                var bundle1 = CreateBundle(1);
                var infos = new List<MvxViewPagerFragmentInfo>
                {
                    new MvxViewPagerFragmentInfo("RecyclerView 0", "0", typeof(ComboListFragment), new MvxViewModelRequest(typeof(ComboListViewModel), bundle0, null)),
                    new MvxViewPagerFragmentInfo("RecyclerView 1", "1", typeof(ComboListFragment), new MvxViewModelRequest(typeof(ComboListViewModel), bundle1, null))
                };

                // The child fragment manager is used because the pages are nested inside this
                // fragment.
                viewPager.Adapter = new CustomPagerAdapter(Activity, ChildFragmentManager, infos);
            }

            var tabLayout = view.FindViewById<TabLayout>(Resource.Id.tabs);
            // SetupWithViewPager rebuilds the tabs from the adapter, so the custom tab views are
            // set only after it. The adapter must supply at least two pages for GetTabAt(1).
            tabLayout.SetupWithViewPager(viewPager);
            tabLayout.GetTabAt(0).SetCustomView(SetTabTitle(view.Context, 0));
            tabLayout.GetTabAt(1).SetCustomView(SetTabTitle(view.Context, 1));

            var isProUpgraded = Preferences.Get("item_purchased", false);
            _mAdView = view.FindViewById<AdView>(Resource.Id.mAdView);
            if (!isProUpgraded)
            {
                AdRequest adRequest = new AdRequest.Builder().Build();
                _mAdView.LoadAd(adRequest);

                // A missing preference returns DateTime.MinValue, so the first visit always
                // triggers the video. Example: a reward at 09:00 UTC means reopening at 08:00 the
                // next day shows no video, while reopening at 10:00 shows one.
                var lastOpenDate = Preferences.Get("combo_opened", DateTime.MinValue);
                if (lastOpenDate.AddDays(1) < DateTime.UtcNow)
                {
                    // Uses the application context, as the Resume, Pause and Destroy calls below
                    // do.
                    _rewardedVideoAd = MobileAds.GetRewardedVideoAdInstance(Android.App.Application.Context);
                    _rewardedVideoAd.RewardedVideoAdListener = this;
                    LoadRewardAd();
                }
            }
            else
            {
                _mAdView.Visibility = ViewStates.Gone;
            }

            return view;
        }

        /// <summary>
        /// The combo type is stored as a string under the comboType key of the request bundle.
        /// </summary>
        MvxBundle CreateBundle(int comboType)
        {
            var bundle = new MvxBundle();
            bundle.Data.Add("comboType", comboType.ToString());
            return bundle;
        }

        /// <summary>
        /// Builds a tab view with an icon above a label. Position 0 gets the sure-bets icon and
        /// text; any other position gets risk bets.
        /// </summary>
        LinearLayout SetTabTitle(Android.Content.Context context, int position)
        {
            ImageView imgView = new ImageView(context);
            TextView txtView = new TextView(context);

            if (position == 0)
            {
                txtView.Text = "SURE BETS";
                imgView.SetImageResource(Resource.Drawable.sure_bets_red);
            }
            else
            { 
                txtView.Text = "RISK BETS";
                imgView.SetImageResource(Resource.Drawable.risk_bets_red);
            }

            imgView.TextAlignment = TextAlignment.Center;
            imgView.SetScaleType(ImageView.ScaleType.CenterInside);
            // SetMaxHeight takes pixels. It only limits the image together with AdjustViewBounds.
            imgView.SetMaxHeight(60);
            imgView.SetAdjustViewBounds(true);
            // The TextSize setter uses sp units.
            txtView.TextSize = 12;
            txtView.TextAlignment = TextAlignment.Center;
            txtView.Gravity = Android.Views.GravityFlags.Center;
            txtView.SetTextColor(Android.Graphics.Color.White);
            
            var linearLayout = new LinearLayout(context);
            linearLayout.Orientation = Orientation.Vertical;
            linearLayout.AddView(imgView);
            linearLayout.AddView(txtView);

            return linearLayout;
        }

        /// <summary>
        /// Skips the request if an ad is already loaded. A finished load calls
        /// OnRewardedVideoAdLoaded, which shows the video.
        /// </summary>
        void LoadRewardAd()
        {
            if (!_rewardedVideoAd.IsLoaded)
            {
                _rewardedVideoAd.LoadAd(GetString(Resource.String.rewardsVideoCombos), new AdRequest.Builder().Build());
            }
        }

        void StartRewardedVideoAd()
        {
            if (_rewardedVideoAd.IsLoaded)
            {
                _rewardedVideoAd.Show();
            }
        }

        public override void OnResume()
        {
            if (_mAdView != null)
            {
                _mAdView.Resume();
            }

            // Null when the user is pro or no reward is due.
            if (_rewardedVideoAd != null)
                _rewardedVideoAd.Resume(Android.App.Application.Context);

            base.OnResume();
        }

        public override void OnPause()
        {
            if (_mAdView != null)
            {
                _mAdView.Pause();
            }

            if (_rewardedVideoAd != null)
                _rewardedVideoAd.Pause(Android.App.Application.Context);
            
            base.OnPause();
        }

        public override void OnDestroy()
        {
            if (_mAdView != null)
            {
                _mAdView.Destroy();
            }

            if (_rewardedVideoAd != null)
                _rewardedVideoAd.Destroy(Android.App.Application.Context);

            base.OnDestroy();
        }

        #region IRewardedVideoFuncionallity
        /// <summary>
        /// Marks the video as watched and stores the current UTC time, which starts the next
        /// day-long window.
        /// </summary>
        public void OnRewarded(IRewardItem reward)
        {
            int rewardAmount = reward.Amount;
            var dateTimeNow = DateTime.UtcNow;
            _rewardWatched = true;

            Preferences.Set("combo_opened", dateTimeNow);
        }

        /// <summary>
        /// Closing the video without the reward runs the host activity's back handling, which
        /// leaves this screen.
        /// </summary>
        public void OnRewardedVideoAdClosed()
        {
            if (!_rewardWatched)
                ((MainActivity)Activity).OnBackPressed();
        }

        public void OnRewardedVideoAdFailedToLoad(int errorCode) { }

        public void OnRewardedVideoAdLeftApplication() { }

        /// <summary>
        /// The video is shown as soon as it finishes loading.
        /// </summary>
        public void OnRewardedVideoAdLoaded() { StartRewardedVideoAd(); }

        public void OnRewardedVideoAdOpened() { }

        public void OnRewardedVideoCompleted() { }

        public void OnRewardedVideoStarted() { }

        #endregion
    }
}

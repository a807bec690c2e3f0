/*
 * Lists the matches of one combo, with a banner ad unless the pro purchase flag is stored.
 * OnCreateView sets up the list, turns on the host activity's back button, and either loads an ad
 * or hides the ad view. The lifecycle overrides then pass resume, pause and destroy on to the ad
 * view.
 */
using Android.Gms.Ads;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Microsoft.AppCenter.Analytics;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using LansaNia.Core.ViewModels.Combos;
using LansaNia.Core.ViewModels.Main;
using LansaNia.Droid.Activities;
using Xamarin.Essentials;

namespace LansaNia.Droid.Fragments.Combos
{
    /// <summary>
    /// Shown in the main view model's content frame. The true argument adds this fragment to the
    /// back stack.
    /// </summary>
    [MvxFragmentPresentationAttribute(typeof(MainViewModel), Resource.Id.content_frame, true)]
    [Register("LansaNia.Droid.Fragments.Combos.ComboListItemFragment")]
    public class ComboListItemFragment : BaseFragment<ComboListItemViewModel>
    {
        AdView _mAdView;
        protected override int FragmentId => Resource.Layout.fragment_comboitem;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);

            Analytics.TrackEvent("Open Combo Matches");

            var recyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.recyclerView);
            if (recyclerView != null)
            {
                recyclerView.HasFixedSize = true;
                LinearLayoutManager linearLayoutManager = new LinearLayoutManager(Activity);
                recyclerView.SetLayoutManager(linearLayoutManager);
            }

            ((MainActivity)Activity).ShowBackButton(true);

            // The subscription screen writes this flag after a successful purchase. If it is
            // absent, the value is false and ads are shown.
            var isProUpgraded = Preferences.Get("item_purchased", false);
            // The ad view is used without a null check, so the layout must contain it.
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
            // The ad view is null until OnCreateView has run.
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
    }
}

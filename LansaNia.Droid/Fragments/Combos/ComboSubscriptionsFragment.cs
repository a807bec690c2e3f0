/*
 * Sells the pro upgrade. Tapping the subscription button starts an in-app purchase. On the success
 * result, it stores the purchase flag that the other screens read to hide ads, then opens the
 * combo list.
 */
using Android.Gms.Ads;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Microsoft.AppCenter.Analytics;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using System;
using LansaNia.Core.InAppPurchases;
using LansaNia.Core.ViewModels.Combos;
using LansaNia.Core.ViewModels.Main;
using LansaNia.Droid.Activities;
using Xamarin.Essentials;

namespace LansaNia.Droid.Fragments.Combos
{
    [MvxFragmentPresentationAttribute(typeof(MainViewModel), Resource.Id.content_frame, true)]
    [Register("LansaNia.Droid.Fragments.Combos.ComboSubscriptionsFragment")]
    public class ComboSubscriptionsFragment : BaseFragment<ComboSubscriptionsViewModel>
    {
        protected override int FragmentId => Resource.Layout.fragment_combosubscriptions;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);

            Analytics.TrackEvent("Open Buy Subscriptions");

            var subscriptionsBtn = view.FindViewById<LinearLayout>(Resource.Id.getSubscriptionBtn);
            // Each new view gets its own button, and the click handler is attached to it.
            subscriptionsBtn.Click += SubsriptionBtn_Click;

            return view;
        }

        async void SubsriptionBtn_Click(object sender, EventArgs e)
        {
            // The purchase result is a string. Only the one success value in the switch acts; any
            // other value leaves the screen as it is.
            var productPurchasedOrFailed = await InAppPurchasesManager.MakePurchase();
            switch (productPurchasedOrFailed)
            {
                case ("sucess"):
                    // The flag is saved before navigation, so the combo screens already see the
                    // upgrade when they are created.
                    Preferences.Set("item_purchased", true);
                    ViewModel.ShowComboListViewModelCommand.Execute(null);
                    break;
            }
        }
    }
}

/*
 * Runs the navigation drawer menu. The fragment inflates a bound menu layout and listens for item
 * taps. It keeps one item marked as checked and passes the tapped item's id to an async
 * dispatcher. The dispatcher closes the drawer and waits briefly. It then opens the subscriptions
 * screen through the view model, shares the store link, opens the store page to rate the app,
 * opens help pages in the browser, or starts a support email. The host activity must be
 * MainActivity, since both navigation methods cast to it to reach its DrawerLayout.
 */
using System.Threading.Tasks;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.DrawerLayout.Widget;
using Google.Android.Material.Navigation;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using LansaNia.Core;
using LansaNia.Core.ViewModels.Main;
using LansaNia.Droid.Activities;
using AndroidUri = Android.Net.Uri;
using Xamarin.Essentials;
using System.Collections.Generic;
using System;
using Android.Content;
using MvvmCross;
using AndroidApp = Android.App.Application;
using Android.Content.PM;

namespace LansaNia.Droid.Fragments.Main
{

    
    
    /// <summary>
    /// The menu is shown in the main view model's navigation frame and is not added to the back
    /// stack, so Back does not return to it.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.navigation_frame, addToBackStack:false)]
    [Register("LansaNia.Droid.Fragments.Main.MenuFragment")]
    public class MenuFragment : MvvmCross.Droid.Support.V4.MvxFragment<MenuViewModel>, NavigationView.IOnNavigationItemSelectedListener
    {
        private NavigationView _navigationView;
        /// <summary>
        /// Holds the item checked by the last tap so the next tap can uncheck it; it is null until
        /// the first tap.
        /// </summary>
        private IMenuItem _previousMenuItem;
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);
            // Inflates the menu layout through MvvmCross binding so its bindings attach to
            // MenuViewModel, and returns this root rather than the view from the base call.
            var root = this.BindingInflate(Resource.Layout.fragment_menu, null);
            _navigationView = root.FindViewById<NavigationView>(Resource.Id.menu);
            _navigationView.SetNavigationItemSelectedListener(this);
            return root;
        }


        public bool OnNavigationItemSelected(IMenuItem menuItem)
        {
            // Unchecking the previous item first keeps at most one item shown as checked.
            if (_previousMenuItem != null)
                _previousMenuItem.SetChecked(false);

            // The item is made checkable before it is checked, because a checked state on an item
            // that is not checkable is not shown.
            menuItem.SetCheckable(true);
            menuItem.SetChecked(true);
            _previousMenuItem = menuItem;

            // Runs without awaiting, on this (the UI) thread as it closes the drawer, so a failure
            // in any of the menu actions is not seen by this handler.
            NavigateAsync(menuItem.ItemId);
            // Returning true tells the NavigationView to show the tapped item as selected.
            return true;
        }


        private void Navigate(int itemId)
        {
            ((MainActivity)Activity).DrawerLayout.CloseDrawers();
        }

        /// <summary>
        /// Item ids with no case below reach the default branch, so they only close the drawer.
        /// </summary>
        private async Task NavigateAsync(int itemId)
        {
            ((MainActivity)Activity).DrawerLayout.CloseDrawers();
            await Task.Delay(System.TimeSpan.FromMilliseconds(250));
            
            switch (itemId)
            {
                case (Resource.Id.menu_subscribe):
                    ViewModel.ShowComboSubscriptionsViewModelCommand.Execute();
                    break;
                
                case (Resource.Id.menu_share):
                   var shareRequest = new ShareTextRequest
                    {
                        Uri = "https://play.google.com/store/apps/details?id=com.lansania.lansania&hl=en"
                    };
                    shareRequest.Title = "Share LansaNia";
                    // Opens the system share sheet with the store link as the shared URI.
                    await Share.RequestAsync(shareRequest);
                    
                    break;
                    
                case (Resource.Id.menu_rate):
                    GotoGoogleAppStore();
                    break;
                case (Resource.Id.menu_faq):
                    await Browser.OpenAsync("https://help-desk.example/Home/Faq", BrowserLaunchMode.SystemPreferred);
                    break;
                
                 case (Resource.Id.menu_terms):
                     await Browser.OpenAsync("https://help-desk.example/Home/Terms", BrowserLaunchMode.SystemPreferred);
                    break;
                 
                 case (Resource.Id.menu_contact_sports_r_us):
                     // Any exception from composing the email is caught here and dropped,
                     // including FeatureNotSupportedException when the device cannot send email.
                     // The user sees nothing, and the menu keeps working.
                     try
                     {
                         List<string> recipients = new List<string>
                         {
                             "admin@help-desk.example"
                         };
                         var message = new EmailMessage
                         {
                             Subject = "LansaNia Support",
                             Body = "LansaNia Android App",
                             To = recipients
                         };
                         await Email.ComposeAsync(message);
                     }
                     catch (FeatureNotSupportedException fbsEx)
                     {
                         // Email is not supported on this device
                     }
                     catch (Exception ex)
                     {
                         // Some other exception occurred
                     }
                     break;
                 
                default:
                    
                    break;
            }
        }

        /// <summary>
        /// Tries the market scheme first, which the store app handles. If no activity can handle
        /// it, StartActivity throws ActivityNotFoundException and the same page is opened with a
        /// web address instead.
        /// </summary>
        private void GotoGoogleAppStore()
        {
            Intent intent;

            try
            {

                // Opens google store to our app, to rate our app.

                intent = new Intent(Intent.ActionView, AndroidUri.Parse("market://details?id=" + "com.lansania.lansania"));
                // NewTask starts the store or browser in its own task, apart from this app's
                // activities.
                intent.AddFlags(ActivityFlags.NewTask);
                StartActivity(intent);

            }
            catch (ActivityNotFoundException)
            {

                // Open store website to our app on google store.
             

                intent = new Intent(Intent.ActionView, AndroidUri.Parse("http://play.google.com/store/apps/details?id=" + "com.lansania.lansania"));
                intent.AddFlags(ActivityFlags.NewTask);
                StartActivity(intent);

            }
        }
        
        

    }
}

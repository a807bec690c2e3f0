/*
 * Shows the bottom navigation bar in the main screen and turns each tapped item into a command on
 * its view model. OnCreateView inflates the bound layout and registers the fragment as the bar's
 * listener, so taps arrive in OnNavigationItemSelected. That handler picks the immediate Navigate
 * or the delayed NavigateAsync by API level. Both paths first close the drawer of the hosting
 * MainActivity and then switch on the item id.
 */
using System.Threading.Tasks;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Google.Android.Material.BottomNavigation;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using LansaNia.Core;
using LansaNia.Core.ViewModels.Main;
using LansaNia.Droid.Activities;

namespace LansaNia.Droid.Fragments.Main
{
    /// <summary>
    /// Presented alongside MainViewModel in the bottom menu frame without a back-stack entry, so
    /// Back does not pop the bar.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.bottom_menu_frame, addToBackStack:false)]
    [Register("LansaNia.Droid.Fragments.Main.BottomMenuFragment")]
    public class BottomMenuFragment : MvvmCross.Droid.Support.V4.MvxFragment<BottomMenuViewModel>, BottomNavigationView.IOnNavigationItemSelectedListener
    {
        /// <summary>
        /// Assigned in OnCreateView and null until then.
        /// </summary>
        private BottomNavigationView _bottomNavigation;
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);
            // The layout inflated here, not the base view, is what the fragment returns, so its
            // bindings and the navigation view come from this root.
            var root = this.BindingInflate(Resource.Layout.fragment_bottommenu, null);
            _bottomNavigation = root.FindViewById<BottomNavigationView>(Resource.Id.navigation);
            // Without this registration taps would only change the bar's selection and never reach
            // the view model commands.
            _bottomNavigation.SetOnNavigationItemSelectedListener(this);
            return root;
        }

        
        public bool OnNavigationItemSelected(IMenuItem menuItem)
        {
            // On API 21 to 25 navigation runs straight away; later versions close the drawer and
            // navigate after a short delay, on this (the UI) thread, as the drawer is a view.
            if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop && Android.OS.Build.VERSION.SdkInt <= BuildVersionCodes.NMr1)
            {
                Navigate(menuItem.ItemId);
            }
            else
            {
                // The task is fire-and-forget, so exceptions thrown from the navigation are never
                // observed here.
                NavigateAsync(menuItem.ItemId);
            }
            
            // Returning true makes the bottom bar mark the tapped item as selected.
            return true;
        }
        
        /// <summary>
        /// The cast means the fragment must be hosted by MainActivity; any other host throws
        /// InvalidCastException before any command runs.
        /// </summary>
        private void Navigate(int itemId)
        {
            ((MainActivity)Activity).DrawerLayout.CloseDrawers();
            switch (itemId)
            {
                case (Resource.Id.menu_bot_stats):
                    ViewModel.ShowStatsViewModelCommand.Execute();
                    break;
                case (Resource.Id.menu_bot_matchlist):
                    ViewModel.ShowMatchListViewModelCommand.Execute();
                    break;
                case (Resource.Id.menu_bot_news):
                    ViewModel.ShowNewsViewModelCommand.Execute();
                    break;
                case (Resource.Id.menu_bot_combolist):
                    ViewModel.ShowComboListViewModelCommand.Execute();
                    break;
                case (Resource.Id.menu_bot_league):
                // League and team items are consumed without navigating anywhere.
                case (Resource.Id.menu_bot_team):
                    break;
                // The team ranks item opens the league screen.
                case (Resource.Id.menu_bot_team_ranks):
                    ViewModel.ShowLeagueViewModelCommand.Execute();
                    break;
                default:
                    
                    break;
            }
            
        }
        
        /// <summary>
        /// The switch runs after the await, so the commands execute after the delay on the thread
        /// the handler started on.
        /// </summary>
        private async Task NavigateAsync(int itemId)
        {
            ((MainActivity)Activity).DrawerLayout.CloseDrawers();
            // Waits for the drawer close animation to start before the new screen is shown.
            await Task.Delay(System.TimeSpan.FromMilliseconds(250));
            switch (itemId)
            {
                case (Resource.Id.menu_bot_stats):
                    ViewModel.ShowStatsViewModelCommand.Execute();
                    break;
                case (Resource.Id.menu_bot_matchlist):
                    ViewModel.ShowMatchListViewModelCommand.Execute();
                    break;
                case (Resource.Id.menu_bot_news):
                    ViewModel.ShowNewsViewModelCommand.Execute();
                    break;
                case (Resource.Id.menu_bot_combolist):
                    ViewModel.ShowComboListViewModelCommand.Execute();
                    break;
                // League and team ids have no case here, so they reach default and do nothing, as
                // in Navigate.
                case (Resource.Id.menu_bot_team_ranks):
                    ViewModel.ShowLeagueViewModelCommand.Execute();
                    break;
                default:
                    
                    break;
            }
        }
    }
}

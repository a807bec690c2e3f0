using Android.App;
using Android.Content.PM;
using Android.Views;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.View;
using AndroidX.DrawerLayout.Widget;
using Google.Android.Material.BottomNavigation;
using MvvmCross.Droid.Support.V7.AppCompat;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using LansaNia.Core.ViewModels.Main;
using Android.OS;
using System.Threading;
using System.Globalization;
using Xamarin.Essentials;
using Android.Widget;
using Android.Views.Animations;
using Acr.UserDialogs;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Crashes;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace LansaNia.Droid.Activities
{
    /// <summary>
    /// SingleTop reuses this activity when it is already on top. ScreenSize and Orientation changes
    /// are handled without recreating it, so rotation does not re-run OnCreate.
    /// </summary>
    [Activity(Theme = "@style/AppTheme",
                LaunchMode = LaunchMode.SingleTop,
                Label = "",
                Name = "lansania.droid.activities.mainactivity",
                WindowSoftInputMode = SoftInput.AdjustResize,
                ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation)]
    [MvxActivityPresentation]

    public class MainActivity : MvxAppCompatActivity<MainViewModel>
    {
        public DrawerLayout DrawerLayout { get; set; }
        private MvxActionBarDrawerToggle _drawerToggle;
        private bool toolBarNavigationListenerIsRegistered = false;
        private TextView noInternetLbl;

        /// <summary>
        /// Clik listener for the buttons from MenuView on the left part drawer
        /// </summary>
        public class DrawerItemOnClickListener : Java.Lang.Object, View.IOnClickListener
        {
            IMenu _menu;
            MvxAppCompatActivity _parentActivity;

            /// <summary>
            /// Constructor for the Drawer nav item on click listener
            /// </summary>
            /// <param name="menu"
            ///</param>
            /// <param name="activity"
            ///</param>
            public DrawerItemOnClickListener(IMenu menu, MvxAppCompatActivity activity)
            {
                _menu = menu;
                _parentActivity = activity;
            }

            /// <summary>
            /// Handles the toolbar back arrow. It resets the title, then behaves like the system
            /// back key: it closes the drawer if it is open, otherwise it goes back.
            /// </summary>
            public void OnClick(View v)
            {
                ((MainActivity)_parentActivity)?.SetToolbarTitle();

                _parentActivity.OnBackPressed();
            }

            /// <summary>
            /// Returns the ItemId of the first checked menu item, or 0 when none is checked.
            /// </summary>
            private int GetSelectedMenuItemId()
            {
                for (int i = 0; i < _menu.Size(); i++)
                {
                    IMenuItem item = _menu.GetItem(i);
                    if (item.IsChecked)
                    {
                        return item.ItemId;
                    }
                }

                return 0;
            }
        }

        /// <summary>
        /// Generated method that is run first when activity is started
        ///</summary>
        ///<param name="bundle"
        ///</param>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Started before the rest of setup, so exceptions thrown later in OnCreate are
            // reported by Crashes.
            AppCenter.Start("<app-center-app-secret>",
                   typeof(Analytics), typeof(Crashes));

            SetContentView(Resource.Layout.activity_main);

            // Culture should be en-US for strings to be shown properly everywhere
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");

            // Must be looked up before the connectivity check below, which animates this label.
            noInternetLbl = FindViewById<TextView>(Resource.Id.noInternetLbl);

            // ConnectivityChanged fires only when connectivity changes, so starting without
            // internet is caught here.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                ConnectivityStartAnimation();

            Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;

            DrawerLayout = FindViewById<DrawerLayout>(Resource.Id.drawerlayout);
            var mToolbar = (Toolbar)FindViewById(Resource.Id.toolbar);
            if (mToolbar != null)
            {
                SetSupportActionBar(mToolbar);
                SetToolbarTitle();

                _drawerToggle = new MvxActionBarDrawerToggle(
                       this,                           // Host Activity
                       DrawerLayout,                   // DrawerLayout object
                       mToolbar,                       // Toolbar to show up instead of an action bar
                       Resource.String.openDrawer,     // "open drawer" description for accessibility
                       Resource.String.closeDrawer     // "close drawer" description for accessibility
                );

                // Hides the soft keyboard each time the drawer opens.
                _drawerToggle.DrawerOpened += (sender, e) =>
                {
                    HideSoftKeyboard();
                };

                DrawerLayout.AddDrawerListener(_drawerToggle);
            }

            // Requires the toolbar branch to have run. ShowBackButton uses _drawerToggle and
            // SupportActionBar, and throws if no toolbar was found.
            ShowBackButton(false);

            // Runs only on a fresh start. When the activity is created from a saved bundle, these
            // show commands are skipped.
            if (bundle == null)
            {
                ViewModel.ShowMenuViewModelCommand.Execute(null);
                ViewModel.ShowBottomMenuViewModelCommand.Execute(null);
                ViewModel.ShowMatchListViewModelCommand.Execute(null);
            }

            // Gives UserDialogs this activity as the host for its dialogs.
            UserDialogs.Init(this);
        }

        protected override void OnDestroy()
        {
            // The connectivity event is static, so the destroyed activity is taken off it.
            Connectivity.ConnectivityChanged -= Connectivity_ConnectivityChanged;
            base.OnDestroy();
        }

        /// <summary>
        /// Switches between the hamburger toggle and a back arrow; while the back arrow
        /// is shown the drawer layout is locked closed
        /// </summary>
        ///<param name="enable"
        ///</param>
        // Задна стрелка -> спира да работи хамбургера
        // Hamburger toggle button -> back arrow
        public void ShowBackButton(bool enable)
        {
            if (enable)
            {
                DrawerLayout.SetDrawerLockMode(DrawerLayout.LockModeLockedClosed);
                _drawerToggle.DrawerIndicatorEnabled = false;
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);

                // The flag keeps repeated enables from creating new listeners. The disable branch
                // clears it, so the next enable registers a fresh one.
                if (!toolBarNavigationListenerIsRegistered)
                {
                    BottomNavigationView bottomNavigationView = FindViewById<BottomNavigationView>(Resource.Id.navigation);

                    _drawerToggle.ToolbarNavigationClickListener = new DrawerItemOnClickListener(bottomNavigationView.Menu, this);
                    toolBarNavigationListenerIsRegistered = true;
                }

                // Redraws the toolbar indicator so it matches the new DrawerIndicatorEnabled
                // value.
                _drawerToggle.SyncState();

            }
            else
            {
                DrawerLayout.SetDrawerLockMode(DrawerLayout.LockModeUnlocked);
                _drawerToggle.DrawerIndicatorEnabled = true;
                SupportActionBar.SetDisplayHomeAsUpEnabled(false);

                // Remove listener
                _drawerToggle.ToolbarNavigationClickListener = null;
                toolBarNavigationListenerIsRegistered = false;
                _drawerToggle.SyncState();
            }

        }

        /// <summary>
        /// Always shows "LansaNia", whatever page is open. Throws if the layout lacks toolbar or
        /// toolbar_title.
        /// </summary>
        public void SetToolbarTitle()
        {
            var mToolbar = (Toolbar)FindViewById(Resource.Id.toolbar);
            var title = mToolbar.FindViewById<TextView>(Resource.Id.toolbar_title);

            title.Text = "LansaNia";
        }

        /// <summary>
        /// All item menus should be returned by this(main) activity
        /// Clicking the hamburger menu returns with an android.Resource.Id.Home id
        ///</summary>
        ///<param name="item"
        ///</param>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// If the DrawerLayout is open when pressing the back button close it
        /// </summary>
        public override void OnBackPressed()
        {
            // DrawerLayout comes from FindViewById and may be null, in which case back is passed
            // straight to the base.
            if (this.DrawerLayout != null && this.DrawerLayout.IsDrawerOpen(GravityCompat.Start))
            {
                this.DrawerLayout.CloseDrawers();
            }
            else
            {
                base.OnBackPressed();
            }
        }

        /// <summary>
        /// Hides the soft keyboard and clears the focus from the current input
        /// only if their is one
        /// </summary>
        public void HideSoftKeyboard()
        {
            // With no focused view there is no window token to hide the keyboard from.
            if (this.CurrentFocus == null) return;
            var imm = (Android.Views.InputMethods.InputMethodManager)GetSystemService(
                Android.Content.Context.InputMethodService);
            imm.HideSoftInputFromWindow(this.CurrentFocus.WindowToken, Android.Views.InputMethods.HideSoftInputFlags.None);
            this.CurrentFocus.ClearFocus();
        }

        /// <summary>
        /// Checks for internet connectivity and is fired whenever the connection is changed 
        /// </summary>
        ///<param name="sender"
        ///</param>
        ///<param name="e"
        ///</param>
        private void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            // Only losing internet is signalled. Regaining it triggers nothing, and the label
            // fades out by itself.
            if (e.NetworkAccess != NetworkAccess.Internet)
                ConnectivityStartAnimation();
        }

        /// <summary>
        /// Fades the label in over 0–2000 ms, then out over 2000–4000 ms, for 4 s in total.
        /// </summary>
        private void ConnectivityStartAnimation()
        {
            Animation fadeInAnimation = new AlphaAnimation(0, 1);
            fadeInAnimation.Interpolator = new DecelerateInterpolator();
            fadeInAnimation.Duration = 2000;


            Animation fadeOutAnimation = new AlphaAnimation(1, 0);
            fadeOutAnimation.Interpolator = new AccelerateInterpolator();
            fadeOutAnimation.StartOffset = 2000;
            fadeOutAnimation.Duration = 2000;

            // false lets each child keep its own interpolator, decelerating on the fade-in and
            // accelerating on the fade-out.
            AnimationSet animation = new AnimationSet(false);
            animation.AddAnimation(fadeInAnimation);
            animation.AddAnimation(fadeOutAnimation);
            noInternetLbl.StartAnimation(animation);
        }
    }
}

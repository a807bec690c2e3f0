// Plain stand-in for Google's Material components: tabs, bottom navigation, navigation drawer menu
// and the app bar, keeping their state so the phone can show it and deliver taps.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;

namespace Google.Android.Material.AppBar
{
    public class AppBarLayout : LinearLayout
    {
        public AppBarLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public class OffsetChangedEventArgs : EventArgs
        {
            public OffsetChangedEventArgs(AppBarLayout appBarLayout, int verticalOffset)
            {
                VerticalOffset = verticalOffset;
            }

            public int VerticalOffset { get; }
        }

        /// <summary>
        /// Nothing in this stub raises this event. The real AppBarLayout raises it whenever the
        /// bar's vertical offset changes.
        /// </summary>
        public event EventHandler<OffsetChangedEventArgs> OffsetChanged;
    }
}

namespace Google.Android.Material.BottomNavigation
{
    public class BottomNavigationView : FrameLayout
    {
        private IOnNavigationItemSelectedListener _listener;

        public BottomNavigationView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Menu = new Menu(context, attrs.GetAttributeValue(null, "menu"));
            var first = Enumerable.Range(0, Menu.Size()).Select(Menu.GetItem).FirstOrDefault(i => i.IsVisible);
            first?.SetChecked(true);
        }

        public interface IOnNavigationItemSelectedListener
        {
            bool OnNavigationItemSelected(IMenuItem item);
        }

        public IMenu Menu { get; }

        public void SetOnNavigationItemSelectedListener(IOnNavigationItemSelectedListener listener) => _listener = listener;

        /// <summary>
        /// The user tapped an item: it becomes the selected one when the listener accepts it.
        /// </summary>
        public void Select(IMenuItem item)
        {
            if (_listener?.OnNavigationItemSelected(item) ?? true)
            {
                Enumerable.Range(0, Menu.Size()).Select(Menu.GetItem).ToList().ForEach(i => i.SetChecked(i == item));
            }
        }
    }
}

namespace Google.Android.Material.Navigation
{
    public class NavigationView : FrameLayout
    {
        private IOnNavigationItemSelectedListener _listener;

        public NavigationView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Menu = new Menu(context, attrs.GetAttributeValue(null, "menu"));
        }

        public interface IOnNavigationItemSelectedListener
        {
            bool OnNavigationItemSelected(IMenuItem item);
        }

        public IMenu Menu { get; }

        public void SetNavigationItemSelectedListener(IOnNavigationItemSelectedListener listener) => _listener = listener;

        public void Select(IMenuItem item) => _listener?.OnNavigationItemSelected(item);
    }
}

namespace Google.Android.Material.Tabs
{
    /// <summary>
    /// Tabs in a strip (its child 0), one tab view each. Selection goes to every listener: the one
    /// SetupWithViewPager adds and the one set with SetOnTabSelectedListener.
    /// </summary>
    public class TabLayout : FrameLayout
    {
        private readonly LinearLayout _strip;
        private readonly List<Tab> _tabs = new List<Tab>();
        private readonly List<IOnTabSelectedListener> _listeners = new List<IOnTabSelectedListener>();
        private IOnTabSelectedListener _setListener;

        public TabLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _strip = new LinearLayout(context);
            AddView(_strip);
        }

        public interface IOnTabSelectedListener
        {
            void OnTabReselected(Tab tab);

            void OnTabSelected(Tab tab);

            void OnTabUnselected(Tab tab);
        }

        public class Tab : Java.Lang.Object
        {
            internal Tab(TabLayout parent, int position, string text)
            {
                Parent = parent;
                Position = position;
                View = new LinearLayout(parent.Context) { Orientation = Orientation.Vertical };
                View.AddView(new TextView(parent.Context) { Text = text });
            }

            internal TabLayout Parent { get; }

            public int Position { get; }

            public LinearLayout View { get; }

            public bool IsSelected => Parent.SelectedTab == this;

            public Tab SetCustomView(global::Android.Views.View view)
            {
                View.RemoveAllViews();
                View.AddView(view);
                return this;
            }

            public void Select() => Parent.SelectTab(this);
        }

        public Tab SelectedTab { get; private set; }

        public int TabCount => _tabs.Count;

        /// <summary>
        /// A negative index throws here. The real TabLayout returns null for any index out of
        /// range.
        /// </summary>
        public Tab GetTabAt(int index) => index < _tabs.Count ? _tabs[index] : null;

        public void SetOnTabSelectedListener(IOnTabSelectedListener listener)
        {
            if (_setListener != null)
            {
                _listeners.Remove(_setListener);
            }
            _setListener = listener;
            if (listener != null)
            {
                _listeners.Add(listener);
            }
        }

        public void SetupWithViewPager(ViewPager viewPager)
        {
            _tabs.Clear();
            _strip.RemoveAllViews();
            for (var position = 0; position < viewPager.Adapter.Count; position++)
            {
                var tab = new Tab(this, position, viewPager.Adapter.GetPageTitle(position));
                _tabs.Add(tab);
                _strip.AddView(tab.View);
            }
            // Each call adds another pager listener and page listener and keeps those from earlier
            // calls. The real TabLayout replaces the listeners it added in an earlier setup.
            _listeners.Add(new PagerListener(viewPager));
            viewPager.AddOnPageChangeListener(new PageListener(this));
            SelectTab(GetTabAt(viewPager.CurrentItem));
        }

        private void SelectTab(Tab tab)
        {
            var previous = SelectedTab;
            // A null tab leaves the selection unchanged in this stub. The real TabLayout treats
            // null as clearing the selection and tells listeners that the old tab was unselected.
            if (tab == null)
            {
                return;
            }
            if (previous == tab)
            {
                _listeners.ToList().ForEach(l => l.OnTabReselected(tab));
                return;
            }
            SelectedTab = tab;
            if (previous != null)
            {
                _listeners.ToList().ForEach(l => l.OnTabUnselected(previous));
            }
            _listeners.ToList().ForEach(l => l.OnTabSelected(tab));
        }

        private class PagerListener : Java.Lang.Object, IOnTabSelectedListener
        {
            private readonly ViewPager _viewPager;

            public PagerListener(ViewPager viewPager)
            {
                _viewPager = viewPager;
            }

            public void OnTabReselected(Tab tab)
            {
            }

            public void OnTabSelected(Tab tab) => _viewPager.CurrentItem = tab.Position;

            public void OnTabUnselected(Tab tab)
            {
            }
        }

        private class PageListener : Java.Lang.Object, ViewPager.IOnPageChangeListener
        {
            private readonly TabLayout _tabLayout;

            public PageListener(TabLayout tabLayout)
            {
                _tabLayout = tabLayout;
            }

            public void OnPageScrollStateChanged(int state)
            {
            }

            public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
            {
            }

            public void OnPageSelected(int position)
            {
                if (_tabLayout.SelectedTab?.Position != position)
                {
                    _tabLayout.SelectTab(_tabLayout.GetTabAt(position));
                }
            }
        }
    }
}

// Plain stand-in for AndroidX: fragments with Android's lifecycle and back stack, the app bar,
// drawer, pager, recycler view and swipe refresh, keeping their state so the phone can show it.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using AndroidX.Fragment.App;

namespace AndroidX.Core.View
{
    public static class GravityCompat
    {
        public const int Start = 8388611;
    }
}

namespace AndroidX.Fragment.App
{
    public class Fragment : Java.Lang.Object
    {
        private FragmentManager _childFragmentManager;

        public FragmentActivity Activity { get; internal set; }

        public Context Context => Activity;

        public Android.Views.View View { get; internal set; }

        public FragmentManager FragmentManager { get; internal set; }

        public FragmentManager ChildFragmentManager => _childFragmentManager ??= new FragmentManager(Activity, this);

        internal bool Created { get; set; }

        internal ViewGroup Container { get; set; }

        public string GetString(int resId) => Activity.GetString(resId);

        public void StartActivity(Intent intent) => Activity.StartActivity(intent);

        public virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;

        public virtual void OnStart()
        {
        }

        public virtual void OnResume()
        {
        }

        public virtual void OnPause()
        {
        }

        public virtual void OnStop()
        {
        }

        public virtual void OnDestroyView()
        {
        }

        public virtual void OnDestroy()
        {
        }
    }

    public class FragmentTransaction
    {
        private readonly FragmentManager _manager;
        private int _containerId;
        private Fragment _fragment;
        private bool _addToBackStack;

        internal FragmentTransaction(FragmentManager manager)
        {
            _manager = manager;
        }

        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag = null)
        {
            _containerId = containerViewId;
            _fragment = fragment;
            return this;
        }

        public FragmentTransaction AddToBackStack(string name)
        {
            _addToBackStack = true;
            return this;
        }

        /// <summary>
        /// AndroidX's Commit only schedules the transaction and returns the back stack entry's id
        /// or a negative number; this stub runs the replace at once and returns 0, and ignores the
        /// tag and the back stack name.
        /// </summary>
        public int Commit()
        {
            _manager.Replace(_containerId, _fragment, _addToBackStack);
            return 0;
        }
    }

    /// <summary>
    /// Runs transactions at once: a replaced fragment kept for the back stack only loses its view.
    /// </summary>
    public class FragmentManager
    {
        private readonly FragmentActivity _activity;
        private readonly Fragment _parent;
        private readonly List<Fragment> _added = new List<Fragment>();
        private readonly Stack<(ViewGroup Container, List<Fragment> Removed, Fragment Added)> _backStack = new Stack<(ViewGroup, List<Fragment>, Fragment)>();

        internal FragmentManager(FragmentActivity activity, Fragment parent)
        {
            _activity = activity;
            _parent = parent;
        }

        public IReadOnlyList<Fragment> Fragments => _added;

        public int BackStackEntryCount => _backStack.Count;

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        internal void Replace(int containerId, Fragment fragment, bool addToBackStack)
        {
            var container = (ViewGroup)(_parent == null ? _activity.FindViewById(containerId) : _parent.View.FindViewById(containerId))
                ?? throw new InvalidOperationException($"No view 0x{containerId:x8} to show {fragment.GetType().Name} in");
            var removed = _added.Where(f => f.Container == container).ToList();
            foreach (var old in removed)
            {
                _added.Remove(old);
                if (addToBackStack)
                {
                    DestroyView(old);
                }
                else
                {
                    Destroy(old);
                }
            }
            if (addToBackStack)
            {
                _backStack.Push((container, removed, fragment));
            }
            Add(container, fragment);
        }

        public bool PopBackStackImmediate()
        {
            if (_backStack.Count == 0)
            {
                return false;
            }
            var (container, removed, added) = _backStack.Pop();
            _added.Remove(added);
            Destroy(added);
            removed.ForEach(f => Add(container, f));
            return true;
        }

        /// <summary>
        /// Runs OnCreate (first time only), OnCreateView, OnStart and OnResume at once with a null
        /// bundle; AndroidX also calls OnViewCreated and other callbacks, which this stub never
        /// does.
        /// </summary>
        public void Add(ViewGroup container, Fragment fragment)
        {
            fragment.Activity = _activity;
            fragment.FragmentManager = this;
            fragment.Container = container;
            _added.Add(fragment);
            if (!fragment.Created)
            {
                fragment.Created = true;
                fragment.OnCreate(null);
            }
            fragment.View = fragment.OnCreateView(LayoutInflater.From(_activity), container, null);
            if (fragment.View != null)
            {
                container.AddView(fragment.View);
            }
            fragment.OnStart();
            fragment.OnResume();
        }

        public void Remove(Fragment fragment)
        {
            if (_added.Remove(fragment))
            {
                Destroy(fragment);
            }
        }

        private static void DestroyView(Fragment fragment)
        {
            if (fragment.View == null)
            {
                return;
            }
            fragment.OnPause();
            fragment.OnStop();
            fragment.ChildFragmentManager.DestroyAll();
            fragment.OnDestroyView();
            fragment.Container.RemoveView(fragment.View);
            fragment.View = null;
        }

        private static void Destroy(Fragment fragment)
        {
            DestroyView(fragment);
            fragment.OnDestroy();
        }

        internal void DestroyAll()
        {
            _added.ToList().ForEach(Remove);
            _backStack.Clear();
        }
    }

    public class FragmentActivity : Activity
    {
        private FragmentManager _fragmentManager;

        public FragmentManager SupportFragmentManager => _fragmentManager ??= new FragmentManager(this, null);

        public override void OnBackPressed()
        {
            if (!SupportFragmentManager.PopBackStackImmediate())
            {
                base.OnBackPressed();
            }
        }
    }
}

namespace AndroidX.AppCompat.App
{
    public class ActionBar
    {
        public bool DisplayHomeAsUpEnabled { get; private set; }

        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) => DisplayHomeAsUpEnabled = showHomeAsUp;
    }

    public class AppCompatActivity : FragmentActivity
    {
        public ActionBar SupportActionBar { get; private set; }

        /// <summary>
        /// The toolbar is ignored here; AppCompat makes it the activity's action bar.
        /// </summary>
        public void SetSupportActionBar(AndroidX.AppCompat.Widget.Toolbar toolbar) => SupportActionBar = new ActionBar();
    }

    /// <summary>
    /// The toolbar's button: the drawer's menu icon, or while the indicator is off the back arrow.
    /// </summary>
    public class ActionBarDrawerToggle : Java.Lang.Object, AndroidX.DrawerLayout.Widget.DrawerLayout.IDrawerListener
    {
        private readonly AndroidX.DrawerLayout.Widget.DrawerLayout _drawerLayout;
        private readonly AndroidX.AppCompat.Widget.Toolbar _toolbar;

        public ActionBarDrawerToggle(Activity activity, AndroidX.DrawerLayout.Widget.DrawerLayout drawerLayout, AndroidX.AppCompat.Widget.Toolbar toolbar, int openDrawerContentDescRes, int closeDrawerContentDescRes)
        {
            _drawerLayout = drawerLayout;
            _toolbar = toolbar;
            toolbar.NavigationClick = OnNavigationClick;
        }

        public bool DrawerIndicatorEnabled { get; set; } = true;

        public Android.Views.View.IOnClickListener ToolbarNavigationClickListener { get; set; }

        private void OnNavigationClick()
        {
            if (!DrawerIndicatorEnabled)
            {
                ToolbarNavigationClickListener?.OnClick(_toolbar);
            }
            else if (_drawerLayout.IsDrawerOpen(AndroidX.Core.View.GravityCompat.Start))
            {
                _drawerLayout.CloseDrawers();
            }
            else
            {
                _drawerLayout.OpenDrawer(AndroidX.Core.View.GravityCompat.Start);
            }
        }

        public void SyncState() => _toolbar.NavigationIcon = DrawerIndicatorEnabled ? "menu" : "back";

        public virtual void OnDrawerOpened(Android.Views.View drawerView)
        {
        }

        public virtual void OnDrawerClosed(Android.Views.View drawerView)
        {
        }
    }
}

namespace AndroidX.AppCompat.Widget
{
    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public string NavigationIcon { get; set; }

        internal Action NavigationClick { get; set; }

        /// <summary>
        /// The user tapped the toolbar's navigation button.
        /// </summary>
        public void PerformNavigationClick() => NavigationClick?.Invoke();
    }
}

namespace AndroidX.DrawerLayout.Widget
{
    public class DrawerLayout : ViewGroup
    {
        public const int LockModeUnlocked = 0;
        public const int LockModeLockedClosed = 1;

        private readonly List<IDrawerListener> _listeners = new List<IDrawerListener>();
        private bool _open;

        public DrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public interface IDrawerListener
        {
            void OnDrawerOpened(Android.Views.View drawerView);

            void OnDrawerClosed(Android.Views.View drawerView);
        }

        public int LockMode { get; private set; }

        public Android.Views.View Drawer => Children.FirstOrDefault(c => c.LayoutGravity == "start") ?? GetChildAt(1);

        public void AddDrawerListener(IDrawerListener listener) => _listeners.Add(listener);

        /// <summary>
        /// Gravity is ignored here and in OpenDrawer; DrawerLayout checks the drawer at that
        /// gravity.
        /// </summary>
        public bool IsDrawerOpen(int gravity) => _open;

        public void OpenDrawer(int gravity)
        {
            // A drawer locked closed refuses OpenDrawer here, whereas DrawerLayout still lets the
            // app open it from code; listeners also fire at once rather than after the slide
            // animation ends.
            if (_open || LockMode == LockModeLockedClosed)
            {
                return;
            }
            _open = true;
            _listeners.ToList().ForEach(l => l.OnDrawerOpened(Drawer));
        }

        public void CloseDrawers()
        {
            if (!_open)
            {
                return;
            }
            // As on Android, only the main thread may touch the views it shows.
            if (ActivityThread.MainLoop != null && System.Threading.SynchronizationContext.Current != ActivityThread.MainLoop)
            {
                throw new Java.Lang.Exception("Only the original thread that created a view hierarchy can touch its views.");
            }
            _open = false;
            _listeners.ToList().ForEach(l => l.OnDrawerClosed(Drawer));
        }

        public void SetDrawerLockMode(int lockMode)
        {
            LockMode = lockMode;
            if (lockMode == LockModeLockedClosed)
            {
                CloseDrawers();
            }
        }
    }
}

namespace AndroidX.SwipeRefreshLayout.Widget
{
    public class SwipeRefreshLayout : ViewGroup
    {
        public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public bool Refreshing { get; set; }

        public event EventHandler Refresh;

        /// <summary>
        /// The user pulled the list down.
        /// </summary>
        public void Pull()
        {
            if (Enabled)
            {
                Refreshing = true;
                Refresh?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}

namespace AndroidX.ViewPager.Widget
{
    public abstract class PagerAdapter : Java.Lang.Object
    {
        public abstract int Count { get; }

        public abstract Java.Lang.Object InstantiateItem(ViewGroup container, int position);

        public abstract void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object);

        public abstract bool IsViewFromObject(Android.Views.View view, Java.Lang.Object @object);

        public virtual string GetPageTitle(int position) => null;
    }

    /// <summary>
    /// Keeps the current page and one page each side, as Android's default offscreen limit does.
    /// </summary>
    public class ViewPager : ViewGroup
    {
        private readonly List<IOnPageChangeListener> _listeners = new List<IOnPageChangeListener>();
        private readonly Dictionary<int, Java.Lang.Object> _pages = new Dictionary<int, Java.Lang.Object>();
        private PagerAdapter _adapter;
        private int _currentItem;

        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public interface IOnPageChangeListener
        {
            void OnPageScrollStateChanged(int state);

            void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels);

            void OnPageSelected(int position);
        }

        public PagerAdapter Adapter
        {
            get => _adapter;
            set
            {
                _adapter = value;
                _currentItem = 0;
                Populate();
            }
        }

        public int CurrentItem
        {
            get => _currentItem;
            set
            {
                // There is no clamping here: ViewPager keeps the item within 0 to Count - 1, but
                // this stores any int and passes it to OnPageSelected.
                if (value == _currentItem)
                {
                    return;
                }
                _currentItem = value;
                Populate();
                _listeners.ToList().ForEach(l => l.OnPageSelected(value));
            }
        }

        public Android.Views.View CurrentView =>
            _pages.TryGetValue(_currentItem, out var page) ? Children.FirstOrDefault(v => _adapter.IsViewFromObject(v, page)) : null;

        public void AddOnPageChangeListener(IOnPageChangeListener listener) => _listeners.Add(listener);

        private void Populate()
        {
            foreach (var position in _pages.Keys.Where(p => Math.Abs(p - _currentItem) > 1).ToList())
            {
                _adapter.DestroyItem(this, position, _pages[position]);
                _pages.Remove(position);
            }
            foreach (var position in new[] { _currentItem, _currentItem - 1, _currentItem + 1 })
            {
                if (position >= 0 && position < (_adapter?.Count ?? 0) && !_pages.ContainsKey(position))
                {
                    _pages[position] = _adapter.InstantiateItem(this, position);
                }
            }
        }
    }
}

namespace AndroidX.RecyclerView.Widget
{
    /// <summary>
    /// Lays out every row at once; the first rows count as on screen until the user scrolls to the end.
    /// </summary>
    public class RecyclerView : ViewGroup
    {
        public const int RowsOnScreen = 6;

        private readonly List<OnScrollListener> _scrollListeners = new List<OnScrollListener>();
        private readonly List<ViewHolder> _holders = new List<ViewHolder>();
        private Adapter _adapter;
        private LayoutManager _layoutManager;

        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public abstract class Adapter : Java.Lang.Object
        {
            internal RecyclerView Owner { get; set; }

            public abstract int ItemCount { get; }

            public virtual int GetItemViewType(int position) => 0;

            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);

            public abstract void OnBindViewHolder(ViewHolder holder, int position);

            public void NotifyDataSetChanged() => Owner?.RequestLayout();
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(Android.Views.View itemView)
            {
                ItemView = itemView;
            }

            public Android.Views.View ItemView { get; }

            public int AdapterPosition { get; internal set; }
        }

        public abstract class LayoutManager : Java.Lang.Object
        {
            internal RecyclerView Owner { get; set; }

            public int ItemCount => Owner?.GetAdapter()?.ItemCount ?? 0;

            public virtual void OnLayoutChildren(Recycler recycler, State state)
            {
            }

            public void AddView(Android.Views.View child) => Owner.AddView(child);
        }

        public class Recycler
        {
            private readonly RecyclerView _owner;

            internal Recycler(RecyclerView owner)
            {
                _owner = owner;
            }

            public Android.Views.View GetViewForPosition(int position)
            {
                var adapter = _owner._adapter;
                // This always creates a new holder, whereas RecyclerView reuses recycled views, so
                // OnCreateViewHolder runs here once per row on every layout.
                var holder = adapter.OnCreateViewHolder(_owner, adapter.GetItemViewType(position));
                holder.AdapterPosition = position;
                adapter.OnBindViewHolder(holder, position);
                _owner._holders.Add(holder);
                return holder.ItemView;
            }
        }

        public class State
        {
            internal State(int itemCount)
            {
                ItemCount = itemCount;
            }

            public int ItemCount { get; }
        }

        public abstract class ItemDecoration : Java.Lang.Object
        {
        }

        public abstract class OnScrollListener : Java.Lang.Object
        {
            public virtual void OnScrolled(RecyclerView recyclerView, int dx, int dy)
            {
            }
        }

        public bool HasFixedSize { get; set; }

        public int LastVisiblePosition { get; private set; }

        public IReadOnlyList<ViewHolder> Holders => _holders;

        public Adapter GetAdapter() => _adapter;

        public void SetAdapter(Adapter adapter)
        {
            _adapter = adapter;
            if (adapter != null)
            {
                adapter.Owner = this;
            }
            RequestLayout();
        }

        public LayoutManager GetLayoutManager() => _layoutManager;

        public void SetLayoutManager(LayoutManager layoutManager)
        {
            _layoutManager = layoutManager;
            layoutManager.Owner = this;
            RequestLayout();
        }

        /// <summary>
        /// The body is empty, so decorations such as DividerItemDecoration draw nothing here,
        /// unlike RecyclerView.
        /// </summary>
        public void AddItemDecoration(ItemDecoration decoration)
        {
        }

        public void AddOnScrollListener(OnScrollListener listener) => _scrollListeners.Add(listener);

        /// <summary>
        /// RecyclerView schedules layout for a later pass; here it happens at once, dropping every
        /// row and holder and binding every row again.
        /// </summary>
        public void RequestLayout()
        {
            RemoveAllViews();
            _holders.Clear();
            if (_adapter == null || _layoutManager == null)
            {
                return;
            }
            _layoutManager.OnLayoutChildren(new Recycler(this), new State(_adapter.ItemCount));
            // On a first layout of 20 rows, Max(0 + 1, 6) = 6 and Min(20, 6) - 1 = 5. After
            // ScrollToEnd on those rows the value is 19, and a relayout with 30 rows gives Min(30,
            // Max(20, 6)) - 1 = 19, so the old last row stays last visible. With no rows the
            // result is -1.
            LastVisiblePosition = Math.Min(_adapter.ItemCount, Math.Max(LastVisiblePosition + 1, RowsOnScreen)) - 1;
        }

        /// <summary>
        /// The user scrolled the list down to its last row.
        /// </summary>
        public void ScrollToEnd()
        {
            LastVisiblePosition = (_adapter?.ItemCount ?? 0) - 1;
            _scrollListeners.ToList().ForEach(l => l.OnScrolled(this, 0, 1));
        }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;

        public LinearLayoutManager(Context context) : this(context, Vertical, false)
        {
        }

        public LinearLayoutManager(Context context, int orientation, bool reverseLayout)
        {
            Orientation = orientation;
        }

        public int Orientation { get; }

        /// <summary>
        /// Orientation, reverseLayout and context change nothing here: every row is added in order,
        /// unlike LinearLayoutManager, which lays out only the rows that fit.
        /// </summary>
        public override void OnLayoutChildren(RecyclerView.Recycler recycler, RecyclerView.State state)
        {
            for (var position = 0; position < state.ItemCount; position++)
            {
                AddView(recycler.GetViewForPosition(position));
            }
        }

        /// <summary>
        /// Before any adapter is set this gives 0, while LinearLayoutManager gives -1 when no row
        /// is shown.
        /// </summary>
        public int FindLastVisibleItemPosition() => Owner?.LastVisiblePosition ?? -1;
    }

    public class DividerItemDecoration : RecyclerView.ItemDecoration
    {
        public const int Vertical = 1;

        /// <summary>
        /// Draws no divider, and the orientation and context are ignored.
        /// </summary>
        public DividerItemDecoration(Context context, int orientation)
        {
        }
    }
}

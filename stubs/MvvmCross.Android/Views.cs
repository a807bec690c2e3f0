// Stand-in for MvvmCross's Android views, presenter and setup: activities and fragments bound to
// their view models, shown where their presentation attributes say.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Converters;
using MvvmCross.Core;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Droid.Support.V7.AppCompat;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Plugin.Visibility;
using MvvmCross.Presenters;
using MvvmCross.Presenters.Attributes;
using MvvmCross.ViewModels;

namespace MvvmCross.Platforms.Android.Presenters.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public class MvxActivityPresentationAttribute : MvxBasePresentationAttribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class MvxFragmentPresentationAttribute : MvxBasePresentationAttribute
    {
        /// <summary>
        /// MvvmCross defaults the fragment content id to Android's content frame
        /// (Android.Resource.Id.Content), but this stub defaults it to 0.
        /// </summary>
        public MvxFragmentPresentationAttribute(Type activityHostViewModelType = null, int fragmentContentId = 0, bool addToBackStack = false)
        {
            ActivityHostViewModelType = activityHostViewModelType;
            FragmentContentId = fragmentContentId;
            AddToBackStack = addToBackStack;
        }

        public Type ActivityHostViewModelType { get; }

        public int FragmentContentId { get; }

        public bool AddToBackStack { get; }
    }
}

namespace MvvmCross.Platforms.Android.Presenters
{
    /// <summary>
    /// Shows a view model's view: its activity, or its fragment in the host activity's container.
    /// </summary>
    public class MvxAndroidViewPresenter : IMvxViewPresenter
    {
        private readonly Assembly[] _viewAssemblies;

        public MvxAndroidViewPresenter(IEnumerable<Assembly> viewAssemblies)
        {
            _viewAssemblies = viewAssemblies.ToArray();
        }

        public void Show(MvxViewModelRequest request)
        {
            var viewModel = MvxViewModelLoader.Load(request);
            var viewType = _viewAssemblies.SelectMany(a => a.GetTypes())
                .First(t => !t.IsAbstract && t.GetCustomAttribute<MvxBasePresentationAttribute>() != null && ViewModelTypeOf(t) == request.ViewModelType);
            if (typeof(Activity).IsAssignableFrom(viewType))
            {
                // A single-top activity already on top takes the new view model, as Android hands it the intent.
                if (ActivityThread.Top is MvxAppCompatActivity top && viewType.IsInstanceOfType(top)
                    && viewType.GetCustomAttribute<ActivityAttribute>()?.LaunchMode == global::Android.Content.PM.LaunchMode.SingleTop)
                {
                    top.ViewModel = viewModel;
                }
                else
                {
                    ActivityThread.StartActivity(viewType, a => ((MvxAppCompatActivity)a).ViewModel = viewModel);
                }
                return;
            }
            var attribute = viewType.GetCustomAttribute<MvxFragmentPresentationAttribute>();
            var host = ActivityThread.Activities.OfType<MvxAppCompatActivity>()
                .Last(a => attribute.ActivityHostViewModelType == null || attribute.ActivityHostViewModelType.IsInstanceOfType(a.ViewModel));
            var fragment = (MvxFragment)Activator.CreateInstance(viewType);
            fragment.ViewModel = viewModel;
            var transaction = host.SupportFragmentManager.BeginTransaction().Replace(attribute.FragmentContentId, fragment, viewType.Name);
            if (attribute.AddToBackStack)
            {
                transaction.AddToBackStack(viewType.Name);
            }
            transaction.Commit();
        }

        private static Type ViewModelTypeOf(Type viewType)
        {
            for (var type = viewType; type != null; type = type.BaseType)
            {
                if (type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(MvxFragment<>) || type.GetGenericTypeDefinition() == typeof(MvxAppCompatActivity<>)))
                {
                    return type.GetGenericArguments()[0];
                }
            }
            return null;
        }
    }
}

namespace MvvmCross.Droid.Support.V4
{
    public class MvxFragment : Fragment, IMvxBindingContextOwner
    {
        private IMvxViewModel _viewModel;

        public IMvxAndroidBindingContext BindingContext { get; } = new MvxAndroidBindingContext();

        IMvxBindingContext IMvxBindingContextOwner.BindingContext => BindingContext;

        public IMvxViewModel ViewModel
        {
            get => _viewModel;
            set
            {
                _viewModel = value;
                BindingContext.DataContext = value;
            }
        }

        public override void OnDestroyView()
        {
            BindingContext.ClearAllBindings();
            base.OnDestroyView();
        }

        public override void OnDestroy()
        {
            ViewModel?.ViewDestroy(true);
            base.OnDestroy();
        }
    }

    public class MvxFragment<TViewModel> : MvxFragment where TViewModel : class, IMvxViewModel
    {
        public new TViewModel ViewModel
        {
            get => (TViewModel)base.ViewModel;
            set => base.ViewModel = value;
        }
    }

    public class MvxViewPagerFragmentInfo
    {
        public MvxViewPagerFragmentInfo(string title, string tag, Type fragmentType, MvxViewModelRequest request)
        {
            Title = title;
            Tag = tag;
            FragmentType = fragmentType;
            Request = request;
        }

        public string Title { get; }

        public string Tag { get; }

        public Type FragmentType { get; }

        public MvxViewModelRequest Request { get; }
    }

    /// <summary>
    /// Each page is a fragment whose view model is made from the page's request.
    /// </summary>
    public class MvxCachingFragmentStatePagerAdapter : PagerAdapter
    {
        private readonly FragmentManager _fragmentManager;
        private readonly List<MvxViewPagerFragmentInfo> _fragmentsInfo;

        public MvxCachingFragmentStatePagerAdapter(Context context, FragmentManager fragmentManager, List<MvxViewPagerFragmentInfo> fragmentsInfo)
        {
            _fragmentManager = fragmentManager;
            _fragmentsInfo = fragmentsInfo;
        }

        public override int Count => _fragmentsInfo.Count;

        /// <summary>
        /// Each call builds a new fragment and loads a new view model, and DestroyItem keeps
        /// nothing. MvvmCross's caching adapter instead saves each page's fragment state and
        /// restores it when the page comes back.
        /// </summary>
        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            var info = _fragmentsInfo[position];
            var fragment = (Fragment)Activator.CreateInstance(info.FragmentType);
            if (fragment is MvxFragment mvxFragment)
            {
                mvxFragment.ViewModel = MvxViewModelLoader.Load(info.Request);
            }
            _fragmentManager.Add(container, fragment);
            return fragment;
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) => _fragmentManager.Remove((Fragment)@object);

        public override bool IsViewFromObject(View view, Java.Lang.Object @object) => ((Fragment)@object).View == view;

        public override string GetPageTitle(int position) => _fragmentsInfo[position].Title;
    }

    public class MvxSwipeRefreshLayout : AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout
    {
        public MvxSwipeRefreshLayout(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs)
        {
            Refresh += (sender, e) => RefreshCommand?.Execute(null);
        }

        public System.Windows.Input.ICommand RefreshCommand { get; set; }
    }
}

namespace MvvmCross.Droid.Support.V7.AppCompat
{
    public class MvxAppCompatActivity : AppCompatActivity, IMvxBindingContextOwner
    {
        private IMvxViewModel _viewModel;

        public IMvxAndroidBindingContext BindingContext { get; } = new MvxAndroidBindingContext();

        IMvxBindingContext IMvxBindingContextOwner.BindingContext => BindingContext;

        public IMvxViewModel ViewModel
        {
            get => _viewModel;
            set
            {
                _viewModel = value;
                BindingContext.DataContext = value;
            }
        }

        /// <summary>
        /// Started by the phone with no view model, the activity runs the app start, whose navigation gives it one.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // In MvvmCross the activity loads its view model from the request carried in its
            // intent. In this stub the presenter sets the view model directly, and when none has
            // been set, the app start runs synchronously here.
            if (ViewModel == null)
            {
                Mvx.IoCProvider.Resolve<IMvxAppStart>().StartAsync().GetAwaiter().GetResult();
            }
            base.OnCreate(savedInstanceState);
        }

        public override void SetContentView(int layoutResId)
        {
            SetContentView(BindingContext.BindingInflate(this, layoutResId, Content, false));
        }
    }

    public class MvxAppCompatActivity<TViewModel> : MvxAppCompatActivity where TViewModel : class, IMvxViewModel
    {
        public new TViewModel ViewModel
        {
            get => (TViewModel)base.ViewModel;
            set => base.ViewModel = value;
        }
    }

    public class ActionBarDrawerEventArgs : EventArgs
    {
        public ActionBarDrawerEventArgs(View drawerView)
        {
            DrawerView = drawerView;
        }

        public View DrawerView { get; }
    }

    public class MvxActionBarDrawerToggle : ActionBarDrawerToggle
    {
        public MvxActionBarDrawerToggle(Activity activity, AndroidX.DrawerLayout.Widget.DrawerLayout drawerLayout, AndroidX.AppCompat.Widget.Toolbar toolbar, int openDrawerContentDescRes, int closeDrawerContentDescRes)
            : base(activity, drawerLayout, toolbar, openDrawerContentDescRes, closeDrawerContentDescRes)
        {
        }

        public event EventHandler<ActionBarDrawerEventArgs> DrawerOpened;

        public event EventHandler<ActionBarDrawerEventArgs> DrawerClosed;

        /// <summary>
        /// MvvmCross's toggle raises these events and then calls the base method. These overrides
        /// only raise the event, so ActionBarDrawerToggle's own handling of opening and closing is
        /// skipped.
        /// </summary>
        public override void OnDrawerOpened(View drawerView) => DrawerOpened?.Invoke(this, new ActionBarDrawerEventArgs(drawerView));

        public override void OnDrawerClosed(View drawerView) => DrawerClosed?.Invoke(this, new ActionBarDrawerEventArgs(drawerView));
    }

    /// <summary>
    /// MvvmCross on Android: the view presenter over the app's views, the binding registries, and the
    /// main thread this setup runs on.
    /// </summary>
    public class MvxAppCompatSetup<TApplication> : MvxSetup<TApplication> where TApplication : class, IMvxApplication, new()
    {
        protected virtual IEnumerable<Assembly> GetViewAssemblies() => new[] { GetType().Assembly };

        protected override IMvxViewPresenter CreateViewPresenter() => new MvxAndroidViewPresenter(GetViewAssemblies());

        protected override void FillValueConverters(IMvxValueConverterRegistry registry)
        {
            registry.AddOrOverwrite("Visibility", new MvxVisibilityValueConverter());
            MvxBindingSetup.Converters = (MvxValueConverterRegistry)registry;
        }

        protected virtual void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
        }

        protected override void InitializeFirstChance(MvvmCross.IoC.IMvxIoCProvider iocProvider)
        {
            MvxBindingSetup.Targets = new MvxTargetBindingFactoryRegistry();
            iocProvider.RegisterSingleton<IMvxTargetBindingFactoryRegistry>(MvxBindingSetup.Targets);
            FillTargetFactories(MvxBindingSetup.Targets);
        }
    }

    public class MvxAppCompatApplication<TSetup, TApplication> : Application
        where TSetup : MvxAppCompatSetup<TApplication>, new() where TApplication : class, IMvxApplication, new()
    {
        public MvxAppCompatApplication(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();
            new TSetup().Initialize();
        }
    }
}

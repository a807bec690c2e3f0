// Plain stand-in for Android's app model: context, resources read from the app's own Resources folder,
// the application, activities and their lifecycle, intents, and the launcher that starts the app
// from its manifest as the phone does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
    }

    public enum BuildVersionCodes
    {
        Lollipop = 21,
        NMr1 = 25,
        Q = 29
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// Fixed at Q whatever the device, whereas Build.VERSION.SdkInt reports the running
            /// device's level.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Q;
        }
    }

    public interface IBinder
    {
    }
}

namespace Android.Content.PM
{
    public enum LaunchMode
    {
        Multiple,
        SingleTop,
        SingleTask,
        SingleInstance
    }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 128,
        ScreenSize = 1024
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        private readonly string _text;

        private Uri(string text)
        {
            _text = text;
        }

        public static Uri Parse(string text) => new Uri(text);

        /// <summary>
        /// Text with no colon returns itself as the scheme, where Android's Uri gives null for a
        /// relative reference.
        /// </summary>
        public string Scheme => _text.Split(':')[0];

        public override string ToString() => _text;
    }
}

namespace Android.Content.Res
{
    /// <summary>
    /// The app's resources: ids from its generated Resource class, files from its Resources folder.
    /// </summary>
    public class Resources
    {
        private static Type _resourceClass;

        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();

        public static Type ResourceClass
        {
            get
            {
                return _resourceClass ??= AppDomain.CurrentDomain.GetAssemblies()
                    .Where(a => !a.IsDynamic)
                    .SelectMany(a => a.GetTypes())
                    .First(t => t.Name == "Resource" && t.GetNestedType("Layout") != null);
            }
        }

        private static IEnumerable<FieldInfo> Fields(string type)
        {
            var nested = ResourceClass.GetNestedTypes().FirstOrDefault(t => string.Equals(t.Name, type, StringComparison.OrdinalIgnoreCase));
            return nested?.GetFields(BindingFlags.Public | BindingFlags.Static) ?? Enumerable.Empty<FieldInfo>();
        }

        /// <summary>
        /// The id of "@type/name" (any case), or 0.
        /// </summary>
        public static int IdOf(string type, string name)
        {
            var field = Fields(type).FirstOrDefault(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
            return field == null ? 0 : (int)field.GetValue(null);
        }

        public static string NameOf(string type, int id)
        {
            return Fields(type).FirstOrDefault(f => (int)f.GetValue(null) == id)?.Name;
        }

        /// <summary>
        /// "@type/name" or "@+type/name" to an id; anything else to 0.
        /// </summary>
        public static int IdOfReference(string reference)
        {
            if (reference == null || !reference.StartsWith("@"))
            {
                return 0;
            }
            var parts = reference.TrimStart('@', '+').Split('/');
            return parts.Length == 2 ? IdOf(parts[0], parts[1]) : 0;
        }

        public static XElement LoadXml(string type, int id)
        {
            var name = NameOf(type, id) ?? throw new ArgumentException($"No {type} resource 0x{id:x8}");
            var folder = Path.Combine(AppContext.BaseDirectory, "Resources", type.ToLowerInvariant());
            var file = Directory.GetFiles(folder, "*.xml")
                .First(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase));
            return XElement.Load(file);
        }

        public string GetString(int id)
        {
            var name = NameOf("String", id);
            var folder = Path.Combine(AppContext.BaseDirectory, "Resources", "values");
            // A name with no string element throws InvalidOperationException from First, not
            // Resources.NotFoundException as on Android.
            return Directory.GetFiles(folder, "*.xml").SelectMany(f => XElement.Load(f).Elements("string"))
                .First(e => (string)e.Attribute("name") == name).Value.Replace("\\'", "'");
        }

        /// <summary>
        /// A text attribute's value: "@string/name" is looked up, anything else is the text itself.
        /// </summary>
        public string Resolve(string value)
        {
            return value != null && value.StartsWith("@string/") ? GetString(IdOfReference(value)) : value;
        }
    }
}

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string InputMethodService = "input_method";

        private static readonly Resources _resources = new Resources();

        public virtual Resources Resources => _resources;

        public string GetString(int resId) => Resources.GetString(resId);

        /// <summary>
        /// Every name gets a new InputMethodManager, whereas Android returns the service that the
        /// name asks for, or null for an unknown name.
        /// </summary>
        public virtual Java.Lang.Object GetSystemService(string name) => new Android.Views.InputMethods.InputMethodManager();

        /// <summary>
        /// Every intent goes to ActivityThread.Start, which accepts only VIEW of http or https
        /// links, so an intent for one of the app's own activities is refused too.
        /// </summary>
        public virtual void StartActivity(Intent intent) => ActivityThread.Start(intent);
    }

    [Flags]
    public enum ActivityFlags
    {
        NewTask = 0x10000000
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public string Action { get; }

        public Android.Net.Uri Data { get; }

        public ActivityFlags Flags { get; private set; }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }
    }

    public class ActivityNotFoundException : Java.Lang.Exception
    {
        public ActivityNotFoundException(string message) : base(message)
        {
        }
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Name { get; set; }

        public string Label { get; set; }

        public string Theme { get; set; }

        public bool MainLauncher { get; set; }

        public Android.Content.PM.LaunchMode LaunchMode { get; set; }

        public Android.Views.SoftInput WindowSoftInputMode { get; set; }

        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ApplicationAttribute : Attribute
    {
        public string Name { get; set; }
    }

    public class Application : Context
    {
        public Application(IntPtr handle, JniHandleOwnership transfer)
        {
        }

        public static Context Context { get; internal set; }

        public virtual void OnCreate()
        {
        }
    }

    public class Activity : Context
    {
        private readonly Android.Widget.FrameLayout _content;

        public Activity()
        {
            _content = new Android.Widget.FrameLayout(this);
        }

        public ViewGroup Content => _content;

        public LayoutInflater LayoutInflater => LayoutInflater.From(this);

        /// <summary>
        /// Always null here; Android gives the focused view, if there is one.
        /// </summary>
        public View CurrentFocus => null;

        public virtual void SetContentView(int layoutResId)
        {
            SetContentView(LayoutInflater.Inflate(layoutResId, _content, false));
        }

        public void SetContentView(View view)
        {
            _content.RemoveAllViews();
            _content.AddView(view);
        }

        public T FindViewById<T>(int id) where T : View => _content.FindViewById<T>(id);

        public View FindViewById(int id) => _content.FindViewById(id);

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public virtual void OnBackPressed() => Finish();

        public void Finish()
        {
            // The callbacks run at once and the activity leaves Activities, whereas Android
            // finishes an activity later, after the current work.
            OnPause();
            OnStop();
            OnDestroy();
            ActivityThread.Activities.Remove(this);
        }

        internal void PerformStart(Bundle savedInstanceState)
        {
            OnCreate(savedInstanceState);
            OnStart();
            OnResume();
        }
    }

    /// <summary>
    /// The phone's side of the app: starts it from its manifest, keeps its activities, takes the back
    /// key, and tells what the app asked of the phone outside itself.
    /// </summary>
    public static class ActivityThread
    {
        public static readonly List<Activity> Activities = new List<Activity>();

        public static Activity Top => Activities.LastOrDefault();

        public static event Action<string> Outside;

        /// <summary>
        /// The phone's main loop; work posted to it runs later on the main thread.
        /// </summary>
        public static System.Threading.SynchronizationContext MainLoop { get; set; }

        public static void Post(Action action)
        {
            // Without a MainLoop the action runs at once on the caller's thread, whereas Android's
            // Handler.post always queues it.
            if (MainLoop == null)
            {
                action();
            }
            else
            {
                MainLoop.Post(_ => action(), null);
            }
        }

        public static void Report(string what) => Outside?.Invoke(what);

        /// <summary>
        /// Makes the manifest's application, runs its OnCreate, then starts its launcher activity.
        /// </summary>
        public static void Launch(string manifestPath)
        {
            Activities.Clear();
            XNamespace android = "http://schemas.android.com/apk/res/android";
            var application = XElement.Load(manifestPath).Element("application");
            var launcher = application.Elements("activity").First(a => a.Descendants("action")
                .Any(x => (string)x.Attribute(android + "name") == "android.intent.action.MAIN"));
            var types = AppTypes();
            var appType = types.First(t => string.Equals(t.GetCustomAttribute<ApplicationAttribute>()?.Name, (string)application.Attribute(android + "name"), StringComparison.OrdinalIgnoreCase));
            var activityType = types.First(t => string.Equals(t.GetCustomAttribute<ActivityAttribute>()?.Name, (string)launcher.Attribute(android + "name"), StringComparison.OrdinalIgnoreCase));
            var app = (Application)Activator.CreateInstance(appType, IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
            Application.Context = app;
            app.OnCreate();
            StartActivity(activityType);
        }

        private static List<Type> AppTypes()
        {
            foreach (var file in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
            {
                var name = Path.GetFileNameWithoutExtension(file);
                if (!name.StartsWith("System") && !name.StartsWith("Microsoft") && AppDomain.CurrentDomain.GetAssemblies().All(a => a.GetName().Name != name))
                {
                    try
                    {
                        Assembly.Load(name);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic)
                .SelectMany(a =>
                {
                    try
                    {
                        return a.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        return e.Types.Where(t => t != null).ToArray();
                    }
                }).ToList();
        }

        public static Activity StartActivity(Type activityType, Action<Activity> beforeCreate = null)
        {
            var activity = (Activity)Activator.CreateInstance(activityType);
            beforeCreate?.Invoke(activity);
            Activities.Add(activity);
            activity.PerformStart(null);
            return activity;
        }

        /// <summary>
        /// An intent for another app: the phone has a browser for web links and nothing else.
        /// </summary>
        public static void Start(Intent intent)
        {
            var scheme = intent.Data?.Scheme;
            if (intent.Action == Intent.ActionView && (scheme == "http" || scheme == "https"))
            {
                Report($"intent started: VIEW {intent.Data} (browser)");
                return;
            }
            Report($"intent refused: VIEW {intent.Data} (no app handles it)");
            throw new ActivityNotFoundException("No Activity found to handle " + intent.Data);
        }

        public static void Back() => Top?.OnBackPressed();
    }
}

// Plain stand-in for Android.Views: a view tree built from the app's layout files; nothing is drawn,
// and an animation only reports itself and sets its end state.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Util;
using Android.Views.Animations;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    public enum TextAlignment
    {
        Inherit,
        Gravity,
        TextStart,
        TextEnd,
        Center
    }

    [Flags]
    public enum GravityFlags
    {
        NoGravity = 0,
        Center = 17
    }

    public enum LayerType
    {
        None,
        Software,
        Hardware
    }

    public enum SoftInput
    {
        AdjustResize = 16
    }

    /// <summary>
    /// The attributes of one element of a layout file.
    /// </summary>
    public class XmlAttributeSet : IAttributeSet
    {
        private readonly XElement _element;

        public XmlAttributeSet(XElement element)
        {
            _element = element;
        }

        public string GetAttributeValue(string namespaceUri, string name)
        {
            return (string)_element.Attributes().FirstOrDefault(a => a.Name.LocalName == name
                && (namespaceUri == null || a.Name.NamespaceName == namespaceUri));
        }
    }

    public class View : Java.Lang.Object
    {
        private ViewStates _visibility;
        private float _alpha = 1f;

        public View(Context context)
        {
            Context = context;
        }

        public View(Context context, IAttributeSet attrs) : this(context)
        {
            if (attrs == null)
            {
                return;
            }
            Id = Resources.IdOfReference(attrs.GetAttributeValue(null, "id"));
            LayoutGravity = attrs.GetAttributeValue(null, "layout_gravity");
            var visibility = attrs.GetAttributeValue(null, "visibility");
            _visibility = visibility == "gone" ? ViewStates.Gone : visibility == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
            _alpha = float.TryParse(attrs.GetAttributeValue(null, "alpha"), System.Globalization.NumberStyles.Float,
                System.Globalization.CultureInfo.InvariantCulture, out var alpha) ? alpha : 1f;
        }

        public View(Context context, IAttributeSet attrs, int defStyle) : this(context, attrs)
        {
        }

        public interface IOnClickListener
        {
            void OnClick(View v);
        }

        public Context Context { get; }

        public int Id { get; set; }

        public string LayoutGravity { get; set; }

        public ViewGroup Parent { get; internal set; }

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        public virtual ViewStates Visibility
        {
            get => _visibility;
            set => _visibility = value;
        }

        public float Alpha
        {
            get => _alpha;
            set => _alpha = value;
        }

        public float TranslationY { get; set; }

        public bool Enabled { get; set; } = true;

        public TextAlignment TextAlignment { get; set; }

        /// <summary>
        /// Width and Height are always 0 here. The real View reports its laid-out size in pixels.
        /// </summary>
        public int Width => 0;

        public int Height => 0;

        public Android.OS.IBinder WindowToken => null;

        public event EventHandler Click;

        private IOnClickListener _clickListener;

        public void SetOnClickListener(IOnClickListener listener) => _clickListener = listener;

        public bool HasClick => Click != null || _clickListener != null;

        public virtual bool PerformClick()
        {
            if (!HasClick)
            {
                return false;
            }
            _clickListener?.OnClick(this);
            Click?.Invoke(this, EventArgs.Empty);
            return true;
        }

        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        /// <summary>
        /// Here id 0 gives null. The real View gives null only for NO_ID (-1) and would match a
        /// view whose id is 0.
        /// </summary>
        public View FindViewById(int id) => id == 0 ? null : FindViewTraversal(id);

        protected internal virtual View FindViewTraversal(int id) => Id == id ? this : null;

        /// <summary>
        /// The phone reports the animation and the view takes its end state at once.
        /// </summary>
        public void StartAnimation(Android.Views.Animations.Animation animation)
        {
            ActivityThread.Report($"animation on {Describe()}: {animation.Describe()}");
            // This sets the view's Alpha to the animation's end value at once. A real view
            // animation runs over time, changes only how the view is drawn, and leaves the Alpha
            // property as it was.
            animation.Finish(this);
        }

        public ViewPropertyAnimator Animate() => new ViewPropertyAnimator(this);

        protected virtual void DispatchDraw(Canvas canvas)
        {
        }

        public void SetLayerType(LayerType layerType, Paint paint)
        {
        }

        public void ClearFocus()
        {
        }

        public string Describe() => Resources.NameOf("Id", Id) ?? GetType().Name;
    }

    /// <summary>
    /// Animates nothing: reports and applies each end value, then tells the listener it started and ended.
    /// </summary>
    public class ViewPropertyAnimator
    {
        private readonly View _view;
        private long _duration;

        public ViewPropertyAnimator(View view)
        {
            _view = view;
        }

        public ViewPropertyAnimator TranslationY(float value)
        {
            _view.TranslationY = value;
            return this;
        }

        public ViewPropertyAnimator SetDuration(long duration)
        {
            _duration = duration;
            return this;
        }

        /// <summary>
        /// The report and both listener calls happen as soon as the listener is set, with a null
        /// Animator. Only values set before this call appear in the report. The real animator calls
        /// OnAnimationStart and OnAnimationEnd while it runs and passes itself.
        /// </summary>
        public ViewPropertyAnimator SetListener(Android.Animation.Animator.IAnimatorListener listener)
        {
            ActivityThread.Report($"animation on {_view.Describe()}: translationY to {_view.TranslationY} over {_duration} ms");
            listener?.OnAnimationStart(null);
            listener?.OnAnimationEnd(null);
            return this;
        }
    }

    public class ViewGroup : View
    {
        private readonly List<View> _children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ViewGroup(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs)
        {
        }

        public class LayoutParams
        {
        }

        public int ChildCount => _children.Count;

        public IReadOnlyList<View> Children => _children;

        /// <summary>
        /// A negative index throws here. The real ViewGroup returns null for any index out of
        /// range.
        /// </summary>
        public View GetChildAt(int index) => index < _children.Count ? _children[index] : null;

        public virtual void AddView(View child)
        {
            AddView(child, _children.Count);
        }

        public void AddView(View child, int index)
        {
            // A child that already has a parent is moved here. The real ViewGroup throws
            // IllegalStateException until the child is first removed from its parent.
            child.Parent?.RemoveView(child);
            child.Parent = this;
            child.LayoutParameters ??= new Android.Widget.LinearLayout.LayoutParams();
            _children.Insert(index, child);
        }

        public void RemoveView(View child)
        {
            if (_children.Remove(child))
            {
                child.Parent = null;
            }
        }

        public void RemoveAllViews()
        {
            _children.ToList().ForEach(RemoveView);
        }

        protected internal override View FindViewTraversal(int id)
        {
            return base.FindViewTraversal(id) ?? _children.Select(c => c.FindViewTraversal(id)).FirstOrDefault(v => v != null);
        }
    }

    public class LayoutInflater
    {
        private readonly Context _context;

        private LayoutInflater(Context context)
        {
            _context = context;
        }

        public interface IFactory2
        {
            View OnCreateView(View parent, string name, Context context, IAttributeSet attrs);
        }

        public IFactory2 Factory2 { get; set; }

        /// <summary>
        /// Each call returns a new inflater, so a Factory2 set on one inflater does not apply to
        /// the next one. The real LayoutInflater.From returns the context's own inflater.
        /// </summary>
        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var view = Inflate(Resources.LoadXml("Layout", resource), root);
            if (root != null && attachToRoot)
            {
                root.AddView(view);
                return root;
            }
            return view;
        }

        private View Inflate(XElement element, View parent)
        {
            var attrs = new XmlAttributeSet(element);
            var name = element.Name.LocalName;
            var view = Factory2?.OnCreateView(parent, name, _context, attrs) ?? CreateView(name, _context, attrs);
            if (view is ViewGroup group)
            {
                foreach (var child in element.Elements())
                {
                    group.AddView(Inflate(child, group));
                }
            }
            return view;
        }

        private static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();

        /// <summary>
        /// A plain tag names an Android.Widget or Android.Views class; a dotted one a class by its
        /// Java-style name (package in lower case, "com." optional).
        /// </summary>
        public View CreateView(string name, Context context, IAttributeSet attrs)
        {
            Type type;
            lock (_types)
            {
                if (!_types.TryGetValue(name, out type))
                {
                    var candidates = name.Contains('.')
                        ? new[] { name, name.StartsWith("com.") ? name.Substring(4) : name }
                        : new[] { "Android.Widget." + name, "Android.Views." + name };
                    type = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(a => a.GetTypes())
                        .FirstOrDefault(t => typeof(View).IsAssignableFrom(t)
                            && candidates.Concat(new[] { name }).Any(c => string.Equals(t.FullName, c, StringComparison.OrdinalIgnoreCase)
                                || c == t.GetCustomAttributes(typeof(Android.Runtime.RegisterAttribute), false).Cast<Android.Runtime.RegisterAttribute>().FirstOrDefault()?.Name.Replace('/', '.')))
                        ?? throw new InvalidOperationException("No view class for <" + name + ">");
                    _types[name] = type;
                }
            }
            return (View)Activator.CreateInstance(type, context, attrs);
        }
    }

    public interface IMenuItem
    {
        int ItemId { get; }

        string Title { get; }

        bool IsChecked { get; }

        bool IsVisible { get; }

        IMenuItem SetChecked(bool isChecked);

        IMenuItem SetCheckable(bool checkable);
    }

    public interface IMenu
    {
        int Size();

        IMenuItem GetItem(int index);
    }

    /// <summary>
    /// A menu read from the app's menu resource.
    /// </summary>
    public class Menu : IMenu
    {
        private readonly List<MenuItem> _items;

        public Menu(Context context, string reference)
        {
            XNamespace android = "http://schemas.android.com/apk/res/android";
            _items = Resources.LoadXml("Menu", Resources.IdOfReference(reference)).Descendants("item")
                .Select(e => new MenuItem
                {
                    ItemId = Resources.IdOfReference((string)e.Attribute(android + "id")),
                    Title = context.Resources.Resolve((string)e.Attribute(android + "title")),
                    IsVisible = (string)e.Attribute(android + "visible") != "false"
                }).ToList();
        }

        public int Size() => _items.Count;

        public IMenuItem GetItem(int index) => _items[index];

        private class MenuItem : IMenuItem
        {
            public int ItemId { get; set; }

            public string Title { get; set; }

            public bool IsChecked { get; private set; }

            public bool IsVisible { get; set; }

            public IMenuItem SetChecked(bool isChecked)
            {
                IsChecked = isChecked;
                return this;
            }

            /// <summary>
            /// The checkable flag is not stored here, unlike the real menu item, which keeps it.
            /// </summary>
            public IMenuItem SetCheckable(bool checkable) => this;
        }
    }
}

namespace Android.Views.InputMethods
{
    public enum HideSoftInputFlags
    {
        None
    }

    public class InputMethodManager : Java.Lang.Object
    {
        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags) => true;
    }
}

namespace Android.Animation
{
    public abstract class Animator : Java.Lang.Object
    {
        public interface IAnimatorListener
        {
            void OnAnimationCancel(Animator animation);

            void OnAnimationEnd(Animator animation);

            void OnAnimationRepeat(Animator animation);

            void OnAnimationStart(Animator animation);
        }
    }
}

namespace Android.Views.Animations
{
    public interface IInterpolator
    {
    }

    public class DecelerateInterpolator : Java.Lang.Object, IInterpolator
    {
    }

    public class AccelerateInterpolator : Java.Lang.Object, IInterpolator
    {
    }

    public class Transformation
    {
        public float? Alpha { get; set; }
    }

    public class Animation : Java.Lang.Object
    {
        public Animation()
        {
        }

        public Animation(Context context, IAttributeSet attrs)
        {
        }

        public Animation(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
        {
        }

        public long Duration { get; set; }

        public long StartOffset { get; set; }

        public IInterpolator Interpolator { get; set; }

        protected virtual void ApplyTransformation(float interpolatedTime, Transformation t)
        {
        }

        internal virtual string Describe() => $"{GetType().Name} {StartOffset}-{StartOffset + Duration} ms";

        /// <summary>
        /// Applies the state at the animation's end to the view.
        /// </summary>
        internal virtual void Finish(View view)
        {
            var t = new Transformation();
            ApplyTransformation(1f, t);
            if (t.Alpha.HasValue)
            {
                view.Alpha = t.Alpha.Value;
            }
        }
    }

    public class AlphaAnimation : Animation
    {
        private readonly float _from;
        private readonly float _to;

        public AlphaAnimation(float fromAlpha, float toAlpha)
        {
            _from = fromAlpha;
            _to = toAlpha;
        }

        protected override void ApplyTransformation(float interpolatedTime, Transformation t)
        {
            t.Alpha = _from + (_to - _from) * interpolatedTime;
        }

        internal override string Describe() => $"alpha {_from}->{_to} {StartOffset}-{StartOffset + Duration} ms";
    }

    public class AnimationSet : Animation
    {
        private readonly List<Animation> _animations = new List<Animation>();

        public AnimationSet(bool shareInterpolator)
        {
        }

        public void AddAnimation(Animation animation) => _animations.Add(animation);

        internal override string Describe() => string.Join(", then ", _animations.OrderBy(a => a.StartOffset).Select(a => a.Describe()));

        internal override void Finish(View view)
        {
            _animations.OrderBy(a => a.StartOffset + a.Duration).ToList().ForEach(a => a.Finish(view));
        }
    }
}

// Stand-in for MvvmCross's data binding on Android: layouts' local:MvxBind attributes and fluent
// binding sets follow a view model's properties (and collections) onto views.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Converters;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.AdvancedRecyclerView;

namespace MvvmCross.Binding.Bindings.Target
{
    public interface IMvxTargetBinding
    {
        Type TargetType { get; }

        void SetValue(object value);
    }

    public abstract class MvxTargetBinding : IMvxTargetBinding
    {
        protected MvxTargetBinding(object target)
        {
            Target = target;
        }

        protected object Target { get; }

        public abstract Type TargetType { get; }

        public void SetValue(object value) => SetValueImpl(Target, value);

        protected abstract void SetValueImpl(object target, object value);
    }

    /// <summary>
    /// A view property set from a bound value.
    /// </summary>
    public class MvxActionTargetBinding<TView> : MvxTargetBinding
    {
        private readonly Action<TView, object> _set;

        public MvxActionTargetBinding(object target, Action<TView, object> set) : base(target)
        {
            _set = set;
        }

        public override Type TargetType => typeof(object);

        protected override void SetValueImpl(object target, object value) => _set((TView)target, value);
    }
}

namespace MvvmCross.Binding.Bindings.Target.Construction
{
    public interface IMvxTargetBindingFactoryRegistry
    {
        void RegisterCustomBindingFactory<TView>(string name, Func<TView, IMvxTargetBinding> factory) where TView : class;
    }

    /// <summary>
    /// Named targets: those registered by the app, then the built-in ones, then any settable property.
    /// </summary>
    public class MvxTargetBindingFactoryRegistry : IMvxTargetBindingFactoryRegistry
    {
        private readonly List<(Type View, string Name, Func<object, IMvxTargetBinding> Factory)> _factories = new List<(Type, string, Func<object, IMvxTargetBinding>)>();

        public MvxTargetBindingFactoryRegistry()
        {
            Register<TextView>("Text", (v, value) => v.Text = value?.ToString());
            Register<TextView>("TextColor", (v, value) => v.SetTextColor(new Android.Graphics.Color(((System.Drawing.Color)value).ToArgb())));
            Register<View>("Visible", (v, value) => v.Visibility = true.Equals(value) ? ViewStates.Visible : ViewStates.Gone);
            Register<View>("Visibility", (v, value) => v.Visibility = value is ViewStates state ? state : true.Equals(value) ? ViewStates.Visible : ViewStates.Gone);
            Register<ProgressBar>("Progress", (v, value) => v.Progress = System.Convert.ToInt32(value ?? 0));
            Register<ImageView>("DrawableName", (v, value) => v.SetImageResource(Android.Content.Res.Resources.IdOf("Drawable", (string)value)));
            Register<MvxSwipeRefreshLayout>("Refreshing", (v, value) => v.Refreshing = true.Equals(value));
            Register<MvxSwipeRefreshLayout>("RefreshCommand", (v, value) => v.RefreshCommand = (ICommand)value);
            Register<MvxRecyclerView>("ItemsSource", (v, value) => v.ItemsSource = (System.Collections.IEnumerable)value);
            Register<MvxRecyclerView>("ItemClick", (v, value) => v.ItemClick = (ICommand)value);
            Register<MvxAdvancedExpandableRecyclerView>("ItemsSource", (v, value) => v.ItemsSource = (System.Collections.IEnumerable)value);
            Register<MvxAdvancedExpandableRecyclerView>("ChildItemClick", (v, value) => v.ChildItemClick = (ICommand)value);
            RegisterCustomBindingFactory<View>("Click", v =>
            {
                ICommand command = null;
                // In this stub a tap runs the bound command without checking CanExecute.
                // MvvmCross's click binding runs the command only when CanExecute allows it.
                v.Click += (sender, e) => command?.Execute(null);
                return new MvxActionTargetBinding<View>(v, (view, value) => command = (ICommand)value);
            });
        }

        private void Register<TView>(string name, Action<TView, object> set) where TView : class =>
            RegisterCustomBindingFactory<TView>(name, v => new MvxActionTargetBinding<TView>(v, set));

        public void RegisterCustomBindingFactory<TView>(string name, Func<TView, IMvxTargetBinding> factory) where TView : class
        {
            _factories.Insert(0, (typeof(TView), name, target => factory((TView)target)));
        }

        public IMvxTargetBinding Create(object target, string name)
        {
            var factory = _factories.FirstOrDefault(f => f.Name == name && f.View.IsInstanceOfType(target)).Factory;
            if (factory != null)
            {
                return factory(target);
            }
            // In this stub an unknown target name throws while the layout is being inflated.
            // MvvmCross logs a warning instead and leaves that binding without a target.
            var property = target.GetType().GetProperty(name) ?? throw new InvalidOperationException($"No binding target {name} on {target.GetType().Name}");
            return new MvxActionTargetBinding<object>(target, (t, value) => property.SetValue(t, value));
        }
    }
}

namespace MvvmCross.Binding.BindingContext
{
    /// <summary>
    /// One binding: a source path followed through INotifyPropertyChanged, converted, onto a target.
    /// </summary>
    public class MvxBinding : IDisposable
    {
        private readonly string[] _path;
        private readonly IMvxValueConverter _converter;
        private readonly IMvxTargetBinding _target;
        private readonly List<INotifyPropertyChanged> _watched = new List<INotifyPropertyChanged>();
        private object _dataContext;

        public MvxBinding(IMvxTargetBinding target, string path, IMvxValueConverter converter)
        {
            _target = target;
            _path = path == "." || string.IsNullOrEmpty(path) ? new string[0] : path.Split('.');
            _converter = converter;
        }

        public object DataContext
        {
            set
            {
                _dataContext = value;
                Update();
            }
        }

        private void Update()
        {
            Unwatch();
            var value = _dataContext;
            var steps = 0;
            foreach (var name in _path)
            {
                if (value == null)
                {
                    break;
                }
                steps++;
                if (value is INotifyPropertyChanged notifying)
                {
                    notifying.PropertyChanged += OnPropertyChanged;
                    _watched.Add(notifying);
                }
                // Each path step is read as a plain property name. An indexed step such as
                // Items[0], which MvvmCross source paths accept, finds no property here, so the
                // value becomes null. As the last step, that null is passed on to the target;
                // earlier in the path, it stops the loop and the target is left unset.
                value = value.GetType().GetProperty(name)?.GetValue(value);
            }
            if (_dataContext == null || steps < _path.Length)
            {
                return;
            }
            if (_converter != null)
            {
                try
                {
                    value = _converter.Convert(value, _target.TargetType, null, CultureInfo.CurrentUICulture);
                }
                catch (Exception) when (value == null)
                {
                    return;
                }
            }
            _target.SetValue(value);
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var index = _watched.IndexOf((INotifyPropertyChanged)sender);
            if (string.IsNullOrEmpty(e.PropertyName) || (index >= 0 && index < _path.Length && _path[index] == e.PropertyName))
            {
                Update();
            }
        }

        private void Unwatch()
        {
            _watched.ForEach(w => w.PropertyChanged -= OnPropertyChanged);
            _watched.Clear();
        }

        public void Dispose() => Unwatch();
    }

    public interface IMvxBindingContext
    {
        object DataContext { get; set; }

        void AddBinding(MvxBinding binding);

        void ClearAllBindings();
    }

    public interface IMvxBindingContextOwner
    {
        IMvxBindingContext BindingContext { get; }
    }

    public class MvxBindingContext : IMvxBindingContext
    {
        private readonly List<MvxBinding> _bindings = new List<MvxBinding>();
        private object _dataContext;

        public object DataContext
        {
            get => _dataContext;
            set
            {
                _dataContext = value;
                _bindings.ToList().ForEach(b => b.DataContext = value);
            }
        }

        public void AddBinding(MvxBinding binding)
        {
            _bindings.Add(binding);
            binding.DataContext = _dataContext;
        }

        public void ClearAllBindings()
        {
            _bindings.ForEach(b => b.Dispose());
            _bindings.Clear();
        }
    }

    public class MvxFluentBindingDescription<TTarget, TSource>
    {
        internal MvxFluentBindingDescription(TTarget target)
        {
            Target = target;
        }

        internal TTarget Target { get; }

        internal string TargetName { get; private set; }

        internal string SourcePath { get; private set; }

        public MvxFluentBindingDescription<TTarget, TSource> For(Expression<Func<TTarget, object>> targetProperty)
        {
            TargetName = MvxFluentBindingDescriptionSet<object, object>.PathOf(targetProperty.Body);
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> To(Expression<Func<TSource, object>> sourceProperty)
        {
            SourcePath = MvxFluentBindingDescriptionSet<object, object>.PathOf(sourceProperty.Body);
            return this;
        }

        /// <summary>
        /// In this stub OneWay changes nothing, because every binding here only copies source
        /// values onto the target and nothing flows back. MvvmCross sets the binding mode here and
        /// also supports two-way bindings.
        /// </summary>
        public MvxFluentBindingDescription<TTarget, TSource> OneWay() => this;
    }

    public class MvxFluentBindingDescriptionSet<TOwner, TSource>
    {
        private readonly IMvxBindingContext _context;
        private readonly List<Func<MvxBinding>> _bindings = new List<Func<MvxBinding>>();

        internal MvxFluentBindingDescriptionSet(IMvxBindingContext context)
        {
            _context = context;
        }

        internal static string PathOf(Expression expression)
        {
            var names = new List<string>();
            expression = expression is UnaryExpression unary ? unary.Operand : expression;
            while (expression is MemberExpression member)
            {
                names.Insert(0, member.Member.Name);
                expression = member.Expression;
            }
            return string.Join(".", names);
        }

        public MvxFluentBindingDescription<TTarget, TSource> Bind<TTarget>(TTarget target)
        {
            var description = new MvxFluentBindingDescription<TTarget, TSource>(target);
            _bindings.Add(() => new MvxBinding(MvxBindingSetup.Targets.Create(description.Target, description.TargetName), description.SourcePath, null));
            return description;
        }

        public void Apply() => _bindings.ForEach(b => _context.AddBinding(b()));
    }

    public static class MvxBindingContextOwnerExtensions
    {
        public static MvxFluentBindingDescriptionSet<TOwner, TSource> CreateBindingSet<TOwner, TSource>(this TOwner owner) where TOwner : IMvxBindingContextOwner
        {
            return new MvxFluentBindingDescriptionSet<TOwner, TSource>(owner.BindingContext);
        }
    }

    /// <summary>
    /// The registries the setup fills: named converters and named target bindings.
    /// </summary>
    public static class MvxBindingSetup
    {
        public static MvxTargetBindingFactoryRegistry Targets { get; set; } = new MvxTargetBindingFactoryRegistry();

        public static IDictionary<string, IMvxValueConverter> Converters { get; set; } = new Dictionary<string, IMvxValueConverter>();

        /// <summary>
        /// "Target Source[, Converter=Name]; ..." into bindings for the view.
        /// </summary>
        public static IEnumerable<MvxBinding> Parse(object view, string text)
        {
            foreach (var clause in text.Split(';').Select(c => c.Trim()).Where(c => c.Length > 0))
            {
                var parts = clause.Split(',').Select(p => p.Trim()).ToList();
                var targetAndSource = parts[0].Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
                // In this stub only the Converter key is read, and the converter is always called
                // with a null parameter. Other keys of MvvmCross's binding syntax, such as
                // ConverterParameter, FallbackValue or Mode, are ignored here, while MvvmCross
                // applies them.
                var converterName = parts.Skip(1).Select(p => p.Split('=')).Where(p => p[0].Trim() == "Converter").Select(p => p[1].Trim()).FirstOrDefault();
                var converter = converterName == null ? null
                    : Converters.TryGetValue(converterName, out var found) ? found : throw new InvalidOperationException("No converter " + converterName);
                yield return new MvxBinding(Targets.Create(view, targetAndSource[0]), targetAndSource.Length > 1 ? targetAndSource[1] : ".", converter);
            }
        }
    }
}

namespace MvvmCross.Platforms.Android.Binding.BindingContext
{
    public interface IMvxAndroidBindingContext : IMvxBindingContext
    {
    }

    public class MvxAndroidBindingContext : MvxBindingContext, IMvxAndroidBindingContext
    {
    }

    /// <summary>
    /// Inflates layouts whose views read their local:MvxBind attribute into the binding context.
    /// </summary>
    public static class MvxAndroidBindingContextHelpers
    {
        [ThreadStatic]
        private static Stack<IMvxAndroidBindingContext> _inflating;

        /// <summary>
        /// The binding context of the layout being inflated on this thread.
        /// </summary>
        public static IMvxAndroidBindingContext Current() => _inflating?.Count > 0 ? _inflating.Peek() : new MvxAndroidBindingContext();

        public static View BindingInflate(this IMvxAndroidBindingContext bindingContext, Context context, int resourceId, ViewGroup viewGroup, bool attachToRoot)
        {
            _inflating ??= new Stack<IMvxAndroidBindingContext>();
            _inflating.Push(bindingContext);
            try
            {
                var inflater = LayoutInflater.From(context);
                inflater.Factory2 = new BindingFactory(bindingContext, inflater);
                return inflater.Inflate(resourceId, viewGroup, attachToRoot);
            }
            finally
            {
                _inflating.Pop();
            }
        }

        private class BindingFactory : LayoutInflater.IFactory2
        {
            private readonly IMvxAndroidBindingContext _bindingContext;
            private readonly LayoutInflater _inflater;

            public BindingFactory(IMvxAndroidBindingContext bindingContext, LayoutInflater inflater)
            {
                _bindingContext = bindingContext;
                _inflater = inflater;
            }

            public View OnCreateView(View parent, string name, Context context, IAttributeSet attrs)
            {
                var view = _inflater.CreateView(name, context, attrs);
                var bind = attrs.GetAttributeValue(null, "MvxBind");
                if (bind != null)
                {
                    MvxBindingSetup.Parse(view, bind).ToList().ForEach(_bindingContext.AddBinding);
                }
                return view;
            }
        }
    }

    public static class MvxBindingContextOwnerExtensions
    {
        public static View BindingInflate(this IMvxBindingContextOwner owner, int resourceId, ViewGroup viewGroup)
        {
            var context = owner is AndroidX.Fragment.App.Fragment fragment ? fragment.Activity : (Context)owner;
            return ((IMvxAndroidBindingContext)owner.BindingContext).BindingInflate(context, resourceId, viewGroup, viewGroup != null);
        }
    }
}

namespace MvvmCross.Platforms.Android.Binding.Target
{
    public abstract class MvxAndroidTargetBinding : MvxTargetBinding
    {
        protected MvxAndroidTargetBinding(object target) : base(target)
        {
        }
    }
}

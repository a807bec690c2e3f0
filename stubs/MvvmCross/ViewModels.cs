// Stand-in for MvvmCross's view models, application, app start and their helper types.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using MvvmCross.Base;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.Plugin;

namespace MvvmCross.Base
{
    public class MvxValueEventArgs<T> : EventArgs
    {
        public MvxValueEventArgs(T value)
        {
            Value = value;
        }

        public T Value { get; }
    }
}

namespace MvvmCross.ViewModels
{
    public abstract class MvxNotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
            {
                return false;
            }
            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        public Task RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            return RaisePropertyChanged(((MemberExpression)property.Body).Member.Name);
        }

        public Task RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The event fires at once on the calling thread and the task is already complete,
            // whereas MvvmCross by default marshals the notification to the main thread through
            // its dispatcher.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            return Task.CompletedTask;
        }
    }

    public interface IMvxViewModel : INotifyPropertyChanged
    {
        void Prepare();

        Task Initialize();

        MvxNotifyTask InitializeTask { get; set; }

        void ViewDestroy(bool viewFinishing = true);
    }

    public interface IMvxViewModel<TParameter> : IMvxViewModel
    {
        void Prepare(TParameter parameter);
    }

    public abstract class MvxViewModel : MvxNotifyPropertyChanged, IMvxViewModel
    {
        public virtual void Prepare()
        {
        }

        public virtual Task Initialize() => Task.CompletedTask;

        public MvxNotifyTask InitializeTask { get; set; }

        public virtual void ViewDestroy(bool viewFinishing = true)
        {
        }
    }

    public abstract class MvxViewModel<TParameter> : MvxViewModel, IMvxViewModel<TParameter>
    {
        public abstract void Prepare(TParameter parameter);
    }

    public class MvxBundle
    {
        public MvxBundle(IDictionary<string, string> data = null)
        {
            Data = data ?? new Dictionary<string, string>();
        }

        public IDictionary<string, string> Data { get; }
    }

    public class MvxViewModelRequest
    {
        public MvxViewModelRequest(Type viewModelType, MvxBundle parameterBundle = null, MvxBundle presentationBundle = null)
        {
            ViewModelType = viewModelType;
            // The presentation bundle is dropped here, while MvvmCross keeps it on the request as
            // PresentationValues.
            ParameterValues = parameterBundle?.Data ?? new Dictionary<string, string>();
        }

        public Type ViewModelType { get; }

        public IDictionary<string, string> ParameterValues { get; }

        /// <summary>
        /// Set when navigation already made the view model, so the view shows that instance.
        /// </summary>
        public IMvxViewModel ViewModelInstance { get; set; }
    }

    /// <summary>
    /// Makes view models as MvvmCross does: built by the container, then Init(...) with the request's
    /// values by parameter name, then Prepare(parameter), then Initialize() started and not awaited.
    /// </summary>
    public static class MvxViewModelLoader
    {
        public static IMvxViewModel Load(MvxViewModelRequest request)
        {
            if (request.ViewModelInstance != null)
            {
                return request.ViewModelInstance;
            }
            var viewModel = (IMvxViewModel)Mvx.IoCProvider.IoCConstruct(request.ViewModelType);
            CallInit(viewModel, request.ParameterValues);
            viewModel.Prepare();
            Start(viewModel);
            return viewModel;
        }

        public static void CallInit(IMvxViewModel viewModel, IDictionary<string, string> values)
        {
            var init = viewModel.GetType().GetMethods().FirstOrDefault(m => m.Name == "Init");
            if (init == null)
            {
                return;
            }
            var arguments = init.GetParameters()
                .Select(p => values.TryGetValue(p.Name, out var text) ? Convert.ChangeType(text, p.ParameterType) : null)
                .ToArray();
            init.Invoke(viewModel, arguments);
        }

        public static void Start(IMvxViewModel viewModel)
        {
            viewModel.InitializeTask = MvxNotifyTask.Create(viewModel.Initialize);
        }
    }

    public interface IMvxInteraction<T>
    {
        event EventHandler<MvxValueEventArgs<T>> Requested;
    }

    public class MvxInteraction<T> : IMvxInteraction<T>
    {
        public event EventHandler<MvxValueEventArgs<T>> Requested;

        public void Raise(T request)
        {
            Requested?.Invoke(this, new MvxValueEventArgs<T>(request));
        }
    }

    public class MvxObservableCollection<T> : ObservableCollection<T>
    {
        public MvxObservableCollection()
        {
        }

        public MvxObservableCollection(IEnumerable<T> items) : base(items ?? Enumerable.Empty<T>())
        {
        }

        public void AddRange(IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                Items.Add(item);
            }
            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }

    /// <summary>
    /// Watches a task; a failure is kept in Exception instead of being thrown.
    /// </summary>
    public class MvxNotifyTask : MvxNotifyPropertyChanged
    {
        private MvxNotifyTask(Task task)
        {
            Task = task;
            TaskCompleted = Watch(task);
        }

        public static MvxNotifyTask Create(Func<Task> function)
        {
            Task task;
            try
            {
                task = function();
            }
            catch (Exception e)
            {
                task = Task.FromException(e);
            }
            return new MvxNotifyTask(task);
        }

        private async Task Watch(Task task)
        {
            try
            {
                await task;
            }
            catch
            {
            }
            // Only IsNotCompleted is announced when the task ends, whereas MvvmCross's
            // MvxNotifyTask also raises IsCompleted, IsFaulted, Exception and its other status
            // properties.
            RaisePropertyChanged(nameof(IsNotCompleted));
        }

        public Task Task { get; }

        public Task TaskCompleted { get; }

        public bool IsNotCompleted => !Task.IsCompleted;

        public bool IsFaulted => Task.IsFaulted;
    }

    public interface IMvxApplication
    {
        void LoadPlugins(IMvxPluginManager pluginManager);

        void Initialize();

        Task Startup();
    }

    public interface IMvxAppStart
    {
        Task StartAsync(object hint = null);
    }

    public abstract class MvxApplication : IMvxApplication
    {
        /// <summary>
        /// Loads every plugin marked [MvxPlugin] in the loaded assemblies.
        /// </summary>
        public virtual void LoadPlugins(IMvxPluginManager pluginManager)
        {
            foreach (var type in AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                         .Where(t => t.GetCustomAttribute<MvxPluginAttribute>() != null))
            {
                pluginManager.EnsurePluginLoaded(type);
            }
        }

        public virtual void Initialize()
        {
        }

        public virtual Task Startup() => Task.CompletedTask;

        protected IEnumerable<Type> CreatableTypes() => GetType().Assembly.CreatableTypes();

        protected void RegisterCustomAppStart<TMvxAppStart>() where TMvxAppStart : class, IMvxAppStart
        {
            Mvx.IoCProvider.RegisterSingleton<IMvxAppStart>(() => (IMvxAppStart)Mvx.IoCProvider.IoCConstruct(typeof(TMvxAppStart)));
        }

        protected virtual void RegisterAppStart<TViewModel, TParameter>() where TViewModel : IMvxViewModel<TParameter> where TParameter : class
        {
            RegisterCustomAppStart<MvxAppStart<TViewModel, TParameter>>();
        }
    }

    public abstract class MvxAppStart : IMvxAppStart
    {
        private readonly IMvxApplication _application;

        protected MvxAppStart(IMvxApplication application, IMvxNavigationService navigationService)
        {
            _application = application;
            NavigationService = navigationService;
        }

        protected IMvxNavigationService NavigationService { get; }

        public async Task StartAsync(object hint = null)
        {
            await _application.Startup();
            await NavigateToFirstViewModel(hint);
        }

        protected abstract Task NavigateToFirstViewModel(object hint = null);
    }

    public class MvxAppStart<TViewModel, TParameter> : MvxAppStart where TViewModel : IMvxViewModel<TParameter> where TParameter : class
    {
        public MvxAppStart(IMvxApplication application, IMvxNavigationService navigationService) : base(application, navigationService)
        {
        }

        protected override Task NavigateToFirstViewModel(object hint = null)
        {
            return NavigationService.Navigate<TViewModel, TParameter>((TParameter)hint);
        }
    }
}

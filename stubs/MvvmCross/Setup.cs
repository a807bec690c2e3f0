// Stand-in for MvvmCross's setup: builds the container, the navigation service and the app.
using System;
using System.Collections.Generic;
using System.Threading;
using MvvmCross.Base;
using MvvmCross.Converters;
using MvvmCross.IoC;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;

namespace MvvmCross.Converters
{
    public interface IMvxValueConverterRegistry
    {
        void AddOrOverwrite(string name, IMvxValueConverter converter);
    }

    public class MvxValueConverterRegistry : Dictionary<string, IMvxValueConverter>, IMvxValueConverterRegistry
    {
        public void AddOrOverwrite(string name, IMvxValueConverter converter) => this[name] = converter;
    }
}

namespace MvvmCross.Core
{
    public abstract class MvxSetup
    {
        public IMvxApplication Application { get; private set; }

        /// <summary>
        /// Runs on the main thread: its synchronization context becomes the main-thread dispatcher.
        /// </summary>
        public virtual void Initialize()
        {
            // Everything is built in one synchronous pass on the calling thread, where MvvmCross
            // splits setup into a primary step on the main thread and a secondary step.
            var ioc = new MvxIoCContainer();
            Mvx.IoCProvider = ioc;
            ioc.RegisterSingleton<IMvxIoCProvider>(ioc);
            var dispatcher = new MvxMainThreadAsyncDispatcher(SynchronizationContext.Current);
            ioc.RegisterSingleton<IMvxMainThreadAsyncDispatcher>(dispatcher);
            ioc.RegisterSingleton<IMvxLog>(new MvxLog());
            var converters = new MvxValueConverterRegistry();
            ioc.RegisterSingleton<IMvxValueConverterRegistry>(converters);
            FillValueConverters(converters);
            InitializeFirstChance(ioc);
            var presenter = CreateViewPresenter();
            ioc.RegisterSingleton<IMvxViewPresenter>(presenter);
            ioc.RegisterSingleton<IMvxNavigationService>(new MvxNavigationService(presenter, dispatcher));
            var pluginManager = new MvxPluginManager();
            ioc.RegisterSingleton<IMvxPluginManager>(pluginManager);
            Application = CreateApp();
            ioc.RegisterSingleton<IMvxApplication>(Application);
            LoadPlugins(pluginManager);
            Application.Initialize();
            InitializeLastChance(ioc);
        }

        protected abstract IMvxApplication CreateApp();

        protected abstract IMvxViewPresenter CreateViewPresenter();

        protected virtual void FillValueConverters(IMvxValueConverterRegistry registry)
        {
        }

        protected virtual void InitializeFirstChance(IMvxIoCProvider iocProvider)
        {
        }

        protected virtual void InitializeLastChance(IMvxIoCProvider iocProvider)
        {
        }

        public virtual void LoadPlugins(IMvxPluginManager pluginManager)
        {
            Application.LoadPlugins(pluginManager);
        }
    }

    public abstract class MvxSetup<TApplication> : MvxSetup where TApplication : IMvxApplication, new()
    {
        protected override IMvxApplication CreateApp() => new TApplication();
    }
}

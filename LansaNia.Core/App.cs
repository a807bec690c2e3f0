/*
 * Sets up the MvvmCross core. Initialize registers each creatable type whose name ends in Service
 * or Client as a lazy singleton behind its interfaces. It installs AppStart as the first-screen
 * logic and maps IUserDialogs to the Acr.UserDialogs shared instance. The other overrides only
 * defer to the base class.
 */
using System.Threading.Tasks;
using Acr.UserDialogs;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.IoC;
using MvvmCross.Plugin;
using MvvmCross.ViewModels;
using LansaNia.Core.Services.Interfaces;

namespace LansaNia.Core
{
    public class App : MvxApplication
    {
        public override Task Startup()
        {
            return base.Startup();
        }
        protected override void RegisterAppStart<TViewModel, TParameter>()
        {
            base.RegisterAppStart<TViewModel, TParameter>();
        }

        public override void LoadPlugins(IMvxPluginManager pluginManager)
        {
            base.LoadPlugins(pluginManager); 
        }

        public override void Initialize()
        {
            // A lazy singleton is built on its first resolve, so a service constructor runs only
            // when some view model first asks for that interface.
            CreatableTypes().EndingWith("Service").AsInterfaces().RegisterAsLazySingleton();
            CreatableTypes().EndingWith("Client").AsInterfaces().RegisterAsLazySingleton();

            RegisterCustomAppStart<AppStart>();

            Mvx.IoCProvider.RegisterSingleton<IUserDialogs>(() => UserDialogs.Instance);
            

        }
    }
}

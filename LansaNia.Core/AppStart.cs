/*
 * Chooses the first screen: when MvvmCross starts the app, NavigateToFirstViewModel ignores any
 * hint and opens MainViewModel through the navigation service.
 */
using System.Threading.Tasks;
using MvvmCross.Base;
using MvvmCross.Navigation;
using MvvmCross.Plugin;
using MvvmCross.ViewModels;
using LansaNia.Core.ViewModels.Main;

namespace LansaNia.Core
{
    public class AppStart : MvxAppStart
    {
        public AppStart(IMvxApplication app, IMvxNavigationService mvxNavigationService)
            : base(app, mvxNavigationService)
        {
        }

        protected override Task NavigateToFirstViewModel(object hint = null)
        {
            return NavigationService.Navigate<MainViewModel>();
        }
    }
}

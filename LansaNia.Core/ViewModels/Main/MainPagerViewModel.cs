using MvvmCross.Navigation;
using LansaNia.Core.ViewModels.Base;

namespace LansaNia.Core.ViewModels.Main
{
    public class MainPagerViewModel: BaseViewModel
    {
        private readonly IMvxNavigationService _navigationService;
        /// <summary>
        /// Recycler is never set, so bindings read null.
        /// </summary>
        public RecyclerViewModel Recycler { get; private set; }

        public MainPagerViewModel(IMvxNavigationService navigationService)
        {
            _navigationService = navigationService;
        }
    }
}

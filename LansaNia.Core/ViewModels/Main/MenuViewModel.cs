/*
 * Backs the side menu with a single command that opens the combo subscriptions screen. The command
 * is built as an MvxAsyncCommand but exposed through the plainer IMvxCommand interface, so callers
 * see only its synchronous Execute.
 */
using System;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using LansaNia.Core.ViewModels.Base;
using LansaNia.Core.ViewModels.Combos;

namespace LansaNia.Core.ViewModels.Main
{
    public class MenuViewModel : BaseViewModel
    {
        private readonly IMvxNavigationService _navigationService;
        public MenuViewModel(IMvxNavigationService navigationService)
        {
            _navigationService = navigationService;
            ShowComboSubscriptionsViewModelCommand = new MvxAsyncCommand(async () =>
            {
                await _navigationService.Navigate<ComboSubscriptionsViewModel>();
            });
        }

        
        public IMvxCommand ShowComboSubscriptionsViewModelCommand { get; private set; }
    }
}

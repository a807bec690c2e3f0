/*
 * Backs the bottom navigation bar with one async command per section. Each command navigates
 * straight to its view model, except Combos, which goes through NavigateToCombo. That method lets
 * buyers through directly. For everyone else it checks a timestamp kept in Xamarin.Essentials
 * Preferences under combo_opened before asking for confirmation through IUserDialogs, which is
 * resolved from the IoC container at call time rather than injected.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using LansaNia.Core.InAppPurchases;
using LansaNia.Core.ViewModels.Base;
using LansaNia.Core.ViewModels.Combos;
using LansaNia.Core.ViewModels.Leagues;
using LansaNia.Core.ViewModels.Matches;
using LansaNia.Core.ViewModels.News;
using Xamarin.Essentials;

namespace LansaNia.Core.ViewModels.Main
{
    public class BottomMenuViewModel: BaseViewModel
    {
        private readonly IMvxNavigationService _navigationService;


        public BottomMenuViewModel(IMvxNavigationService navigationService)
        {
            _navigationService = navigationService;
            ShowMatchListViewModelCommand = new MvxAsyncCommand(async () =>
            {
                await _navigationService.Navigate<MatchListViewModel>();
            });
            ShowNewsViewModelCommand = new MvxAsyncCommand(async () =>
            {
                await _navigationService.Navigate<NewsViewModel>();
            });
            ShowComboListViewModelCommand = new MvxAsyncCommand(async () =>
            {
                await NavigateToCombo();
            });
            ShowStatsViewModelCommand = new MvxAsyncCommand(async () =>
            {
                await _navigationService.Navigate<StatsViewModel>();
            });
            ShowLeagueViewModelCommand = new MvxAsyncCommand(async () =>
            {
                await _navigationService.Navigate<LeagueListViewModel>();
            });
        }

        public IMvxAsyncCommand ShowMatchListViewModelCommand { get; private set; }
        public IMvxAsyncCommand ShowComboListViewModelCommand { get; private set; }
        public IMvxAsyncCommand ShowNewsViewModelCommand { get; private set; }
        public IMvxAsyncCommand ShowStatsViewModelCommand { get; private set; }
        public IMvxAsyncCommand ShowLeagueViewModelCommand { get; private set; }

        public async Task NavigateToCombo() 
        {
            bool isPurchased = await InAppPurchasesManager.WasItemPurchased();
            if (isPurchased == false)
            {
                // The window is one day from the stored time. With nothing stored, the default
                // DateTime.MinValue plus a day is long past, so the user is asked. A stored 10:00
                // yesterday checked at 09:00 today is still inside the window, so the dialog is
                // skipped. The comparison is against UtcNow, so the day is exact only for a UTC
                // value.
                bool isWatched = Preferences.Get("combo_opened", DateTime.MinValue).AddDays(1) >= DateTime.UtcNow;
                if (isWatched == false)
                {
                    var confirm = await Mvx.IoCProvider.Resolve<IUserDialogs>().ConfirmAsync("To unlock 'Combos' you need to watch one video. Continue?", null, "YES", "NO");
                    // Declining leaves the user on the current screen; accepting, or skipping the
                    // dialog, falls through to the navigation below.
                    if (confirm == false)
                        return;
                }
            }
            await _navigationService.Navigate<CombosViewModel>();
        }
    }
}

/*
 * Drives the root screen. Its commands open the side menu, the bottom menu and the main sections
 * through the navigation service, and Initialize records whether the in-app item was bought.
 * Combos is opened here by NavigateToCombo, which navigates at once with none of the purchase or
 * one-day confirmation steps that BottomMenuViewModel applies.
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
    public class MainViewModel : BaseViewModel
    {
        private readonly IMvxNavigationService _navigationService;

        public MainViewModel(IMvxNavigationService navigationService)
        {
            _navigationService = navigationService;
            ShowMenuViewModelCommand = new MvxAsyncCommand(async () =>
            {
                await _navigationService.Navigate<MenuViewModel>();
            });
            ShowBottomMenuViewModelCommand = new MvxAsyncCommand(async () =>
            {
                await _navigationService.Navigate<BottomMenuViewModel>();
            });
            ShowMatchListViewModelCommand = new MvxAsyncCommand(async () =>
            {
                await _navigationService.Navigate<MatchListViewModel>();
            });
            ShowStatsViewModelCommand = new MvxAsyncCommand(async () =>
            {
                await _navigationService.Navigate<StatsViewModel>();
            });
            ShowComboListViewModelCommand = new MvxAsyncCommand(async () =>
            {
                await NavigateToCombo();
            });
            ShowLeagueViewModelCommand = new MvxAsyncCommand(async () =>
            {
                await _navigationService.Navigate<LeagueListViewModel>();
            });
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            // The purchase query runs after the base initialisation. Its answer is written to
            // Preferences under item_purchased, replacing any earlier value each time this view
            // model initialises.
            bool isItemPurchased = await InAppPurchasesManager.WasItemPurchased();
            Preferences.Set("item_purchased", isItemPurchased);
        }


        public IMvxAsyncCommand ShowMenuViewModelCommand { get; private set; }
        public IMvxAsyncCommand ShowBottomMenuViewModelCommand { get; private set; }
        public IMvxAsyncCommand ShowMatchListViewModelCommand { get; private set; }
        public IMvxAsyncCommand ShowStatsViewModelCommand { get; private set; }
        public IMvxAsyncCommand ShowComboListViewModelCommand { get; private set; }
        public IMvxAsyncCommand ShowLeagueViewModelCommand { get; private set; }

        /// <summary>
        /// Unlike the bottom menu's method of the same name, this one neither reads the purchase
        /// state nor the combo_opened timestamp before navigating.
        /// </summary>
        public async Task NavigateToCombo()
        {
            await _navigationService.Navigate<CombosViewModel>();
        }
    }
}

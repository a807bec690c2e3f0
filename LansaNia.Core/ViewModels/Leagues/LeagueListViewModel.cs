/*
 * Loads all competitions when Initialize runs and replaces LeagueList only when the request
 * succeeds. ReloadCommand reruns Initialize under the IsRefreshing flag. Tapping a league passes
 * its LeagueListItem to LeagueEventsViewModel, whose Prepare reads the item's Id to load that
 * league's events.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using LansaNia.Core.Models.Events;
using LansaNia.Core.Models.Leagues;
using LansaNia.Core.Services.Interfaces;
using LansaNia.Core.ViewModels.Base;
using Xamarin.Essentials;

namespace LansaNia.Core.ViewModels.Leagues
{
    public class LeagueListViewModel : BaseViewModel
    {
        private readonly IMvxNavigationService _navigationService;
        private readonly IEventsService _eventsService;
        private string _date;
        private MvxObservableCollection<LeagueList> _leagueList;
        private bool _isRefreshing;
        private MvxAsyncCommand<LeagueListItem> _itemClickCommand;

        public LeagueListViewModel(IMvxNavigationService navigationService,
            IEventsService eventsService)
        {
            _navigationService = navigationService;
            _eventsService = eventsService;
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            var response = await _eventsService.GetLeagueAsync();
            if (response.Success)
            {
                // No empty-state interaction is raised on this screen, and a failed request keeps
                // the previous list.
                LeagueList = new MvxObservableCollection<LeagueList>(response.Result);
            }
        }

        public MvxObservableCollection<LeagueList> LeagueList
        {
            get => _leagueList;
            set => SetProperty(ref _leagueList, value);
        }

        /// <summary>
        /// The setter raises PropertyChanged every time, even when the value does not change.
        /// </summary>
        public virtual bool IsRefreshing
        {
            get => _isRefreshing;
            set
            {
                _isRefreshing = value;
                RaisePropertyChanged(() => IsRefreshing);
            }
        }

        public ICommand ReloadCommand
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    IsRefreshing = true;
                    await Initialize();
                    IsRefreshing = false;
                });
            }
        }

        /// <summary>
        /// Created on first access and cached, so every binding shares one command instance.
        /// </summary>
        public MvxAsyncCommand<LeagueListItem> ItemClickCommand => _itemClickCommand ??
                                                                  (_itemClickCommand =
                                                                      new MvxAsyncCommand<LeagueListItem>(
                                                                          OnLeagueEventsClickCommand));

        private async Task OnLeagueEventsClickCommand(LeagueListItem league)
        {
            await _navigationService.Navigate<LeagueEventsViewModel, LeagueListItem>(league);
        }
    }
}

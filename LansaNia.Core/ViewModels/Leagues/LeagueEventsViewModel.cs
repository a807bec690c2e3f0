/*
 * Shows the events of one competition. MvvmCross calls Prepare with the chosen LeagueListItem,
 * whose Id is kept. It then calls Initialize, which fetches that competition's events and raises
 * Interaction with whether the list is empty. ReloadCommand reruns Initialize with the same stored
 * id, and tapping an event navigates to MatchDetailsViewModel with the event id as a string.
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
using LansaNia.Core.ViewModels.Matches;
using Xamarin.Essentials;

namespace LansaNia.Core.ViewModels.Leagues
{
    public class LeagueEventsViewModel : BaseViewModel<LeagueListItem>
    {
        private readonly MvxInteraction<bool> _interaction = new MvxInteraction<bool>();
        private readonly IMvxNavigationService _navigationService;
        /// <summary>
        /// Set only in Prepare. If Initialize ran without it, the value would stay 0 and the
        /// request would go to /v2/event/get/0.
        /// </summary>
        private int _competitionId;
        private MvxAsyncCommand<EventListItem> _itemClickCommand;
        private MvxObservableCollection<LeagueEvents> _leagueEvents;
        private readonly IEventsService _eventsService;
        private bool _isRefreshing;

        public LeagueEventsViewModel(IMvxNavigationService navigationService, IEventsService eventsService)
        {
            _navigationService = navigationService;
            _eventsService = eventsService;
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // Relies on Prepare having run first, which is the order MvvmCross uses for
            // parameterised view models.
            var response = await _eventsService.GetLeagueEventsAsync(_competitionId);
            if (response.Success)
            {
                LeagueEvents = new MvxObservableCollection<LeagueEvents>(response.Result);
                // Captured before switching threads so the view gets true for zero events. On
                // failure neither the list nor the interaction changes.
                var isEmptyList = LeagueEvents.Count == 0;

                MainThread.BeginInvokeOnMainThread(() =>
                {
                    _interaction.Raise(isEmptyList);
                });
            }
        }

        public MvxObservableCollection<LeagueEvents> LeagueEvents
        {
            get => _leagueEvents;
            set => SetProperty(ref _leagueEvents, value);
        }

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
                    // Reruns the whole Initialize, including base.Initialize, with the id stored
                    // by Prepare.
                    await Initialize();
                    IsRefreshing = false;
                });
            }
        }

        public MvxAsyncCommand<EventListItem> ItemClickCommand => _itemClickCommand ??
                                                                  (_itemClickCommand =
                                                                      new MvxAsyncCommand<EventListItem>(
                                                                          OnMatchClickCommand));

        private async Task OnMatchClickCommand(EventListItem match)
        {
            // match.Id is converted with ToString, so 17 becomes "17", because
            // MatchDetailsViewModel takes a string parameter.
            await _navigationService.Navigate<MatchDetailsViewModel, string>(match.Id.ToString());
        }

        public override void Prepare(LeagueListItem parameter)
        {
            _competitionId = parameter.Id;
        }

        public IMvxInteraction<bool> Interaction => _interaction;
    }
}

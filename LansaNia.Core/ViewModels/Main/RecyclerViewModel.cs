/*
 * Shows the events for one day. Init takes a date string, remembers it, parses it and fetches
 * events through IEventsService. It then replaces EventList and raises Interaction with whether
 * the result is empty. ReloadCommand repeats Init with the remembered date, and tapping an event
 * navigates to MatchDetailsViewModel with the event id as a string. Prepare and Initialize add
 * nothing, so nothing loads until a caller invokes Init.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using LansaNia.Core.Models.Events;
using LansaNia.Core.Services.Interfaces;
using LansaNia.Core.ViewModels.Matches;
using Xamarin.Essentials;

namespace LansaNia.Core.ViewModels.Main
{
    public class RecyclerViewModel : MvxViewModel<string>
    {
        private readonly IEventsService _eventsService;
        private readonly IMvxNavigationService _navigationService;
        private readonly MvxInteraction<bool> _interaction = new MvxInteraction<bool>();
        private string _date;
        private MvxObservableCollection<EventList> _eventList;
        private bool _isRefreshing;
        private MvxAsyncCommand<EventListItem> _itemClickCommand;

        public RecyclerViewModel(IEventsService eventsService,
            IMvxNavigationService navigationService)
        {
            _eventsService = eventsService;
            _navigationService = navigationService;
        }

        public MvxObservableCollection<EventList> EventList
        {
            get => _eventList;
            set => SetProperty(ref _eventList, value);
        }

        public override async Task Initialize()
        {
            await base.Initialize();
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
                    // Before any Init with a non-blank date the stored date is null, so this call
                    // returns at once and only toggles the flag.
                    await Init(_date);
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
            await _navigationService.Navigate<MatchDetailsViewModel, string>(match.Id.ToString());
        }

        public override void Prepare(string parameter)
        {
        }

        public async Task Init(string date)
        {
            // Null or whitespace dates are ignored entirely, leaving EventList, _date and
            // IsRefreshing untouched.
            if (!string.IsNullOrWhiteSpace(date))
            {
                IsRefreshing = true;

                _date = date;
                // DateTime.Parse uses the current culture and throws FormatException for text it
                // cannot read, and nothing here catches it.
                var dateParse = DateTime.Parse(date);
                // Passes the fixed value 1 as sportId. GetEventsAsync sends the parsed date as
                // yyyy-MM-dd and stamps it on each returned list.
                var result = await _eventsService.GetEventsAsync(1, dateParse);
                if (result.Success)
                {
                    EventList = new MvxObservableCollection<EventList>(result.Result);
                    var isEmptyList = EventList.Count == 0;

                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        _interaction.Raise(isEmptyList);
                    });
                }

                // Reached on both success and failure, so the flag is cleared even when the
                // request fails.
                IsRefreshing = false;
            }
        }

        public IMvxInteraction<bool> Interaction => _interaction;
    }
}

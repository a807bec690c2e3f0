/*
 * Loads one day's events for a calendar list and reports whether that day is empty. LoadData
 * parses the date text, remembers it in Date, fetches events and replaces EventList, and
 * ReloadCommand repeats that load for the remembered Date. GetData makes the same fetch from a
 * DateTime without touching Date or IsRefreshing. After each successful load the view is told
 * through Interaction, on the main thread, whether the list is empty. Tapping an event opens
 * MatchDetailsViewModel with the event id as text.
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
    public class RecyclerCalendarViewModel : MvxViewModel<string>
    {
        private readonly IEventsService _eventsService;
        private readonly IMvxNavigationService _navigationService;
        public string Date;
        public RecyclerCalendarViewModel(IEventsService eventsService, IMvxNavigationService navigationService)
        {
            _eventsService = eventsService;
            _navigationService = navigationService;
        }


        private MvxObservableCollection<EventList> _eventList;
        public MvxObservableCollection<EventList> EventList
        {
            get => _eventList;
            set => SetProperty(ref _eventList, value);
        }

        public override async Task Initialize()
        {
            
            await base.Initialize(); 
        }

        private bool _isRefreshing;
        public virtual bool IsRefreshing
        {
            get => _isRefreshing;
            set
            {
                _isRefreshing = value;
                RaisePropertyChanged(() => IsRefreshing);
            }
        }
        /// <summary>
        /// A new MvxCommand is built on every read of this property. Before any LoadData call Date
        /// is null, so a reload only flips IsRefreshing to true and back to false without fetching.
        /// </summary>
        public ICommand ReloadCommand
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    IsRefreshing = true;
                    await LoadData(Date);
                    IsRefreshing = false;
                });
            }
        }
        public override void Prepare(string parameter)
        {
        }

        /// <summary>
        /// A null, empty or blank date is ignored and nothing is fetched. DateTime.Parse reads the
        /// text with the current culture and throws on text it cannot read. A failed result keeps
        /// the previous EventList and raises nothing.
        /// </summary>
        public async Task LoadData(string date)
        {
            if (!string.IsNullOrWhiteSpace(date))
            {
                IsRefreshing = true;
                Date = date;
                var dateParse = DateTime.Parse(date);
                // Sport 1 is asked for, as on the day tabs.
                var result = await _eventsService.GetEventsAsync(1, dateParse);
                if (result.Success)
                {
                    EventList = new MvxObservableCollection<EventList>(result.Result);
                    bool isEmptyList = EventList.Count == 0;
                    MainThread.BeginInvokeOnMainThread(() => _interaction.Raise(isEmptyList));
                }
                IsRefreshing = false;
            }
        }
        /// <summary>
        /// Unlike LoadData, this leaves Date unchanged, so a later ReloadCommand still reloads the
        /// day last passed to LoadData.
        /// </summary>
        public async void GetData(DateTime date)
        {

            var result = await _eventsService.GetEventsAsync(1, date);
            if (result.Success)
            {
                EventList = new MvxObservableCollection<EventList>(result.Result);
                bool isEmptyList = EventList.Count == 0;
                MainThread.BeginInvokeOnMainThread(() => _interaction.Raise(isEmptyList));
            }
        }

        /// <summary>
        /// The raised bool is true when the fetched day has no events.
        /// </summary>
        private MvxInteraction<bool> _interaction = new MvxInteraction<bool>();

        public IMvxInteraction<bool> Interaction => _interaction;

        private MvxAsyncCommand<EventListItem> _itemClickCommand;

        public MvxAsyncCommand<EventListItem> ItemClickCommand =>
            _itemClickCommand ?? (_itemClickCommand =
                new MvxAsyncCommand<EventListItem>(OnMatchClickCommand));


        /// <summary>
        /// The id goes as a string because MatchDetailsViewModel takes a string parameter and turns
        /// it back into an int in Prepare.
        /// </summary>
        private async Task OnMatchClickCommand(EventListItem match)
        {
            await _navigationService.Navigate<MatchDetailsViewModel, string>(match.Id.ToString());
        }

    }
}

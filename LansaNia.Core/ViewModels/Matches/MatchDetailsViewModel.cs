/*
 * Loads one match and hands it to the detail pages. Prepare takes the event id from the navigation
 * parameter. Initialize fetches that event by id, stores it in Event and publishes it as
 * EventDetailsMessage, which the facts and predictions view models receive. On a failed fetch
 * Event stays null and no message is sent.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using LansaNia.Core.Messages;
using LansaNia.Core.Models.Events;
using LansaNia.Core.Services.Interfaces;
using LansaNia.Core.ViewModels.Base;

namespace LansaNia.Core.ViewModels.Matches
{
    public class MatchDetailsViewModel:BaseViewModel<string>
    {
        private readonly IMvxNavigationService _navigationService;
        private readonly IEventsService _eventsService;
        private readonly IMvxMessenger _messenger;
        private EventItemModel _event;
        private int eventId;
        public MatchDetailsViewModel(IMvxNavigationService navigationService, IEventsService eventsService, IMvxMessenger messenger)
        {
            _navigationService = navigationService;
            _eventsService = eventsService;
            _messenger = messenger;
        }

       
        /// <summary>
        /// The parameter is the id text sent by RecyclerCalendarViewModel, so "123" becomes 123.
        /// int.Parse throws on null or non-numeric text, before Initialize runs.
        /// </summary>
        public override void Prepare(string parameter)
        {
            eventId = int.Parse(parameter);
        }
        public override async Task Initialize()
        {
            await base.Initialize();
            var result = await _eventsService.GetEventByIdAsync(eventId);
            if (result.Success)
            {
                Event = result.Result;
                _messenger.Publish(new EventDetailsMessage(this, Event));
            }
        }

        public EventItemModel Event
        {
            get => _event;
            set => SetProperty(ref _event, value);
        }
    }
}

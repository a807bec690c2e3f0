/*
 * Shows the facts of a match that another view model has loaded. The constructor subscribes to
 * EventDetailsMessage, and each message replaces Event, raising a property change for bindings.
 * Only messages published after construction arrive, so this view model has to exist before
 * MatchDetailsViewModel publishes.
 */
using System;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using LansaNia.Core.Messages;
using LansaNia.Core.Models.Events;
using LansaNia.Core.Services.Interfaces;
using LansaNia.Core.ViewModels.Base;

namespace LansaNia.Core.ViewModels.Matches
{
    public class MatchDetailsFactsViewModel:BaseViewModel
    {
        private readonly IMvxNavigationService _navigationService;
        private readonly IEventsService _eventsService;
        private readonly MvxSubscriptionToken _token;
        private EventItemModel _event;
        private readonly IMvxMessenger _messenger;

        public MatchDetailsFactsViewModel(IMvxNavigationService navigationService, IEventsService eventsService, IMvxMessenger messenger)
        {
            _navigationService = navigationService;
            _eventsService = eventsService;
            _messenger = messenger;
            _token = messenger.Subscribe<EventDetailsMessage>(OnEventDetailsMessage);
        }

        private void OnEventDetailsMessage(EventDetailsMessage obj)
        {
            Event = obj.Event;
        }

        public EventItemModel Event
        {
            get => _event;
            set => SetProperty(ref _event, value);
        }


        /// <summary>
        /// Disposing the token ends the subscription, so a destroyed view stops receiving later
        /// match messages. The messenger keeps the subscription only while this token is
        /// referenced.
        /// </summary>
        public override void ViewDestroy(bool viewFinishing = true)
        {
            if (_token != null)
                _token.Dispose();

            base.ViewDestroy(viewFinishing);
        }
    }
}

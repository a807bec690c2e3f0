/*
 * Shows predictions for a match published by MatchDetailsViewModel. Like the facts view model, it
 * subscribes to EventDetailsMessage in its constructor and disposes the token in ViewDestroy. On
 * each message it also raises Interaction so the view can react once the data is in. A message
 * published before this constructor runs is never seen.
 */
using System;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using LansaNia.Core.Messages;
using LansaNia.Core.Models.Events;
using LansaNia.Core.Services.Interfaces;
using LansaNia.Core.ViewModels.Base;
using Xamarin.Essentials;

namespace LansaNia.Core.ViewModels.Matches
{
    public class MatchDetailsPredictionsViewModel:BaseViewModel
    {
        private readonly IMvxNavigationService _navigationService;
        private readonly IEventsService _eventsService;
        private readonly MvxSubscriptionToken _token;
        private EventItemModel _event;
        private readonly IMvxMessenger _messenger;
        private MvxInteraction<bool> _interaction = new MvxInteraction<bool>();

        public MatchDetailsPredictionsViewModel(IMvxNavigationService navigationService, IEventsService eventsService, IMvxMessenger messenger)
        {
            _navigationService = navigationService;
            _eventsService = eventsService;
            _messenger = messenger;
            _token = messenger.Subscribe<EventDetailsMessage>(OnEventDetailsMessage);    
        }

        /// <summary>
        /// Event is set first, so when the view handles the true raised on the main thread, the new
        /// Event is already readable. The message itself arrives on whatever thread published it.
        /// </summary>
        private void OnEventDetailsMessage(EventDetailsMessage obj)
        {
            Event = obj.Event;
            MainThread.BeginInvokeOnMainThread(() => _interaction.Raise(true));
        }

        public IMvxInteraction<bool> Interaction => _interaction;
        public EventItemModel Event
        {
            get => _event;
            set => SetProperty(ref _event, value);
        }

       
        public override void ViewDestroy(bool viewFinishing = true)
        {
            if (_token != null)
                _token.Dispose();

            base.ViewDestroy(viewFinishing);
        }
    }
}

/*
 * Loads match analytics once, when the view model is initialised. The service result is copied
 * into Analytic, and that same list is then raised through Interaction on the main thread for the
 * view to draw. If the call fails, Analytic stays null and the view is not notified.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using LansaNia.Core.Models.Events;
using LansaNia.Core.Services.Interfaces;
using LansaNia.Core.ViewModels.Base;
using Xamarin.Essentials;

namespace LansaNia.Core.ViewModels.Matches
{
    public class StatsViewModel: BaseViewModel
    {
        private readonly IMvxNavigationService _navigationService;
        private readonly IEventsService _eventsService;
        private List<EventAnalytic> _analytic;
        private MvxInteraction<List<EventAnalytic>> _interaction = new MvxInteraction<List<EventAnalytic>>();

        public StatsViewModel(IMvxNavigationService navigationService, IEventsService eventsService)
        {
            _navigationService = navigationService;
            _eventsService = eventsService;
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            var result = await _eventsService.GetEventAnalyticAsync();
            if (result.Success)
            {
                // The results are copied into a new List, so later changes to the service's
                // collection do not reach Analytic. The value raised below is this same list.
                Analytic = new List<EventAnalytic>(result.Result);
                MainThread.BeginInvokeOnMainThread(() => _interaction.Raise(Analytic));
            }
        }
        public IMvxInteraction<List<EventAnalytic>> Interaction => _interaction;

        public List<EventAnalytic> Analytic
        {
            get => _analytic;
            set => SetProperty(ref _analytic, value);
        }
    }
}

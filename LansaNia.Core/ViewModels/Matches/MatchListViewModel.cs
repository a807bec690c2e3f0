/*
 * Match list view model that receives the navigation and events services by injection and exposes
 * an event list for views to bind to, while its startup defers entirely to the base view model.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using LansaNia.Core.Models.Events;
using LansaNia.Core.Services.Interfaces;
using LansaNia.Core.ViewModels.Base;

namespace LansaNia.Core.ViewModels.Matches
{
    public class MatchListViewModel: BaseViewModel
    {
        private readonly IMvxNavigationService _navigationService;
        private readonly IEventsService _eventsService;
        private int _pageNumber;

        public MatchListViewModel(IMvxNavigationService navigationService, IEventsService eventsService)
        {
            _navigationService = navigationService;
            _eventsService = eventsService;
        }

        /// <summary>
        /// Only the base initialization runs here, so starting the view model fetches no events and
        /// changes no state.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();
   
        }

        public MvxObservableCollection<EventList> EventList
        {
            // Each read returns a new empty collection, so bound views always see an empty list.
            get => new MvxObservableCollection<EventList>();
        }
       
        private async Task LoadProducts()
        {
        }
    }
}

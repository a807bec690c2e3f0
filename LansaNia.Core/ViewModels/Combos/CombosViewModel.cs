/*
 * Holds the injected navigation and events services for a combos screen. It adds no loading,
 * commands or bindable properties beyond BaseViewModel.
 */
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using LansaNia.Core.Models.Combos;
using LansaNia.Core.Services.Interfaces;
using LansaNia.Core.ViewModels.Base;

namespace LansaNia.Core.ViewModels.Combos
{
    public class CombosViewModel : BaseViewModel
    {
        private readonly IMvxNavigationService _navigationService;
        private readonly IEventsService _eventsService;
        
        public CombosViewModel(IMvxNavigationService navigationService, IEventsService eventsService)
        {
            _navigationService = navigationService;
            _eventsService = eventsService;
        }
    }
}

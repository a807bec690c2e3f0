/*
 * Shows the events of one combo. MvvmCross passes the selected ComboList to Prepare, which puts
 * its Events into an observable collection for the view to bind. ReloadCommand wraps a call to
 * Init with the IsRefreshing flag.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using LansaNia.Core.Models.Combos;
using LansaNia.Core.Services.Interfaces;
using LansaNia.Core.ViewModels.Base;

namespace LansaNia.Core.ViewModels.Combos
{
    public class ComboListItemViewModel : BaseViewModel<ComboList>
    {
        private readonly IMvxNavigationService _navigationService;
        private readonly IEventsService _eventsService;
        private MvxObservableCollection<ComboListItem> _events;
        private bool _isRefreshing;

        public ComboListItemViewModel(IMvxNavigationService navigationService, IEventsService eventsService)
        {
            _navigationService = navigationService;
            _eventsService = eventsService;
        }
        
        public MvxObservableCollection<ComboListItem> Events
        {
            get => _events;
            set => SetProperty(ref _events, value);
        }

        /// <summary>
        /// The setter always raises PropertyChanged, even when the value is unchanged, unlike the
        /// SetProperty used for Events.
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
                // A new command is built on each get, and the flag is cleared only after Init's
                // task completes.
                return new MvxCommand(async () =>
                {
                    IsRefreshing = true;
                    await Init();
                    IsRefreshing = false;
                });
            }
        }

        public override void Prepare(ComboList parameter)
        {
            // parameter must not be null, because its Events property is read directly.
            Events = new MvxObservableCollection<ComboListItem>(parameter.Events);
        }

        public async Task Init()
        {
        }
    }
}

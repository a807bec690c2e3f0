/*
 * Loads the combos for one combo type and decides which of them can be opened. Init reads the
 * stored purchase flag from Preferences and fetches combos with no date through IEventsService. It
 * marks every combo visible when a purchase is recorded and otherwise only the featured ones, then
 * raises Interaction with whether the list is empty. Tapping a visible combo navigates to
 * ComboListItemViewModel with it, while tapping a hidden one raises ProBoughtinteraction instead,
 * and BeProCommand opens ComboSubscriptionsViewModel. The combo type given to Init is kept so
 * ReloadCommand can repeat the same request.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using LansaNia.Core.Models.Combos;
using LansaNia.Core.Services.Interfaces;
using Xamarin.Essentials;

namespace LansaNia.Core.ViewModels.Combos
{
    public class ComboListViewModel : MvxViewModel<string>
    {
        private readonly IMvxNavigationService _navigationService;
        private readonly IEventsService _eventsService;
        private readonly MvxInteraction<bool> _interaction = new MvxInteraction<bool>();
        private string _date;
        private string _comboType;
        private MvxObservableCollection<ComboList> _comboList;
        private bool _isRefreshing;
        private MvxAsyncCommand<ComboList> _itemClickCommand;
        private bool _proBought;
        private readonly MvxInteraction<bool> _proBoughtinteraction = new MvxInteraction<bool>();
        
        public ComboListViewModel(IMvxNavigationService navigationService, IEventsService eventsService)
        {
            _navigationService = navigationService;
            _eventsService = eventsService;
            // The command is created once in the constructor, so it exists before any binding
            // reads BeProCommand.
            BeProCommand = new MvxAsyncCommand(async () =>
            {
                await NavigateToComboSubscriptions();
            });
        }

        public override async Task Initialize()
        {
            await base.Initialize();
        }

        public IMvxAsyncCommand BeProCommand { get; private set; }

        private async Task NavigateToComboSubscriptions()
        {
            await _navigationService.Navigate<ComboSubscriptionsViewModel>();
        }
        

        public MvxObservableCollection<ComboList> ComboList
        {
            get => _comboList;
            set => SetProperty(ref _comboList, value);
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
                    await Init(_comboType);
                    IsRefreshing = false;
                });
            }
        }

        public MvxAsyncCommand<ComboList> ItemClickCommand => _itemClickCommand ??
                                                               (_itemClickCommand =
                                                                   new MvxAsyncCommand<ComboList>(
                                                                       OnComboClickCommand));

        private async Task OnComboClickCommand(ComboList combo)
        {
            // ComboVisible is computed in Init from the purchase flag and Featured, so this is
            // where a non-featured combo is held back when no purchase is stored.
            if (combo.ComboVisible)
            {
                await _navigationService.Navigate<ComboListItemViewModel, ComboList>(combo);
            }
            else
            {
                // Raised through the main thread so handlers the view subscribes run on the UI
                // thread. true is the only value this class ever raises on this interaction.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    _proBoughtinteraction.Raise(true);
                });
            }

        }

        public async Task Init(string comboType)
        {
            // The key defaults to false, so a device that never stored it counts as not purchased
            // and ProBoughtVisible becomes true.
            var itemPurchased = Preferences.Get("item_purchased", false);
            if (itemPurchased)
            {
                ProBoughtVisible = false;
            }
            else
            {
                ProBoughtVisible = true;
            }
            _comboType = comboType;
            // Null, empty or whitespace falls back to ComboType.Sure. Otherwise the string must
            // match a member name exactly, because this Enum.Parse overload is case-sensitive, or
            // Enum.Parse throws and nothing in this method catches it.
            var parsedComboType = ComboType.Sure;
            if (!string.IsNullOrWhiteSpace(comboType))
            {
                parsedComboType = (ComboType)Enum.Parse(typeof(ComboType), comboType);
            }

            // A null date makes GetCombosAsync send an empty date parameter.
            var result = await _eventsService.GetCombosAsync(null, parsedComboType);
            // On failure the previous ComboList stays in place and no empty-state interaction is
            // raised.
            if (result.Success)
            {
                ComboList = new MvxObservableCollection<ComboList>(result.Result);
                // Computed before the loop and captured by the main-thread lambda, so the view
                // receives true for zero combos and false otherwise.
                var isEmptyList = ComboList.Count == 0;
                foreach (var combo in ComboList)
                {
                    if (itemPurchased)
                    {
                        combo.ComboVisible = true;
                    }
                    else
                    {
                        combo.ComboVisible = combo.Featured;
                    }
                }
                
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    _interaction.Raise(isEmptyList);
                });
            }
        }

        public override void Prepare(string parameter)
        {
        }

        public IMvxInteraction<bool> Interaction => _interaction;
        public bool ProBoughtVisible
        {
            get => _proBought;
            set => SetProperty(ref _proBought, value);
        }

        public IMvxInteraction<bool> ProBoughtinteraction => _proBoughtinteraction;
    }
}

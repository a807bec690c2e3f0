/*
 * Shows the user's subscription state. Initialize asks InAppPurchasesManager whether the item was
 * bought. If it was, the buy option is hidden and the account label reads PRO; if not, the buy
 * option is shown with a Free label and the product's localized price.
 * ShowComboListViewModelCommand navigates to CombosViewModel.
 */
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using LansaNia.Core.InAppPurchases;
using LansaNia.Core.Services.Interfaces;
using LansaNia.Core.ViewModels.Base;

namespace LansaNia.Core.ViewModels.Combos
{
    public class ComboSubscriptionsViewModel : BaseViewModel
    {
        private readonly IMvxNavigationService _navigationService;
        private readonly IEventsService _eventsService;

        private string _productPrice;
        private string _accountType;
        private bool _buyOptionVisible;

        public ComboSubscriptionsViewModel(IMvxNavigationService navigationService, IEventsService eventsService)
        {
            _navigationService = navigationService;
            _eventsService = eventsService;

            ShowComboListViewModelCommand =
                new MvxAsyncCommand(
                    async () => {
                        await NavigateToCombo();
                    }
                );
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // Only the not-purchased branch queries product info, so ProductPrice stays null for
            // PRO accounts.
            if (await InAppPurchasesManager.WasItemPurchased())
            {
                BuyOptionVisible = false;
                AccountType = "Account Type: PRO";
            }
            else
            {
                BuyOptionVisible = true;
                AccountType = "Account Type: Free";
                var product = await InAppPurchasesManager.GetProductInfo();
                // A null product leaves ProductPrice null instead of throwing.
                ProductPrice = product?.LocalizedPrice;
            }
        }

        public IMvxAsyncCommand ShowComboListViewModelCommand { get; private set; }

        public async Task NavigateToCombo()
        {
            await _navigationService.Navigate<CombosViewModel>();
        }

        public string ProductPrice
        {
            get => _productPrice;
            set => SetProperty(ref _productPrice, value);
        }

        public string AccountType
        {
            get => _accountType;
            set => SetProperty(ref _accountType, value);
        }

        public bool BuyOptionVisible
        {
            get => _buyOptionVisible;
            set => SetProperty(ref _buyOptionVisible, value);
        }
    }
}

// Stand-in for Plugin.InAppBilling: the store answers unpaid. It connects, knows no product and no
// purchase, and a purchase fails with the store's error. Only a test's own call may install a billing
// that knows a product or an existing purchase.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Plugin.InAppBilling
{
    public enum ItemType
    {
        InAppPurchase,
        Subscription
    }

    public enum PurchaseState
    {
        Unknown,
        Purchased,
        Canceled,
        Pending
    }

    public enum PurchaseError
    {
        GeneralError,
        AppStoreUnavailable,
        BillingUnavailable,
        PaymentInvalid,
        PaymentNotAllowed,
        ItemUnavailable,
        UserCancelled,
        InvalidProduct,
        RestoreFailed,
        AlreadyOwned
    }

    public class InAppBillingProduct
    {
        public string ProductId { get; set; }

        public string LocalizedPrice { get; set; }
    }

    public class InAppBillingPurchase
    {
        public string ProductId { get; set; }

        public PurchaseState State { get; set; }

        public bool IsAcknowledged { get; set; }

        public string PurchaseToken { get; set; }
    }

    public class InAppBillingPurchaseException : Exception
    {
        public InAppBillingPurchaseException(PurchaseError error) : base(error.ToString())
        {
            PurchaseError = error;
        }

        public PurchaseError PurchaseError { get; }
    }

    public interface IInAppBilling
    {
        Task<bool> ConnectAsync(bool enablePendingPurchases = true);

        Task DisconnectAsync();

        Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds);

        Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType);

        Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string obfuscatedAccountId = null);

        Task<bool> AcknowledgePurchaseAsync(string purchaseToken);
    }

    public class InAppBillingImplementation : IInAppBilling
    {
        public List<InAppBillingProduct> Products { get; } = new List<InAppBillingProduct>();

        public List<InAppBillingPurchase> Purchases { get; } = new List<InAppBillingPurchase>();

        /// <summary>
        /// Connecting always succeeds here, while the plugin can report false when the store
        /// connection fails.
        /// </summary>
        public Task<bool> ConnectAsync(bool enablePendingPurchases = true) => Task.FromResult(true);

        public Task DisconnectAsync() => Task.CompletedTask;

        public Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds) =>
            Task.FromResult(Products.Where(p => productIds.Contains(p.ProductId)).ToList().AsEnumerable());

        /// <summary>
        /// The item type is ignored and every stored purchase is returned, whereas the plugin asks
        /// the store for purchases of that type only.
        /// </summary>
        public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType) =>
            Task.FromResult(Purchases.ToList().AsEnumerable());

        /// <summary>
        /// No purchase ever completes here: an unknown product is unavailable, a known one is
        /// refused by the store.
        /// </summary>
        public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string obfuscatedAccountId = null)
        {
            var error = Products.Any(p => p.ProductId == productId) ? PurchaseError.BillingUnavailable : PurchaseError.ItemUnavailable;
            Xamarin.Essentials.Platform.Report($"billing: purchase of {productId} refused ({error})");
            return Task.FromException<InAppBillingPurchase>(new InAppBillingPurchaseException(error));
        }

        public Task<bool> AcknowledgePurchaseAsync(string purchaseToken)
        {
            Purchases.Where(p => p.PurchaseToken == purchaseToken).ToList().ForEach(p => p.IsAcknowledged = true);
            return Task.FromResult(true);
        }
    }

    public static class CrossInAppBilling
    {
        public static IInAppBilling Current { get; set; } = new InAppBillingImplementation();
    }
}

/*
 * Wraps the cross-platform in-app billing plugin for a single subscription product, which can be
 * bought, checked for ownership or looked up for store details. Each method connects to the
 * billing service on its own, and its finally block disconnects on every path, including early
 * returns. Errors are turned into return values rather than thrown: a message string, false or
 * null.
 */
using Plugin.InAppBilling;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace LansaNia.Core.InAppPurchases
{
    public static class InAppPurchasesManager
    {
        /// <summary>
        /// All three methods use this one subscription product id, so purchase, ownership check and
        /// product lookup always refer to the same item.
        /// </summary>
        const string productId = "subs_1_month";

        /// <summary>
        /// Returns a status string rather than a flag: the literal "sucess", "error", "Network
        /// connection is down", a readable billing error message, or an empty string when a
        /// non-billing exception is caught.
        /// </summary>
        public static async Task<string> MakePurchase()
        {
            var billing = CrossInAppBilling.Current;

            string message = string.Empty;

            try
            {
                var connected = await billing.ConnectAsync(true);

                if (!connected)
                {
                    return "Network connection is down";
                }

                var purchase = await billing.PurchaseAsync(productId, ItemType.Subscription, null);

                // A null purchase with no exception still counts as a failure.
                if (purchase == null)
                {
                    return "error";
                }

                return "sucess";
            }
            catch (InAppBillingPurchaseException purchaseEx)
            {
                // Each known PurchaseError gets a readable message. Unlisted errors leave the
                // message empty, which the check below turns into "error".
                switch (purchaseEx.PurchaseError)
                {
                    case PurchaseError.AppStoreUnavailable:
                        message = "Currently the app store seems to be unavailble. Try again later.";
                        break;
                    case PurchaseError.BillingUnavailable:
                        message = "Billing seems to be unavailable, please try again later.";
                        break;
                    case PurchaseError.PaymentInvalid:
                        message = "Payment seems to be invalid, please try again.";
                        break;
                    case PurchaseError.PaymentNotAllowed:
                        message = "Payment does not seem to be enabled/allowed, please try again.";
                        break;
                    case PurchaseError.ItemUnavailable:
                        message = "Product sku not available";
                        break;
                    case PurchaseError.UserCancelled:
                        message = "User cancelled the purchase";
                        break;
                    case PurchaseError.InvalidProduct:
                        message = "The requested product is invalid";
                        break;
                    case PurchaseError.RestoreFailed:
                        message = "Restoring the transaction failed";
                        break;
                    case PurchaseError.AlreadyOwned:
                        message = "Product is already owned";
                        break;
                    default:
                        break;
                }

                if (string.IsNullOrWhiteSpace(message))
                {
                    return "error";
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs after every return inside the try as well, so the service is disconnected
                // before any result reaches the caller.
                await billing.DisconnectAsync();
            }

            return message;
        }

        /// <summary>
        /// Returns true only when the subscription is found in the Purchased state. A failed
        /// connection, no matching purchase, another state or any exception gives false.
        /// </summary>
        public static async Task<bool> WasItemPurchased()
        {
            var billing = CrossInAppBilling.Current;
            try
            {
                var connected = await billing.ConnectAsync(true);
                if (!connected)
                {
                    return false;
                }

                var purchases = await billing.GetPurchasesAsync(ItemType.Subscription);

                // The "== true" comparison turns a null purchase list into false instead of
                // throwing.
                if (purchases?.Any(p => p.ProductId == productId) == true)
                {
                    var storePurchase = purchases.FirstOrDefault(p => p.ProductId == productId);

                    // A matching purchase in any state other than Purchased reports false.
                    if (storePurchase.State == PurchaseState.Purchased)
                    {
                        if (!storePurchase.IsAcknowledged)
                        {
                            // An unacknowledged purchase is acknowledged before true is returned,
                            // so the first check that finds it also acknowledges it.
                            await billing.AcknowledgePurchaseAsync(storePurchase.PurchaseToken);
                        }

                        return true;
                    }
                    else
                    {
                        return false;
                    }

                }
                else
                {
                    return false;
                }
            }
            catch (InAppBillingPurchaseException)
            {

            }
            catch (Exception)
            {
            }
            finally
            {
                await billing.DisconnectAsync();
            }

            // Reached only after one of the catch blocks has swallowed an exception.
            return false;
        }

        /// <summary>
        /// Returns the store's details for the subscription, or null when the connection fails, no
        /// product matches or an exception is caught.
        /// </summary>
        public static async Task<InAppBillingProduct> GetProductInfo()
        {
            var billing = CrossInAppBilling.Current;
            try
            {
                var connected = await billing.ConnectAsync(true);
                if (!connected)
                {
                    return null;
                }

                // FirstOrDefault gives null for an empty result. A null collection throws inside
                // the try, and the catch turns that into a null return.
                var item = (await billing.GetProductInfoAsync(ItemType.Subscription, productId)).FirstOrDefault();
                return item;
            }
            catch (InAppBillingPurchaseException)
            {

            }
            catch (Exception)
            {
            }
            finally
            {
                await billing.DisconnectAsync();
            }

            return null;
        }
    }
}

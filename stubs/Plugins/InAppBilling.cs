// Stand-in for Plugin.InAppBilling: a store that answers unpaid. It connects, holds no purchase,
// and refuses every purchase as BillingUnavailable. Only a test's own call to GiveOwnedProduct
// makes it hold one.
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.InAppBilling.Abstractions;

namespace Plugin.InAppBilling
{
    public static class CrossInAppBilling
    {
        public static InAppBillingStandIn Current { get; set; } = new InAppBillingStandIn();
    }

    public class InAppBillingStandIn : IInAppBilling
    {
        private readonly List<InAppBillingPurchase> _purchases = new List<InAppBillingPurchase>();

        /// <summary>
        /// For tests only: the account now owns this product.
        /// </summary>
        public void GiveOwnedProduct(string productId) =>
            _purchases.Add(new InAppBillingPurchase { ProductId = productId, State = PurchaseState.Purchased });

        /// <summary>
        /// Reports a connection at once and reaches no store.
        /// </summary>
        public Task<bool> ConnectAsync(ItemType itemType) => Task.FromResult(true);

        public Task DisconnectAsync() => Task.CompletedTask;

        public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType) =>
            Task.FromResult<IEnumerable<InAppBillingPurchase>>(_purchases.ToArray());

        /// <summary>
        /// Every purchase throws BillingUnavailable here, whereas the real plugin runs the store's
        /// purchase flow and returns the purchase.
        /// </summary>
        public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType) =>
            throw new InAppBillingPurchaseException(PurchaseError.BillingUnavailable);
    }
}

namespace Plugin.InAppBilling.Abstractions
{
    public interface IInAppBilling
    {
        Task<bool> ConnectAsync(ItemType itemType);
        Task DisconnectAsync();
        Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType);
        Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType);
    }

    public enum ItemType
    {
        InAppPurchase
    }

    public enum PurchaseState
    {
        Purchased,
        Restored
    }

    public enum PurchaseError
    {
        AppStoreUnavailable,
        BillingUnavailable,
        PaymentInvalid,
        PaymentNotAllowed,
        UserCancelled,
        ServiceUnavailable,
        AlreadyOwned
    }

    public class InAppBillingPurchase
    {
        public string ProductId { get; set; }
        public PurchaseState State { get; set; }
    }

    public class InAppBillingPurchaseException : System.Exception
    {
        public InAppBillingPurchaseException(PurchaseError error) : base(error.ToString()) => PurchaseError = error;

        public PurchaseError PurchaseError { get; }
    }
}

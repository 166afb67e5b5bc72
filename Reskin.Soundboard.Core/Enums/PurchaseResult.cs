/*
 * Lists the outcomes a purchase attempt can report: connection failure, success, store, billing
 * and payment problems, user cancellation and already owned.
 */
namespace Reskin.Soundboard.Core.Enums
{
    public enum PurchaseResult
    {
        CouldNotConnect,
        PurchasedSuccessfully,
        CouldNotPurchase,
        AppStoreUnavailable,
        BillingUnavailable,
        PaymentInvalid,
        PaymentNotAllowed,
        UserCancelled,
        ServiceUnavailable,
        AlreadyOwned
    }
}

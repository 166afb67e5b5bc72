using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Reskin.Soundboard.Core.Enums;
using Plugin.InAppBilling;
using Plugin.InAppBilling.Abstractions;

namespace Reskin.Soundboard.Core.Helpers
{
    public class InAppPurchaseHelper
    {
        #region Methods

        /// <summary>
        /// Sets RemoveAdsPurchased from store history. If the connection fails or an exception is
        /// swallowed, the flag keeps its previous value.
        /// </summary>
        public async static Task TryToRestoreAdRemovePurchase()
        {
            // Must match the product id used in PurchaseRemoveAdsAsync and registered in the
            // store.
            string removeAdsProductId = "removeads";
            IInAppBilling billing = CrossInAppBilling.Current;

            try
            {
                //Google Play'e bağlan.
                if (await billing.ConnectAsync(ItemType.InAppPurchase))
                {
                    //Kullanıcının alışveriş geçmişini al.
                    IEnumerable<InAppBillingPurchase> purchases = await billing.GetPurchasesAsync(ItemType.InAppPurchase);

                    // Only Purchased or Restored grant the flag. Any other state, or a null list,
                    // clears it.
                    var acceptablePurchaseStates = new List<PurchaseState>()
                    {
                        PurchaseState.Purchased,
                        PurchaseState.Restored,
                    };

                    //Eğer market hesabı satın alma listesinde varsa daha önceden satın alınmış demektir.
                    if (purchases?.Any(p => p.ProductId == removeAdsProductId && acceptablePurchaseStates.Contains(p.State)) ?? false)
                    {
                        PostSuccessfulPurchaseOperations();
                    }
                    else
                    {
                        GlobalContainer.RemoveAdsPurchased = false;
                    }
                }
            }

            //Önemli bir hata olduğunda bu exception nesnesi döner.
            catch (InAppBillingPurchaseException)
            {

            }
            catch (Exception)
            {

            }

            finally
            {
                // Runs even when ConnectAsync returned false or threw.
                await billing.DisconnectAsync();
            }
        }

        /// <summary>
        /// Never throws from purchase errors. Each outcome maps to a PurchaseResult, and the
        /// billing connection is always closed.
        /// </summary>
        public async static Task<PurchaseResult> PurchaseRemoveAdsAsync()
        {
            // Stays CouldNotPurchase when the purchase comes back in any state other than
            // Purchased. In that case the flag is left unchanged.
            PurchaseResult result = PurchaseResult.CouldNotPurchase ;

            string productId = "removeads";
            IInAppBilling billing = CrossInAppBilling.Current;

            try
            {
                if (!(await billing.ConnectAsync(ItemType.InAppPurchase)))
                {
                    // The finally block still disconnects on this early return.
                    return PurchaseResult.CouldNotConnect;
                }

                //Android için productID 'Google Play' da kayıt olan ürünün adına eşit olmalıdır.
                InAppBillingPurchase purchase = await billing.PurchaseAsync(productId, ItemType.InAppPurchase);

                //Eğer purchase null olarak dönmüşse başka bir sorun var demektir.
                if (purchase == null)
                {
                    GlobalContainer.RemoveAdsPurchased = false;

                    return PurchaseResult.CouldNotPurchase;
                }
                if (purchase.State == PurchaseState.Purchased)
                {
                    PostSuccessfulPurchaseOperations();//Satın ilan etme adlı fonksiyonda BillingType 'a göre işlem yapılıyor.

                    result = PurchaseResult.PurchasedSuccessfully;
                }
            }
            //Önemli bir hata olduğunda bu exception nesnesi döner.
            catch (InAppBillingPurchaseException exc)
            {
                switch (exc.PurchaseError)
                {
                    //Google play içinde bir sorun oluşması.
                    case PurchaseError.AppStoreUnavailable:

                        result = PurchaseResult.AppStoreUnavailable;
                        break;

                    //Google play bağlantısında sorun oluşması.
                    case PurchaseError.BillingUnavailable:

                        result = PurchaseResult.BillingUnavailable;
                        break;

                    //Satış başlatıldıktan sonra bir sorun oluşur, ödeme hatalı olmuştü.
                    case PurchaseError.PaymentInvalid:

                        result= PurchaseResult.PaymentInvalid;
                        break;

                    //Bu cihazın satış yapma yetkisi yok.
                    case PurchaseError.PaymentNotAllowed:

                        result = PurchaseResult.PaymentNotAllowed;
                        break;

                    //Bir sorun olmadan satın alma sürecinde ekrandan çıkıldığında oluşur.
                    case PurchaseError.UserCancelled:

                        result = PurchaseResult.UserCancelled;
                        break;

                    //Kullanıcının satın alma sürecinde internet bağlantısı koptuğu zaman
                    case PurchaseError.ServiceUnavailable:

                        result = PurchaseResult.ServiceUnavailable;
                        break;

                    //Kullanıcı bu ürünü daha önceden satın almıştır, bunu tüketebilir olarak kaydetmemiştirsek bu hatayı alır.
                    case PurchaseError.AlreadyOwned:

                        //Burada eğer satın alınmışsa premium hesap aktif edilir.
                        PostSuccessfulPurchaseOperations();

                        result = PurchaseResult.AlreadyOwned;
                        break;

                    default:

                        result = PurchaseResult.CouldNotPurchase;
                        break;
                }
            }
            catch (Exception exc)
            {
                result = PurchaseResult.CouldNotPurchase;
            }

            finally
            {
                await billing.DisconnectAsync();
            }

            return result;
        }

        /// <summary>
        /// The only place that sets RemoveAdsPurchased to true.
        /// </summary>
        private static void PostSuccessfulPurchaseOperations()
        {
            GlobalContainer.RemoveAdsPurchased = true;
        }

        #endregion
    }
}

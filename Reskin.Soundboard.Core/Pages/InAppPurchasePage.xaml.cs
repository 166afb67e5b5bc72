/*
 * Shows a page that sells ad removal as an in-app purchase and can restore an earlier purchase.
 * Both tap handlers share one `_canTap` flag, so only one store operation runs at a time. Each
 * handler first tries to restore the purchase through InAppPurchaseHelper, then reads
 * GlobalContainer.RemoveAdsPurchased to decide what to show. MakeUIChangesDependingOnPurchase
 * shows or hides removeAdsLayout from that same flag; it runs when the page appears and after each
 * positive outcome. Exceptions are wrapped in a new exception with a prefix message and logged to
 * Firebase.
 */
using FFImageLoading.Forms;
using Reskin.Soundboard.Core.Enums;
using Reskin.Soundboard.Core.Helpers;
using Reskin.Soundboard.Core.Resources;
using Reskin.Soundboard.Core.Services.Firebase;
using Reskin.Soundboard.Core.Services.Toast;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Extended;
using Xamarin.Forms.Xaml;

namespace Reskin.Soundboard.Core.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InAppPurchasePage : ContentPage
    {
        /// <summary>
        /// Both handlers clear this flag on entry and set it again in finally. A tap on either
        /// button while a store call is awaited is therefore ignored. Because the reset is in
        /// finally, a thrown exception does not leave both buttons unresponsive.
        /// </summary>
        bool _canTap = true;
        public InAppPurchasePage()
        {
            InitializeComponent();
            // Bindings in the XAML resolve against this page's own members.
            BindingContext = this;
        }

        async void RemoveAdsTapped(object sender, EventArgs e)
        {
            if (_canTap)
            {
                try
                {
                    _canTap = false;
                    DependencyService.Get<IToast>().ShowMessage(AppResource.PleaseWaitText, ToastLength.Long);
                    // Restoring first means a user who already owns the item is not sent into a
                    // new purchase flow. If the restore sets the flag, only the layout is updated
                    // in the else branch below.
                    await InAppPurchaseHelper.TryToRestoreAdRemovePurchase();
                    if (!GlobalContainer.RemoveAdsPurchased)
                    {
                        var result = await InAppPurchaseHelper.PurchaseRemoveAdsAsync();
                        // Only PurchasedSuccessfully and AlreadyOwned refresh the layout; each
                        // other listed result shows an error alert with its own text. A result
                        // value not listed in this switch shows no alert.
                        switch (result)
                        {
                            case PurchaseResult.PurchasedSuccessfully:
                                MakeUIChangesDependingOnPurchase();
                                await DisplayAlert(string.Empty, AppResource.AdsRemovedSuccessfullyText, "OK");
                                break;
                            case PurchaseResult.CouldNotConnect:
                                await DisplayAlert(AppResource.ErrorText, AppResource.CouldNotConnectBillingText, "OK");
                                break;
                            case PurchaseResult.CouldNotPurchase:
                                await DisplayAlert(AppResource.ErrorText, AppResource.CouldNotPurchaseText, "OK");
                                break;
                            case PurchaseResult.AppStoreUnavailable:
                                await DisplayAlert(AppResource.ErrorText, AppResource.AppStoreUnavailableText, "OK");
                                break;
                            case PurchaseResult.BillingUnavailable:
                                await DisplayAlert(AppResource.ErrorText, AppResource.BillingUnavailableText, "OK");
                                break;
                            case PurchaseResult.PaymentInvalid:
                                await DisplayAlert(AppResource.ErrorText, AppResource.PaymentInvalidText, "OK");
                                break;
                            case PurchaseResult.PaymentNotAllowed:
                                await DisplayAlert(AppResource.ErrorText, AppResource.PaymentNotAllowedText, "OK");
                                break;
                            case PurchaseResult.UserCancelled:
                                await DisplayAlert(AppResource.ErrorText, AppResource.PaymentCancelledByUserText, "OK");
                                break;
                            case PurchaseResult.ServiceUnavailable:
                                await DisplayAlert(AppResource.ErrorText, AppResource.ServiceUnavailableCheckInternetText, "OK");
                                break;
                            case PurchaseResult.AlreadyOwned:
                                MakeUIChangesDependingOnPurchase();
                                await DisplayAlert(string.Empty, AppResource.AlreadyOwnedText, "OK");
                                break;
                        }
                    }
                    else
                    {
                        MakeUIChangesDependingOnPurchase();
                    }
                }
                catch (Exception ex)
                {
                    // In this handler a failure is only logged; unlike the restore handler, no
                    // alert is shown.
                    var message = "Remove ads butonunda bir hata oluştu." + Environment.NewLine;
                    Firebase.LogError(new Exception(message, ex));
                }
                finally
                {
                    _canTap = true;
                }
            }
        }

        async void RestorePurchasesTapped(object sender, EventArgs e)
        {
            if (_canTap)
            {
                try
                {
                    _canTap = false;
                    DependencyService.Get<IToast>().ShowMessage(AppResource.PleaseWaitText, ToastLength.Long);
                    await InAppPurchaseHelper.TryToRestoreAdRemovePurchase();
                    // Success is judged only from the shared flag after the restore attempt, since
                    // that call's result is not read.
                    if (GlobalContainer.RemoveAdsPurchased)
                    {
                        MakeUIChangesDependingOnPurchase();
                        await DisplayAlert(string.Empty, AppResource.SuccessfullyRestoredPurchasesText, "OK");
                    }
                    else
                    {
                        await DisplayAlert(AppResource.ErrorHeaderText, AppResource.CouldNotFindAnyPurchasesText, "OK");
                    }
                }
                catch (Exception ex)
                {
                    // The alert is awaited first, so the error is logged after the user dismisses
                    // it.
                    await DisplayAlert(AppResource.ErrorHeaderText, AppResource.CouldNotRestorePurchasesText, "OK");
                    var message = "Restore purchase butonunda bir hata oluştu." + Environment.NewLine;
                    Firebase.LogError(new Exception(message, ex));
                }
                finally
                {
                    _canTap = true;
                }
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Visibility is re-evaluated each time the page is shown, so any change to the flag
            // while the page was hidden is reflected.
            MakeUIChangesDependingOnPurchase();
        }

        void MakeUIChangesDependingOnPurchase()
        {
            // Hides the remove-ads section once the flag is true and shows it otherwise, so the
            // section reappears if the flag turns false again.
            if (GlobalContainer.RemoveAdsPurchased)
            {
                removeAdsLayout.IsVisible = false;
            }
            else
            {
                removeAdsLayout.IsVisible = true;
            }
        }
    }
}

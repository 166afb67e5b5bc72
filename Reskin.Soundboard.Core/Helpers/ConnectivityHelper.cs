/*
 * Checks internet connectivity and, when connected, refreshes online data in order: settings and
 * the ad-removal purchase, then live-cam data, then its categories, each awaited before the next.
 * Failures are logged to Firebase rather than rethrown, because the method is async void and no
 * caller can observe its exceptions.
 */
using System;
using Reskin.Soundboard.Core.Data;
using Reskin.Soundboard.Core.Services.Firebase;
using Plugin.Connectivity;
namespace Reskin.Soundboard.Core.Helpers
{
    public class ConnectivityHelper
    {
        #region Methods

        public static Boolean IsConnectedToInternet()
        {
            return CrossConnectivity.Current.IsConnected;
        }

        public async static void ConnectivityChanged()
        {
            if (IsConnectedToInternet())
            {
                // Online settings getir.
                try
                {
                    // Settings and the purchase restore share one try block, so an exception from
                    // the settings call skips the restore.
                    await SettingsHelper.GetSettingsOnline();
                    await InAppPurchaseHelper.TryToRestoreAdRemovePurchase();
                }
                catch (Exception exc)
                {
                    Firebase.LogError(new Exception("Connectivity Changed - GetOnlineSettings çağrısında bir hata oluştu." + Environment.NewLine, exc));
                }

                // Online livecam datasini getir.
                try
                {
                    // Separate try blocks let live-cam data and categories still load when an
                    // earlier step fails.
                    await LiveCamDataHelper.GetLiveCamDataOnline();

                }
                catch (Exception exc)
                {
                    Firebase.LogError(new Exception("Connectivity Changed - GetLiveCamDataOnline çağrısında bir hata oluştu." + Environment.NewLine, exc));
                }

                // Online live cam category datasini getir.
                try
                {
                    await LiveCamDataHelper.GetCategoriesOnline();

                }
                catch (Exception exc)
                {
                    Firebase.LogError(new Exception("Connectivity Changed - GetCategoriesOnline çağrısında bir hata oluştu." + Environment.NewLine, exc));
                }
            }
        }

        #endregion
    }
}

/*
 * Drives AdMob interstitial and rewarded-video ads through CrossMTAdmob, taking the iOS or Android
 * unit ID from SettingsHelper, so settings must be loaded before these methods run. The closed and
 * failed-to-load handlers request another ad so one is ready next time. Interstitials are shown
 * after a counted number of calls unless ad removal was purchased, and rewards become zoom credits
 * stored in UserSettings.
 */
using System;
using Reskin.Soundboard.Core.Data;
using Reskin.Soundboard.Core.Enums;
using Reskin.Soundboard.Core.Resources;
using Reskin.Soundboard.Core.Services.Toast;
using MarcTron.Plugin;
using MarcTron.Plugin.CustomEventArgs;
using Xamarin.Forms;
namespace Reskin.Soundboard.Core.Helpers
{
    public class AdHelper
    {
        #region Methods
        // Admob unit'ini yükler.
        public static void LoadInterstitial()
        {
            SettingsResponse siteSettings = SettingsHelper.GetAppSettings();

            // Only requests a new ad when none is loaded, so repeated calls do not replace a ready
            // ad.
            if (CrossMTAdmob.Current.IsInterstitialLoaded() == false)
            {
                // Platformlara göre farklı ID'ler yüklüyoruz.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    CrossMTAdmob.Current.LoadInterstitial(siteSettings.IOSAdMobInterstitialId); // IOS
                }
                else
                {
                    CrossMTAdmob.Current.LoadInterstitial(siteSettings.AndroidAdMobInterstitialId); // Android
                }
            }
        }

        //Admob rewarded videosunu yükler.
        public static void LoadRewarded()
        {
            SettingsResponse siteSettings = SettingsHelper.GetAppSettings();

            if (CrossMTAdmob.Current.IsRewardedVideoLoaded() == false)
            {
                // Platformlara göre farklı ID'ler yüklüyoruz.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    CrossMTAdmob.Current.LoadRewardedVideo(siteSettings.IOSAdMobRewardedId); // IOS
                }
                else
                {
                    CrossMTAdmob.Current.LoadRewardedVideo(siteSettings.AndroidAdMobRewardedId); // Android
                }
            }
        }

        public static void HandleInterstitialAd()
        {
            //Remove ads satın alınmışsa tamamen devre dışı bırakıyoruz.
            if (GlobalContainer.RemoveAdsPurchased)
                return;

            GlobalContainer.WatchedVideoCount++;

            SettingsResponse siteSettings = SettingsHelper.GetAppSettings();

            // A fresh threshold is drawn from the configured list on every call; e.g. with {3, 6}
            // and a count of 4, the ad shows only when 3 is drawn.
            Int32 randomIndex = new Random().Next(0, siteSettings.AdMobInterstitialRandomTapCount.Length);
            Int32 randomTapCount = siteSettings.AdMobInterstitialRandomTapCount[randomIndex];

            if (GlobalContainer.WatchedVideoCount >= randomTapCount)
            {
                if (CrossMTAdmob.Current.IsInterstitialLoaded())
                {
                    CrossMTAdmob.Current.ShowInterstitial();

                    // The count resets only when an ad is actually shown; if none is loaded it
                    // keeps growing and the next call with a loaded ad shows it.
                    GlobalContainer.WatchedVideoCount = 0;
                }
            }
        }

        // Interstitial kapandığı zaman çalışan event fonksiyonu.
        public static void Current_OnInterstitialClosed(object sender, EventArgs e)
        {
            LoadInterstitial();
        }

        //Rewarded ads kapattığı zaman tekrar yeni rewarded ads alacak.
        public static void Current_OnRewardedClosed(object sender, EventArgs e)
        {
            LoadRewarded();
        }

        //Rewarded Ads inde bir sorun oluştuğu zaman tekrar rewarded alacak.
        public static void Current_OnRewardedFailedToLoad(object sender, MTEventArgs e)
        {
            if (e.ErrorCode != 0)
            {
                LoadRewarded();
            }
        }

        public static void Current_OnRewarded(object sender, MTEventArgs e)
        {
            Int32 oldZoomCredits = UserSettings.ZoomCredits;

            Int32 newZoomCredits = oldZoomCredits + e.RewardAmount;

            // Credits cap at five: e.g. 4 credits plus a reward of 3 gives 7, stored as 5.
            if (newZoomCredits >= 5)
            {
                UserSettings.ZoomCredits = 5;
            }
            else
            {
                UserSettings.ZoomCredits = newZoomCredits;
            }

            // The toast reports credits actually added, 1 in that example, not the raw reward;
            // setting ZoomCredits also raises UserSettings.ZoomCreditsChanged.
            Int32 earned = UserSettings.ZoomCredits - oldZoomCredits;

            DependencyService.Get<IToast>()
                             .ShowMessage(String.Format(AppResource.ZoomCreditsEarnedText, earned.ToString()), ToastLength.Long);
        }

        #endregion
    }
}

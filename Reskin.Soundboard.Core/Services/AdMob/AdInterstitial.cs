/*
 * Static wrappers pass interstitial ad calls through the Xamarin.Forms DependencyService to the
 * platform's IAdInterstitial implementation.
 */
using Xamarin.Forms;

namespace Reskin.Soundboard.Core.Services.AdMob
{
    public interface IAdInterstitial
    {
        void ShowAd();
        void InitializeInterstitialAd();
    }

    public class AdInterstitial
    {
        public static void ShowAd()
        {
            // The implementation is looked up again on every call, and no instance is held.
            DependencyService.Get<IAdInterstitial>().ShowAd();
        }

        public static void InitializeInterstitialAd()
        {
            DependencyService.Get<IAdInterstitial>().InitializeInterstitialAd();
        }
    }
}

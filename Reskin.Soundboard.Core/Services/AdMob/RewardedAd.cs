using System;

using Xamarin.Forms;

namespace Reskin.Soundboard.Core.Services.AdMob
{
    public interface IRewardedAd
    {
        Boolean IsAdLoaded();

        void ShowAd();
    }

    public class RewardedAd
    {
        /// <summary>
        /// Static facade passing rewarded-ad load checks and show requests through the
        /// DependencyService to the platform's IRewardedAd implementation.
        /// </summary>
        public static bool IsAdLoaded()
        {
            // Returns the platform's answer unchanged.
            return DependencyService.Get<IRewardedAd>().IsAdLoaded();
        }

        public static void ShowAd()
        {
            DependencyService.Get<IRewardedAd>().ShowAd();
        }
    }
}

/*
 * Groups per-platform application ids and AdMob banner, interstitial and rewarded unit ids with an
 * error message and ad display options.
 */
namespace Reskin.Soundboard.Core.Data
{
    public class SettingsResponse
    {
        public string Error { get; set; }
        public string AndroidApplicationId { get; set; }
        public string IOSApplicationId { get; set; }

        public string AndroidAdMobBannerId { get; set; }
        public string IOSAdMobBannerId { get; set; }

        public string AndroidAdMobInterstitialId { get; set; }
        public string IOSAdMobInterstitialId { get; set; }

        public string AndroidAdMobRewardedId { get; set; }
        public string IOSAdMobRewardedId { get; set; }

        /// <summary>
        /// Holds several tap counts as an array rather than a single threshold.
        /// </summary>
        public int[] AdMobInterstitialRandomTapCount { get; set; }

        public bool IsShowAdOnStartupEnabled { get; set; }
    }
}

// Stand-in for the MarcTron AdMob plugin (Plugin.MtAdmob): no ad network, no pixels. Loading an
// interstitial or a rewarded video with an ad unit id makes it loaded; showing a loaded one plays
// it as a viewer who watches it to the end, then it is no longer loaded.
using System;
using MarcTron.Plugin.CustomEventArgs;

namespace MarcTron.Plugin
{
    public static class CrossMTAdmob
    {
        public static MTAdmob Current { get; set; } = new MTAdmob();
    }

    public class MTAdmob
    {
        private string _interstitialId;
        private string _rewardedId;

        public event EventHandler OnInterstitialClosed;
        public event EventHandler OnRewardedVideoAdClosed;
#pragma warning disable CS0067 // an ad always loads here
        public event EventHandler<MTEventArgs> OnRewardedVideoAdFailedToLoad;
#pragma warning restore CS0067
        public event EventHandler<MTEventArgs> OnRewarded;

        public bool IsInterstitialLoaded() => _interstitialId != null;

        public bool IsRewardedVideoLoaded() => _rewardedId != null;

        public void LoadInterstitial(string adUnitId) => _interstitialId = adUnitId;

        public void LoadRewardedVideo(string adUnitId) => _rewardedId = adUnitId;

        public void ShowInterstitial()
        {
            if (!IsInterstitialLoaded())
                return;
            _interstitialId = null;
            OnInterstitialClosed?.Invoke(this, EventArgs.Empty);
        }

        public void ShowRewardedVideo()
        {
            if (!IsRewardedVideoLoaded())
                return;
            _rewardedId = null;
            OnRewarded?.Invoke(this, new MTEventArgs { RewardAmount = 1 });
            OnRewardedVideoAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace MarcTron.Plugin.CustomEventArgs
{
    public class MTEventArgs : EventArgs
    {
        public int ErrorCode { get; set; }
        public int RewardAmount { get; set; }
    }
}

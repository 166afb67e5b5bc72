/*
 * Shows Appodeal ads for shared code that resolves IAppodealService through the Xamarin.Forms
 * Dependency attribute below. Each call takes the current activity and does nothing unless it is a
 * running MainActivity.
 */
using App10.Droid;
using Com.Appodeal.Ads;
using Plugin.CurrentActivity;
using Reskin.Soundboard.Core.Services.Appodeal;
using Xamarin.Forms;

[assembly: Dependency(typeof(Reskin.Soundboard.Droid.Services.AppodealService.AppodealService))]

namespace Reskin.Soundboard.Droid.Services.AppodealService
{
    public class AppodealService : IAppodealService
    {
        public void ShowBannerAd()
        {
            var activity = CrossCurrentActivity.Current.Activity as MainActivity;
            if (activity != null && activity.IsRunning == true)
            {
                Appodeal.Show(activity, 8);
            }
        }

        public void ShowInterstitialAd()
        {
            var activity = CrossCurrentActivity.Current.Activity as MainActivity;
            // An interstitial also needs an ad that is already loaded and that Appodeal allows to
            // show now; otherwise the call returns without showing anything.
            if (Appodeal.IsLoaded(Appodeal.Interstitial) && Appodeal.CanShow(Appodeal.Interstitial) &&
                activity != null && activity.IsRunning == true)
            {
                Appodeal.Show(activity, Appodeal.Interstitial);
            }
        }
    }
}

/*
 * A Xamarin.Forms view with a bindable ad unit ID, which the constructor fills from app settings
 * with the iOS or Android banner ID.
 */
using Xamarin.Forms;




using Reskin.Soundboard.Core.ViewModels;

using Reskin.Soundboard.Core.Services;


namespace Reskin.Soundboard.Core.Views
{
    public class AdMobBannerView : View
    {
        #region Constructor

        public AdMobBannerView()
        {
            var settingsData = Helpers.SettingsHelper.GetAppSettings();

            // On any platform other than iOS or Android, AdUnitId keeps its empty-string default.
            if (Device.RuntimePlatform == Device.iOS)
            {
                AdUnitId = settingsData.IOSAdMobBannerId;
            }
            else if (Device.RuntimePlatform == Device.Android)
            {
                AdUnitId = settingsData.AndroidAdMobBannerId;
            }

            // The view is its own binding context, so its bindings resolve against its own
            // properties.
            BindingContext = this;
        }

        #endregion

        #region Dependency Properties

        /// <summary>
        /// Defaults to an empty string and binds one-way.
        /// </summary>
        public static readonly BindableProperty AdUnitIdProperty = BindableProperty.Create(nameof(AdUnitId), typeof(string), typeof(AdMobBannerView), string.Empty, BindingMode.OneWay);

        public string AdUnitId
        {
            get { return (string)GetValue(AdUnitIdProperty); }
            set { SetValue(AdUnitIdProperty, value); }
        }

        #endregion
    }
}

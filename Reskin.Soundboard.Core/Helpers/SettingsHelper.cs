/*
 * Loads and caches the app's ad settings in one static field shared across the app.
 * InitializeSettings returns the cached copy if present, otherwise fetches online when connected
 * or stores the built-in defaults when offline. GetSettingsOnline can also be called on its own,
 * as ConnectivityHelper does, and replaces the cache only when the response passes validation.
 * GetAppSettings returns whatever is cached, which is null until one of these has run.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Reskin.Soundboard.Core.Data;
using Reskin.Soundboard.Core.Services.Firebase;
using Newtonsoft.Json.Linq;

namespace Reskin.Soundboard.Core.Helpers
{
    public class SettingsHelper
    {
        #region Variables

        /// <summary>
        /// Set by a validated online fetch, by the offline path and by InitializeSettings on
        /// failure.
        /// </summary>
        private static SettingsResponse _settings;

        #endregion

        #region Methods

        public static SettingsResponse GetAppSettings()
        {
            return _settings;
        }

        public async static Task<SettingsResponse> InitializeSettings()
        {
            try
            {
                // Once settings are cached, later calls never refetch; only a direct
                // GetSettingsOnline call refreshes them.
                if (_settings != null)
                {
                    return _settings;
                }

                // İnternet yoksa default datayı yükler.
                if (ConnectivityHelper.IsConnectedToInternet())
                {
                    // GetSettingsOnline only returns the defaults when it fails, so they are kept
                    // here for GetAppSettings.
                    return _settings = await GetSettingsOnline();
                }
                else
                {
                    return GetSettingsOffline();
                }
            }
            catch (Exception exc)
            {
                // On any exception the defaults are cached with the exception text in Error, so
                // callers still receive usable settings.
                _settings = getDefaultSettings();
                _settings.Error = exc.ToString();

                return _settings;
            }
        }

        private static SettingsResponse GetSettingsOffline()
        {
            _settings = getDefaultSettings();

            return _settings;
        }

        public async static Task<SettingsResponse> GetSettingsOnline()
        {
            try
            {
                string settingsResult;
                string url = "http://service.settings.example/SettingsApi/api/getallsettings?projectName=LiveWebcamUSA";

                using (var httpClient = new HttpClient())
                {
                    httpClient.DefaultRequestHeaders.Host = new Uri("http://service.settings.example/SettingsApi").Host;
                    // A timeout throws and ends in the catch below, which returns defaults.
                    httpClient.Timeout = TimeSpan.FromMilliseconds(Settings.SERVICE_TIMEOUT_IN_MILISECONDS);

                    settingsResult = await (await httpClient.GetAsync(url)).Content.ReadAsStringAsync();
                }

                // Non-JSON content makes Parse throw, which also falls through to the defaults.
                JObject settingsResponse = JObject.Parse(settingsResult);
                if (settingsResponse != null)
                {
                    SettingsResponse onlineSettings = settingsResponse.ToObject<SettingsResponse>();
                    // Rejects a response missing the tap-count list or any of the checked ad IDs;
                    // the raw response becomes the exception message, so it is what gets logged to
                    // Firebase.
                    if (onlineSettings == null ||
                        onlineSettings.AdMobInterstitialRandomTapCount == null || onlineSettings.AdMobInterstitialRandomTapCount.Length == 0 ||
                        onlineSettings.AndroidApplicationId == null || onlineSettings.AndroidAdMobBannerId == null ||
                        onlineSettings.AndroidAdMobInterstitialId == null || onlineSettings.AndroidAdMobRewardedId == null ||
                        onlineSettings.IOSApplicationId == null || onlineSettings.IOSAdMobBannerId == null ||
                        onlineSettings.IOSAdMobInterstitialId == null)
                    {
                        throw new Exception(settingsResult);
                    }

                    _settings = onlineSettings;

                    return _settings;
                }

                return getDefaultSettings();
            }
            catch (Exception exc)
            {
                // Failures are logged and answered with fresh defaults that are not cached, so a
                // previously cached online result stays in place.
                Firebase.LogError(new Exception("Ayarlar web servisten getirilirken bir hata oluştu." + Environment.NewLine, exc));
                return getDefaultSettings();
            }
        }

        private static SettingsResponse getDefaultSettings()
        {
            return new SettingsResponse
            {
                AdMobInterstitialRandomTapCount = Settings.ADMOB_RANDOM_INTERSTITIAL_TAP_COUNT,
                AndroidApplicationId = "<ANDROID_ADMOB_APPLICATION_ID>",
                IOSApplicationId = "<IOS_ADMOB_APPLICATION_ID>",
                AndroidAdMobBannerId = "<ANDROID_ADMOB_BANNER_ID>",
                AndroidAdMobInterstitialId = "<ANDROID_ADMOB_INTERSTITIAL_ID>",
                AndroidAdMobRewardedId = "<ANDROID_ADMOB_REWARDED_ID>",
                IOSAdMobBannerId = "<IOS_ADMOB_BANNER_ID>",
                IOSAdMobInterstitialId = "<IOS_ADMOB_INTERSTITIAL_ID>",
                IsShowAdOnStartupEnabled = false
            };
        }

        #endregion
    }
}

using Plugin.Settings;
using Plugin.Settings.Abstractions;
using Newtonsoft.Json;
using System.Collections.Generic;
using System;
namespace Reskin.Soundboard.Core.Helpers
{
    public static class UserSettings
    {
        #region Variables

        private const string favoritesKey = "Favs";
        private const string zoomCreditsKey = "ZoomCredits";

        #endregion

        #region Events

        public delegate void ZoomCreditsChangedEvent();
        public static event ZoomCreditsChangedEvent ZoomCreditsChanged;

        #endregion

        #region Properties

        private static ISettings AppSettings
        {
            get { return CrossSettings.Current; }
        }

        public static List<(Int32 cameraId, Int32 categoryId)> Favorites
        {
            get
            {
                string result = AppSettings.GetValueOrDefault(favoritesKey, string.Empty);
                return string.IsNullOrEmpty(result) ? new List<(Int32 cameraId, Int32 categoryId)>() : JsonConvert.DeserializeObject<List<(Int32 cameraId, Int32 categoryId)>>(result);
            }
            set
            {
                string convertedList = JsonConvert.SerializeObject(value);
                AppSettings.AddOrUpdateValue(favoritesKey, convertedList);
            }
        }


        public static Int32 ZoomCredits
        {
            get
            {
                return AppSettings.GetValueOrDefault(zoomCreditsKey, defaultValue: 0);
            }
            set
            {
                AppSettings.AddOrUpdateValue(zoomCreditsKey, value);

                ZoomCreditsChanged?.Invoke();
            }
        }

        #endregion
    }
}

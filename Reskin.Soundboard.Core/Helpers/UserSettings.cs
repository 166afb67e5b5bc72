/*
 * Keeps per-user values in the platform settings store through CrossSettings: the favorites list,
 * stored as JSON, and the zoom-credit count. Writing ZoomCredits raises ZoomCreditsChanged, which
 * listeners can join weakly through ListenToZoomCreditsChanged so the static event does not keep
 * them alive.
 */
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

        /// <summary>
        /// Calls onChanged with the listener on each change. The static event holds the listener
        /// only weakly, so a page or list that lets it go lets it be collected; the handler of a
        /// collected listener removes itself on the next change.
        /// </summary>
        public static void ListenToZoomCreditsChanged<T>(T listener, Action<T> onChanged) where T : class
        {
            // onChanged should work through its argument; if it captures the listener itself, the
            // listener stays reachable and is never collected.
            var weakListener = new WeakReference<T>(listener);
            ZoomCreditsChangedEvent handler = null;
            handler = () => {
                if (weakListener.TryGetTarget(out var target))
                    onChanged(target);
                else
                    ZoomCreditsChanged -= handler;
            };
            ZoomCreditsChanged += handler;
        }

        #endregion

        #region Properties

        private static ISettings AppSettings
        {
            get { return CrossSettings.Current; }
        }

        public static List<(Int32 cameraId, Int32 likeId)> Favorites
        {
            get
            {
                string result = AppSettings.GetValueOrDefault(favoritesKey, string.Empty);
                // Each read deserializes a new list, so changes to the returned list persist only
                // when the list is assigned back; an empty store gives an empty list.
                return string.IsNullOrEmpty(result) ? new List<(Int32 cameraId, Int32 likeId)>() : JsonConvert.DeserializeObject<List<(Int32 cameraId, Int32 likeId)>>(result);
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

                // Raised on every write, even when the value is unchanged.
                ZoomCreditsChanged?.Invoke();
            }
        }

        #endregion
    }
}

/*
 * Public static fields hold app-wide state shared by every caller: video and category lists, a
 * watched-video counter and three flags.
 */
using Reskin.Soundboard.Core.Model;
using System.Collections.Generic;

namespace Reskin.Soundboard.Core
{
    public class GlobalContainer
    {
        public static int WatchedVideoCount = 0;
        public static List<VideoThumbModel> Videos = new List<VideoThumbModel>();
        public static List<CategoryModel> Categories = new List<CategoryModel>();

        /// <summary>
        /// These flags start false and stay so until other code sets them.
        /// </summary>
        public static bool VideosApiCallSuccessful = false;
        public static bool CategoriesApiCallSuccessful = false;

        public static bool RemoveAdsPurchased = false;
    }
}

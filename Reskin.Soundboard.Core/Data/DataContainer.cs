/*
 * Serves the app's data queries and favorite and view updates from shared static data: buttons
 * come from an embedded JSON resource, while videos and categories come from GlobalContainer. The
 * paged lookups filter first, then order by Order and then Caption, then skip page * pageSize.
 * Favorites are kept in UserSettings as (video id, like id) pairs. Adding or removing a favorite
 * calls LiveCamDataHelper first, and the local list and like count change only when that call
 * succeeds. Search merges caption matches with the videos that sit in the leaf descendants of
 * categories whose names match.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using Newtonsoft.Json;
using Reskin.Soundboard.Core.Enums;
using Reskin.Soundboard.Core.Extensions;
using Reskin.Soundboard.Core.Helpers;
using Reskin.Soundboard.Core.Model;

namespace Reskin.Soundboard.Core.Data
{
    public class DataContainer
    {
        /// <summary>
        /// The soundboard's buttons ship inside the assembly as Buttons.json and are read once.
        /// </summary>
        private static readonly Lazy<List<ButtonModel>> _buttons = new Lazy<List<ButtonModel>>(() =>
        {
            // Lazy runs this on the first read of Value; the resource name must match the embedded
            // file's namespace-qualified name, or the stream is null and the reader cannot be
            // built.
            using (var stream = typeof(DataContainer).Assembly.GetManifestResourceStream("Reskin.Soundboard.Core.Data.Buttons.json"))
            using (var reader = new StreamReader(stream))
            {
                return JsonConvert.DeserializeObject<List<ButtonModel>>(reader.ReadToEnd());
            }
        });

        /// <summary>
        /// All gives every button; any other category gives only its own.
        /// </summary>
        public static List<ButtonModel> GetButtonsByCategories(SoundCategoryEnum category) =>
            _buttons.Value.Where(b => category == SoundCategoryEnum.All || b.Category == category).ToList();

        public static List<VideoThumbModel> GetAllVideoThumbs() =>
            GlobalContainer.Videos;

        /// <summary>
        /// Counts only videos whose CategoryId equals the given id; unlike search, it does not
        /// expand a category to its subcategories.
        /// </summary>
        public static int GetTotalCountOfVideosByCategory(int categoryId) =>
            GlobalContainer.Videos.Where(v => v.CategoryId == categoryId).Count();

        public static int GetTotalCountOfInterestingVideos() =>
            GlobalContainer.Videos.Where(v => v.IsInteresting == true).Count();

        /// <summary>
        /// Page is zero-based: page 2 with pageSize 20 skips 40 videos and returns the 41st to 60th
        /// in Order, then Caption order.
        /// </summary>
        public static async Task<List<VideoThumbModel>> GetVideoThumbsByCategoriesPagedAsync(int categoryId, int page, int pageSize)
        {
            var liveCams =
                GlobalContainer.Videos
                .Where(v => v.CategoryId == categoryId)
                .OrderBy(v => v.Order)
                .ThenBy(v => v.Caption)
                .Skip(page * pageSize)
                .Take(pageSize)
                .ToList();

            // The list is already built, so this only postpones completion by about 10 ms.
            await Task.Delay(10);

            return liveCams;
        }

        /// <summary>
        /// Same ordering and zero-based paging as the category version, filtered by IsInteresting
        /// instead.
        /// </summary>
        public static async Task<List<VideoThumbModel>> GetInterestingVideoThumbsPagedAsync(int page, int pageSize)
        {
            var liveCams =
                GlobalContainer.Videos
                .Where(v => v.IsInteresting == true)
                .OrderBy(v => v.Order)
                .ThenBy(v => v.Caption)
                .Skip(page * pageSize)
                .Take(pageSize)
                .ToList();

            await Task.Delay(10);

            return liveCams;
        }

        public static List<CategoryModel> GetCategories() =>
            GlobalContainer.Categories;

        /// <summary>
        /// Each favorite is a tuple whose first item is the video id and whose second is the like
        /// id from the like call.
        /// </summary>
        public static bool IsVideoFavorited(int videoId) =>
            UserSettings.Favorites.Any(f => f.Item1 == videoId);

        /// <summary>
        /// Results are sorted by caption, not by the order in which they were favorited, and
        /// favorite ids that match no video are dropped.
        /// </summary>
        public static List<VideoThumbModel> GetFavorites()
        {
            var favs = UserSettings.Favorites.Select(f => f.Item1).ToList();

            return
                GetAllVideoThumbs()
                .Where(b => favs.Contains(b.Id))
                .OrderBy(f => f.Caption)
                .ToList();
        }

        public static async Task<bool> AddToFavorites(int favoriteId)
        {
            var apiResponse = await LiveCamDataHelper.LikeLiveCam(favoriteId);
            // A null response or a LikeId of zero or less leaves settings untouched and returns
            // false.
            if (apiResponse != null && apiResponse.LikeId > 0)
            {
                var favs = UserSettings.Favorites;

                // If the video is already a favorite, this returns false even though the server
                // like call went through.
                if (favs.All(f => favoriteId != f.Item1))
                {
                    favs.Add((favoriteId, apiResponse.LikeId));
                    UserSettings.Favorites = favs;

                    // Expects the id to exist in GlobalContainer.Videos; a missing id makes
                    // FirstOrDefault yield null and the increment throw.
                    GlobalContainer.Videos.FirstOrDefault(v => v.Id == favoriteId).LikeCount++;

                    return true;
                }
            }

            return false;
        }

        public static async Task<bool> RemoveFromFavorites(int favoriteId)
        {
            var favs = UserSettings.Favorites;
            // On a list of tuples FirstOrDefault yields (0, 0) when nothing matches, which the
            // check below treats as not favorited, so no server call is made.
            var favToRemove = favs.FirstOrDefault(f => f.Item1 == favoriteId);

            if (favToRemove.Item1 != 0 && favToRemove.Item2 != 0)
            {
                // The unlike call takes the stored like id (Item2), not the video id.
                var success = await LiveCamDataHelper.DislikeLiveCam(favToRemove.Item2);
                if (success)
                {
                    favs.Remove(favToRemove);
                    UserSettings.Favorites = favs;

                    GlobalContainer.Videos.FirstOrDefault(v => v.Id == favoriteId).LikeCount--;

                    return true;
                }
            }

            return false;
        }

        public static List<VideoThumbModel> SearchCams(string searchText)
        {
            // The search text and each caption both pass through SafeText, so the two sides are
            // compared in the same form.
            var safeSearchText = searchText.SafeText();

            var normalCams =
                GlobalContainer.Videos
                .Where(v => v.Caption.SafeText().AnyWordStartsWith(safeSearchText)
                    || v.Caption.SafeText().StartsWith(safeSearchText))
                .OrderBy(v => v.Caption)
                .ToList();

            var categoryCams = SearchCamsByCategory(safeSearchText);

            // A video found by both searches appears once, at its position among the caption
            // matches, followed by the category matches that were not already included.
            return normalCams.Union(categoryCams).ToList();
        }

        public static void VideoWatched(int id)
        {
            // The view count rises locally at once; the server notification runs on a separate
            // task that is not awaited, so its outcome is not seen here.
            GlobalContainer.Videos.FirstOrDefault(v => v.Id == id).ViewCount++;

            Task.Run(() => LiveCamDataHelper.LiveCamWatched(id));
        }

        private static List<VideoThumbModel> SearchCamsByCategory(string searchText)
        {
            // With empty text only the caption matches from SearchCams can come back.
            if (string.IsNullOrEmpty(searchText))
            {
                return new List<VideoThumbModel>();
            }

            var categoryList = new List<CategoryModel>();
            var categories = GlobalContainer.Categories.Where(c => c.Name.SafeText().AnyWordStartsWith(searchText) || c.Name.SafeText().StartsWith(searchText)).ToList();

            foreach (var category in categories)
            {
                var leafCategories = GetLeafCategoriesOfCategory(category);
                categoryList.AddRange(leafCategories);
            }

            // Only videos whose CategoryId is a leaf id match, so a video attached directly to a
            // matched category that has children is not returned.
            return GlobalContainer.Videos
                .Where(v => categoryList.Select(c => c.Id).Contains(v.CategoryId))
                .OrderBy(v => v.Order)
                .ThenBy(v => v.Caption)
                .ToList();
        }

        /// <summary>
        /// Recurses down ParentCategoryId links: if A has children B and C, and C has child D, the
        /// result is [B, D]; the links must form a tree or the recursion never ends.
        /// </summary>
        private static List<CategoryModel> GetLeafCategoriesOfCategory(CategoryModel category)
        {
            var leafs = new List<CategoryModel>();

            var subCategories = GlobalContainer.Categories.Where(c => c.ParentCategoryId == category.Id).ToList();

            if (!subCategories.HasElements())
            {
                return new List<CategoryModel>
                    {
                        category
                    };
            }

            foreach (var subCategory in subCategories)
            {
                leafs.AddRange(GetLeafCategoriesOfCategory(subCategory));
            }

            return leafs;
        }
    }
}

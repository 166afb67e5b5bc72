/*
 * Builds the JSON the LiveCam server serves for each test; a test can edit it before it is written
 * to a file. Cam and Category make one record each, with counts derived from the cam's id so tests
 * can compute expected numbers.
 */
using System.Text.Json.Nodes;

namespace Reskin.Soundboard.Core.Tests
{
    /// <summary>
    /// The tests' own cams: twelve park cams in one leaf category, all featured and ordered last to
    /// first, and a few others; categories two levels deep.
    /// </summary>
    public static class TestData
    {
        /// <summary>
        /// Written into the served data under "project".
        /// </summary>
        public const string ProjectName = "LiveWebcamUSA";

        public static JsonObject Create()
        {
            var cams = new JsonArray();
            // order is 13 - i, so cam 1 gets 12 and cam 12 gets 1, which puts Park Cam 12 first;
            // captions use two digits, as in "Park Cam 05".
            for (var i = 1; i <= 12; i++)
                cams.Add(Cam(i, $"Park Cam {i:00}", 11, featured: true, order: 13 - i));
            // Featured like the park cams but with no order.
            cams.Add(Cam(13, "Space Needle", 2, featured: true, order: null));
            cams.Add(Cam(14, "Çamlıca Tower", 2, featured: false, order: 1));
            // The only cam with captions per language, in English and Turkish.
            cams.Add(Cam(15, "Yosemite Valley", 12, featured: false, order: 1, turkish: "Yosemite Vadisi"));
            cams.Add(Cam(16, "Harbor Lights", 3, featured: false, order: 1));

            // Categories 11 and 12 sit under Parks (id 1); Parks, Towers and Harbors are
            // top-level, and each order sets its place among siblings in the menu.
            return new JsonObject
            {
                ["project"] = ProjectName,
                ["settings"] = new JsonObject
                {
                    ["AndroidApplicationId"] = "test-app",
                    ["IOSApplicationId"] = "test-ios-app",
                    ["AndroidAdMobBannerId"] = "test-banner",
                    ["IOSAdMobBannerId"] = "test-ios-banner",
                    ["AndroidAdMobInterstitialId"] = "test-interstitial",
                    ["IOSAdMobInterstitialId"] = "test-ios-interstitial",
                    ["AndroidAdMobRewardedId"] = "test-rewarded",
                    ["IOSAdMobRewardedId"] = "test-ios-rewarded",
                    ["AdMobInterstitialRandomTapCount"] = new JsonArray(2),
                    ["IsShowAdOnStartupEnabled"] = false
                },
                ["categories"] = new JsonArray(
                    Category(1, "Parks", null, 1),
                    Category(11, "City Parks", 1, 1),
                    Category(12, "National Parks", 1, 2),
                    Category(2, "Towers", null, 2),
                    Category(3, "Harbors", null, 3)),
                ["liveCamData"] = cams
            };
        }

        /// <summary>
        /// viewCount is 100 + id and likeCount is id, so cam 12 has 112 views and 12 likes, as the
        /// tests assert.
        /// </summary>
        private static JsonObject Cam(int id, string caption, int categoryId, bool featured, int? order, string turkish = null) => new JsonObject
        {
            ["id"] = id,
            ["uniqueName"] = $"cam-{id}",
            ["caption"] = caption,
            ["captionsByLanguages"] = turkish == null ? null : new JsonObject { ["en"] = caption, ["tr"] = turkish },
            ["videoUri"] = $"http://stream.test.example/cam-{id}.m3u8",
            ["imageName"] = $"http://images.test.example/cam-{id}.jpg",
            ["order"] = order,
            ["isInteresting"] = featured,
            ["categoryId"] = categoryId,
            ["viewCount"] = 100 + id,
            ["likeCount"] = id
        };

        /// <summary>
        /// A null parentId makes a top-level category; no names per language are given.
        /// </summary>
        private static JsonObject Category(int id, string name, int? parentId, int order) => new JsonObject
        {
            ["id"] = id,
            ["name"] = name,
            ["namesByLanguages"] = null,
            ["order"] = order,
            ["parentCategoryId"] = parentId
        };
    }
}

/*
 * Tests liking and unliking cams from a list cell's heart, the cam page's heart and the favourites
 * page. Each test checks the shown count and heart icon, the likeCount the server holds, the saved
 * favourites and the toast or alert. Results arrive asynchronously, so each tap is followed by a
 * poll with TestApp.Until before any assertion. Favourites are kept as (cam id, like id) pairs in
 * UserSettings, which live in the test's settings folder and so survive RestartAsync.
 */
using AndroidHost;
using Reskin.Soundboard.Core.Data;
using Reskin.Soundboard.Core.Helpers;
using Reskin.Soundboard.Core.Pages;
using Reskin.Soundboard.Core.Resources;
using Reskin.Soundboard.Core.ViewModels;
using Xamarin.Forms;
using Xunit;

namespace Reskin.Soundboard.Core.Tests
{
    public class LikeTests
    {
        /// <summary>
        /// Reads the likeCount the server now holds for the cam with this id; Single throws if no
        /// cam or more than one has it. TestData gives each cam a likeCount equal to its id, so cam
        /// 12 starts at 12.
        /// </summary>
        private static int ServedLikes(TestApp app, int camId) =>
            (int)app.Server.Cams.Single(c => (int)c["id"] == camId)["likeCount"];

        /// <summary>
        /// A cell's tappable views come in layout order: index 0 is the thumbnail (WatchTests opens
        /// a cam with it) and index 1 is the heart.
        /// </summary>
        private static void TapHeart(ViewCell cell) => Screen.Tap(cell.View.Tappables()[1]);

        [Fact]
        public async Task LikeFromCellIsStoredAcrossRestartAndUnlikeSendsItsLikeId()
        {
            await using var app = await TestApp.StartAsync();
            await app.LoadedAsync();
            var cell = TestApp.ListOf(app.Current).CellOf("Park Cam 12");

            TapHeart(cell);
            // Waiting on the success toast makes sure the server call has finished before counts
            // are read.
            await TestApp.Until(() => Toast.Messages.Contains(AppResource.LikeSuccessfulText));
            // Cam 12 starts with 12 likes, so one like shows 12 + 1 = 13.
            Assert.Equal("13 likes", ((VideoThumbViewModel)cell.BindingContext).LikeCountText);
            Assert.Equal(13, ServedLikes(app, 12));
            // The saved pair is cam 12 with like id 1; the unlike below sends that like id back to
            // the server.
            Assert.Equal((12, 1), UserSettings.Favorites.Single());

            // After a restart the favourite is read back from the settings folder, so the cell
            // comes up with a full heart.
            await app.RestartAsync();
            await app.LoadedAsync();
            cell = TestApp.ListOf(app.Current).CellOf("Park Cam 12");
            // A row renders as caption, heart icon, likes and views; views are 100 + id, so 112
            // for cam 12.
            Assert.Equal("Park Cam 12 | (fullhearticon.png) | 13 likes | 112 views", Screen.Rows(TestApp.ListOf(app.Current))[0]);

            TapHeart(cell);
            await TestApp.Until(() => Toast.Messages.Contains(AppResource.DislikeSuccessfulText));
            // Unliking takes the served count back from 13 to 12 and removes the saved pair.
            Assert.Equal(12, ServedLikes(app, 12));
            Assert.Empty(UserSettings.Favorites);
        }

        [Fact]
        public async Task LikeFromCamPageHeart()
        {
            await using var app = await TestApp.StartAsync();
            var page = await WatchTests.WatchAsync(app, "Park Cam 11");

            Screen.Tap(page.FindByName<Image>("favoriteButton"));

            await TestApp.Until(() => Toast.Messages.Contains(AppResource.LikeSuccessfulText));
            // The cam page uses its own heart images, distinct from the list cell's.
            Assert.Contains("(fullhearticondetail.png)", Screen.Render(page));
            // Cam 11 starts at 11 likes, so one like makes 12.
            Assert.Equal(12, ServedLikes(app, 11));
            Assert.True(DataContainer.IsVideoFavorited(11));
        }

        [Fact]
        public async Task FailedLikeOrUnlikeIsUndoneAndAlerted()
        {
            // Runs before the app starts, so the app reads a favourite for cam 11 whose like id
            // 999 the server does not know, which makes the unlike fail.
            await using var app = await TestApp.StartAsync(beforeStart: () => UserSettings.Favorites = new List<(int, int)> { (11, 999) });
            await app.LoadedAsync();
            var list = TestApp.ListOf(app.Current);
            // With cam 12 gone from the server, a like on it fails.
            app.Server.Cams.Remove(app.Server.Cams.Single(c => (int)c["id"] == 12));

            TapHeart(list.CellOf("Park Cam 12"));
            await TestApp.Until(() => Screen.Alerts.Any(a => a.Message == AppResource.ErrorOnLikeText));
            TapHeart(list.CellOf("Park Cam 11"));
            await TestApp.Until(() => Screen.Alerts.Any(a => a.Message == AppResource.ErrorOnDislikeText));

            // Both failed changes are rolled back: rows are ordered by the cams' order (cam 12
            // first, cam 11 second), cam 12 keeps an empty heart and 12 likes, cam 11 keeps a full
            // heart and 11 likes.
            Assert.Equal("Park Cam 12 | (emptyhearticon.png) | 12 likes | 112 views", Screen.Rows(list)[0]);
            Assert.Equal("Park Cam 11 | (fullhearticon.png) | 11 likes | 111 views", Screen.Rows(list)[1]);
            Assert.Equal((11, 999), UserSettings.Favorites.Single());
            // No success toast is shown for a failed like or unlike.
            Assert.Empty(Toast.Messages);
        }

        [Fact]
        public async Task FavouritesListLikedCamsByCaptionWithHintWhenNoneAndRefreshAfterHeartTap()
        {
            await using var app = await TestApp.StartAsync();
            await app.LoadedAsync();
            app.TapMenu(AppResource.FavsText);
            // With no favourites saved, the favourites page shows the hint text.
            await TestApp.Until(() => app.Current is FavoritesPage page && Screen.Render(page).Contains(AppResource.FavsInfoText));

            app.TapMenu(AppResource.InterestingCamsText);
            // Settled waits for the ten featured rows and then a short pause so the page finishes
            // loading before a heart is tapped.
            await TestApp.Settled(() => app.Current is InterestingPage page && Screen.Rows(TestApp.ListOf(page)).Count == 10);
            TapHeart(TestApp.ListOf(app.Current).CellOf("Park Cam 12"));
            // Counting toasts makes the first like finish before the second tap.
            await TestApp.Until(() => Toast.Messages.Count == 1);
            TapHeart(TestApp.ListOf(app.Current).CellOf("Park Cam 05"));
            await TestApp.Until(() => Toast.Messages.Count == 2);
            app.TapMenu(AppResource.FavsText);
            await TestApp.Until(() => app.Current is FavoritesPage page && Screen.Rows(TestApp.ListOf(page)).Count == 2);
            var list = TestApp.ListOf(app.Current);
            // Favourites are listed by caption, so Park Cam 05 comes before Park Cam 12 even
            // though it was liked second.
            Assert.Equal(new[] { "Park Cam 05", "Park Cam 12" }, Screen.Rows(list).Select(r => r.Split(" | ")[0]));
            Assert.DoesNotContain(AppResource.FavsInfoText, Screen.Render(app.Current));

            // Unliking on the favourites page refreshes its list, so the row for Park Cam 05
            // disappears.
            TapHeart(list.CellOf("Park Cam 05"));

            await TestApp.Until(() => Screen.Rows(list).Count == 1);
            Assert.StartsWith("Park Cam 12 | (fullhearticon.png)", Screen.Rows(list)[0]);
        }
    }
}

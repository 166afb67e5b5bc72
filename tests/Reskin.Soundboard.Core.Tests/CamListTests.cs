using System.Globalization;
using AndroidHost;
using Reskin.Soundboard.Core.Pages;
using Reskin.Soundboard.Core.Resources;
using Xamarin.Forms;
using Xunit;

namespace Reskin.Soundboard.Core.Tests
{
    public class CamListTests
    {
        [Fact]
        public async Task FeaturedCamsShowTenByOrderThenTheRestOnTheLastRow()
        {
            await using var app = await TestApp.StartAsync();
            await app.LoadedAsync();
            var list = TestApp.ListOf(app.Current);

            var rows = Screen.Rows(list);
            Assert.Equal(10, rows.Count);
            // The first featured row is Park Cam 12 and the tenth is Park Cam 03, so featured cams
            // come in the server's intended order rather than by name.
            Assert.Equal("Park Cam 12 | (emptyhearticon.png) | 12 likes | 112 views", rows[0]);
            Assert.StartsWith("Park Cam 03", rows[9]);

            Screen.ScrollToEnd(list);
            // The first scroll to the end adds the remaining three featured cams, giving 13 rows
            // with Space Needle last.
            await TestApp.Until(() => Screen.Rows(list).Count == 13);
            Assert.StartsWith("Space Needle", Screen.Rows(list)[12]);

            Screen.ScrollToEnd(list);
            // A load that does not happen gives nothing to wait for, so a short pause lets any
            // stray load show before the count is checked again.
            await Task.Delay(100);
            Assert.Equal(13, Screen.Rows(list).Count);
        }

        [Fact]
        public async Task FeaturedCamsShowNoticeWhenCamsFailAndRetryFetchesAgain()
        {
            // Removing isInteresting from the first cam before start makes the featured fetch end
            // in the no-cams notice rather than a list.
            await using var app = await TestApp.StartAsync(data => data["liveCamData"][0].AsObject().Remove("isInteresting"));
            await TestApp.Settled(() => ((InterestingPage)app.Current).InfoTextVisible);
            Assert.Contains(AppResource.NoLiveCamInfoText, Screen.Render(app.Current));

            // Server.Cams is the data served on the next call, so restoring the field here lets
            // the retry button's fetch succeed.
            app.Server.Cams[0]["isInteresting"] = true;
            Screen.Descendants(app.Current).OfType<Button>().Single(b => b.Text == AppResource.GetCamsText).SendClicked();

            await TestApp.Until(() => Screen.Rows(TestApp.ListOf(app.Current)).Count == 10);
            Assert.DoesNotContain(AppResource.NoLiveCamInfoText, Screen.Render(app.Current));
        }

        [Fact]
        public async Task CategoryListIsPagedTenAtATime()
        {
            await using var app = await TestApp.StartAsync();
            await app.LoadedAsync();

            app.TapMenu("Parks");
            app.TapMenu("City Parks");
            await TestApp.Until(() => app.Current is VideoListPage page && page.Title == "City Parks");
            var list = TestApp.ListOf(app.Current);
            await TestApp.Until(() => Screen.Rows(list).Count == 10);

            Screen.ScrollToEnd(list);
            // City Parks holds twelve cams, so the scroll adds the last two, with Park Cam 01
            // last.
            await TestApp.Until(() => Screen.Rows(list).Count == 12);
            Assert.StartsWith("Park Cam 01", Screen.Rows(list)[11]);
        }

        [Fact]
        public async Task CategoryListShowsNoticeWhenCamsFailAndRetryFetchesAgain()
        {
            await using var app = await TestApp.StartAsync(data => data["liveCamData"][0].AsObject().Remove("viewCount"));
            // The cam data is broken from the start, so the test waits for the category menu to
            // list Harbors rather than for a full load.
            await TestApp.Until(() => Screen.Render(app.Menu).Contains("Harbors"));

            app.TapMenu("Harbors");
            await TestApp.Settled(() => app.Current is VideoListPage page && page.InfoTextVisible);

            // Putting viewCount back on the first cam lets the retry fetch succeed; Harbors then
            // shows its single cam and the notice goes away.
            app.Server.Cams[0]["viewCount"] = 0;
            Screen.Descendants(app.Current).OfType<Button>().Single(b => b.Text == AppResource.GetCamsText).SendClicked();

            await TestApp.Until(() => Screen.Rows(TestApp.ListOf(app.Current)).SequenceEqual(new[] { "Harbor Lights | (emptyhearticon.png) | 16 likes | 116 views" }));
            Assert.False(((VideoListPage)app.Current).InfoTextVisible);
        }

        [Fact]
        public async Task ListLeftForAnotherLetsItsViewModelsGo()
        {
            await using var app = await TestApp.StartAsync();
            await app.LoadedAsync();
            var featured = ViewModelsOf(app.Current);

            app.TapMenu("Parks");
            app.TapMenu("City Parks");
            await TestApp.Settled(() => app.Current is VideoListPage page && Screen.Rows(TestApp.ListOf(page)).Count == 10);
            // A full collection followed by waiting on finalizers lets the weak references show
            // whether anything still holds the featured view models.
            GC.Collect();
            GC.WaitForPendingFinalizers();

            Assert.DoesNotContain(featured, v => v.IsAlive);
        }

        private static List<WeakReference> ViewModelsOf(Page page) =>
            ((System.Collections.IList)TestApp.ListOf(page).ItemsSource).Cast<object>().Select(v => new WeakReference(v)).ToList();

        [Fact]
        public async Task CaptionsFollowTheDeviceLanguage()
        {
            var culture = CultureInfo.CurrentUICulture;
            try
            {
                // The Turkish UI culture is set before the app starts, so it is in place when
                // captions are first read.
                await using var app = await TestApp.StartAsync(beforeStart: () => CultureInfo.CurrentUICulture = new CultureInfo("tr-TR"));
                await app.LoadedAsync();

                app.TapMenu("Parks");
                app.TapMenu("National Parks");
                await TestApp.Until(() => app.Current is VideoListPage page && Screen.Rows(TestApp.ListOf(page)).Count == 1);

                Assert.StartsWith("Yosemite Vadisi |", Screen.Rows(TestApp.ListOf(app.Current))[0]);
            }
            finally
            {
                CultureInfo.CurrentUICulture = culture;
                // Restoring the culture and clearing the process-wide defaults keeps the Turkish
                // culture from reaching later tests in the same process.
                CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = null;
            }
        }
    }
}

/*
 * Drives the app through the test host to check interstitial ads. The first menu navigation raises
 * GlobalContainer.WatchedVideoCount to 1. The second shows one interstitial, resets the count to 0
 * and leaves the next interstitial loaded. Leaving a cam's detail page with the back button then
 * counts again.
 */
using AndroidHost;
using MarcTron.Plugin;
using Reskin.Soundboard.Core.Pages;
using Xamarin.Forms;
using Xunit;

namespace Reskin.Soundboard.Core.Tests
{
    public class AdTests
    {
        [Fact]
        public async Task InterstitialShowsAtTheDrawnTapCountOfNavigationsAndCamExitsThenLoadsTheNext()
        {
            await using var app = await TestApp.StartAsync();
            await app.LoadedAsync();
            var shown = 0;
            CrossMTAdmob.Current.OnInterstitialClosed += (sender, e) => shown++;

            app.TapMenu("Towers");
            await TestApp.Until(() => app.Current is VideoListPage);
            Assert.Equal(1, GlobalContainer.WatchedVideoCount);
            app.TapMenu("Harbors");
            await TestApp.Settled(() => app.Current is VideoListPage page && Screen.Rows(TestApp.ListOf(page)).Count == 1);

            // Exactly one ad, at the second navigation, confirms that the first navigation only
            // counted.
            Assert.Equal(1, shown);
            Assert.Equal(0, GlobalContainer.WatchedVideoCount);
            Assert.True(CrossMTAdmob.Current.IsInterstitialLoaded());

            // Opening a cam does not count by itself; the count reaches 1 only after the detail
            // page is left with back.
            Screen.Tap(TestApp.ListOf(app.Current).CellOf("Harbor Lights").View.Tappables()[0]);
            await TestApp.Until(() => app.Current is VideoDetailPage);
            Assert.True(Screen.PressBack());
            Assert.Equal(1, GlobalContainer.WatchedVideoCount);
        }
    }
}

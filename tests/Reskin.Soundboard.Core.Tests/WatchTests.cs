/*
 * Tests watching a cam: tapping a thumbnail opens the cam page, counts a view in the cell and on
 * the server, plays the cam's stream with the orientation unlocked, and the page's back button or
 * the device back stops the player and locks portrait again. WatchAsync is also used by LikeTests
 * and ZoomTests to open a cam.
 */
using AndroidHost;
using Plugin.DeviceOrientation;
using Plugin.DeviceOrientation.Abstractions;
using Reskin.Soundboard.Core.CustomControls.VideoPlayer;
using Reskin.Soundboard.Core.Helpers;
using Reskin.Soundboard.Core.Pages;
using Reskin.Soundboard.Core.ViewModels;
using Reskin.Soundboard.Core.Views;
using Xamarin.Forms;
using Xunit;

namespace Reskin.Soundboard.Core.Tests
{
    public class WatchTests
    {
        internal static async Task<VideoDetailPage> WatchAsync(TestApp app, string caption)
        {
            await app.LoadedAsync();
            // Index 0 of the cell's tappable views is the thumbnail; index 1 is the heart.
            Screen.Tap(TestApp.ListOf(app.Current).CellOf(caption).View.Tappables()[0]);
            await TestApp.Until(() => app.Current is VideoDetailPage);
            return (VideoDetailPage)app.Current;
        }

        /// <summary>
        /// The native player is cast to HostPlayer so a test can read IsPlaying.
        /// </summary>
        private static HostPlayer PlayerOf(Page page) => (HostPlayer)page.FindByName<CustomVideoPlayer>("videoPlayer").NativePlayer;

        [Fact]
        public async Task ThumbnailTapCountsViewAndPlaysCamUntilBack()
        {
            await using var app = await TestApp.StartAsync();
            await app.LoadedAsync();
            // The cell is taken before opening the cam so its view count can be read after the
            // view is counted.
            var cell = TestApp.ListOf(app.Current).CellOf("Park Cam 12");

            var page = await WatchAsync(app, "Park Cam 12");

            Assert.Equal("113 views", ((VideoThumbViewModel)cell.BindingContext).ViewCountText);
            // The server is updated asynchronously, so its count is polled: 112 + 1 = 113.
            await TestApp.Until(() => (int)app.Server.Cams.Single(c => (int)c["id"] == 12)["viewCount"] == 113);
            var screen = Screen.Render(page);
            Assert.Contains("(video http://stream.test.example/cam-12.m3u8, playing)", screen);
            Assert.Contains("Park Cam 12", screen);
            Assert.Contains("(emptyhearticondetail.png)", screen);
            // While watching, no orientation is locked.
            Assert.Null(CrossDeviceOrientation.Current.LockedOrientation);

            Screen.Tap(page.FindByName<Image>("backButton"));

            await TestApp.Until(() => app.Current is InterestingPage);
            Assert.False(PlayerOf(page).IsPlaying);
            Assert.Equal(DeviceOrientations.Portrait, CrossDeviceOrientation.Current.LockedOrientation);
        }

        [Fact]
        public async Task DeviceBackStopsPlayerAndReturns()
        {
            await using var app = await TestApp.StartAsync();
            var page = await WatchAsync(app, "Park Cam 10");

            // PressBack returns true when the app handles the back press itself.
            Assert.True(Screen.PressBack());

            await TestApp.Until(() => app.Current is InterestingPage);
            Assert.False(PlayerOf(page).IsPlaying);
            Assert.Equal(DeviceOrientations.Portrait, CrossDeviceOrientation.Current.LockedOrientation);
        }
    }
}

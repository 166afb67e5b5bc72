/*
 * Tests pinch-zoom and pan on the cam page under zoom credits: a pinch spends one credit, with
 * none left an alert offers a rewarded video that adds a credit, panning is kept within the
 * container, and the credits button stops at five and gives two when no ad is loaded. WatchAsync
 * opens Park Cam 12 and lays the container out at a fixed size so translations can be computed;
 * Pinch sends a whole gesture about the centre.
 */
using AndroidHost;
using MarcTron.Plugin;
using Reskin.Soundboard.Core.CustomControls.VideoPlayer;
using Reskin.Soundboard.Core.Helpers;
using Reskin.Soundboard.Core.Pages;
using Reskin.Soundboard.Core.Resources;
using Reskin.Soundboard.Core.Views;
using Xamarin.Forms;
using Xunit;

namespace Reskin.Soundboard.Core.Tests
{
    public class ZoomTests
    {
        /// <summary>
        /// Opens a cam on a 360 by 640 screen.
        /// </summary>
        internal static async Task<PinchAndPanContainer> WatchAsync(TestApp app)
        {
            var page = await WatchTests.WatchAsync(app, "Park Cam 12");
            var container = Screen.Descendants(page).OfType<PinchAndPanContainer>().Single();
            // Giving the container a 360 by 640 size makes the zoom translations below
            // predictable.
            container.Layout(new Rectangle(0, 0, 360, 640));
            return container;
        }

        internal static void Pinch(PinchAndPanContainer container, double scale)
        {
            // Sends start, one update and end, all at the relative point (0.5, 0.5), the
            // container's centre.
            var pinch = (IPinchGestureController)container.GestureRecognizers.OfType<PinchGestureRecognizer>().Single();
            pinch.SendPinchStarted(container, new Point(0.5, 0.5));
            pinch.SendPinch(container, scale, new Point(0.5, 0.5));
            pinch.SendPinchEnded(container);
        }

        [Fact]
        public async Task PinchSpendsCreditAndWithNoneLeftRewardedAdAddsOne()
        {
            await using var app = await TestApp.StartAsync(beforeStart: () => UserSettings.ZoomCredits = 1);
            var container = await WatchAsync(app);

            Pinch(container, 2);
            // One credit is spent: 1 becomes 0.
            Assert.Equal(0, UserSettings.ZoomCredits);
            Assert.Equal(2, container.Content.Scale);
            // 2 × 0.2 would be 0.4, but the scale does not go below 1.
            Pinch(container, 0.2);
            Assert.Equal(1, container.Content.Scale);

            // With no credits left the pinch does not zoom; instead an alert offers a rewarded
            // video, which earns one credit and a toast.
            Pinch(container, 2);

            await TestApp.Until(() => Toast.Messages.Contains(string.Format(AppResource.ZoomCreditsEarnedText, 1)));
            Assert.Equal(AppResource.WannaWatchVidText, Screen.Alerts.Single().Message);
            Assert.Equal(1, container.Content.Scale);
            Assert.Equal(1, UserSettings.ZoomCredits);
            Assert.Contains("1 Zoom " + AppResource.CreditText, Screen.Render(app.Current));
            // Another rewarded video is loaded after the reward.
            Assert.True(CrossMTAdmob.Current.IsRewardedVideoLoaded());
        }

        [Fact]
        public async Task PanMovesZoomedVideoOnlyWithinTheContainer()
        {
            await using var app = await TestApp.StartAsync(beforeStart: () => UserSettings.ZoomCredits = 1);
            var container = await WatchAsync(app);
            Pinch(container, 2);
            // At scale 2 about the centre the content is 720 by 1280, shifted by half the extra
            // size: 360 / 2 = 180 and 640 / 2 = 320.
            Assert.Equal((-180, -320), (container.Content.TranslationX, container.Content.TranslationY));

            var pan = (IPanGestureController)container.GestureRecognizers.OfType<PanGestureRecognizer>().Single();
            pan.SendPanStarted(container, 1);
            // A far drag is clamped: x may range from -360 to 0 and y from -640 to 0, so +5000
            // gives 0 and -5000 gives -640.
            pan.SendPan(container, 5000, -5000, 1);
            pan.SendPanCompleted(container, 1);

            Assert.Equal((0, -640), (container.Content.TranslationX, container.Content.TranslationY));
        }

        [Fact]
        public async Task CreditsButtonStopsAtFiveAndGivesTwoWhenNoAdIsLoaded()
        {
            await using var app = await TestApp.StartAsync(beforeStart: () => UserSettings.ZoomCredits = 5);
            await WatchAsync(app);
            var creditsButton = app.Current.FindByName<Grid>("ZoomCreditButtonGrid");

            // At five credits the tap brings two alerts, the second saying the maximum is reached.
            Screen.Tap(creditsButton);
            await TestApp.Until(() => Screen.Alerts.Count == 2);
            Assert.Equal(AppResource.MaxZoomCreditsText, Screen.Alerts[1].Message);

            UserSettings.ZoomCredits = 0;
            // A new ad object with no rewarded video loaded, so the button cannot show an ad.
            CrossMTAdmob.Current = new MTAdmob();
            Screen.Tap(creditsButton);
            await TestApp.Until(() => Screen.Alerts.Count == 4);
            Assert.Equal(AppResource.NoRewardAvailableButCreditAddedText, Screen.Alerts[3].Message);
            // Without an ad two credits are given directly: 0 becomes 2.
            Assert.Equal(2, UserSettings.ZoomCredits);
        }
    }
}

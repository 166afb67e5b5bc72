/*
 * Tests the app's start: the root page holds the menu and the featured cams page, the served
 * settings give the ad banner id shown on screen, and no purchase is set. When the settings
 * service fails the app starts on its default settings.
 */
using AndroidHost;
using Reskin.Soundboard.Core.Helpers;
using Reskin.Soundboard.Core.Pages;
using Xamarin.Forms;
using Xunit;

namespace Reskin.Soundboard.Core.Tests
{
    public class StartTests
    {
        [Fact]
        public async Task StartShowsMenuAndFeaturedCamsOnServedSettings()
        {
            await using var app = await TestApp.StartAsync();
            await app.LoadedAsync();

            Assert.IsType<RootPage>(Application.Current.MainPage);
            Assert.IsType<InterestingPage>(app.Current);
            // The banner id comes from the served settings, not the app's defaults.
            Assert.Equal("test-banner", SettingsHelper.GetAppSettings().AndroidAdMobBannerId);
            Assert.Contains("(ad banner test-banner)", Screen.Render(app.Current));
            Assert.False(GlobalContainer.RemoveAdsPurchased);
        }

        [Fact]
        public async Task StartsOnDefaultSettingsWhenSettingsServiceFails()
        {
            // An empty settings object makes reading settings fail, so SettingsHelper falls back
            // to its default values.
            await using var app = await TestApp.StartAsync(data => data["settings"] = new System.Text.Json.Nodes.JsonObject());
            await app.LoadedAsync();

            Assert.Equal("<ANDROID_ADMOB_BANNER_ID>", SettingsHelper.GetAppSettings().AndroidAdMobBannerId);
        }
    }
}

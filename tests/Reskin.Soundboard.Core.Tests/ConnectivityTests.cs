using Plugin.Connectivity;
using Plugin.InAppBilling;
using Reskin.Soundboard.Core.Helpers;
using Xunit;

namespace Reskin.Soundboard.Core.Tests
{
    public class ConnectivityTests
    {
        [Fact]
        public async Task RegainedConnectionFetchesSettingsPurchasesCamsAndCategoriesAgain()
        {
            await using var app = await TestApp.StartAsync();
            await app.LoadedAsync();
            // The server's data changes only after the first load, so these values can only show
            // up through a fresh fetch.
            app.Server.Data["settings"]["AndroidAdMobBannerId"] = "new-banner";
            app.Server.Cams[0]["caption"] = "Renamed Cam";
            app.Server.Data["categories"][4]["name"] = "Ports";
            CrossInAppBilling.Current.GiveOwnedProduct("removeads");

            // Switching airplane mode off again is the regained connection that should trigger the
            // refetch of everything changed above.
            CrossConnectivity.Current.AirplaneMode = true;
            Assert.False(ConnectivityHelper.IsConnectedToInternet());
            CrossConnectivity.Current.AirplaneMode = false;

            await TestApp.Until(() => GlobalContainer.Categories.Any(c => c.Name == "Ports"));
            Assert.Equal("new-banner", SettingsHelper.GetAppSettings().AndroidAdMobBannerId);
            Assert.True(GlobalContainer.RemoveAdsPurchased);
            Assert.Contains(GlobalContainer.Videos, v => v.Caption == "Renamed Cam");
        }
    }
}

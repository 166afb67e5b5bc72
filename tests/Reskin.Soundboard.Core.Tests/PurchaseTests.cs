/*
 * Tests the purchase page reached from the cart toolbar item: buying when billing refuses,
 * restoring with nothing owned, restoring an owned "removeads" product, and an owned product found
 * at start. RestartAsync installs a new billing object on each start, and GiveOwnedProduct marks
 * the product as owned in it. A restored purchase sets GlobalContainer.RemoveAdsPurchased, which
 * hides the buy option, the cart, the ad banners and the zoom credits button and makes zooming
 * free.
 */
using AndroidHost;
using Plugin.InAppBilling;
using Reskin.Soundboard.Core.Helpers;
using Reskin.Soundboard.Core.Pages;
using Reskin.Soundboard.Core.Resources;
using Xamarin.Forms;
using Xunit;

namespace Reskin.Soundboard.Core.Tests
{
    public class PurchaseTests
    {
        [Fact]
        public async Task BuyingIsRefusedByBillingAndRestoringFindsNothing()
        {
            await using var app = await TestApp.StartAsync();
            await app.LoadedAsync();
            app.Current.TapToolbar("cart.png");
            await TestApp.Until(() => app.Current is InAppPurchasePage);
            // The page's tappable views in layout order: index 0 buys and index 1 restores.
            var options = app.Current.Tappables();

            Screen.Tap(options[0]);
            await TestApp.Until(() => Screen.Alerts.Count == 1);
            Assert.Equal(AppResource.BillingUnavailableText, Screen.Alerts[0].Message);
            // A please-wait toast is shown before billing answers.
            Assert.Equal(AppResource.PleaseWaitText, Toast.Messages[0]);

            Screen.Tap(options[1]);
            await TestApp.Until(() => Screen.Alerts.Count == 2);
            Assert.Equal(AppResource.CouldNotFindAnyPurchasesText, Screen.Alerts[1].Message);
            Assert.False(GlobalContainer.RemoveAdsPurchased);
        }

        [Fact]
        public async Task RestoredPurchaseRemovesBuyOptionCartBannersAndCreditsButton()
        {
            await using var app = await TestApp.StartAsync();
            await app.LoadedAsync();
            app.Current.TapToolbar("cart.png");
            await TestApp.Until(() => app.Current is InAppPurchasePage);
            // The product is owned only after the page is open, so the start did not restore it
            // and the restore tap finds it.
            CrossInAppBilling.Current.GiveOwnedProduct("removeads");

            Screen.Tap(app.Current.Tappables()[1]);
            await TestApp.Until(() => Screen.Alerts.Count == 1);
            Assert.Equal(AppResource.SuccessfullyRestoredPurchasesText, Screen.Alerts[0].Message);
            Assert.False(app.Current.FindByName<StackLayout>("removeAdsLayout").IsVisible);

            // Back on the featured page the toolbar holds only the search item, so the cart is
            // gone, and no banner is rendered.
            await app.DetailNavigation.PopAsync();
            Assert.Equal("== Featured Cams ==" + Environment.NewLine + "toolbar: [searchicon.png]", Screen.Render(app.Current).Split(Environment.NewLine + "- ")[0]);
            Assert.DoesNotContain("(ad banner", Screen.Render(app.Current));
        }

        [Fact]
        public async Task OwnedPurchaseIsRestoredOnStartAndMakesZoomFree()
        {
            // Owned before the app starts, so the purchase is restored during start.
            await using var app = await TestApp.StartAsync(beforeStart: () => CrossInAppBilling.Current.GiveOwnedProduct("removeads"));

            var container = await ZoomTests.WatchAsync(app);
            Assert.True(GlobalContainer.RemoveAdsPurchased);
            Assert.False(app.Current.FindByName<Grid>("ZoomCreditButtonGrid").IsVisible);
            ZoomTests.Pinch(container, 2);

            Assert.Equal(2, container.Content.Scale);
            // The pinch zooms although the credits stay at 0, and no alert asks for a video.
            Assert.Equal(0, UserSettings.ZoomCredits);
            Assert.Empty(Screen.Alerts);
        }
    }
}

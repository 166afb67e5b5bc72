/*
 * Tests the side menu's category tree: the top-level entries with their icons, opening and closing
 * a parent category, navigating to a category list, favourites and featured cams, opening the
 * privacy policy, and a retry when categories fail to load. Entries turns the rendered menu into
 * lines so each test compares what the user sees.
 */
using AndroidHost;
using Reskin.Soundboard.Core.Pages;
using Reskin.Soundboard.Core.Resources;
using Xamarin.Forms;
using Xunit;

namespace Reskin.Soundboard.Core.Tests
{
    public class MenuTests
    {
        /// <summary>
        /// The first two non-empty lines of the rendered menu come before the entries and are
        /// skipped.
        /// </summary>
        private static string[] Entries(TestApp app) =>
            Screen.Render(app.Menu).Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries).Skip(2).ToArray();

        [Fact]
        public async Task MenuTreeOpensClosesAndNavigates()
        {
            await using var app = await TestApp.StartAsync();
            await app.LoadedAsync();

            Assert.Equal(new[]
            {
                "(hearticon.png) Favourites", "(interestingIcon.png) Featured Cams", "(plus.png) Parks",
                "(camicon.png) Towers", "(camicon.png) Harbors", "(privacy.png) Privacy Policy"
            }, Entries(app));

            // Tapping a parent toggles it: its plus icon becomes minus and its child categories
            // (those with parentCategoryId 1) appear under it in their order; a second tap hides
            // them again.
            app.TapMenu("Parks");
            Assert.Equal(new[] { "(minus.png) Parks", "(camicon.png) City Parks", "(camicon.png) National Parks" }, Entries(app).Skip(2).Take(3));
            app.TapMenu("Parks");
            Assert.Equal("(plus.png) Parks", Entries(app)[2]);
            Assert.DoesNotContain("(camicon.png) City Parks", Entries(app));

            app.TapMenu("Towers");
            await TestApp.Until(() => app.Current is VideoListPage page && page.Title == "Towers");
            app.TapMenu(AppResource.FavsText);
            await TestApp.Until(() => app.Current is FavoritesPage);
            app.TapMenu(AppResource.InterestingCamsText);
            await TestApp.Until(() => app.Current is InterestingPage);
            app.TapMenu(AppResource.PrivacyPolicyText);
            // The privacy entry opens the link outside the app instead of pushing a page.
            Assert.Equal("http://apps.example/mobile/privacypolicy.html", AndroidPlatform.OpenedUris.Single().ToString());
        }

        [Fact]
        public async Task MenuOffersRetryWhenCategoriesFailAndRetryFetchesAgain()
        {
            // Removing the first category's id makes loading categories fail, so the menu shows
            // its info text and a retry button.
            await using var app = await TestApp.StartAsync(data => data["categories"][0].AsObject().Remove("id"));
            await TestApp.Settled(() => app.Menu.InfoTextVisible);
            Assert.Contains($"[{AppResource.GetCategoriesText}]", Screen.Render(app.Menu));

            // The id is put back on the served data before the retry; FindButton takes the first
            // button in the menu, which is the retry button here.
            app.Server.Data["categories"][0]["id"] = 1;
            app.Menu.FindButton().SendClicked();

            await TestApp.Until(() => Entries(app).Contains("(plus.png) Parks"));
            Assert.False(app.Menu.InfoTextVisible);
        }
    }
}

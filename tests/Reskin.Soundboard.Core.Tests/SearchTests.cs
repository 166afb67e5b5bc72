/*
 * Tests the search page opened from the search toolbar item. Found types into the search bar and
 * returns the captions of the rows the list then shows, so each call sees the results of the text
 * just set. The hint text shows only when nothing matches.
 */
using AndroidHost;
using Reskin.Soundboard.Core.Pages;
using Reskin.Soundboard.Core.Resources;
using Xamarin.Forms;
using Xunit;

namespace Reskin.Soundboard.Core.Tests
{
    public class SearchTests
    {
        private static async Task<SearchPage> OpenSearchAsync(TestApp app)
        {
            await app.LoadedAsync();
            app.Current.TapToolbar("searchicon.png");
            await TestApp.Until(() => app.Current is SearchPage);
            return (SearchPage)app.Current;
        }

        private static List<string> Found(SearchPage page, string text)
        {
            // Setting Text runs the filter; the rows are read right after, with no wait.
            page.FindByName<SearchBar>("mySearchBar").Text = text;
            return Screen.Rows(TestApp.ListOf(page)).Select(r => r.Split(" | ")[0]).ToList();
        }

        [Fact]
        public async Task SearchFindsCaptionsThenCamsUnderMatchingCategories()
        {
            await using var app = await TestApp.StartAsync();
            var page = await OpenSearchAsync(app);

            // "tow" matches the Towers category, so both its cams are listed, Çamlıca Tower before
            // Space Needle.
            Assert.Equal(new[] { "Çamlıca Tower", "Space Needle" }, Found(page, "tow"));
            Assert.DoesNotContain(AppResource.SearchInfoText, Screen.Render(page));
        }

        [Fact]
        public async Task SearchFoldsTurkishLettersKeepsResultsUnderThreeLettersAndHintsWhenNothingMatches()
        {
            await using var app = await TestApp.StartAsync();
            var page = await OpenSearchAsync(app);

            // Upper-case Turkish letters match the caption's lower-case ones.
            Assert.Equal(new[] { "Çamlıca Tower" }, Found(page, "ÇAMLI"));
            // Text under three letters leaves the results of the previous search on screen.
            Assert.Equal(new[] { "Çamlıca Tower" }, Found(page, "ha"));
            // "Parks" matches the Parks tree: the 12 park cams plus Yosemite Valley in National
            // Parks make 13.
            Assert.Equal(13, Found(page, "Parks").Count);

            // When nothing matches the list is empty and the hint comes back.
            Assert.Empty(Found(page, "zzz"));
            Assert.Contains(AppResource.SearchInfoText, Screen.Render(page));
        }
    }
}

/*
 * Tests the soundboard TabPage: one tab per sound category, buttons laid out three to a row,
 * tapping a button plays its sound, the stop toolbar item stops it, and a long press with the
 * ringtone answer sets it as the ringtone after storage permission is granted. Its toolbar also
 * tries to remove ads and opens favourites. Each test builds the TabPage itself and pushes it on
 * the detail navigation instead of reaching it through the menu.
 */
using AndroidHost;
using Reskin.Soundboard.Core.CustomControls;
using Reskin.Soundboard.Core.Enums;
using Reskin.Soundboard.Core.Pages;
using Reskin.Soundboard.Core.Resources;
using Reskin.Soundboard.Core.Views;
using Xamarin.Forms;
using Xunit;

namespace Reskin.Soundboard.Core.Tests
{
    public class SoundboardTests
    {
        private static async Task<TabPage> OpenSoundboardAsync(TestApp app)
        {
            await app.LoadedAsync();
            var tabs = new TabPage();
            await app.DetailNavigation.PushAsync(tabs);
            return tabs;
        }

        /// <summary>
        /// Finds the one sound button with this caption and returns its image, which takes the tap
        /// and long press.
        /// </summary>
        private static CustomImage ButtonImage(Page page, string caption) =>
            Screen.Descendants(page).OfType<SoundButtonView>().Single(b => b.Caption == caption).FindByName<CustomImage>("myImage");

        [Fact]
        public async Task SoundboardShowsCategoryButtonsThreeToARowPlaysStopsAndSetsRingtone()
        {
            await using var app = await TestApp.StartAsync();
            var tabs = await OpenSoundboardAsync(app);

            Assert.Equal(new[] { AppResource.AllText, AppResource.EffectText, AppResource.FunnyText, AppResource.WeaponsText, AppResource.HorrorText,
                AppResource.SirensText, AppResource.AudienceText, AppResource.AnimalsText, AppResource.UtilityText }, tabs.Children.Select(p => p.Title));
            var all = Screen.Render(tabs.CurrentPage).Split(Environment.NewLine);
            Assert.Equal("(explosion.png) Explosion | (thunder.png) Thunder | (laugh.png) Laugh", all[1]);
            // Only button rows start with an image in brackets, so the All tab has five rows of up
            // to three.
            Assert.Equal(5, all.Count(line => line.StartsWith("(")));
            // Tab 7 is Animals, whose two buttons fit one row.
            Assert.Equal("(dogbark.png) Dog Bark | (catmeow.png) Cat Meow", Screen.Render(tabs.Children[7]).Split(Environment.NewLine)[1]);

            ButtonImage(tabs.CurrentPage, "Thunder").InvokeTappedEvent();
            Assert.Equal("thunder.mp3", Audio.Playing);
            // Playing a sound counts in WatchedVideoCount, which RestartAsync sets back to 0.
            Assert.Equal(1, GlobalContainer.WatchedVideoCount);
            tabs.TapToolbar(AppResource.StopText);
            Assert.Null(Audio.Playing);

            // The answer is set before the long press so the action sheet it opens is answered
            // with "set as ringtone".
            Screen.NextActionSheetAnswer = AppResource.SetAsRingtoneText;
            ButtonImage(tabs.CurrentPage, "Thunder").InvokeLongPressedEvent();
            await TestApp.Until(() => Ringtone.Tones.ContainsKey(RingtoneEnum.Ringtone));
            Assert.Equal("thunder.mp3", Ringtone.Tones[RingtoneEnum.Ringtone]);
            Assert.Contains(Enums.Permission.Storage, Permissions.Granted);
        }

        [Fact]
        public async Task SoundboardToolbarOpensFavouritesAndTriesToRemoveAds()
        {
            await using var app = await TestApp.StartAsync();
            var tabs = await OpenSoundboardAsync(app);

            // Billing refuses here, the same as on the purchase page.
            tabs.TapToolbar("removeads.png");
            await TestApp.Until(() => Screen.Alerts.Count == 1);
            Assert.Equal(AppResource.BillingUnavailableText, Screen.Alerts[0].Message);

            // The empty heart in the toolbar opens the favourites page.
            tabs.TapToolbar("emptyhearticon.png");
            await TestApp.Until(() => app.Current is FavoritesPage);
        }
    }
}

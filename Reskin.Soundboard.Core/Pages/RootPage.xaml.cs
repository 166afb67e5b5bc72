/*
 * Builds the master-detail shell, with the menu page as master and a navigation page around
 * InterestingPage as detail, both using the same top bar color. When remove-ads has not been
 * purchased, it loads interstitial and rewarded ads and hooks their events to AdHelper. It shows
 * an alert for each like or dislike error message sent by VideoThumbViewModel. NavigateAsync
 * replaces the detail page for a category id: it fills the new page's list and runs AdHelper's
 * interstitial step before the swap.
 */
using System.Threading.Tasks;
using MarcTron.Plugin;
using Reskin.Soundboard.Core.Helpers;
using Reskin.Soundboard.Core.Resources;
using Reskin.Soundboard.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using NavigationPage = Xamarin.Forms.NavigationPage;
using MasterDetailPage = Xamarin.Forms.MasterDetailPage;

namespace Reskin.Soundboard.Core.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RootPage : MasterDetailPage
    {
        #region Colors
        /// <summary>
        /// Hex color used for the master background and for every detail navigation page and its
        /// bar.
        /// </summary>
        private const string TOP_BAR_COLOR_HEX = "5f97f6";
        #endregion

        public RootPage()
        {
            InitializeComponent();

            MasterBehavior = MasterBehavior.SplitOnPortrait;

            var menuPage = new MenuPage();
            // The returned task is not awaited, so the tree fills in after the constructor
            // returns; the same holds for the list below.
            menuPage.PopulateCategoriesTree();

            Master = menuPage;
            // Keeps the master content inside the iOS safe area.
            Master.On<iOS>().SetUseSafeArea(true);

            Master.BackgroundColor = Color.FromHex(TOP_BAR_COLOR_HEX);

            var categoryPage = new InterestingPage();
            categoryPage.PopulateLiveCamList();

            var firstNavPage = new NavigationPage(categoryPage);
            firstNavPage.BackgroundColor = Color.FromHex(TOP_BAR_COLOR_HEX);
            firstNavPage.BarBackgroundColor = Color.FromHex(TOP_BAR_COLOR_HEX);
            firstNavPage.BarTextColor = Color.White;

            Detail = firstNavPage;

            // Ads are loaded and their events hooked only when remove-ads has not been bought.
            if (!GlobalContainer.RemoveAdsPurchased)
            {
                InitializeAndSetAdmobEvents();
            }

            // Each message from a VideoThumbViewModel shows an alert with an empty title and the
            // matching error text.
            MessagingCenter.Subscribe<VideoThumbViewModel>(this, "ErrorOnLike", (sender) => DisplayAlert(string.Empty, AppResource.ErrorOnLikeText, AppResource.OkText));
            MessagingCenter.Subscribe<VideoThumbViewModel>(this, "ErrorOnDislike", (sender) => DisplayAlert(string.Empty, AppResource.ErrorOnDislikeText, AppResource.OkText));
        }

        private void InitializeAndSetAdmobEvents()
        {
            AdHelper.LoadInterstitial();
            AdHelper.LoadRewarded();

            CrossMTAdmob.Current.OnInterstitialClosed += AdHelper.Current_OnInterstitialClosed;
            CrossMTAdmob.Current.OnRewardedVideoAdClosed += AdHelper.Current_OnRewardedClosed;
            CrossMTAdmob.Current.OnRewardedVideoAdFailedToLoad += AdHelper.Current_OnRewardedFailedToLoad;
            CrossMTAdmob.Current.OnRewarded += AdHelper.Current_OnRewarded;
        }

        public async Task NavigateAsync(int categoryId, string title)
        {
            // Closes the menu first, and on Android waits 300 ms, but only when a detail page
            // already exists.
            if (Detail != null)
            {
                IsPresented = false;

                if (Device.RuntimePlatform == Device.Android)
                {
                    await Task.Delay(300);
                }
            }

            NavigationPage newPage;

            // An id of -1 opens FavoritesPage, -3 opens a new InterestingPage, and any other id
            // opens a VideoListPage for that id and title. All are wrapped with the same bar
            // colors.
            switch (categoryId)
            {
                case -1:
                    newPage = new NavigationPage(new FavoritesPage())
                    {
                        BackgroundColor = Color.FromHex(TOP_BAR_COLOR_HEX),
                        BarBackgroundColor = Color.FromHex(TOP_BAR_COLOR_HEX),
                        BarTextColor = Color.White
                    };
                    break;
                case -3:
                    newPage = new NavigationPage(new InterestingPage())
                    {
                        BackgroundColor = Color.FromHex(TOP_BAR_COLOR_HEX),
                        BarBackgroundColor = Color.FromHex(TOP_BAR_COLOR_HEX),
                        BarTextColor = Color.White
                    };
                    break;
                default:
                    newPage = new NavigationPage(new VideoListPage(categoryId, title))
                    {
                        BackgroundColor = Color.FromHex(TOP_BAR_COLOR_HEX),
                        BarBackgroundColor = Color.FromHex(TOP_BAR_COLOR_HEX),
                        BarTextColor = Color.White
                    };
                    break;
            }

            if (newPage != null)
            {
                // The VideoListPage list load starts without being awaited. The InterestingPage
                // load is awaited, so its list is filled before it becomes the detail.
                if (newPage.RootPage is VideoListPage page)
                {
                    page.PopulateLiveCamList();
                }
                else if (newPage.RootPage is InterestingPage interesting)
                {
                    await interesting.PopulateLiveCamList();
                }
            }

            // The interstitial step runs before the new page replaces Detail.
            AdHelper.HandleInterstitialAd();

            Detail = newPage;
        }
    }
}

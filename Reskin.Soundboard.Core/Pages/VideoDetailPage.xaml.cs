/*
 * Code-behind for a page that plays one video, with a zoom-credit button, a back button and a
 * favorite button laid over it. The constructor subscribes to "NoZoomCredits" messages from
 * PinchAndPanContainer and sends them into the same rewarded-ad flow as the credit button.
 * OnSizeAllocated places the three button grids as fractions of the layout's size, with one set
 * for landscape and one for portrait. OnAppearing and OnDisappearing toggle orientation locking
 * and the root page's gestures as a pair. Both exit routes run PreExitEvents before leaving, and a
 * shared _canTap flag stops the exit and favorite handlers from overlapping.
 */
using MarcTron.Plugin;
using Plugin.DeviceOrientation;
using Plugin.DeviceOrientation.Abstractions;
using Plugin.Settings;
using Reskin.Soundboard.Core.Helpers;
using Reskin.Soundboard.Core.Resources;
using Reskin.Soundboard.Core.Services.Firebase;
using Reskin.Soundboard.Core.ViewModels;
using Reskin.Soundboard.Core.Views;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Reskin.Soundboard.Core.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VideoDetailPage
    {
        /// <summary>
        /// Last size handled by OnSizeAllocated. Both start at 0, so the first real allocation
        /// always applies the constraints.
        /// </summary>
        private double pageWidth;
        private double pageHeight;

        /// <summary>
        /// Null when BindingContext is not a VideoThumbViewModel; FavoriteTapped returns early in
        /// that case.
        /// </summary>
        VideoThumbViewModel VideoThumb => BindingContext as VideoThumbViewModel;

        /// <summary>
        /// One guard shared by the back, exit and favorite handlers. A handler clears it while it
        /// runs and restores it in finally, so taps work again even after an exception.
        /// </summary>
        private bool _canTap = true;

        public VideoDetailPage(VideoThumbViewModel vm)
        {
            // The page itself is the subscriber key, so PreExitEvents removes only this page's
            // subscription. Until then, every "NoZoomCredits" message prompts for an ad.
            MessagingCenter.Subscribe<PinchAndPanContainer>(this, "NoZoomCredits", async sender =>
            {
                await TryToShowRewardedAd();
            });

            // The view model is assigned before InitializeComponent builds the XAML tree.
            BindingContext = vm;
            InitializeComponent();

            // hide app's navigation bar
            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // Constraints are rebuilt only when the size changes, and width > height selects
            // landscape. A square size falls into the portrait branch.
            if (pageWidth != width || pageHeight != height)
            {
                pageWidth = width;
                pageHeight = height;

                // landscape
                if (width > height)
                {
                    // The square sides come from width only. Example: a landscape layout 800 wide
                    // gives an 88x88 credit grid at the top left, and 80x80 back and favorite
                    // grids at x=720.
                    RelativeLayout.SetBoundsConstraint(ZoomCreditButtonGrid,
                        BoundsConstraint.FromExpression(() => new Rectangle(
                            0,
                            0,
                            (relativeLayout.Width * 0.11),
                            (relativeLayout.Width * 0.11)), null));

                    RelativeLayout.SetBoundsConstraint(BackButtonGrid,
                        BoundsConstraint.FromExpression(() => new Rectangle(
                            relativeLayout.Width * 0.9,
                            0,
                            relativeLayout.Width * 0.1,
                            relativeLayout.Width * 0.1), null));

                    RelativeLayout.SetBoundsConstraint(FavoriteButtonGrid,
                        BoundsConstraint.FromExpression(() => new Rectangle(
                            relativeLayout.Width * 0.9,
                            relativeLayout.Height * 0.78,
                            relativeLayout.Width * 0.1,
                            relativeLayout.Width * 0.1), null));

                    // Idioms other than tablet and phone keep their current font size.
                    if (Device.Idiom == TargetIdiom.Tablet)
                        ZoomCreditsTextLabel.FontSize = 14;
                    else if (Device.Idiom == TargetIdiom.Phone)
                        ZoomCreditsTextLabel.FontSize = 9;
                }
                // portrait
                else
                {
                    // Example: a portrait layout 400 wide gives a 72x72 credit grid and 68x68 back
                    // and favorite grids at x=332. Since 332+68=400, they sit flush with the right
                    // edge.
                    RelativeLayout.SetBoundsConstraint(ZoomCreditButtonGrid,
                        BoundsConstraint.FromExpression(() => new Rectangle(
                            0,
                            0,
                            (relativeLayout.Width * 0.18),
                            (relativeLayout.Width * 0.18)), null));

                    RelativeLayout.SetBoundsConstraint(BackButtonGrid,
                        BoundsConstraint.FromExpression(() => new Rectangle(
                            relativeLayout.Width * 0.83,
                            0,
                            relativeLayout.Width * 0.17,
                            relativeLayout.Width * 0.17), null));

                    RelativeLayout.SetBoundsConstraint(FavoriteButtonGrid,
                        BoundsConstraint.FromExpression(() => new Rectangle(
                            relativeLayout.Width * 0.83,
                            relativeLayout.Height * 0.82,
                            relativeLayout.Width * 0.17,
                            relativeLayout.Width * 0.17), null));

                    if (Device.Idiom == TargetIdiom.Tablet)
                        ZoomCreditsTextLabel.FontSize = 16;
                    else if (Device.Idiom == TargetIdiom.Phone)
                        ZoomCreditsTextLabel.FontSize = 10;
                }
            }
        }

        protected override void OnAppearing()
        {
            // Rotation is allowed only while this page is shown. OnDisappearing locks it back to
            // portrait.
            CrossDeviceOrientation.Current.UnlockOrientation();

            // The same flag makes TryToShowRewardedAd return at once, so the button is hidden
            // because it would do nothing.
            if (GlobalContainer.RemoveAdsPurchased)
                ZoomCreditButtonGrid.IsVisible = false;

            // Gestures are turned off here and turned back on in OnDisappearing.
            AppPage.RootPage.IsGestureEnabled = false;
            base.OnAppearing();
            
        }

        protected override void OnDisappearing()
        {
            CrossDeviceOrientation.Current.LockOrientation(DeviceOrientations.Portrait);
            AppPage.RootPage.IsGestureEnabled = true;
            base.OnDisappearing();
        }

        protected override bool OnBackButtonPressed()
        {
            // While another handler holds the guard, this returns false.
            if (_canTap)
            {
                try
                {
                    _canTap = false;

                    PreExitEvents();

                    // The finally block restores the guard after the base call returns.
                    return base.OnBackButtonPressed();
                }
                finally
                {
                    _canTap = true;
                }
            }

            return false;
        }

        private async void ExitButtonPressed(object sender, EventArgs e)
        {
            if (_canTap)
            {
                try
                {
                    _canTap = false;

                    // Two 50 ms fades give tap feedback before the page leaves.
                    await backButton.FadeTo(0.75, 50);
                    await backButton.FadeTo(1, 50);
                    
                    // Runs before PopAsync, while the page is still on the navigation stack.
                    PreExitEvents();

                    await Navigation.PopAsync();
                }
                finally
                {
                    _canTap = true;
                }
            }
        }

        private void PreExitEvents()
        {
            // Stops later NoZoomCredits messages from raising prompts on a page that is leaving.
            MessagingCenter.Unsubscribe<PinchAndPanContainer>(this, "NoZoomCredits");

            videoPlayer.Stop();
            videoPlayer.ExitFullScreen();

            // Every exit route passes through here, so the interstitial handling runs on each
            // exit.
            AdHelper.HandleInterstitialAd();

            // Undoes the constructor's hiding of the navigation bar.
            NavigationPage.SetHasNavigationBar(this, true);
        }

        private async void AddZoomCreditPressed(object sender, EventArgs e)
        {
            await creditsButton.FadeTo(0.75, 50);
            await creditsButton.FadeTo(1, 50);

            await TryToShowRewardedAd();
        }

        /// <summary>
        /// Returns at once if ads were removed. Otherwise it asks the user, then shows a limit
        /// message when credits are 5 or more, or shows the rewarded video if one is loaded. With
        /// no ad loaded, an online user with 0 or fewer credits is given 2 credits, and other users
        /// get a message chosen by connectivity. Example: 3 credits, no ad and offline gives the
        /// check-internet message.
        /// </summary>
        private async Task TryToShowRewardedAd()
        {
            if (GlobalContainer.RemoveAdsPurchased)
                return;

            if (await DisplayAlert(string.Empty, AppResource.WannaWatchVidText, AppResource.OkText, AppResource.NoThanksText))
            {
                if (UserSettings.ZoomCredits >= 5)
                    await DisplayAlert(string.Empty, AppResource.MaxZoomCreditsText, AppResource.OkText);
                else
                {
                    if (!CrossMTAdmob.Current.IsRewardedVideoLoaded())
                    {
                        if (UserSettings.ZoomCredits <= 0 && ConnectivityHelper.IsConnectedToInternet())
                        {
                            UserSettings.ZoomCredits = 2;

                            await DisplayAlert(string.Empty, AppResource.NoRewardAvailableButCreditAddedText, AppResource.OkText);
                        }
                        else if (ConnectivityHelper.IsConnectedToInternet())
                            await DisplayAlert(string.Empty, AppResource.NoRewardAvailableText, AppResource.OkText);
                        else
                            await DisplayAlert(string.Empty, AppResource.NoRewardAvailableCheckInternetText, AppResource.OkText);
                    }
                    else
                        CrossMTAdmob.Current.ShowRewardedVideo();
                }
            }
        }

        private async void FavoriteTapped(object sender, EventArgs e)
        {
            if (_canTap)
            {
                try
                {
                    // Returns before the guard is cleared; finally then sets it to true, which is
                    // already its value.
                    if (VideoThumb == null)
                        return;

                    _canTap = false;

                    await favoriteButton.FadeTo(0.75, 50);
                    await favoriteButton.FadeTo(1, 50);

                    // The favorite change is awaited before the message is sent, so subscribers of
                    // VideoThumb.TappedMessage receive the updated view model.
                    await VideoThumb.HandleFavorite();

                    MessagingCenter.Send(this, VideoThumb.TappedMessage, VideoThumb);
                }
                catch (Exception ex)
                {
                    // The error is wrapped with a message, keeping the original as the inner
                    // exception, and logged. It is not rethrown, so it never escapes this async
                    // void handler.
                    Firebase.LogError
                        (
                            new Exception
                            (
                                "Favorilere eklerken bir hata oluştu." + Environment.NewLine,
                                ex
                            )
                        );
                }
                finally
                {
                    _canTap = true;
                }
            }
        }
    }
}

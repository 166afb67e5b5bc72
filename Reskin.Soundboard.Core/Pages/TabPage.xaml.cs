/*
 * Hosts the tabbed main page, its toolbar (remove ads, favorites, stop sound) and the interstitial
 * ad logic. The constructor sets the page as its own binding context and, unless ads were already
 * removed, loads an interstitial and hooks its close event. While the page is visible, each
 * "SoundPlayed" message from a SoundButtonView runs HandleInterstitialAd, which may show an ad
 * once a play counter reaches a randomly drawn threshold. The two async commands share the _canTap
 * flag so only one of them runs at a time. MakeUIChangesDependingOnPurchase rebuilds the toolbar
 * and forwards the purchase state to the current SoundPage.
 */
using System;
using System.Windows.Input;
using MarcTron.Plugin;
using Reskin.Soundboard.Core.Data;
using Reskin.Soundboard.Core.Enums;
using Reskin.Soundboard.Core.Helpers;
using Reskin.Soundboard.Core.Resources;
using Reskin.Soundboard.Core.Services.Audio;
using Reskin.Soundboard.Core.Services.Firebase;
using Reskin.Soundboard.Core.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Reskin.Soundboard.Core.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TabPage : TabbedPage
    {
        private static readonly BindableProperty StopSoundCommandProperty =
            BindableProperty.Create(nameof(StopSoundCommand), typeof(ICommand), typeof(TabPage), null, BindingMode.OneWay);

        private static readonly BindableProperty GoToFavoritesCommandProperty =
            BindableProperty.Create(nameof(GoToFavoritesCommand), typeof(ICommand), typeof(TabPage), null, BindingMode.OneWay);

        private static readonly BindableProperty AppTitleBindingProperty =
            BindableProperty.Create(nameof(AppTitle), typeof(string), typeof(TabPage), string.Empty, BindingMode.OneWay);

        private static readonly BindableProperty RemoveAdsCommandProperty =
            BindableProperty.Create(nameof(RemoveAdsCommand), typeof(ICommand), typeof(TabPage), null, BindingMode.OneWay);

        /// <summary>
        /// Each read of this property builds a new Command; stopping is delegated to the IAudio
        /// implementation that DependencyService resolves for the platform.
        /// </summary>
        public ICommand StopSoundCommand => new Command(o =>
        {
            var audioService = DependencyService.Get<IAudio>();
            audioService.StopSound();
        });

        public ICommand GoToFavoritesCommand => new Command(async o =>
        {
            // _canTap is shared with RemoveAdsCommand, so taps on either toolbar item are ignored
            // while a navigation or purchase is being awaited.
            if (_canTap)
            {
                try
                {
                    _canTap = false;
                    await Navigation.PushAsync(new FavoritesPage());
                }
                catch (Exception e)    
                {
                    // The failure is wrapped with the original as inner exception and logged
                    // instead of rethrown, so the async command does not fault; finally still
                    // re-enables taps.
                    Firebase.LogError(new Exception("Favori sayfasına gidilirken bir hata oluştu." + Environment.NewLine, e));
                }
                finally
                {
                    _canTap = true;
                }
            }
        });

        public ICommand RemoveAdsCommand => new Command(async o =>
        {
            if (_canTap)
            {
                try
                {
                    _canTap = false;
                    // A restore is tried first; if it sets GlobalContainer.RemoveAdsPurchased, the
                    // UI is updated and the purchase flow is skipped, with finally still resetting
                    // _canTap.
                    await InAppPurchaseHelper.TryToRestoreAdRemovePurchase();
                    if (GlobalContainer.RemoveAdsPurchased)
                    {
                        MakeUIChangesDependingOnPurchase();
                        return;
                    }

                    // The click is logged only when the restore did not already unlock ad removal.
                    Firebase.LogEvent("Clicked", "RemoveAds", string.Empty);
                    var result = await InAppPurchaseHelper.PurchaseRemoveAdsAsync();
                    // Only PurchasedSuccessfully and AlreadyOwned update the UI; every other
                    // listed result shows an error alert, and an unlisted result shows nothing but
                    // is still logged below.
                    switch (result)
                    {
                        case PurchaseResult.PurchasedSuccessfully:
                            MakeUIChangesDependingOnPurchase();
                            await DisplayAlert(string.Empty, AppResource.AdsRemovedSuccessfullyText, "OK");
                            break;
                        case PurchaseResult.CouldNotConnect:
                            await DisplayAlert(AppResource.ErrorText, AppResource.CouldNotConnectBillingText, "OK");
                            break;
                        case PurchaseResult.CouldNotPurchase:
                            await DisplayAlert(AppResource.ErrorText, AppResource.CouldNotPurchaseText, "OK");
                            break;
                        case PurchaseResult.AppStoreUnavailable:
                            await DisplayAlert(AppResource.ErrorText, AppResource.AppStoreUnavailableText, "OK");
                            break;
                        case PurchaseResult.BillingUnavailable:
                            await DisplayAlert(AppResource.ErrorText, AppResource.BillingUnavailableText, "OK");
                            break;
                        case PurchaseResult.PaymentInvalid:
                            await DisplayAlert(AppResource.ErrorText, AppResource.PaymentInvalidText, "OK");
                            break;
                        case PurchaseResult.PaymentNotAllowed:
                            await DisplayAlert(AppResource.ErrorText, AppResource.PaymentNotAllowedText, "OK");
                            break;
                        case PurchaseResult.UserCancelled:
                            await DisplayAlert(AppResource.ErrorText, AppResource.PaymentCancelledByUserText, "OK");
                            break;
                        case PurchaseResult.ServiceUnavailable:
                            await DisplayAlert(AppResource.ErrorText, AppResource.ServiceUnavailableCheckInternetText, "OK");
                            break;
                        case PurchaseResult.AlreadyOwned:
                            MakeUIChangesDependingOnPurchase();
                            await DisplayAlert(string.Empty, AppResource.AlreadyOwnedText, "OK");
                            break;
                        default:
                            break;
                    }
                    // The enum name becomes the event name, for example "UserCancelled", so each
                    // outcome is counted separately.
                    Firebase.LogEvent(result.ToString(), "RemoveAds", string.Empty);
                }
                catch (Exception e)
                {
                    Firebase.LogError(new Exception($"Remove ads butonunda bir hata oluştu.{Environment.NewLine}", e));
                }
                finally
                {
                    _canTap = true;
                }
            }
        });

        public string AppTitle
        {
            get => (string)GetValue(AppTitleBindingProperty);
            set => SetValue(AppTitleBindingProperty, value);
        }

        /// <summary>
        /// Guards InitializeAndSetAdmobEvents so the close handler is attached at most once per
        /// page instance.
        /// </summary>
        bool _shouldSetAdmobEvents = true;
        bool _canTap = true;

        public TabPage()
        {
            InitializeComponent();
            AppTitle = "Sound Effects Soundboard";
            // The page binds to itself, so the XAML reads AppTitle and the command properties from
            // this class.
            BindingContext = this;
            
            // The purchase state is checked only here; if ads are removed later,
            // HandleInterstitialAd's own check stops further ads.
            if (!GlobalContainer.RemoveAdsPurchased)
            {
                InitializeAndSetAdmobEvents();
            }
        }
        
        protected override void OnAppearing()
        {
            // The subscription exists only while the page is shown; OnDisappearing removes it, so
            // plays made while the page is hidden do not count toward an ad.
            MessagingCenter.Subscribe<SoundButtonView>(this, "SoundPlayed", sender =>
            {
                HandleInterstitialAd();
            });

            // Rebuilding on every appearance keeps the toolbar in line with the current purchase
            // flag.
            MakeUIChangesDependingOnPurchase();
            
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            MessagingCenter.Unsubscribe<SoundButtonView>(this, "SoundPlayed");

            base.OnDisappearing();
        }
        
        private void InitializeAndSetAdmobEvents()
        {
            if (_shouldSetAdmobEvents)
            {
                _shouldSetAdmobEvents = false;

                LoadInterstitial();
                // After an interstitial closes, the handler loads the next one so an ad can be
                // ready for the next threshold.
                CrossMTAdmob.Current.OnInterstitialClosed += Current_OnInterstitialClosed;
            }
        }

        private void LoadInterstitial()
        {
            var settings = SettingsHelper.GetAppSettings();
            // Settings are read before this check, but no new load is requested while an
            // interstitial is already loaded.
            if (CrossMTAdmob.Current.IsInterstitialLoaded())
            {
                return;
            }

            if (Device.RuntimePlatform == Device.iOS)
            {
                CrossMTAdmob.Current.LoadInterstitial(settings.IOSAdMobInterstitialId);
            } 
            else
            {
                CrossMTAdmob.Current.LoadInterstitial(settings.AndroidAdMobInterstitialId);
            }
        }

        void Current_OnInterstitialClosed(object sender, EventArgs e)
        {
            LoadInterstitial();
        }

        private void HandleInterstitialAd()
        {
            if (GlobalContainer.RemoveAdsPurchased)
            {
                return;
            }

            GlobalContainer.WatchedVideoCount++;

            var settings = SettingsHelper.GetAppSettings();

            // The threshold is drawn again on every play; Next's upper bound is exclusive, so the
            // index runs from 0 to Length-1. With {3,5,7} and the counter at 4, a draw of 3 shows
            // the ad while 5 or 7 does not. An empty array makes the indexing throw.
            var interstitialCountIndex = new Random().Next(0, settings.AdMobInterstitialRandomTapCount.Length);
            var interstitialShowTapCount = settings.AdMobInterstitialRandomTapCount[interstitialCountIndex];

            if (GlobalContainer.WatchedVideoCount >= interstitialShowTapCount)
            {
                if (CrossMTAdmob.Current.IsInterstitialLoaded())
                {
                    // The counter resets only when an ad is actually shown; if none is loaded, it
                    // keeps growing and the next play that meets a drawn threshold with an ad
                    // loaded shows one.
                    CrossMTAdmob.Current.ShowInterstitial();
                    
                    GlobalContainer.WatchedVideoCount = 0;
                }
            }
        }

        private void MakeUIChangesDependingOnPurchase()
        {
            // The forward happens only when the selected tab is a SoundPage; other tab types only
            // get the toolbar rebuilt.
            var soundPage = CurrentPage as SoundPage;
            if (soundPage != null)
            {
                soundPage.MakeUIChangesDependingOnPurchase();
            }

            GenerateToolbarItems();
        }

        private void GenerateToolbarItems()
        {
            // Clearing first lets repeated calls rebuild without duplicates; the items are added
            // as remove-ads (only while not purchased), then favorites, then stop.
            ToolbarItems.Clear();
            
            if (!GlobalContainer.RemoveAdsPurchased)
            {
                var removeAdsItem = new ToolbarItem();
                removeAdsItem.Icon = "removeads.png";
                removeAdsItem.Command = RemoveAdsCommand;
                ToolbarItems.Add(removeAdsItem);
            }
            
            var goToFavoritesItem = new ToolbarItem();
            goToFavoritesItem.Icon = Settings.EMPTY_FAV_ICON_NAME;
            goToFavoritesItem.Command = GoToFavoritesCommand;
            ToolbarItems.Add(goToFavoritesItem);

            var stopSoundItem = new ToolbarItem();
            stopSoundItem.Text = AppResource.StopText;
            stopSoundItem.Command = StopSoundCommand;
            ToolbarItems.Add(stopSoundItem);
        }
    }
}

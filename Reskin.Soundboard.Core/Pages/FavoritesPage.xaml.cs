/*
 * Code-behind for a favorites screen that lists saved videos, shows a banner ad unless ad removal
 * was bought, and offers toolbar buttons for search and purchases. The page is its own binding
 * context, so the XAML binds to the bindable properties declared here. The list is rebuilt from
 * stored favorites each time the page appears and whenever a "FavoriteTapped" message arrives. The
 * toolbar and banner are rebuilt each time the page appears and whenever a "RemoveAdsPurchased"
 * message comes in while the page is showing.
 */
using MarcTron.Plugin.Controls;
using Plugin.DeviceOrientation;
using Plugin.DeviceOrientation.Abstractions;
using Reskin.Soundboard.Core.Data;
using Reskin.Soundboard.Core.Extensions;
using Reskin.Soundboard.Core.Helpers;
using Reskin.Soundboard.Core.Model;
using Reskin.Soundboard.Core.Services.Firebase;
using Reskin.Soundboard.Core.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Reskin.Soundboard.Core.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FavoritesPage : ContentPage
    {
        /// <summary>
        /// Shared by both navigation commands so that rapid repeated taps start only one push at a
        /// time. It is reset in each command's finally block, so a failed navigation does not leave
        /// the buttons disabled.
        /// </summary>
        bool _canTap = true;

        /// <summary>
        /// Each read of this getter builds a new Command instance. The toolbar item keeps whichever
        /// instance it was given.
        /// </summary>
        public ICommand GoToSearchPageCommand
        {
            get
            {
                return new Command(async o =>
                {
                    if (_canTap)
                    {
                        try
                        {
                            _canTap = false;

                            SearchPage searchPage = new SearchPage();
                            await Navigation.PushAsync(searchPage);

                            // Runs only after the awaited push completes, so the search page is
                            // already on the navigation stack when its search bar takes focus.
                            searchPage.FocusSearchBar();
                        }
                        catch (Exception ex)
                        {
                            // Errors are logged rather than rethrown, so a failed navigation
                            // leaves the user on this page.
                            Firebase.LogError(new Exception("Arama sayfasına gidilirken bir hata oluştu." + Environment.NewLine, ex));
                        }
                        finally
                        {
                            _canTap = true;
                        }
                    }
                });
            }
        }

        public ICommand GoToInAppPurchasePageCommand
        {
            get
            {
                return new Command(async o =>
                {
                    if (_canTap)
                    {
                        try
                        {
                            _canTap = false;

                            InAppPurchasePage inAppPurchasePage = new InAppPurchasePage();
                            await Navigation.PushAsync(inAppPurchasePage);

                        }
                        catch (Exception ex)
                        {
                            Firebase.LogError(new Exception("In app purchase sayfasına gidilirken bir hata oluştu." + Environment.NewLine, ex));
                        }
                        finally
                        {
                            _canTap = true;
                        }
                    }
                });
            }
        }

        static readonly BindableProperty GoToSearchPageCommandProperty =
           BindableProperty.Create(nameof(GoToSearchPageCommand),
                                   typeof(ICommand),
                                   typeof(FavoritesPage));

        static readonly BindableProperty GoToInAppPurchasePageCommandProperty =
          BindableProperty.Create(nameof(GoToInAppPurchasePageCommand),
                                  typeof(ICommand),
                                  typeof(FavoritesPage));

        static readonly BindableProperty InfoTextVisibleBindingProperty =
           BindableProperty.Create(nameof(InfoTextVisible),
                                   typeof(bool),
                                   typeof(FavoritesPage),
                                   false);

        /// <summary>
        /// Defaults to false. PopulateFavoritesList sets it to true when there are no favorites, so
        /// the XAML can show an info text instead of an empty list.
        /// </summary>
        public bool InfoTextVisible
        {
            get { return (bool)GetValue(InfoTextVisibleBindingProperty); }
            set { SetValue(InfoTextVisibleBindingProperty, value); }
        }

        static readonly BindableProperty AdUnitIdProperty =
           BindableProperty.Create(nameof(AdUnitId),
                                   typeof(string),
                                   typeof(FavoritesPage),
                                   string.Empty);
        /// <summary>
        /// Defaults to an empty string until the constructor picks the platform-specific banner id
        /// from the app settings.
        /// </summary>
        public string AdUnitId
        {
            get { return (string)GetValue(AdUnitIdProperty); }
            set { SetValue(AdUnitIdProperty, value); }
        }


        static readonly BindableProperty MenuItemsSourceBindingProperty =
          BindableProperty.Create(nameof(MenuItemsSource),
                                  typeof(ObservableCollection<VideoThumbViewModel>),
                                  typeof(FavoritesPage));

        /// <summary>
        /// Replaced with a new collection on every refresh. The setter goes through SetValue, so
        /// bindings receive the new instance.
        /// </summary>
        public ObservableCollection<VideoThumbViewModel> MenuItemsSource
        {
            get { return (ObservableCollection<VideoThumbViewModel>)GetValue(MenuItemsSourceBindingProperty); }
            set
            {
                SetValue(MenuItemsSourceBindingProperty, value);
            }
        }

        public FavoritesPage()
        {
            // The page is locked to portrait before any layout is built.
            CrossDeviceOrientation.Current.LockOrientation(DeviceOrientations.Portrait);

            var settings = SettingsHelper.GetAppSettings();
            if (Device.RuntimePlatform == Device.iOS)
            {
                // Device.RuntimePlatform decides which id is used: iOS gets the iOS banner id, and
                // every other platform falls through to the Android id.
                AdUnitId = settings.IOSAdMobBannerId;
            }
            else
            {
                AdUnitId = settings.AndroidAdMobBannerId;
            }

            InitializeComponent();

            // Subscribed once, for the whole lifetime of the page. "RemoveAdsPurchased", in
            // contrast, is subscribed and unsubscribed with each appearance.
            MessagingCenter.Subscribe<Views.VideoViewCell, VideoThumbViewModel>(this, "FavoriteTapped", (sender, videoThumb) =>
             {
                 PopulateFavoritesList();
             });

            // Set after InitializeComponent, which makes the XAML bindings resolve against this
            // page's own properties.
            this.BindingContext = this;
        }

        protected override void OnAppearing()
        {
            // Subscribed only while the page is visible; OnDisappearing removes it. The direct
            // call below applies the current purchase state, since a purchase could have happened
            // while the page was hidden.
            MessagingCenter.Subscribe<AppPage>(this, "RemoveAdsPurchased", (sender) =>
            {
                MakeUIChangesDependingOnPurchase();
            });

            MakeUIChangesDependingOnPurchase();

            PopulateFavoritesList();

            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            MessagingCenter.Unsubscribe<AppPage>(this, "RemoveAdsPurchased");

            base.OnDisappearing();
        }

        void MakeUIChangesDependingOnPurchase()
        {
            // Clearing first matters because this method runs on every appearance and on every
            // purchase message. Without it, toolbar items would pile up.
            ToolbarItems.Clear();

            if (!GlobalContainer.RemoveAdsPurchased)
            {
                var cartToolbarItem = new ToolbarItem()
                {
                    IconImageSource = "cart.png",
                    Command = GoToInAppPurchasePageCommand,
                };
                ToolbarItems.Add(cartToolbarItem);
            }
            else
            {
                // Removes the banner's children as well as hiding the layout, so the ad view is
                // taken out once ad removal is owned.
                bannerStackLayout.Children.Clear();
                bannerStackLayout.IsVisible = false;
            }

            var searchToolbarItem = new ToolbarItem()
            {
                IconImageSource = "searchicon.png",
                Command = GoToSearchPageCommand

            };
            // The search item is always added last. For example, before a purchase the toolbar
            // reads cart then search; after a purchase it holds only search.
            ToolbarItems.Add(searchToolbarItem);
        }

        void PopulateFavoritesList()
        {
            var favorites = DataContainer.GetFavorites();
            // If there are no favorites, the info text is shown and the list below ends up empty.
            InfoTextVisible = !favorites.HasElements();

            MenuItemsSource = new ObservableCollection<VideoThumbViewModel>();
            foreach (var fav in favorites)
            {
                // Each item carries the same "FavoriteTapped" message name that the constructor
                // subscribes to.
                var videoThumbViewModel = new VideoThumbViewModel(fav, "FavoriteTapped");
                MenuItemsSource.Add(videoThumbViewModel);
            }
        }

        void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null) return;

            // Clears the selection so the row does not stay highlighted and the same item can be
            // tapped again. Taps with a null item return early and skip this step.
            if (sender is ListView listView) listView.SelectedItem = null;
        }
    }
}

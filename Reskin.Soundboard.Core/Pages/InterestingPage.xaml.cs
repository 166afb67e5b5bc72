/*
 * Shows a portrait-locked list of "interesting" video thumbnails with a platform-specific banner
 * ad and toolbar buttons for search and in-app purchase, and the page is its own binding context.
 * PopulateLiveCamList fetches data online when needed, then builds an infinite-scroll collection
 * that pulls thumbnails from DataContainer ten at a time. It also sets InfoTextVisible whenever
 * the videos API call has not succeeded. A shared _canTap flag guards refresh and both navigation
 * commands, so while one of them is awaiting, the others do nothing. OnAppearing subscribes to a
 * purchase message and rebuilds the toolbar, dropping the banner once ads are removed, and
 * OnDisappearing unsubscribes.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Reskin.Soundboard.Core.Extensions;
using System.Windows.Input;
using System;
using Xamarin.Forms.Extended;
using System.Threading.Tasks;
using Reskin.Soundboard.Core.Data;
using System.Linq;
using Reskin.Soundboard.Core.Services.Firebase;
using Reskin.Soundboard.Core.Helpers;
using System.Collections.Generic;
using Reskin.Soundboard.Core.Model;
using Reskin.Soundboard.Core.ViewModels;
using Plugin.DeviceOrientation.Abstractions;
using Plugin.DeviceOrientation;

namespace Reskin.Soundboard.Core.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InterestingPage : ContentPage
    {
        private static readonly BindableProperty GoToSearchPageCommandProperty
           = BindableProperty.Create(nameof(GoToSearchPageCommand), typeof(ICommand), typeof(InterestingPage), defaultBindingMode: BindingMode.TwoWay);

        private static readonly BindableProperty GoToInAppPurchasePageCommandProperty
           = BindableProperty.Create(nameof(GoToInAppPurchasePageCommand), typeof(ICommand), typeof(InterestingPage), defaultBindingMode: BindingMode.TwoWay);

        private static readonly BindableProperty AdUnitIdProperty
            = BindableProperty.Create(nameof(AdUnitId), typeof(string), typeof(InterestingPage), defaultValue: string.Empty, defaultBindingMode: BindingMode.TwoWay);

        private static readonly BindableProperty MenuItemsSourceBindingProperty
         = BindableProperty.Create(nameof(MenuItemsSource), typeof(InfiniteScrollCollection<VideoThumbViewModel>), typeof(InterestingPage), defaultValue: null, defaultBindingMode: BindingMode.TwoWay);

        private static readonly BindableProperty RefreshLiveCamDataCommandProperty
         = BindableProperty.Create(nameof(RefreshLiveCamDataCommand), typeof(ICommand), typeof(InterestingPage), defaultValue: null, defaultBindingMode: BindingMode.TwoWay);

        private static readonly BindableProperty InfoTextVisibleBindingProperty
         = BindableProperty.Create(nameof(InfoTextVisible), typeof(bool), typeof(InterestingPage), defaultValue: false, defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Each read of these properties builds a new Command. MakeUIChangesDependingOnPurchase
        /// reads them every time it creates toolbar items.
        /// </summary>
        public ICommand GoToSearchPageCommand => new Command(ExecuteGoToSearchPage);
        public ICommand GoToInAppPurchasePageCommand => new Command(ExecuteGoToInAppPurchasePage);
        public ICommand RefreshLiveCamDataCommand => new Command(ExecuteRefreshLiveCamData);

        public string AdUnitId
        {
            get => (string)GetValue(AdUnitIdProperty);
            set => SetValue(AdUnitIdProperty, value);
        }

        public InfiniteScrollCollection<VideoThumbViewModel> MenuItemsSource
        {
            get => (InfiniteScrollCollection<VideoThumbViewModel>)GetValue(MenuItemsSourceBindingProperty);
            set => SetValue(MenuItemsSourceBindingProperty, value);
        }

        public bool InfoTextVisible
        {
            get => (bool)GetValue(InfoTextVisibleBindingProperty);
            set => SetValue(InfoTextVisibleBindingProperty, value);
        }

        /// <summary>
        /// Reset to true in every finally block, so an exception during navigation or refresh
        /// cannot leave the buttons permanently disabled.
        /// </summary>
        private bool _canTap = true;
        private int _totalInterestingVideoCount;
        /// <summary>
        /// Also used to derive the next page index from the loaded count. For example, 20 loaded
        /// items gives page 20 / 10 = 2.
        /// </summary>
        private const int PAGE_SIZE = 10;

        public InterestingPage()
        {
            // Locks the orientation when the page is created, before its layout is built.
            CrossDeviceOrientation.Current.LockOrientation(DeviceOrientations.Portrait);

            var appSettings = SettingsHelper.GetAppSettings();

            // The banner id is chosen from app settings before the XAML is loaded. The bindings
            // resolve once BindingContext is set below.
            if (Device.RuntimePlatform == Device.iOS)
                AdUnitId = appSettings.IOSAdMobBannerId;
            else
                AdUnitId = appSettings.AndroidAdMobBannerId;

            InitializeComponent();

            BindingContext = this;
        }

        public async Task PopulateLiveCamList()
        {
            // An online fetch happens here only when no call has succeeded yet and no videos are
            // held globally.
            if (!GlobalContainer.VideosApiCallSuccessful && GlobalContainer.Videos.Count == 0)
                await LiveCamDataHelper.GetLiveCamDataOnline();

            // Builds the list from whatever data is available now, so something can show even if
            // the fetch failed.
            await InitDataAsync();

            // Retries only while the call is still failing and the device is online. When this
            // method was reached from RefreshLiveCamData, _canTap is already false, so this nested
            // call returns without doing anything.
            if (!GlobalContainer.VideosApiCallSuccessful && ConnectivityHelper.IsConnectedToInternet())
            {
                await RefreshLiveCamData();
            }

            // The info text is shown exactly when the API call has not succeeded. When it has
            // succeeded, the list is rebuilt again below.
            InfoTextVisible = !GlobalContainer.VideosApiCallSuccessful;

            if (!InfoTextVisible)
            {
                await InitDataAsync();
            }
        }

        /// <summary>
        /// Replaces MenuItemsSource with a new collection each time, so earlier items and paging
        /// state are discarded. It also refreshes the total count that OnCanLoadMore compares
        /// against.
        /// </summary>
        async Task InitDataAsync()
        {
            _totalInterestingVideoCount = DataContainer.GetTotalCountOfInterestingVideos();

            MenuItemsSource = new InfiniteScrollCollection<VideoThumbViewModel>
            {
                OnLoadMore = async () =>
                {
                    // Page index is Count / PAGE_SIZE. After the first 10 items this requests page
                    // 1, and after 20 items page 2.
                    var items = await DataContainer.GetInterestingVideoThumbsPagedAsync(MenuItemsSource.Count / PAGE_SIZE, PAGE_SIZE);
                    var menuItemViewModels = new List<VideoThumbViewModel>();
                    foreach (VideoThumbModel menuItemModel in items)
                    {
                        var itemViewModel = new VideoThumbViewModel(menuItemModel, "ListTapped");
                        menuItemViewModels.Add(itemViewModel);
                    }

                    return menuItemViewModels;
                },
                OnCanLoadMore = () =>
                {
                    // Loading stops once the count reaches the total. With a total of 0, no
                    // further pages are ever requested.
                    return MenuItemsSource.Count < _totalInterestingVideoCount;
                }
            };

            // Loads page 0 directly so the list has content before any scroll triggers OnLoadMore.
            var menuItems = await DataContainer.GetInterestingVideoThumbsPagedAsync(0, PAGE_SIZE);
            var list = new List<VideoThumbViewModel>();
            foreach (VideoThumbModel menuItemModel in menuItems)
            {
                var itemViewModel = new VideoThumbViewModel(menuItemModel, "ListTapped");
                list.Add(itemViewModel);
            }

            MenuItemsSource.AddRange(list);
        }

        /// <summary>
        /// Acts as the async void bridge needed by Command. Failures inside RefreshLiveCamData are
        /// caught and logged there.
        /// </summary>
        async void ExecuteRefreshLiveCamData(object obj)
        {
            await RefreshLiveCamData();
        }

        async Task RefreshLiveCamData()
        {
            // A tap arriving while another guarded action is in progress is silently ignored.
            if (_canTap)
            {
                try
                {
                    _canTap = false;

                    // Skips the online fetch when data was already loaded successfully, and just
                    // rebuilds the list.
                    if (!GlobalContainer.VideosApiCallSuccessful)
                        await LiveCamDataHelper.GetLiveCamDataOnline();

                    await PopulateLiveCamList();
                }
                catch (System.Exception ex)
                {
                    // The error is logged and not rethrown, so the page stays as it was.
                    Firebase.LogError(new Exception("Live cam dataları çekilirken bir hata oluştu." + Environment.NewLine, ex));
                }
                finally
                {
                    _canTap = true;
                }
            }
        }

        void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Ignores taps with no item.
            if (e.Item == null) return;

            // Clears the selection so the tapped row does not stay highlighted and can be tapped
            // again.
            if (sender is ListView listViewSender)
                listViewSender.SelectedItem = null;
        }

        async void ExecuteGoToSearchPage(object param)
        {
            if (_canTap)
            {
                try
                {
                    _canTap = false;

                    var searchPage = new SearchPage();
                    await Navigation.PushAsync(searchPage);
                    // Runs only after the push has completed, so the search page is on screen when
                    // its bar takes focus.
                    searchPage.FocusSearchBar();
                }
                catch (System.Exception ex)
                {
                    Firebase.LogError(new Exception("Arama sayfasına gidilirken bir hata oluştu." + Environment.NewLine, ex));
                }
                finally
                {
                    _canTap = true;
                }
            }
        }

        async void ExecuteGoToInAppPurchasePage(object param)
        {
            if (_canTap)
            {
                try
                {
                    _canTap = false;

                    var inAppPage = new InAppPurchasePage();
                    await Navigation.PushAsync(inAppPage);
                }
                catch (System.Exception ex)
                {
                    Firebase.LogError(new Exception("In app purchase sayfasına gidilirken bir hata oluştu." + Environment.NewLine, ex));
                }
                finally
                {
                    _canTap = true;
                }
            }
        }

        protected override void OnAppearing()
        {
            // Rebuilds the toolbar when an AppPage sends the RemoveAdsPurchased message while this
            // page is visible.
            MessagingCenter.Subscribe<AppPage>(this, nameof(GlobalContainer.RemoveAdsPurchased), (sender) =>
            {
                MakeUIChangesDependingOnPurchase();
            });
            // Runs once immediately so the toolbar matches the current purchase state on every
            // appearance.
            MakeUIChangesDependingOnPurchase();
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            // Pairs with the subscription in OnAppearing, so the handler does not run while the
            // page is off screen.
            MessagingCenter.Unsubscribe<AppPage>(this, nameof(GlobalContainer.RemoveAdsPurchased));
            base.OnDisappearing();
        }

        void MakeUIChangesDependingOnPurchase()
        {
            // Clearing first keeps repeated calls from duplicating items. The cart button, when
            // present, is added before search.
            ToolbarItems.Clear();

            if (!GlobalContainer.RemoveAdsPurchased)
            {
                var inappPurchaseToolbarBarItem = new ToolbarItem
                {
                    IconImageSource = "cart.png",
                    Command = GoToInAppPurchasePageCommand
                };

                ToolbarItems.Add(inappPurchaseToolbarBarItem);
            }
            else
            {
                // After purchase, the banner's children are removed and its container hidden.
                // Nothing in this page adds them back.
                bannerStackLayout.Children.Clear();
                bannerStackLayout.IsVisible = false;
            }

            var searchToolbarBarItem = new ToolbarItem
            {
                IconImageSource = "searchicon.png",
                Command = GoToSearchPageCommand
            };

            ToolbarItems.Add(searchToolbarBarItem);
        }
    }
}

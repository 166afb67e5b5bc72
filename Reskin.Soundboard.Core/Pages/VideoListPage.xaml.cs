/*
 * Shows one category's video thumbnails as a list that loads ten items at a time while it is
 * scrolled, and sets the toolbar and banner ad according to whether ad removal has been bought.
 * The constructor picks the ad unit for the platform, stores the title and category, and binds the
 * page to itself. The list exists only after PopulateLiveCamList runs: it fetches online data if
 * needed, creates the collection with its load-more callbacks, and then InitDataAsync adds the
 * first page. The three commands share the _canTap flag, so a tap is ignored while another command
 * is still running.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Plugin.DeviceOrientation;
using Plugin.DeviceOrientation.Abstractions;
using Reskin.Soundboard.Core.Data;
using Reskin.Soundboard.Core.Model;
using Reskin.Soundboard.Core.Services.Firebase;
using Xamarin.Forms;
using Xamarin.Forms.Extended;
using Xamarin.Forms.Xaml;
using Reskin.Soundboard.Core.ViewModels;
using MarcTron.Plugin;
using Reskin.Soundboard.Core.Helpers;
using System.Threading.Tasks;

namespace Reskin.Soundboard.Core.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VideoListPage : ContentPage
    {
        /// <summary>
        /// Each read returns a new Command; the handler runs only when no other command holds
        /// _canTap, pushes a new search page, then focuses its search bar once the push has
        /// finished.
        /// </summary>
        public ICommand GoToSearchPageCommand
        {
            get
            {
                return new Command(async (o) =>
                {
                    if (_canTap)
                    {
                        try
                        {
                            _canTap = false;
                            SearchPage searchPage = new SearchPage();
                            await Navigation.PushAsync(searchPage);
                            // This runs after the awaited push, so the search page is already on
                            // the navigation stack when focus is requested.
                            searchPage.FocusSearchBar();
                        }
                        catch (Exception ex)
                        {
                            // Navigation errors are logged and not rethrown, and the finally block
                            // still releases the tap flag.
                            Firebase.LogError(new Exception($"Arama sayfasına gidilirken bir hata oluştu." + Environment.NewLine, ex));
                        }
                        finally
                        {
                            _canTap = true;
                        }
                    }
                });
            }
        }

        /// <summary>
        /// This follows the same flag, log and reset pattern as the search command, with no step
        /// after the push.
        /// </summary>
        public ICommand GoToInAppPurchasePageCommand
        {
            get
            {
                return new Command(async (o) =>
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
                            Firebase.LogError(new Exception($"In app purchase sayfasına gidilirken bir hata oluştu." + Environment.NewLine, ex));
                        }
                        finally
                        {
                            _canTap = true;
                        }
                    }
                });
            }
        }

        public ICommand RefreshLiveCamDataCommand
        {
            get
            {
                // Unlike PopulateLiveCamList, which fetches online data only under a condition,
                // this command always fetches before rebuilding the list.
                return new Command(async (o) =>
                {
                    if (_canTap)
                    {
                        try
                        {
                            _canTap = false;
                            // Refreshes the shared data first, then rebuilds the list so it
                            // reflects the new result; the rebuild is awaited, so its failures
                            // reach the catch and _canTap stays false until the list is built.
                            await LiveCamDataHelper.GetLiveCamDataOnline();
                            await PopulateLiveCamList();
                        }
                        catch (Exception ex)
                        {
                            Firebase.LogError(new Exception($"Live cam dataları çekilirken bir hata oluştu." + Environment.NewLine, ex));
                        }
                        finally
                        {
                            _canTap = true;
                        }
                    }
                });
            }
        }

        /// <summary>
        /// These properties are backed by the bindable properties at the end of the class, so
        /// values set in code reach the XAML bindings.
        /// </summary>
        public string PageTitle
        {
            get { return (string)GetValue(PageTitleBindingProperty); }
            set { SetValue(PageTitleBindingProperty, value); }
        }

        public string AdUnitId
        {
            get { return (string)GetValue(AdUnitIdProperty); }
            set { SetValue(AdUnitIdProperty, value); }
        }

        public InfiniteScrollCollection<VideoThumbViewModel> MenuItemsSource
        {
            get { return (InfiniteScrollCollection<VideoThumbViewModel>)GetValue(MenuItemsSourceBindingProperty); }
            set { SetValue(MenuItemsSourceBindingProperty, value); }
        }

        public bool InfoTextVisible
        {
            get { return (bool)GetValue(InfoTextVisibleBindingProperty); }
            set { SetValue(InfoTextVisibleBindingProperty, value); }
        }

        /// <summary>
        /// This is set once in the constructor and passed to every paged query and to the count
        /// query.
        /// </summary>
        private int _categoryId;
        /// <summary>
        /// This is filled by InitDataAsync and serves as the upper limit in OnCanLoadMore; it stays
        /// zero until then.
        /// </summary>
        private int _totalVideoCountOfCategory;

        private const int PAGE_SIZE = 10;

        /// <summary>
        /// This is cleared before each command's first await and restored in finally, so a second
        /// tap during navigation or refresh does nothing.
        /// </summary>
        bool _canTap = true;

        public VideoListPage(int categoryId, string title)
        {
            // The orientation lock is applied as soon as the page is constructed.
            CrossDeviceOrientation.Current.LockOrientation(DeviceOrientations.Portrait);

            var settings = SettingsHelper.GetAppSettings();
            // Any platform other than iOS uses the Android banner id.
            if (Device.RuntimePlatform == Device.iOS)
            {
                AdUnitId = settings.IOSAdMobBannerId;
            }
            else
            {
                AdUnitId = settings.AndroidAdMobBannerId;
            }

            InitializeComponent();

            PageTitle = title;
            _categoryId = categoryId;

            // With the page as its own binding context, the XAML binds directly to PageTitle,
            // AdUnitId, MenuItemsSource, InfoTextVisible and the commands.
            BindingContext = this;
        }

        public async Task PopulateLiveCamList()
        {
            // The fetch runs only when the last call failed and nothing is cached; if cached
            // videos exist after a failure, they are used without a retry.
            if (!GlobalContainer.VideosApiCallSuccessful && GlobalContainer.Videos.Count == 0)
            {
                await LiveCamDataHelper.GetLiveCamDataOnline();
            }

            // The info text follows only the API result, so it can appear above a list that is
            // filled from cached videos.
            InfoTextVisible = !GlobalContainer.VideosApiCallSuccessful;

            // Each call replaces the collection, so a refresh starts from an empty list rather
            // than appending to the old one.
            MenuItemsSource = new InfiniteScrollCollection<VideoThumbViewModel>
            {
                OnLoadMore = async () =>
                {
                    // The page index comes from the item count by integer division; with 20 items
                    // loaded, the index is 20 / 10 = 2, so the next request is the third page.
                    int index = MenuItemsSource.Count / PAGE_SIZE; //get current page index
                    List<VideoThumbModel> videoThumbModels = await DataContainer.GetVideoThumbsByCategoriesPagedAsync(_categoryId, index, PAGE_SIZE);
                    List<VideoThumbViewModel> videoThumbViewModel = new List<VideoThumbViewModel>();
                    foreach (var item in videoThumbModels)
                    {
                        VideoThumbViewModel viewModel = new VideoThumbViewModel(item, "ListTapped");
                        videoThumbViewModel.Add(viewModel);
                    }
                    return videoThumbViewModel;
                },
                OnCanLoadMore = () =>
                {
                    // For example, with 23 videos the list loads 10, then 20, then 23, and stops
                    // because 23 is not less than 23.
                    return MenuItemsSource.Count < _totalVideoCountOfCategory;
                }
            };

            // The first page is added here explicitly; the load-more callbacks fetch only the
            // pages that follow it.
            await InitDataAsync();
        }

        async Task InitDataAsync()
        {
            // The total is read before the first page is added, so OnCanLoadMore has its limit as
            // soon as items exist.
            _totalVideoCountOfCategory = DataContainer.GetTotalCountOfVideosByCategory(_categoryId);
            List<VideoThumbModel> videoThumbModels = await DataContainer.GetVideoThumbsByCategoriesPagedAsync(_categoryId, 0, PAGE_SIZE);
            List<VideoThumbViewModel> videoThumbViewModel = new List<VideoThumbViewModel>();
            foreach (var item in videoThumbModels)
            {
                VideoThumbViewModel viewModel = new VideoThumbViewModel(item, "ListTapped");
                videoThumbViewModel.Add(viewModel);
            }

            // This appends to the collection that PopulateLiveCamList just assigned, so it depends
            // on being called after that assignment.
            MenuItemsSource.AddRange(videoThumbViewModel);
        }

        protected override void OnAppearing()
        {
            // The subscription lasts only while the page is shown, and OnDisappearing removes it.
            MessagingCenter.Subscribe<AppPage>(this, "RemoveAdsPurchased", (sender) =>
            {
                MakeUIChangesDependingOnPurchase();
            });

            // The state is applied once here as well, so a purchase made while this page was
            // hidden still shows when it reappears.
            MakeUIChangesDependingOnPurchase();

            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            MessagingCenter.Unsubscribe<AppPage>(this, "RemoveAdsPurchased");

            base.OnDisappearing();
        }

        private void MakeUIChangesDependingOnPurchase()
        {
            // Clearing first keeps repeated calls from adding duplicate toolbar items.
            ToolbarItems.Clear();

            if (!GlobalContainer.RemoveAdsPurchased)
            {
                ToolbarItem goToInAppPurchasePageItem = new ToolbarItem();
                goToInAppPurchasePageItem.IconImageSource = "cart.png";
                goToInAppPurchasePageItem.Command = GoToInAppPurchasePageCommand;

                ToolbarItems.Add(goToInAppPurchasePageItem);
            }
            else
            {
                // Once ads are removed, the banner's children are discarded and the layout is
                // hidden, and nothing here restores them.
                bannerStackLayout.Children.Clear();
                bannerStackLayout.IsVisible = false;
            }

            // The search item is always added last, so the cart icon, when shown, comes before it.
            ToolbarItem goToSearchPageItem = new ToolbarItem();
            goToSearchPageItem.IconImageSource = "searchicon.png";
            goToSearchPageItem.Command = GoToSearchPageCommand;

            ToolbarItems.Add(goToSearchPageItem);
        }

        /// <summary>
        /// This clears the selection after a tap so the row does not stay highlighted; taps with no
        /// item are ignored.
        /// </summary>
        private void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null) return;
            ListView lw = sender as ListView;
            if (lw != null)
            {
                lw.SelectedItem = null;
            }
        }

        private static readonly BindableProperty GoToSearchPageCommandProperty = BindableProperty.Create(nameof(GoToSearchPageCommand), typeof(ICommand), typeof(VideoListPage), null, BindingMode.TwoWay);

        private static readonly BindableProperty GoToInAppPurchasePageCommandProperty = BindableProperty.Create(nameof(GoToInAppPurchasePageCommand), typeof(ICommand), typeof(VideoListPage), null, BindingMode.TwoWay);

        private static readonly BindableProperty PageTitleBindingProperty = BindableProperty.Create(nameof(PageTitle), typeof(string), typeof(VideoListPage), string.Empty, BindingMode.TwoWay);

        private static readonly BindableProperty AdUnitIdProperty = BindableProperty.Create(nameof(AdUnitId), typeof(string), typeof(VideoListPage), string.Empty, BindingMode.TwoWay);

        /// <summary>
        /// The value is null until PopulateLiveCamList assigns a collection.
        /// </summary>
        private static readonly BindableProperty MenuItemsSourceBindingProperty = BindableProperty.Create(nameof(MenuItemsSource), typeof(InfiniteScrollCollection<VideoThumbViewModel>), typeof(VideoListPage), null, BindingMode.TwoWay);

        private static readonly BindableProperty RefreshLiveCamDataCommandProperty = BindableProperty.Create(nameof(RefreshLiveCamDataCommand), typeof(ICommand), typeof(VideoListPage), null, BindingMode.TwoWay);

        /// <summary>
        /// The default is false, so no info text shows before PopulateLiveCamList checks the API
        /// result.
        /// </summary>
        private static readonly BindableProperty InfoTextVisibleBindingProperty = BindableProperty.Create(nameof(InfoTextVisible), typeof(bool), typeof(VideoListPage), false, BindingMode.TwoWay);
    }
}

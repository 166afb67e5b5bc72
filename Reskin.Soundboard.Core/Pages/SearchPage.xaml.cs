/*
 * Search screen that locks the device to portrait, picks a banner ad unit per platform and uses
 * itself as its own BindingContext, so the XAML reads its bindable properties. A keyword passed to
 * SearchCommand goes to DataContainer.SearchCams, and PopulateList turns the matching videos into
 * VideoThumbViewModel items while toggling the info text when nothing matched. OnAppearing hides
 * the banner once ads have been bought, and tapping a row clears the list selection.
 */
using Plugin.DeviceOrientation;
using Plugin.DeviceOrientation.Abstractions;
using Reskin.Soundboard.Core.Data;
using Reskin.Soundboard.Core.Extensions;
using Reskin.Soundboard.Core.Helpers;
using Reskin.Soundboard.Core.Model;
using Reskin.Soundboard.Core.Resources;
using Reskin.Soundboard.Core.Services.Firebase;
using Reskin.Soundboard.Core.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Reskin.Soundboard.Core.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchPage : ContentPage
    {
        private static readonly BindableProperty SearchCommandProperty =
BindableProperty.Create(nameof(SearchCommand), typeof(ICommand), typeof(SearchPage), default(ICommand), BindingMode.OneWay);

        public ICommand SearchCommand
        {
            // The getter returns a new Command on every read. The command parameter is the
            // keyword, turned into text with ToString, so a null or empty parameter does nothing.
            get { return new Command(o =>
            {
                try
                {
                    var keyword = o?.ToString();

                    if (string.IsNullOrEmpty(keyword))
                        return;

                    var videos = DataContainer.SearchCams(keyword);

                    PopulateList(videos);
                }
                catch (Exception ex)
                {
                    // Failures from the search or from building the list are logged to Firebase
                    // with the original exception as the inner one, and are not rethrown, so the
                    // page keeps its previous results.
                    Firebase.LogError(new Exception("Search video yapılırken bir hata oluştu." + Environment.NewLine, ex));
                }

                }); }
        }

        private static readonly BindableProperty PageTitleBindingProperty =
BindableProperty.Create(nameof(PageTitle), typeof(string), typeof(SearchPage), string.Empty, BindingMode.OneWay);

        public string PageTitle
        {
            get { return (string)GetValue(PageTitleBindingProperty); }
            set { SetValue(PageTitleBindingProperty, value); }
        }

        private static readonly BindableProperty AdUnitIdProperty =
BindableProperty.Create(nameof(AdUnitId), typeof(string), typeof(SearchPage), string.Empty, BindingMode.OneWay);

        public string AdUnitId
        {
            get { return (string)GetValue(AdUnitIdProperty); }
            set { SetValue(AdUnitIdProperty, value); }
        }

        private static readonly BindableProperty InfoTextVisibleBindingProperty =
BindableProperty.Create(nameof(InfoTextVisible), typeof(bool), typeof(SearchPage), false, BindingMode.OneWay);

        public bool InfoTextVisible
        {
            get { return (bool)GetValue(InfoTextVisibleBindingProperty); }
            set { SetValue(InfoTextVisibleBindingProperty, value); }
        }

        private static readonly BindableProperty MenuItemsSourceBindingProperty =
BindableProperty.Create(nameof(MenuItemsSource), typeof(ObservableCollection<VideoThumbViewModel>), typeof(SearchPage), default(ObservableCollection<VideoThumbViewModel>), BindingMode.OneWay);

        public ObservableCollection<VideoThumbViewModel> MenuItemsSource
        {
            get { return (ObservableCollection<VideoThumbViewModel>)GetValue(MenuItemsSourceBindingProperty); }
            set { SetValue(MenuItemsSourceBindingProperty, value); }
        }

        public SearchPage()
        {
            // Orientation is locked when the page is constructed, not each time it appears.
            CrossDeviceOrientation.Current.LockOrientation(DeviceOrientations.Portrait);

            var appSettings = SettingsHelper.GetAppSettings();

            // Any platform other than iOS gets the Android banner id.
            if (Device.RuntimePlatform == Device.iOS)
            {
                AdUnitId = appSettings.IOSAdMobBannerId;
            }
            else
            {
                AdUnitId = appSettings.AndroidAdMobBannerId;
            }

            InitializeComponent();
            PageTitle = AppResource.SearchText;
            // The page binds to itself, so bindings in the XAML resolve against the properties
            // declared above.
            BindingContext = this;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The purchase flag is checked on every appearance, so a purchase made while the page
            // is alive removes the banner the next time the page is shown.
            if (GlobalContainer.RemoveAdsPurchased)
            {
                bannerStackLayout.Children.Clear();
                bannerStackLayout.IsVisible = false;
            }
        }

        public void FocusSearchBar()
        {
            // The null-conditional call does nothing if the named search bar has not been created.
            mySearchBar?.Focus();
        }

        private void PopulateList(List<VideoThumbModel> videos)
        {
            // The info text shows only for an empty result: a search with 0 matches sets it to
            // true and leaves the list empty.
            InfoTextVisible = !videos.HasElements();

            // A fresh collection replaces the old one, so earlier results are dropped instead of
            // appended to.
            MenuItemsSource = new ObservableCollection<VideoThumbViewModel>();

            foreach (var video in videos)
            {
                // Each item carries the same "SearchTapped" tag.
                var videoViewModel = new VideoThumbViewModel(video, "SearchTapped");
                MenuItemsSource.Add(videoViewModel);
            }
        }

        void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;

            // Clearing SelectedItem keeps the tapped row from staying highlighted.
            if (sender is ListView lv)
                lv.SelectedItem = null;
        }
    }
}

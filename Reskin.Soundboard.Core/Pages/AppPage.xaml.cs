/*
 * Starts the Xamarin.Forms app. The constructor loads the XAML, applies the platform locale,
 * subscribes to connectivity changes and sets a new RootPage as both MainPage and a static field
 * that other code can reach. Any startup exception goes to Firebase instead of crashing the app.
 * On start, it tries to restore the ad-removal purchase and then broadcasts "RemoveAdsPurchased"
 * if that flag is set.
 */
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using Reskin.Soundboard.Core.Helpers;
using Reskin.Soundboard.Core.Services.Firebase;
using Reskin.Soundboard.Core.Services.Localization;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Reskin.Soundboard.Core.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppPage : Application
    {
        /// <summary>
        /// Replaced each time the constructor runs.
        /// </summary>
        public static RootPage RootPage;
        public static double ScreenWidth;
        public static double ScreenHeight;

        public AppPage()
        {
            try
            {
                InitializeComponent();

                DependencyService.Get<ILocalize>().SetLocale();

                CrossConnectivity.Current.ConnectivityChanged += OnConnectivityChanged;

                RootPage = new RootPage();

                MainPage = RootPage;
            }
            catch (Exception ex)
            {
                Firebase.LogError(new Exception("Uygulamada genel bir hata oluştu." + Environment.NewLine, ex));
            }
        }

        protected async override void OnStart()
        {
            await InAppPurchaseHelper.TryToRestoreAdRemovePurchase();

            // This is checked after the await, so the message is sent only once the restore
            // attempt has finished.
            if (GlobalContainer.RemoveAdsPurchased)
                MessagingCenter.Send(this, "RemoveAdsPurchased");
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }

        public void OnConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            ConnectivityHelper.ConnectivityChanged();
        }
    }
}

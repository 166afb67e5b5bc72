using System.Net;
using System.Reflection;
using System.Text.Json.Nodes;
using AndroidHost;
using LiveCamApi;
using MarcTron.Plugin;
using Microsoft.AspNetCore.Builder;
using Plugin.Connectivity;
using Plugin.DeviceOrientation;
using Plugin.InAppBilling;
using Plugin.Settings;
using Reskin.Soundboard.Core.Helpers;
using Reskin.Soundboard.Core.Pages;
using Reskin.Soundboard.Core.Views.CategoryTreeViewModule;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Reskin.Soundboard.Core.Tests
{
    /// <summary>
    /// The app as the phone starts it (AndroidHost's start), on the LiveCam stand-in serving the
    /// test's own data. Each start is a new launch of the app; the device's preferences stay in the
    /// test's own folder across restarts.
    /// </summary>
    public sealed class TestApp : IAsyncDisposable
    {
        private readonly string _settingsFolder = Directory.CreateTempSubdirectory().FullName;
        private WebApplication _web;

        public LiveCamServer Server { get; private set; }

        public RootPage Root => AppPage.RootPage;

        public MenuPage Menu => (MenuPage)Root.Master;

        public NavigationPage DetailNavigation => (NavigationPage)Root.Detail;

        public Page Current => DetailNavigation.CurrentPage;

        /// <summary>
        /// Starts the app; the test goes on on the app's main thread, as a user's taps come in there.
        /// </summary>
        public static OnMainThread<TestApp> StartAsync(Action<JsonObject> editData = null, Action beforeStart = null) =>
            new OnMainThread<TestApp>(StartCoreAsync(editData, beforeStart));

        private static async Task<TestApp> StartCoreAsync(Action<JsonObject> editData, Action beforeStart)
        {
            var data = TestData.Create();
            editData?.Invoke(data);
            var file = Path.GetTempFileName();
            File.WriteAllText(file, data.ToJsonString());

            var app = new TestApp { Server = new LiveCamServer(file) };
            app._web = await app.Server.StartAsync(0);
            HttpClient.DefaultProxy = new WebProxy(app._web.Urls.First());
            await app.RestartAsync(beforeStart);
            return app;
        }

        /// <summary>
        /// Closes the app and launches it again, as a user who swipes it away and opens it.
        /// </summary>
        public async Task RestartAsync(Action beforeStart = null)
        {
            await AndroidPlatform.MainThread;
            CrossMTAdmob.Current = new MTAdmob();
            CrossConnectivity.Current = new Connectivity();
            CrossInAppBilling.Current = new InAppBillingStandIn();
            CrossDeviceOrientation.Current = new DeviceOrientationStandIn();
            CrossSettings.Current = new FileSettings(_settingsFolder);
            GlobalContainer.WatchedVideoCount = 0;
            GlobalContainer.Videos = new List<Model.VideoThumbModel>();
            GlobalContainer.Categories = new List<Model.CategoryModel>();
            GlobalContainer.VideosApiCallSuccessful = false;
            GlobalContainer.CategoriesApiCallSuccessful = false;
            GlobalContainer.RemoveAdsPurchased = false;
            typeof(SettingsHelper).GetField("_settings", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Screen.Alerts.Clear();
            Screen.ActionSheets.Clear();
            Toast.Messages.Clear();
            Ringtone.Tones.Clear();
            Permissions.Granted.Clear();
            AndroidPlatform.OpenedUris.Clear();
            // The old app's process ends, and with it the pages' message subscriptions.
            var clearSubscribers = typeof(MessagingCenter).GetMethod("ClearSubscribers", BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance);
            clearSubscribers.Invoke(clearSubscribers.IsStatic ? null : MessagingCenter.Instance, null);

            beforeStart?.Invoke();
            await Start.RunAsync();
        }

        /// <summary>
        /// Waits until the app has loaded the featured cams and the menu, as a user waits for them.
        /// </summary>
        public Task LoadedAsync() =>
            Settled(() => ListOf(Current)?.ItemsSource is System.Collections.IList rows && rows.Count > 0 &&
                          Screen.Render(Menu).Contains("Privacy Policy"));

        /// <summary>
        /// Waits until what the user sees has come and the app has finished what it was doing, as a
        /// user who reads the screen before tapping.
        /// </summary>
        public static async Task Settled(Func<bool> condition)
        {
            await Until(condition);
            await Task.Delay(300);
        }

        public static ListView ListOf(Page page) => page.FindByName<ListView>("listView");

        public static async Task Until(Func<bool> condition, string what = null)
        {
            for (var waited = 0; !condition(); waited += 20)
            {
                if (waited > 10000)
                    throw new TimeoutException(what ?? "the app did not get there");
                await Task.Delay(20);
            }
        }

        /// <summary>
        /// Taps the menu entry with this title.
        /// </summary>
        public void TapMenu(string title) =>
            Screen.Descendants(Menu).OfType<CategoryTreeCardView>()
                .Single(c => (c.BindingContext as CategoryTreeNode)?.Title == title)
                .Content.FindButton().SendClicked();

        public async ValueTask DisposeAsync()
        {
            await _web.StopAsync();
        }
    }

    public readonly struct OnMainThread<T>
    {
        private readonly Task<T> _task;

        public OnMainThread(Task<T> task) => _task = task;

        public Awaiter GetAwaiter() => new Awaiter(_task);

        public readonly struct Awaiter : System.Runtime.CompilerServices.INotifyCompletion
        {
            private readonly Task<T> _task;

            public Awaiter(Task<T> task) => _task = task;

            public bool IsCompleted => false;

            public void OnCompleted(Action continuation) =>
                _task.ContinueWith(_ => AndroidPlatform.MainThread.Post(state => continuation(), null));

            public T GetResult() => _task.GetAwaiter().GetResult();
        }
    }

    public static class ViewFinding
    {
        /// <summary>
        /// Taps the page's toolbar item with this icon or text.
        /// </summary>
        public static void TapToolbar(this Page page, string iconOrText) =>
            ((IMenuItemController)page.ToolbarItems.Single(t =>
                t.Text == iconOrText || (t.IconImageSource as FileImageSource)?.File == iconOrText)).Activate();

        public static ViewCell CellOf(this ListView list, string caption) =>
            Screen.Cells(list).Single(c => ((ViewModels.VideoThumbViewModel)c.BindingContext).Caption == caption);

        public static Button FindButton(this Element element) => Screen.Descendants(element).OfType<Button>().First();

        /// <summary>
        /// The views in it that take a tap, in the order they are laid out.
        /// </summary>
        public static List<View> Tappables(this Element element) =>
            Screen.Descendants(element).OfType<View>().Where(v => v.GestureRecognizers.OfType<TapGestureRecognizer>().Any()).ToList();
    }
}

// Stand-in for Xamarin.Forms' Android platform: the platform services Xamarin.Forms asks for
// (main thread, timers, a ticker under which animations finish at once, opening addresses), the
// device's info and idiom, and the system resources an Application reads. Nothing is drawn.
using System.Collections.Concurrent;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AndroidHost
{
    public static class AndroidPlatform
    {
        /// <summary>
        /// Addresses the app asked the device to open, in order.
        /// </summary>
        public static List<Uri> OpenedUris { get; } = new List<Uri>();

        private static bool _initialized;

        /// <summary>
        /// The app's main (UI) thread: pages, handlers and the continuations of their awaits run
        /// there, one at a time.
        /// </summary>
        public static MainThread MainThread { get; } = new MainThread();

        public static void Init()
        {
            if (_initialized)
                return;
            _initialized = true;
            Device.PlatformServices = new PlatformServices();
            Device.Info = new HostDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
        }

        private class PlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => !MainThread.IsCurrent;

            public string RuntimePlatform => Device.Android;

            /// <summary>
            /// This is always Light here, whereas Android reports the device's current light or
            /// dark setting.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public void BeginInvokeOnMainThread(Action action) => MainThread.Post(_ => action(), null);

            public Ticker CreateTicker() => new InstantTicker();

            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

            public string GetHash(string input) => GetMD5Hash(input);

            public string GetMD5Hash(string input) =>
                Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
            {
                NamedSize.Micro => 10,
                NamedSize.Small => 14,
                NamedSize.Medium => 17,
                NamedSize.Large => 22,
                _ => 14
            };

            public Color GetNamedColor(string name) => Color.Default;

            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) =>
                new HttpClient().GetStreamAsync(uri, cancellationToken);

            public IIsolatedStorageFile GetUserStoreForApplication() => new AppStorage();

            public void OpenUriAction(Uri uri)
            {
                // This only records and prints the address, whereas Android starts an activity to
                // open it.
                OpenedUris.Add(uri);
                Screen.Print($"(opens {uri})");
            }

            public void StartTimer(TimeSpan interval, Func<bool> callback) =>
                Task.Delay(interval).ContinueWith(_ => MainThread.Post(state =>
                {
                    if (callback())
                        StartTimer(interval, callback);
                }, null));

            public void QuitApplication() => Environment.Exit(0);

            /// <summary>
            /// Every view measures as zero size here, whereas the Android platform measures the
            /// view's native control.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
                new SizeRequest(Size.Zero);
        }

        /// <summary>
        /// The device has its animations switched off, so FadeTo and ScaleTo end at once.
        /// </summary>
        private class InstantTicker : Ticker
        {
            public override bool SystemEnabled => false;

            protected override void EnableTimer()
            {
                SendSignals(long.MaxValue);
            }

            protected override void DisableTimer()
            {
            }
        }

        /// <summary>
        /// The app's private storage, where Xamarin.Forms caches downloaded images.
        /// </summary>
        private class AppStorage : IIsolatedStorageFile
        {
            private static readonly string Root = Path.Combine(Path.GetTempPath(), "Reskin.Soundboard.Storage");

            public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));

            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) =>
                Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) =>
                OpenFileAsync(path, mode, access, FileShare.Read);

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
                Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));

            private static string Full(string path) => Path.Combine(Root, path);
        }

        private class HostDeviceInfo : DeviceInfo
        {
            /// <summary>
            /// This is a fixed 1080 by 1920 pixel screen at scale 3, whereas Android reads these
            /// values from the device's display.
            /// </summary>
            public override Size PixelScreenSize => new Size(1080, 1920);

            public override Size ScaledScreenSize => new Size(360, 640);

            public override double ScalingFactor => 3;
        }

        private class SystemResourcesProvider : ISystemResourcesProvider
        {
            /// <summary>
            /// This returns an empty dictionary, whereas Android supplies the built-in
            /// Device.Styles entries such as the title and list item styles.
            /// </summary>
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }
    }

    /// <summary>
    /// A single thread that runs what is posted to it in order, as Android's main looper does.
    /// </summary>
    public sealed class MainThread : SynchronizationContext
    {
        private readonly BlockingCollection<(SendOrPostCallback Callback, object State)> _queue =
            new BlockingCollection<(SendOrPostCallback, object)>();
        private readonly Thread _thread;

        public MainThread()
        {
            _thread = new Thread(() =>
            {
                SetSynchronizationContext(this);
                foreach (var (callback, state) in _queue.GetConsumingEnumerable())
                    callback(state);
            }) { IsBackground = true, Name = "main" };
            _thread.Start();
        }

        public bool IsCurrent => Thread.CurrentThread == _thread;

        public override void Post(SendOrPostCallback d, object state) => _queue.Add((d, state));

        /// <summary>
        /// Awaiting this goes on on the main thread.
        /// </summary>
        public SwitchAwaiter GetAwaiter() => new SwitchAwaiter(this);

        public readonly struct SwitchAwaiter : System.Runtime.CompilerServices.INotifyCompletion
        {
            private readonly MainThread _mainThread;

            public SwitchAwaiter(MainThread mainThread) => _mainThread = mainThread;

            public bool IsCompleted => _mainThread.IsCurrent;

            public void OnCompleted(Action continuation) => _mainThread.Post(_ => continuation(), null);

            public void GetResult()
            {
            }
        }
    }
}

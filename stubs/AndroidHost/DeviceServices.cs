// Stand-in for the device services the app asks DependencyService for, as the phone's platform
// project registers them: language, toasts, logging, sound, tones, permissions, and the native
// video player. Each keeps what it was asked to do for a caller to read.
using System.Globalization;
using Reskin.Soundboard.Core.CustomControls.VideoPlayer;
using Reskin.Soundboard.Core.Enums;
using Reskin.Soundboard.Core.Resources;
using Reskin.Soundboard.Core.Services.Audio;
using Reskin.Soundboard.Core.Services.Firebase;
using Reskin.Soundboard.Core.Services.Localization;
using Reskin.Soundboard.Core.Services.Permissions;
using Reskin.Soundboard.Core.Services.Ringtone;
using Reskin.Soundboard.Core.Services.Toast;
using Xamarin.Forms;

[assembly: Dependency(typeof(AndroidHost.Localize))]
[assembly: Dependency(typeof(AndroidHost.Toast))]
[assembly: Dependency(typeof(AndroidHost.FirebaseLog))]
[assembly: Dependency(typeof(AndroidHost.Audio))]
[assembly: Dependency(typeof(AndroidHost.Ringtone))]
[assembly: Dependency(typeof(AndroidHost.Permissions))]

namespace AndroidHost
{
    /// <summary>
    /// The machine's culture is the device's language.
    /// </summary>
    public class Localize : ILocalize
    {
        public CultureInfo GetCurrentCultureInfo() => CultureInfo.CurrentUICulture;

        public void SetLocale()
        {
            var culture = GetCurrentCultureInfo();
            CultureInfo.DefaultThreadCurrentCulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;
            AppResource.Culture = culture;
        }
    }

    public class Toast : IToast
    {
        public static List<string> Messages { get; } = new List<string>();

        public void ShowMessage(string message, ToastLength length)
        {
            Messages.Add(message);
            Screen.Print($"(toast) {message}");
        }
    }

    /// <summary>
    /// Events, errors and info go to standard error.
    /// </summary>
    public class FirebaseLog : IFirebase
    {
        public void LogEvent(string id, string type, string value) => Console.Error.WriteLine($"[event] {id} {type} {value}");

        public void LogError(Exception ex) => Console.Error.WriteLine($"[error] {ex}");

        public void LogInfo(string info) => Console.Error.WriteLine($"[info] {info}");
    }

    public class Audio : IAudio
    {
        /// <summary>
        /// The sound playing now, or null.
        /// </summary>
        public static string Playing { get; private set; }

        public void PlaySound(string soundName)
        {
            Playing = soundName;
            Screen.Print($"(plays {soundName})");
        }

        public void StopSound()
        {
            Playing = null;
            Screen.Print("(sound stopped)");
        }
    }

    public class Ringtone : IRingtone
    {
        public static Dictionary<RingtoneEnum, string> Tones { get; } = new Dictionary<RingtoneEnum, string>();

        public Task SetSound(string soundName, string caption, RingtoneEnum ringtoneType)
        {
            Tones[ringtoneType] = soundName;
            Screen.Print($"({caption} is now the {ringtoneType.ToString().ToLowerInvariant()})");
            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// Nothing is granted at first; a request is answered as a user who taps Allow.
    /// </summary>
    public class Permissions : IPermissions
    {
        public static HashSet<Permission> Granted { get; } = new HashSet<Permission>();

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission) =>
            Task.FromResult(Granted.Contains(permission) ? PermissionStatus.Granted : PermissionStatus.Denied);

        public Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission) => Task.FromResult(false);

        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(Permission[] permissions)
        {
            Screen.Print($"(permission asked: {string.Join(", ", permissions)} -> Allow)");
            Granted.UnionWith(permissions);
            return Task.FromResult(permissions.ToDictionary(p => p, p => PermissionStatus.Granted));
        }
    }

    /// <summary>
    /// The native side of a CustomVideoPlayer: it plays the player's Source until stopped.
    /// </summary>
    public class HostPlayer : INativePlayer
    {
        private readonly CustomVideoPlayer _player;

        public HostPlayer(CustomVideoPlayer player)
        {
            _player = player;
        }

        public event EventHandler<bool> FullScreenStatusChanged;

        public bool IsPlaying { get; private set; }

        public bool IsSeekbarVisible { get; private set; }

        public int Duration => 0;

        public int CurrentPosition => 0;

        public void Play()
        {
            IsPlaying = true;
            Screen.Print($"(video plays {_player.Source})");
        }

        public void Pause() => IsPlaying = false;

        public void Stop()
        {
            IsPlaying = false;
            Screen.Print("(video stopped)");
        }

        public void Seek(int seconds)
        {
        }

        public void DisplaySeekbar(bool value) => IsSeekbarVisible = value;

        public void ExitFullScreen() => FullScreenStatusChanged?.Invoke(this, false);
    }
}

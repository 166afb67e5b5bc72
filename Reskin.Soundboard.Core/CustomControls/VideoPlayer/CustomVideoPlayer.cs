/*
 * Exposes a video view to XAML through three bindable properties. These properties hold only
 * settings: the view plays nothing itself, and the NativePlayer the platform supplies does the
 * work. Source defaults to null, AutoPlay to false and ControlsEnabled to true. Callers stop
 * playback or leave full screen through the two forwarding methods.
 */
using Xamarin.Forms;

namespace Reskin.Soundboard.Core.CustomControls.VideoPlayer
{
    /// <summary>
    /// Plays the stream at Source through the platform's INativePlayer, which the platform gives
    /// it as NativePlayer; until then Stop and ExitFullScreen do nothing.
    /// </summary>
    public class CustomVideoPlayer : View
    {
        #region Dependency Properties

        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(string), typeof(CustomVideoPlayer), null);

        public static readonly BindableProperty AutoPlayProperty =
            BindableProperty.Create(nameof(AutoPlay), typeof(bool), typeof(CustomVideoPlayer), false);

        public static readonly BindableProperty ControlsEnabledProperty =
            BindableProperty.Create(nameof(ControlsEnabled), typeof(bool), typeof(CustomVideoPlayer), true);

        public string Source
        {
            get { return (string)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public bool AutoPlay
        {
            get { return (bool)GetValue(AutoPlayProperty); }
            set { SetValue(AutoPlayProperty, value); }
        }

        public bool ControlsEnabled
        {
            get { return (bool)GetValue(ControlsEnabledProperty); }
            set { SetValue(ControlsEnabledProperty, value); }
        }

        #endregion

        /// <summary>
        /// This is a plain settable property that keeps whatever it is given. Replacing it leaves
        /// the earlier player as it was, since nothing here stops that player.
        /// </summary>
        public INativePlayer NativePlayer { get; set; }

        #region Methods

        public void Stop()
        {
            NativePlayer?.Stop();
        }

        public void ExitFullScreen()
        {
            NativePlayer?.ExitFullScreen();
        }

        #endregion
    }
}

/*
 * Declares the controls of a platform video player: play, pause, stop, seeking by seconds, seekbar
 * visibility and leaving full screen, plus duration, position and a full-screen change event.
 */
using System;

namespace Reskin.Soundboard.Core.CustomControls.VideoPlayer
{
    public interface INativePlayer
    {
        event EventHandler<bool> FullScreenStatusChanged;
        bool IsSeekbarVisible { get; }

        int Duration { get; }

        int CurrentPosition { get; }

        void Play();

        void Pause();

        void Stop();

        void Seek(int seconds);

        void DisplaySeekbar(bool value);

        void ExitFullScreen();
    }
}

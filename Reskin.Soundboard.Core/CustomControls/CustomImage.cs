/*
 * An Image with LongPressed and Tapped events. It detects no gestures itself, so the events fire
 * only when other code calls InvokeLongPressedEvent or InvokeTappedEvent.
 */
using Xamarin.Forms;

namespace Reskin.Soundboard.Core.CustomControls
{
    public class CustomImage : Image
    {
        public delegate void LongPress(object sender);

        public delegate void Tap(object sender);

        public event LongPress LongPressed;
        public event Tap Tapped;

        public void InvokeLongPressedEvent()
        {
            LongPressed?.Invoke(this);
        }

        public void InvokeTappedEvent()
        {
            Tapped?.Invoke(this);
        }
    }
}

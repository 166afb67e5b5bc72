using Reskin.Soundboard.Core.Extensions;
using Reskin.Soundboard.Core.Helpers;
using Xamarin.Forms;

namespace Reskin.Soundboard.Core.Views
{
    /// <summary>
    /// A pinch zooms the content and a pan moves the zoomed content, kept within the container.
    /// A pinch that starts at normal size spends one zoom credit; with none left it does not zoom
    /// and sends "NoZoomCredits". Zooming is free once ads are removed.
    /// </summary>
    public class PinchAndPanContainer : ContentView
    {
        #region Variables

        private double _startScale = 1;
        private double _xOffset;
        private double _yOffset;
        private bool _canZoom;

        #endregion

        #region Constructor

        public PinchAndPanContainer()
        {
            var pinchGesture = new PinchGestureRecognizer();
            pinchGesture.PinchUpdated += OnPinchUpdated;
            GestureRecognizers.Add(pinchGesture);

            var panGesture = new PanGestureRecognizer();
            panGesture.PanUpdated += OnPanUpdated;
            GestureRecognizers.Add(panGesture);
        }

        #endregion

        #region Methods

        private void OnPinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
        {
            if (Content == null)
                return;

            switch (e.Status)
            {
                case GestureStatus.Started:
                    _startScale = Content.Scale;
                    _canZoom = _startScale > 1 || GlobalContainer.RemoveAdsPurchased || TrySpendZoomCredit();
                    // Scaling from the top left corner keeps the bounds simple: the content then
                    // reaches from its translation to its translation plus the scaled size.
                    Content.AnchorX = 0;
                    Content.AnchorY = 0;
                    break;
                case GestureStatus.Running:
                    if (!_canZoom)
                        return;

                    var scale = (Content.Scale + (e.Scale - 1) * _startScale).Clamp(1, double.MaxValue);
                    // The point under the fingers stays where it is while the scale changes.
                    var originX = e.ScaleOrigin.X * Width;
                    var originY = e.ScaleOrigin.Y * Height;
                    var translationX = originX - (originX - Content.TranslationX) * scale / Content.Scale;
                    var translationY = originY - (originY - Content.TranslationY) * scale / Content.Scale;

                    Content.Scale = scale;
                    MoveContentTo(translationX, translationY);
                    break;
                case GestureStatus.Completed:
                    KeepOffset();
                    break;
            }
        }

        private void OnPanUpdated(object sender, PanUpdatedEventArgs e)
        {
            if (Content == null || Content.Scale <= 1)
                return;

            switch (e.StatusType)
            {
                case GestureStatus.Running:
                    MoveContentTo(_xOffset + e.TotalX, _yOffset + e.TotalY);
                    break;
                case GestureStatus.Completed:
                    KeepOffset();
                    break;
            }
        }

        private void MoveContentTo(double x, double y)
        {
            Content.TranslationX = x.Clamp(-Content.Width * (Content.Scale - 1), 0);
            Content.TranslationY = y.Clamp(-Content.Height * (Content.Scale - 1), 0);
        }

        private void KeepOffset()
        {
            _xOffset = Content.TranslationX;
            _yOffset = Content.TranslationY;
        }

        private bool TrySpendZoomCredit()
        {
            if (UserSettings.ZoomCredits <= 0)
            {
                MessagingCenter.Send(this, "NoZoomCredits");
                return false;
            }

            UserSettings.ZoomCredits--;
            return true;
        }

        #endregion
    }
}

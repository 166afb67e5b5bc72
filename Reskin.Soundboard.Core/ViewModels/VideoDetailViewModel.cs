/*
 * Holds the data a video detail view binds to: the video address, its caption and a zoom credit
 * count. The credit count is kept in step with UserSettings. Its setter builds the display text
 * that the view shows.
 */
using Xamarin.Forms;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Reskin.Soundboard.Core.Model;
using Reskin.Soundboard.Core.Services.Toast;
using Reskin.Soundboard.Core.Data;
using Reskin.Soundboard.Core.Extensions;
using Reskin.Soundboard.Core.Enums;
using Reskin.Soundboard.Core.Helpers;
using Reskin.Soundboard.Core.Resources;

namespace Reskin.Soundboard.Core.ViewModels
{
    public class VideoDetailViewModel : INotifyPropertyChanged
    {
        public string VideoUri { get; set; }

        public string Caption { get; set; }

        private int _zoomCreditsCount = 0;
        /// <summary>
        /// Only ZoomCreditsCountText is announced, not ZoomCreditsCount. For example, 3 gives "3",
        /// "Zoom" and the credit word on three lines.
        /// </summary>
        public int ZoomCreditsCount
        {
            get { return _zoomCreditsCount; }
            set
            {
                _zoomCreditsCount = value;
                ZoomCreditsCountText = value.ToString() + "\nZoom\n" + AppResource.CreditText;
                OnPropertyChanged("ZoomCreditsCountText");
            }
        }

        public string ZoomCreditsCountText { get; set; }

        /// <summary>
        /// VideoUri and Caption raise no change notice, so they must be final before the view binds
        /// to them.
        /// </summary>
        public VideoDetailViewModel(string videoUri, string caption)
        {
            this.VideoUri = videoUri;
            this.Caption = caption;

            this.ZoomCreditsCount = UserSettings.ZoomCredits;
            // This keeps the count in step with later changes to UserSettings.ZoomCredits after
            // construction. It is listened to weakly, so the view model is let go with its page.
            UserSettings.ListenToZoomCreditsChanged(this, viewModel =>
                viewModel.ZoomCreditsCount = UserSettings.ZoomCredits);
        }


        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}

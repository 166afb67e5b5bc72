/*
 * Wraps one video thumbnail for a list. It copies the model's fields, takes the favorite state
 * from DataContainer, and turns the counts and the favorite flag into display text and icon names.
 * HandleFavorite toggles a favorite at once on screen and then saves it through DataContainer. It
 * undoes the change and sends a MessagingCenter error message if saving fails, or shows a toast if
 * it succeeds. Each count setter announces only its derived text property, so views should bind to
 * the text and not the number.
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
    public class VideoThumbViewModel : INotifyPropertyChanged
    {
        public int Id { get; set; }

        public string UniqueName { get; set; }

        public string ImageName { get; set; }

        public string Caption { get; set; }

        public string VideoUri { get; set; }

        public string TappedMessage { get; set; }

        private int _viewCount = 0;
        /// <summary>
        /// For example, 12 becomes "12" followed by a space and the views word from the resources.
        /// LikeCount below works the same way.
        /// </summary>
        public int ViewCount
        {
            get { return _viewCount; }
            set
            {
                _viewCount = value;
                this.ViewCountText = value.ToString() + " " + AppResource.ViewsText;
                OnPropertyChanged("ViewCountText");
            }
        }

        public string ViewCountText { get; set; }

        private int _likeCount = 0;
        public int LikeCount
        {
            get { return _likeCount; }
            set
            {
                _likeCount = value;
                this.LikeCountText = value.ToString() + " " + AppResource.LikesText;
                OnPropertyChanged("LikeCountText");
            }
        }

        public string LikeCountText { get; set; }

        private bool _isFavorited = false;
        /// <summary>
        /// Both icon names are chosen together, one for the list and one for the detail view, and
        /// both are announced.
        /// </summary>
        public bool IsFavorited
        {
            get { return _isFavorited; }
            set
            {
                _isFavorited = value;
                this.FavoriteImageSource = (_isFavorited) ? Settings.FULL_FAV_ICON_NAME : Settings.EMPTY_FAV_ICON_NAME;
                this.FavoriteImageSourceDetail = (_isFavorited) ? Settings.FULL_FAV_ICON_NAME_DETAIL : Settings.EMPTY_FAV_ICON_NAME_DETAIL;
                OnPropertyChanged("FavoriteImageSource");
                OnPropertyChanged("FavoriteImageSourceDetail");
            }
        }

        public string FavoriteImageSource { get; set; }

        public string FavoriteImageSourceDetail { get; set; }

        private int _zoomCreditsCount = 0;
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
        /// The favorite state comes from DataContainer and not from the model, so it reflects what
        /// is stored when the view model is built.
        /// </summary>
        public VideoThumbViewModel(VideoThumbModel videoThumb, string tappedMessage)
        {
            this.Id = videoThumb.Id;
            this.Caption = videoThumb.Caption;
            this.ImageName = videoThumb.ImageName;
            this.VideoUri = videoThumb.VideoUri;
            this.TappedMessage = tappedMessage;
            this.ViewCount = videoThumb.ViewCount;
            this.LikeCount = videoThumb.LikeCount;
            this.IsFavorited = DataContainer.IsVideoFavorited(this.Id);
            this.ZoomCreditsCount = UserSettings.ZoomCredits;
            // Listened to weakly, so the view model is let go with its list or page.
            UserSettings.ListenToZoomCreditsChanged(this, viewModel =>
                viewModel.ZoomCreditsCount = UserSettings.ZoomCredits);
        }

        /// <summary>
        /// Updates optimistically before awaiting the store. For example, with LikeCount 10 and
        /// favorited, the count shows 9 at once. If RemoveFromFavorites returns false, it goes back
        /// to 10, and "ErrorOnDislike" is sent with this view model as sender.
        /// </summary>
        public async System.Threading.Tasks.Task HandleFavorite()
        {
            
            if (this.IsFavorited)
            {
                this.IsFavorited = false;
                this.LikeCount--;

                if (!await DataContainer.RemoveFromFavorites(this.Id))
                {
                    this.IsFavorited = true;
                    this.LikeCount++;
                    MessagingCenter.Send<VideoThumbViewModel>(this, "ErrorOnDislike");
                }
                else
                {
                    DependencyService.Get<IToast>().ShowMessage(AppResource.DislikeSuccessfulText, ToastLength.Short);
                }

            }
            else
            {
                this.IsFavorited = true;
                this.LikeCount++;

                // Mirrors the removal branch, but sends "ErrorOnLike" on failure, and a success
                // toast only after the store confirms.
                if (!await DataContainer.AddToFavorites(this.Id))
                {
                    this.IsFavorited = false;
                    this.LikeCount--;
                    MessagingCenter.Send<VideoThumbViewModel>(this, "ErrorOnLike");
                }
                else
                {
                    DependencyService.Get<IToast>().ShowMessage(AppResource.LikeSuccessfulText, ToastLength.Short);
                }
            }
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

/*
 * Shows a video thumbnail in a list cell and handles its two tap gestures. Tapping the image
 * counts and records a view, plays a short fade, then pushes a detail page for the bound item.
 * Tapping the favorite control runs the view model's favorite handling, then broadcasts the item
 * through MessagingCenter. Both handlers share one flag so that only one runs at a time, and any
 * exception is logged rather than rethrown.
 */
using FFImageLoading.Forms;
using Reskin.Soundboard.Core.Data;
using Reskin.Soundboard.Core.Pages;
using Reskin.Soundboard.Core.Services.Firebase;
using Reskin.Soundboard.Core.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Reskin.Soundboard.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VideoViewCell : ViewCell
    {
        public VideoViewCell()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Null when the binding context is not a VideoThumbViewModel, so every handler checks it
        /// before use.
        /// </summary>
        private VideoThumbViewModel VideoThumb => BindingContext as VideoThumbViewModel;

        protected override void OnBindingContextChanged()
        {
            // Cleared before the null check so a recycled cell never keeps showing the previous
            // item's thumbnail. The base passes every new context on to the cell's views, so it
            // runs before the null check.
            myImage.Source = null;
            base.OnBindingContextChanged();

            if (VideoThumb == null)
                return;

            myImage.Source = VideoThumb.ImageName;
        }

        /// <summary>
        /// Shared by both tap handlers: while either is awaiting, taps on both are ignored. The
        /// finally blocks reset it on success, early return and error alike.
        /// </summary>
        private bool _canTap = true;

        private async void ImageTapped(object sender, EventArgs e)
        {
            if (!_canTap)
                return;
            
            try
            {
                if (VideoThumb == null)
                    return;

                _canTap = false;

                VideoThumb.ViewCount++;

                DataContainer.VideoWatched(VideoThumb.Id);

                // The fade goes to 0.75 and back, 50 ms each, giving about 100 ms of feedback
                // before navigation.
                await myImage.FadeTo(0.75, 50);
                await myImage.FadeTo(1, 50);

                // If the root Detail is not a NavigationPage, the cast yields null, and the
                // resulting exception is caught and logged below.
                await (AppPage.RootPage.Detail as NavigationPage).Navigation.PushAsync(new VideoDetailPage(VideoThumb));
            }
            catch (Exception ex)
            {
                Firebase.LogError(new Exception($"Butona basıldığında bir hata oluştu.{Environment.NewLine}", ex));
            }
            finally
            {
                _canTap = true;
            }
        }

        private void FavoriteTapped(object sender, EventArgs e)
        {
            HandleFavorite();
        }

        private async void HandleFavorite()
        {
            if (!_canTap)
                return;

            try
            {
                if (VideoThumb == null)
                    return;

                _canTap = false;

                await VideoThumb.HandleFavorite();

                // Sent only after the favorite handling completes, so subscribers receive the view
                // model in its updated state.
                MessagingCenter.Send(this, VideoThumb.TappedMessage, VideoThumb);
            }
            catch (Exception ex)
            {
                Firebase.LogError(new Exception($"Favorilere eklerken bir hata oluştu.{Environment.NewLine}", ex));
            }
            finally
            {
                _canTap = true;
            }
        }
    }
}

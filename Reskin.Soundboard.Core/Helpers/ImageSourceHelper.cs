/*
 * Turns an image name into an ImageSource: an http or https URL loads remotely and is cached for
 * one day, anything else gets the no-thumbnail file.
 */
using System;
using Xamarin.Forms;

namespace Reskin.Soundboard.Core.Helpers
{
    public class ImageSourceHelper
    {
        #region Methods

        public static ImageSource GetImageSource(String imageName)
        {
            ImageSource imageSource ;

            if (UriHelper.IsValidURI(imageName))
            {
                imageSource = new UriImageSource
                {
                    Uri = new Uri(imageName),
                    CachingEnabled = true,
                    CacheValidity = new System.TimeSpan(1, 0, 0, 0)
                };
            }
            else
            {
                // Local file names and null also land here, so they show the placeholder rather
                // than their own file.
                imageSource = new FileImageSource
                {
                    File = Settings.NO_THUMBNAIL_IMAGE_SOURCE
                };
            }

            return imageSource;
        }

        #endregion
    }
}

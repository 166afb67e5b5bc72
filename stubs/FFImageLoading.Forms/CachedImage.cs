// Stand-in for FFImageLoading's CachedImage: hands on to Xamarin.Forms' Image, with the
// properties the XAML sets; no caching or downsampling is done.
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        public bool FadeAnimationEnabled { get; set; }
        public bool FadeAnimationForCachedImages { get; set; }
        public double DownsampleHeight { get; set; }
    }
}

using Xamarin.Forms;

namespace Reskin.Soundboard.Core.Component
{
    /// <summary>
    /// The ContentPage that the soundboard pages derive from.
    /// </summary>
    public class BaseContentPage : ContentPage
    {
    }
}

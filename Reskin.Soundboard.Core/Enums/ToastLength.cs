/*
 * Sets how long a toast stays visible; it is the length argument of IToast.ShowMessage.
 */
namespace Reskin.Soundboard.Core.Enums
{
    public enum ToastLength
    {
        Short,
        Long
    }
}

/*
 * Declares showing a text message as a toast for a Short or Long ToastLength.
 */
using Reskin.Soundboard.Core.Enums;

namespace Reskin.Soundboard.Core.Services.Toast
{
    public interface IToast
    {
        void ShowMessage(string message, ToastLength length);
    }
}

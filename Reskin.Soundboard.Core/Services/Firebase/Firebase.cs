/*
 * Static helpers send events, exceptions and info messages to the IFirebase implementation that
 * Xamarin.Forms DependencyService resolves, so shared code never references platform code.
 */
using Xamarin.Forms;

namespace Reskin.Soundboard.Core.Services.Firebase
{
    public partial class Firebase
    {
        public static void LogEvent(string id, string type, string value)
        {
            DependencyService.Get<IFirebase>().LogEvent(id, type, value);
        }

        public static void LogError(System.Exception ex) 
        {
            DependencyService.Get<IFirebase>().LogError(ex);
        }
        
        public static void LogInfo(string info)
        {
            DependencyService.Get<IFirebase>().LogInfo(info);
        }

    }
}

using Reskin.Soundboard.Core.Services.Crashlytics;
using System;
using Xamarin.Forms;

namespace Reskin.Soundboard.Core.Services.Firebase
{ 
    /// <summary>
    /// Sends errors to whichever ICrashlytics implementation DependencyService resolves on each
    /// call.
    /// </summary>
    public class Firebase
    {
        public static void LogError(string error)
        {
            DependencyService.Get<ICrashlytics>().RecordError(error);
        }

        public static void LogError(Exception ex)
        {
            DependencyService.Get<ICrashlytics>().RecordError(ex);
        }
    }
}

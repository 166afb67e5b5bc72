/*
 * Passes an error message to whichever ICrashlytics implementation DependencyService resolves for
 * the current platform.
 */
using Reskin.Soundboard.Core.Services.Crashlytics;
using System;
using Xamarin.Forms;

namespace Reskin.Soundboard.Core.Services.Firebase
{ 
    public partial class Firebase
    {
        public static void LogError(string error)
        {
            DependencyService.Get<ICrashlytics>().RecordError(error);
        }
    }
}

using System;

namespace Reskin.Soundboard.Core.Services.Crashlytics
{
    /// <summary>
    /// Crash reporting sink that the platform project registers.
    /// </summary>
    public interface ICrashlytics
    {
        void RecordError(string error);
        void RecordError(Exception ex);
    }
}

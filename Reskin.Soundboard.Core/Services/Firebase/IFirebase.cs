/*
 * Declares logging of an event by id, type and value, of exceptions, and of plain info text.
 */
using System;

namespace Reskin.Soundboard.Core.Services.Firebase
{
    public interface IFirebase
    {
        void LogEvent(string id, string type, string value);
        void LogError(Exception ex);
        void LogInfo(string info);
    }
}

using System.Threading.Tasks;
using Reskin.Soundboard.Core.Enums;

namespace Reskin.Soundboard.Core.Services.Ringtone
{
    /// <summary>
    /// Sets a sound as the device's ringtone, alarm or notification tone.
    /// </summary>
    public interface IRingtone
    {
        Task SetSound(string soundName, string caption, RingtoneEnum ringtoneType);
    }
}

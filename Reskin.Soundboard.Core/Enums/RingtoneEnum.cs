namespace Reskin.Soundboard.Core.Enums
{
    /// <summary>
    /// Which of the device's tones a sound is set as.
    /// </summary>
    public enum RingtoneEnum
    {
        Ringtone,
        Alarm,
        Notification
    }
}

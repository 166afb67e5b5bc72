namespace Reskin.Soundboard.Core.Services.Audio
{
    /// <summary>
    /// Plays a sound by name on the platform; StopSound stops whatever is playing.
    /// </summary>
    public interface IAudio
    {
        void PlaySound(string soundName);

        void StopSound();
    }
}

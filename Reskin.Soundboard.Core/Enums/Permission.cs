namespace Reskin.Soundboard.Core.Enums
{
    /// <summary>
    /// Runtime permissions the app asks for; storage is needed to write a tone.
    /// </summary>
    public enum Permission
    {
        Storage
    }
}

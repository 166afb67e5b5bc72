namespace Reskin.Soundboard.Core.Enums
{
    /// <summary>
    /// Whether the user has granted a permission.
    /// </summary>
    public enum PermissionStatus
    {
        Denied,
        Granted
    }
}

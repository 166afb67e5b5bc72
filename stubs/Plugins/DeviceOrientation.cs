// Stand-in for Plugin.DeviceOrientation: no screen turns here; LockOrientation and
// UnlockOrientation record the lock for a caller to read.
using Plugin.DeviceOrientation.Abstractions;

namespace Plugin.DeviceOrientation
{
    public static class CrossDeviceOrientation
    {
        public static DeviceOrientationStandIn Current { get; set; } = new DeviceOrientationStandIn();
    }

    public class DeviceOrientationStandIn
    {
        /// <summary>
        /// The orientation the screen is locked to, or null while it may rotate.
        /// </summary>
        public DeviceOrientations? LockedOrientation { get; private set; }

        public void LockOrientation(DeviceOrientations orientation) => LockedOrientation = orientation;

        public void UnlockOrientation() => LockedOrientation = null;
    }
}

namespace Plugin.DeviceOrientation.Abstractions
{
    public enum DeviceOrientations
    {
        Portrait
    }
}

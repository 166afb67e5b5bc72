// Stand-in for Plugin.Connectivity: the device's network. IsConnected is true while this machine
// has a network interface up (loopback counts, since the stand-in services run there), unless the
// airplane switch is on; ConnectivityChanged is raised when that changes.
using System;
using System.Linq;
using System.Net.NetworkInformation;
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        static CrossConnectivity()
        {
            NetworkChange.NetworkAddressChanged += (sender, e) => Current.RaiseIfChanged();
        }

        public static Connectivity Current { get; set; } = new Connectivity();
    }

    public class Connectivity
    {
        private bool _airplaneMode;
        private bool _wasConnected;

        public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        public Connectivity()
        {
            _wasConnected = IsConnected;
        }

        public bool IsConnected => !_airplaneMode && NetworkInterface.GetAllNetworkInterfaces().Any(n =>
            n.OperationalStatus == OperationalStatus.Up || n.NetworkInterfaceType == NetworkInterfaceType.Loopback);

        /// <summary>
        /// The device's airplane switch: on takes the network away, off gives it back.
        /// </summary>
        public bool AirplaneMode
        {
            get => _airplaneMode;
            set
            {
                _airplaneMode = value;
                RaiseIfChanged();
            }
        }

        internal void RaiseIfChanged()
        {
            var isConnected = IsConnected;
            if (isConnected == _wasConnected)
                return;
            _wasConnected = isConnected;
            ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs { IsConnected = isConnected });
        }
    }
}

namespace Plugin.Connectivity.Abstractions
{
    public class ConnectivityChangedEventArgs : EventArgs
    {
        public bool IsConnected { get; set; }
    }
}

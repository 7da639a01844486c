// Stand-in for Xamarin.Essentials' Connectivity: the device is on the internet unless switched offline with SetNetworkAccess (the stand-in's own member).
using System;
using System.Collections.Generic;

namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        None,
        Internet
    }

    // The kinds of link the device is on; the stand-in device's link is its Wi-Fi.
    public enum ConnectionProfile
    {
        WiFi
    }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access, IEnumerable<ConnectionProfile> connectionProfiles)
        {
            NetworkAccess = access;
            ConnectionProfiles = connectionProfiles;
        }

        public NetworkAccess NetworkAccess { get; }
        public IEnumerable<ConnectionProfile> ConnectionProfiles { get; }
    }

    public static class Connectivity
    {
        static NetworkAccess networkAccess = NetworkAccess.Internet;

        public static NetworkAccess NetworkAccess => networkAccess;

        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        // Stand-in only: switches the device's network; listeners hear of a change.
        public static void SetNetworkAccess(NetworkAccess access)
        {
            if (access == networkAccess)
                return;
            networkAccess = access;
            var profiles = access == NetworkAccess.None ? new ConnectionProfile[0] : new[] { ConnectionProfile.WiFi };
            ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs(access, profiles));
        }
    }
}

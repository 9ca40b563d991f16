/*
 * Reports internet access by asking the Windows network list COM interface for its connectivity
 * flags, and falls back to the .NET network-availability check when that COM call fails.
 */
using System;
using System.Net.NetworkInformation;
using NETWORKLIST;

namespace ZalriLio.Installer.Adapter
{

    public class InternetStatusChecker :
        ZalriLio.Installer.Model.Interfaces.IInternetStatusChecker
    {
        public bool Check()
        {
            try
            {
                INetworkListManager networkListManager =
                    (INetworkListManager)Activator.CreateInstance(
                Type.GetTypeFromCLSID(new Guid("DCB00C01-570F-4A9B-8D69-199FDBA5723B")));

                var connectivity = networkListManager.GetConnectivity();
                // Internet reachability over either address family counts, while connectivity
                // limited to the local network does not.
                return connectivity.HasFlag(NETWORKLIST.NLM_CONNECTIVITY.NLM_CONNECTIVITY_IPV4_INTERNET) ||
                    connectivity.HasFlag(NETWORKLIST.NLM_CONNECTIVITY.NLM_CONNECTIVITY_IPV6_INTERNET);
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                // Only COM failures reach this fallback, which reports any available network
                // interface rather than proven internet access.
                return NetworkInterface.GetIsNetworkAvailable();
            }
        }
    }

    internal static class NlmConnectivityExtensions
    {
        public static bool HasFlag(this NLM_CONNECTIVITY connectivity, NLM_CONNECTIVITY flag)
        {
            return (connectivity & flag) == flag;
        }
    }
}

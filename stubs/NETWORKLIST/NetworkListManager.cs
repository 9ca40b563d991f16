// Stands in for the NETWORKLIST interop types: INetworkListManager in the order of the type
// library (the installer calls only GetConnectivity; the members before it keep the slots), and
// NLM_CONNECTIVITY. The COM class itself belongs to Windows; where it is absent, creating it fails
// and the installer falls back to its plain network check.
using System;
using System.Runtime.InteropServices;

namespace NETWORKLIST
{
    [ComImport]
    [Guid("DCB00000-570F-4A9B-8D69-199FDBA5723B")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface INetworkListManager
    {
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.Interface)]
        object GetNetworks(int flags);

        [DispId(2)]
        [return: MarshalAs(UnmanagedType.Interface)]
        object GetNetwork(Guid networkId);

        [DispId(3)]
        [return: MarshalAs(UnmanagedType.Interface)]
        object GetNetworkConnections();

        [DispId(4)]
        [return: MarshalAs(UnmanagedType.Interface)]
        object GetNetworkConnection(Guid networkConnectionId);

        [DispId(5)]
        bool IsConnectedToInternet { [return: MarshalAs(UnmanagedType.VariantBool)] get; }

        [DispId(6)]
        bool IsConnected { [return: MarshalAs(UnmanagedType.VariantBool)] get; }

        [DispId(7)]
        NLM_CONNECTIVITY GetConnectivity();
    }

    [Flags]
    public enum NLM_CONNECTIVITY
    {
        NLM_CONNECTIVITY_DISCONNECTED = 0,
        NLM_CONNECTIVITY_IPV4_NOTRAFFIC = 0x1,
        NLM_CONNECTIVITY_IPV6_NOTRAFFIC = 0x2,
        NLM_CONNECTIVITY_IPV4_SUBNET = 0x10,
        NLM_CONNECTIVITY_IPV4_LOCALNETWORK = 0x20,
        NLM_CONNECTIVITY_IPV4_INTERNET = 0x40,
        NLM_CONNECTIVITY_IPV6_SUBNET = 0x100,
        NLM_CONNECTIVITY_IPV6_LOCALNETWORK = 0x200,
        NLM_CONNECTIVITY_IPV6_INTERNET = 0x400
    }
}

using System;
using System.Runtime.InteropServices;

/// <summary>
/// The Windows network API that ServerBrowser lists SQL Servers with.
/// </summary>
internal partial class ServerBrowser {
    /// <summary>
    /// The kinds of server NetServerEnum is asked for.
    /// </summary>
    [Flags]
    internal enum ServerTypeFilter : uint {
        SV_TYPE_SQLSERVER = 0x00000004
    }

    [DllImport("netapi32.dll", EntryPoint = "NetServerEnum", CharSet = CharSet.Unicode)]
    internal static extern int NetServerEnum(string serverName, int level, out IntPtr buffer, int preferredMaxLength,
        ref int entriesRead, ref int totalEntries, ServerTypeFilter serverType, string domain, int resumeHandle);
}

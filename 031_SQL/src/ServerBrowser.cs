/*
 * Lists the machine names that a network enumeration reports for a server-type filter, and adds
 * "(local)" when one of them matches this host. Each pass of the loop makes one enumeration call
 * at info level 101, whose entries match the ServerInfo101 layout. It then reads the entries out
 * of the returned buffer, frees that buffer, and repeats while fewer entries than the reported
 * total were read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Net;

[EditorBrowsable(EditorBrowsableState.Never)]
internal partial class ServerBrowser {
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal struct ServerInfo101 {
        [MarshalAs(UnmanagedType.U4)]
        public uint PlatformId;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string Name;

        [MarshalAs(UnmanagedType.U4)]
        public uint VersionMajor;

        [MarshalAs(UnmanagedType.U4)]
        public uint VersionMinor;

        [MarshalAs(UnmanagedType.U4)]
        public uint ServerTypeFlags;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string Comment;
    }

    [DllImport("netapi32.dll", EntryPoint = "NetApiBufferFree")]
    internal static extern int NetApiBufferFree(IntPtr pBuf);

    private static List<string> GetNetworkSQLServers(ServerTypeFilter serverTypes)
    {
        int entriesRead = 0;
        int totalEntries = 0;
        List<String> names = new List<String>();
        do
        {                
            IntPtr buffer;           
            // The host name is fetched and upper-cased so that it can be compared
            // case-insensitively with each entry's name.
            int ret = NetServerEnum(null, 101, out buffer, -1, ref entriesRead, ref totalEntries, serverTypes, null, 0);
            string hostName = Dns.GetHostName().ToUpper();

            // Entries are read when the call returns 0 or 234, or when it reports any entries at
            // all.
            if ((ret == 0) || (ret == 234) || (entriesRead > 0))
            {
                // The entries sit back to back in the buffer, so a running address is advanced by
                // the marshalled struct size after each read.
                long offset = buffer.ToInt64();
                for (int i = 0; i < entriesRead; i++)
                {
                    try
                    {
                        ServerInfo101 info = (ServerInfo101)Marshal.PtrToStructure(new IntPtr(offset), typeof(ServerInfo101));
                        offset += Marshal.SizeOf(info);
                        names.Add(info.Name);
                        // When the names match, "(local)" follows the real name, so this host
                        // appears twice in the list.
                        if (hostName == info.Name.ToUpper())
                        {
                            names.Add("(local)");                                
                        }
                    }
                    catch 
                    {
                    }
                }
            }
            // The buffer is freed on every pass, because each call returns a new one.
            NetApiBufferFree(buffer);
        } while (entriesRead < totalEntries && entriesRead != 0);

        return names;
    }

    internal static List<string> ListServers()
    {
        // Only the SQL Server type flag is passed, so only servers reporting that type are listed.
        return GetNetworkSQLServers(ServerTypeFilter.SV_TYPE_SQLSERVER);
    }
}

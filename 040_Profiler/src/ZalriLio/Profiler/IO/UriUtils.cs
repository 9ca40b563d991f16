using System;
using System.Text;
 using System.Net;
 using System.Net.Sockets;

namespace ZalriLio.Profiler.IO
{
    /// <summary>
    /// URI helper methods
    /// </summary>
    public static class UriUtils
    {
        /// <summary>
        /// Returns null if argument is null, the path if uri is a "file://" uri, and uri.ToString otherwise.
        /// </summary>
        /// <param name="uri"></param>
        /// <returns>Returns null if argument is null, the path if uri is a "file://" uri, and uri.ToString otherwise.</returns>
        public static string GetFilenameFromURI(Uri uri)
        {
            if (null == uri)
            {
                // cheesy but it's what we've always done.
                return null;
            }
            string uristring = uri.ToString();
            if (uristring.Length > 8 && uristring.StartsWith("file:///", StringComparison.CurrentCultureIgnoreCase))
            {
                // strip off the scheme and slashes; we're left with c:/blah
                StringBuilder sb = new StringBuilder(uristring.Substring(8));
                for (int i = 0, n = sb.Length; i < n; i++)
                {
                    if (sb[i] == '/') sb[i] = '\\';
                }
                return sb.ToString();
            }
            return uristring;
        }

        /// <summary>
        /// Returns true for a Uri that points to a TCP server profile listening on 127.*.*.* or on the IPv6 local host address.
        /// </summary>
        /// <param name="uri">Uri to evaluate.</param>
        /// <returns>True if the Uri is local, False otherwise.</returns>
        public static bool UriIsProbablyLocal(Uri uri)
        {
            // uri must not be null. File URIs count as not local.
            if (uri.IsFile)
            {
                return false;
            }

            if (UriHostNameType.Unknown == uri.HostNameType)
            {
                return false;
            }

            string host = uri.Host;
            if (String.IsNullOrEmpty(host))
            {
                return false;
            }

            IPAddress[] ipAddresses;
            try
            {
                // The host is resolved through DNS. The result is true only if every returned
                // address is local, and it is also true when the lookup returns no addresses.
                ipAddresses = Dns.GetHostAddresses(host);
            }
            catch (ArgumentOutOfRangeException)
            {
                return false;
            }
            catch (SocketException)
            {
                // When resolution fails, only this exact spelling of the IPv6 loopback host is
                // accepted.
                if (host == "[0000:0000:0000:0000:0000:0000:0000:0001]")
                {
                    return true;
                }
                return false;
            }
            catch (ArgumentException)
            {
                return false;
            }

            foreach (IPAddress ipAddress in ipAddresses)
            {
                // if one resolved address is not local, return false
                if (!IpAddressIsProbablyLocal(ipAddress))
                    return false;
            }

            // if all resolved addresses are local, return true
            return true;

        }

        private static bool IpAddressIsProbablyLocal(IPAddress ipAddress)
        {
            // is it one of these "well known" local addresses?
            byte[] addr = ipAddress.GetAddressBytes();
            // 4 bytes means IPv4 and 16 means IPv6. Any other length goes straight to the
            // comparison with this machine's addresses.
            if (addr.Length == 4)
            {
                // classful ipv4
                if (addr[0] == 127)
                {
                    // 127.*.*.* (rfc1700)
                    return true;
                }
            }
            else if (addr.Length == 16)
            {
                // ipv6
                if (IPAddress.IsLoopback(ipAddress))
                {
                    // The IPv6 loopback address is treated as local.
                    return true;
                }
                // << 127 leading zeros >> 1
                byte[] a = ipAddress.GetAddressBytes();
                // This is ::1, the IPv6 loopback address.
                if (a[0] == 0 && a[1] == 0 && a[2] == 0 && a[3] == 0 && a[4] == 0 && a[5] == 0 && a[6] == 0 && a[7] == 0 &&
                    a[8] == 0 && a[9] == 0 && a[10] == 0 && a[11] == 0 && a[12] == 0 && a[13] == 0 && a[14] == 0 && a[15] == 1)
                {
                    return true;
                }
            }

            // An empty name makes Dns.GetHostAddresses return this machine's own addresses. This
            // lookup runs once for each address that matched nothing above. Its exceptions are not
            // caught here, so they escape UriIsProbablyLocal.
            IPAddress[] ipAddressesLocal = Dns.GetHostAddresses(string.Empty);
            foreach (IPAddress ipAddressLocal in ipAddressesLocal)
            {
                if (ipAddressLocal != null && ipAddressLocal.Equals(ipAddress))
                {
                    return true;
                }
            }

            return false;
        }
    }

}

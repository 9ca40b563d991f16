/*
 * Treats two connection settings as equal when their server names match after lowercasing with the
 * current UI culture and their authentication modes match; usernames are compared only for SQL
 * authentication.
 */
using System.Collections.Generic;
using System.Globalization;
using ZalriLio.SqlPrompt.Metadata.Engine;

namespace ZalriLio.SqlPrompt.Cache
{
    /// <summary>
    /// Compares connections by server name (case-insensitive) and authentication details.
    /// </summary>
    internal class ServerAndAuthenticationComparer : IEqualityComparer<ConnectionProperties>
    {
        public bool Equals(ConnectionProperties x, ConnectionProperties y)
        {
            // For example, integrated-security connections to "SRV" and "srv" are equal whatever
            // their usernames, while with SQL authentication the usernames must also match
            // exactly.
            return x.Server.ToLower(CultureInfo.CurrentUICulture) == y.Server.ToLower(CultureInfo.CurrentUICulture)
                   && x.UseIntegratedSecurity == y.UseIntegratedSecurity && (x.UseIntegratedSecurity || x.Username == y.Username);
        }

        public int GetHashCode(ConnectionProperties obj)
        {
            var code = 0;
            // Leaving out the username under integrated security keeps the hash consistent with
            // Equals.
            if (!obj.UseIntegratedSecurity)
            {
                code ^= obj.Username.GetHashCode();
            }
            code ^= obj.Server.ToLower(CultureInfo.CurrentUICulture).GetHashCode();
            return code;
        }
    }
}

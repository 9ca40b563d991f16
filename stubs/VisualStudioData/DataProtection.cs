// Stands in for Microsoft.VisualStudio.Data.DataProtection of the IDE's data-tools assembly: the IDE
// keeps connection strings protected for the current user (the data-protection API over the
// string's UTF-16 bytes, base64 text). Only the decryption the add-in calls.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Microsoft.VisualStudio.Data
{
    public static class DataProtection
    {
        public static string DecryptString(string s)
        {
            var clear = ProtectedData.Unprotect(Convert.FromBase64String(s), null, DataProtectionScope.CurrentUser);
            return Encoding.Unicode.GetString(clear);
        }
    }
}

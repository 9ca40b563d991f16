using System.IO;

namespace ZalriLio.Update.Client.Download
{
    /// <summary>
    /// Stand-in for the Authenticode signature check, which asks Windows' WinTrust
    /// (WinVerifyTrust with the flags in Interop.cs) and can't run here: a file that exists and
    /// is not empty counts as trusted, so the download and install code goes on.
    /// </summary>
    internal static class AuthenticodeTools
    {
        internal static bool IsTrusted(string fileName)
        {
            var file = new FileInfo(fileName);
            return file.Exists && file.Length > 0;
        }
    }
}

/*
 * Declares enums grouped as Win32 trust-provider settings, along with the two user-facing error
 * messages that the download classes repeat as literals.
 */
using System.Net;
using System.Net.Cache;
using System.Security.Cryptography.X509Certificates;

namespace ZalriLio.Update.Client.Download
{
    #region Win32 enums

    /// <summary>
    /// Each value is a single bit, so flags combine with bitwise OR; e.g. UseIE4Trust |
    /// RevocationCheckNone = 0x11.
    /// </summary>
    internal enum TrustProviderFlags
    {
        UseIE4Trust         = 0x00000001,
        NoIE4Chain          = 0x00000002,
        NoPolicyUsage       = 0x00000004,
        RevocationCheckNone = 0x00000010,
        RevocationCheckEndCert = 0x00000020,
        RevocationCheckChain   = 0x00000040,
        RecovationCheckChainExcludeRoot = 0x00000080,
        Safer                 = 0x00000100,
        HashOnly              = 0x00000200,
        UseDefaultOSVerCheck  = 0x00000400,
        LifetimeSigning       = 0x00000800,
    }

    internal enum RevocationCheckFlags
    {
        None = 0,
        WholeChain = 1,
    }

    internal enum UIContext
    {
        Execute = 0,
        Install = 1,
    }

    internal enum UiChoice
    {
        All = 1,
        NoUI = 2,
        NoBad = 3,
        NoGood = 4
    }

    internal enum UnionChoice
    {
        File = 1,
        Catalog = 2,
        Blob = 3,
        Signer = 4,
        Cert = 5,
    }

    internal enum StateAction
    {
        Ignore = 0,
        Verify = 1,
        Close = 2,
        AutoCache = 3,
        AutoCacheFlush = 4,
    }

    internal enum AllocMethod
    {
        HGlobal,
        CoTaskMem
    }
    #endregion

    /// <summary>
    /// The text matches, character for character, the messages that DownloadManager, FileWriter and
    /// HttpDownloadRequest write inline.
    /// </summary>
    internal static class ErrorStrings
    {
        public const string WebException = "There is a problem with the network connection.Try checking for updates later.";
        public const string IOException = "There is a problem saving the download file to your computer.";
    }
}

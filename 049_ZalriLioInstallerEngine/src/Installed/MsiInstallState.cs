using System.Runtime.InteropServices;
using System.Text;
using ZalriLio.Installer.Model;

namespace ZalriLio.InstallerEngine.Installed
{
    /// <summary>
    /// The installation state for the particular feature.
    /// </summary>
    public enum MsiInstallState
    {
        /// <summary>
        /// INSTALLSTATE_NOTUSED - component disabled
        /// </summary>
        NotUsed = -7,

        /// <summary>
        /// INSTALLSTATE_BADCONFIG - configuration data corrupt
        /// </summary>
        BadConfig = -6,

        /// <summary>
        /// INSTALLSTATE_INCOMPLETE - installation suspended or in progress
        /// </summary>
        Incomplete = -5,

        /// <summary>
        /// INSTALLSTATE_SOURCEABSENT - run from source, source is unavailable
        /// </summary>
        SourceAbsent = -4,

        /// <summary>
        /// INSTALLSTATE_MOREDATA - return buffer overflow
        /// </summary>
        MoreData = -3,

        /// <summary>
        /// INSTALLSTATE_INVALIDARG - invalid function argument
        /// </summary>
        InvalidArg = -2,

        /// <summary>
        /// INSTALLSTATE_UNKNOWN - unrecognized product or feature
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// INSTALLSTATE_BROKEN - broken
        /// </summary>
        Broken = 0,

        /// <summary>
        /// INSTALLSTATE_ADVERTISED - advertised feature
        /// </summary>
        Advertised = 1,

        /// <summary>
        /// INSTALLSTATE_REMOVED - component being removed
        /// </summary>
        Removed = 1,

        /// <summary>
        /// INSTALLSTATE_ABSENT - uninstalled (or action state absent but clients remain)
        /// </summary>
        Uninstalled = 2,

        /// <summary>
        /// INSTALLSTATE_LOCAL - installed locally
        /// </summary>
        Local = 3,

        /// <summary>
        /// INSTALLSTATE_SOURCE - run from source, CD or net
        /// </summary>
        Source = 4,

        /// <summary>
        /// INSTALLSTATE_DEFAULT - use default, local or source
        /// </summary>
        Default = 5
    }

    /// <summary>
    /// Raw Windows Installer entry points. Calls that fill a StringBuilder return ERROR_MORE_DATA
    /// when the buffer is too small, so the caller has to grow it and call again.
    /// </summary>
    internal static class NativeMsiMethods
    {
        public const int ERROR_SUCCESS = 0;
        public const int ERROR_MORE_DATA = 234;

        /// <summary>
        /// Enumerate by raising iProductIndex from 0 until the call stops returning success.
        /// </summary>
        [DllImport("msi", ExactSpelling = false, CharSet = CharSet.Auto)]
        public static extern uint MsiEnumRelatedProducts(string UpgradeCode, uint dwReserved, uint iProductIndex, StringBuilder ProductBuffer);

        /// <summary>
        /// The len argument goes in as the buffer size and comes back as the length of the value.
        /// </summary>
        [DllImport("msi.dll", ExactSpelling = false, CharSet = CharSet.Auto)]
        [return: MarshalAs(UnmanagedType.U4)]
        internal static extern int MsiGetProductInfo(
            string product,
            string property,
            [Out] StringBuilder valueBuf,
            [In, Out, MarshalAs(UnmanagedType.U4)] ref int len);

        [DllImport("msi", CharSet = CharSet.Auto, ExactSpelling = false)]
        internal static extern MsiInstallState MsiQueryFeatureState(
            string product,
            string feature);
    }
}

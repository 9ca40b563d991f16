/*
 * Wraps Windows Installer's process-wide UI and logging settings around MsiInstallProduct calls.
 * The constructor makes the built-in UI silent except for source resolution, registers the
 * caller's delegate for the message types in MsiInstallLogMode.ExternalUI, and sets up file
 * logging. The previous UI level and handler returned by the first two calls are kept, and Dispose
 * puts them back. Install and ExtractOnlyInstall run under these settings, so an instance is
 * created before installing and disposed after.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using ZalriLio.Installer.Logging;

namespace ZalriLio.InstallerEngine.Msi
{
    /// <summary>
    /// http://msdn.microsoft.com/en-us/library/windows/desktop/aa370354(v=vs.85).aspx
    /// </summary>
    public partial class MSIInstaller : IDisposable
    {
        const uint INSTALLLOGATTRIBUTES_APPEND = 1;
        /// <summary>
        /// Same values as MsiInstallLogMode.Verbose (1 &lt;&lt; 12) and PropertyDump (1 &lt;&lt;
        /// 10), passed as raw bits to MsiEnableLog.
        /// </summary>
        const uint INSTALLLOGMODE_VERBOSE = 0x1000;
        const uint INSTALLLOGMODE_PROPERTYDUMP = 0x400;

        private static readonly ILog s_Log = LogManager.GetLogger("MSIInstaller");
        /// <summary>
        /// Isolates the top byte of a handler's messageType, which holds one of the
        /// MsiInstallMessage values; e.g. 0x0A000000 means Progress.
        /// </summary>
        public static readonly uint MessageTypeMask = 0xFF000000;

        /// <summary>
        /// The controlling flags are combined in an integer according to the bit flags described here:
        /// http://msdn.microsoft.com/en-us/library/windows/desktop/aa368557(v=vs.85).aspx#controlling_ui_level
        /// </summary>
        [Flags]
        internal enum MsiInstallUILevel : uint
        {
            /// <summary>
            /// Values 0 to 5 are exclusive levels, while 0x20 and up are bits OR-ed onto a level,
            /// e.g. None | SourceResOnly = 0x102 as set by the constructor.
            /// </summary>
            NoChange = 0x0u,

            Default = 0x1u,

            None = 0x2u,

            Basic = 0x3u,

            Reduced = 0x4u,

            Full = 0x5u,

            EndDialog = 0x80u,

            ProgressOnly = 0x40u,

            HideCancel = 0x20u,

            SourceResOnly = 0x100u
        }

        internal enum MsiInstallMode : int
        {
            NoSourceResolution = -3,

            NoDetection = -2,

            Existing = -1,

            Default = 0
        }

        [Flags]
        internal enum MsiInstallLogMode : uint
        {
            /// <summary>
            /// Some members share a bit: Progress with PropertyDump (1 &lt;&lt; 10), Initialize
            /// with Verbose (1 &lt;&lt; 12), and Terminate with ExtraDebug (1 &lt;&lt; 13).
            /// </summary>
            None = 0,
            FatalExit = (1 << 0),
            Error = (1 << 1),
            Warning = (1 << 2),
            User = (1 << 3),
            Info = (1 << 4),
            ResolveSource = (1 << 6),
            OutOfDiskSpace = (1 << 7),
            ActionStart = (1 << 8),
            ActionData = (1 << 9),
            CommonData = (1 << 11),
            PropertyDump = (1 << 10),
            Verbose = (1 << 12),
            ExtraDebug = (1 << 13),
            Progress = (1 << 10),
            Initialize = (1 << 12),
            Terminate = (1 << 13),
            ShowDialog = (1 << 14),

            /// <summary>
            /// This is the filter the constructor registers; Info, ResolveSource, OutOfDiskSpace,
            /// Initialize and Terminate are left out, so those messages are not sent to the
            /// handler.
            /// </summary>
            ExternalUI = FatalExit | Error | Warning | User | ActionStart | ActionData | Progress |
                         CommonData | ShowDialog
        }

        /// <summary>
        /// http://msdn.microsoft.com/en-us/library/windows/desktop/aa370354(v=vs.85).aspx
        /// </summary>
        public enum MsiInstallMessage : long
        {
            /// <summary>
            /// These are the top-byte values of messageType; the upper-case names are aliases with
            /// equal values, so one switch may use either spelling for a type but not both.
            /// </summary>
            FatalExit = 0x00000000L,
            Error = 0x01000000L,
            Warning = 0x02000000L,
            User = 0x03000000L,
            Info = 0x04000000L,
            FilesInUse = 0x05000000L,
            ResolveSource = 0x06000000L,
            OutOfDiskSpace = 0x07000000L,
            ActionStart = 0x08000000L,
            ActionData = 0x09000000L,
            Progress = 0x0A000000L,
            CommonData = 0x0B000000L,
            Initialize = 0x0C000000L,
            Terminate = 0x0D000000L,
            ShowDialog = 0x0E000000L,
            FATALEXIT = FatalExit,
            ERROR = Error,
            WARNING = Warning,
            USER = User,
            INFO = Info,
            FILESINUSE = FilesInUse,
            RESOLVESOURCE = ResolveSource,
            OUTOFDISKSPACE = OutOfDiskSpace,
            ACTIONSTART = ActionStart,
            ACTIONDATA = ActionData,
            PROGRESS = Progress,
            COMMONDATA = CommonData,
            PROGRESSSINITIALIZE = Initialize,
            PROGRESSTERMINATE = Terminate,
            // No message carries this type; it stays apart from FatalExit (0).
            NONE = -1L
        }

        /// <summary>
        /// http://msdn.microsoft.com/en-us/library/windows/desktop/aa367690(v=vs.85).aspx
        /// </summary>
        public delegate int MsiInstallUIHandler(IntPtr context, uint messageType,
                                                [MarshalAs(UnmanagedType.LPTStr)] string message);

        const string MSI_LIB = "msi";

        [DllImport(MSI_LIB, CharSet = CharSet.Auto)]
        internal static extern MsiInstallUIHandler MsiSetExternalUI(
            [MarshalAs(UnmanagedType.FunctionPtr)] MsiInstallUIHandler handler, MsiInstallLogMode filter,
            IntPtr context);

        [DllImport(MSI_LIB, CharSet = CharSet.Auto)]
        internal static extern MsiInstallUILevel MsiSetInternalUI(MsiInstallUILevel level, ref IntPtr parentWindow);

        [DllImport(MSI_LIB, CharSet = CharSet.Auto)]
        internal static extern MsiErrorCode MsiInstallProduct(string product, string commandLine);

        [DllImport(MSI_LIB, CharSet = CharSet.Auto)]
        static extern MsiErrorCode MsiEnableLog(uint logMode, string fileName, uint attributes);

        [DllImport(MSI_LIB, CharSet = CharSet.Unicode)]
        static extern int MsiGetProductInfo(string product, string property, [Out] StringBuilder valueBuf, ref int len);

        /// <summary>
        /// Held in a field so the delegate stays reachable while native code keeps its function
        /// pointer; if it were collected, a later callback would call into freed memory.
        /// </summary>
        readonly MsiInstallUIHandler m_Handler;
        readonly MsiInstallUIHandler m_OldHandler;
        readonly MsiInstallUILevel m_OldLevel;
        bool m_IsDisposed = false;
        IntPtr m_Parent = IntPtr.Zero;

        public MSIInstaller(MsiInstallUIHandler handler, string logFilePath)
        {
            m_OldLevel = MsiSetInternalUI(MsiInstallUILevel.None | MsiInstallUILevel.SourceResOnly, ref m_Parent);
            m_Handler = handler;
            m_OldHandler = MsiSetExternalUI(m_Handler, MsiInstallLogMode.ExternalUI, IntPtr.Zero);
            // A null or empty path turns logging off.
            EnableLogging(logFilePath);
        }

        public void Dispose()
        {
            // The flag restores the saved settings only once. Nested instances must be disposed in
            // reverse order: if A saves level L0 and B then saves A's level L1, disposing A and
            // then B leaves L1 in force, not L0.
            if (!m_IsDisposed)
            {
                m_IsDisposed = true;
                MsiSetExternalUI(m_OldHandler, MsiInstallLogMode.None, IntPtr.Zero);
                MsiSetInternalUI(m_OldLevel, ref m_Parent);
            }
        }

        static void EnableLogging(string logFilePath)
        {
            if (string.IsNullOrEmpty(logFilePath))
            {
                MsiEnableLog(0, null, 0);
            }
            else
            {
                MsiEnableLog(INSTALLLOGMODE_VERBOSE | INSTALLLOGMODE_PROPERTYDUMP, logFilePath, INSTALLLOGATTRIBUTES_APPEND);
            }
        }

        /// <summary>
        /// Only null skips the call and reports Success; an empty string still reaches
        /// MsiEnableLog, unlike in EnableLogging.
        /// </summary>
        public MsiErrorCode AddVerboseLoggingFile(string filename)
        {
            return filename == null
                ? MsiErrorCode.Success
                : MsiEnableLog(INSTALLLOGMODE_VERBOSE, filename, INSTALLLOGATTRIBUTES_APPEND);
        }

        public MsiErrorCode ExtractOnlyInstall(string productMsi, string commandLine)
        {
            // Prepends the property: "INSTALLDIR=C:\App" becomes "ARPSYSTEMCOMPONENT=1
            // INSTALLDIR=C:\App", and a null commandLine leaves only the property and a trailing
            // space.
            return Install(productMsi, "ARPSYSTEMCOMPONENT=1 " + commandLine);
        }

        public MsiErrorCode Install(string productMsi, string commandLine)
        {
            s_Log.Info("MSI FilePath: " + productMsi);
            s_Log.Info("MSI CommandLineParameters: " + commandLine);
            var installProduct = MsiInstallProduct(productMsi, commandLine);
            // Only InvalidCommandLine becomes an exception; every other code, success or failure,
            // is returned for the caller to check.
            if (installProduct == MsiErrorCode.InvalidCommandLine)
            {
                throw new ArgumentOutOfRangeException(nameof(commandLine), commandLine,
                                                      "Invalid command line for MSI " + productMsi);
            }

            return installProduct;
        }
    }
}

/*
 * Detects the local Windows version once and builds a matching IWindowsOsVersion object from it.
 * GetWindowsOsVersion holds a cached result under a lock and calls GetWindowsVersion only while
 * that cache is empty. GetWindowsVersion combines Environment.OSVersion, which supplies the major,
 * minor and build numbers, with two native queries. GetVersionExA fills the suite and product-type
 * fields. GetNativeSystemInfo, or GetSystemInfo when that entry point is absent, supplies the
 * processor architecture used for bitness. The major and minor numbers select a Windows 6, Server
 * 2003, XP or 2000 object, and any other combination ends in a WindowsVersionDetectionException.
 */
using System;
using System.Runtime.InteropServices;
using log4net;
using ZalriLio.Profiler.Logging;
using ZalriLio.Profiler.OS;
using ZalriLio.Profiler.OS.Local;

/// <summary>
/// Utility for detecting various OS versions.  Makes some use of System.Environment.OSVersion.
/// </summary>
internal class WindowsVersionInspector : WindowsVersionInspectorBase
{
    /// <summary>
    /// The logger is looked up by this fixed name string, so its entries appear under that name
    /// rather than under this class's own name.
    /// </summary>
    private static readonly ILog Log = LogService.GetLogger("ZalriLio.Profiler.OS.Local.LocalWindowsVersionInspector");

    /// <summary>
    /// Local OS information is immutable while we are running, we can cache this.
    /// </summary>
    private readonly object oSVersionLock = new object();
    /// <summary>
    /// Cached result that stays null until GetWindowsVersion returns without throwing; it is read
    /// and written only inside the lock in GetWindowsOsVersion.
    /// </summary>
    private IWindowsOsVersion osVersion;

    /// <summary>
    /// Runs the full detection on every call, so callers go through GetWindowsOsVersion to run it
    /// once per instance. It returns as soon as a known major/minor pair is matched and throws for
    /// everything else.
    /// </summary>
    private static IWindowsOsVersion GetWindowsVersion()
    {
        //get version using the Windows SDK function, GetVersionEx
        var osVersionInfo = new NativeMethods.OsVersionInfoEx( );
        var os = Environment.OSVersion;
        // GetVersionExA reads this size field to decide how much of the structure to fill, so it
        // has to be set before the call.
        osVersionInfo.StructSize = NativeMethods.OsVersionInfoExSize;
        // A failure here is not fatal, because osSpInfoSuccess is kept. Every later branch that
        // reads SuiteMask or ProductType checks it first and falls back to an Unknown edition or a
        // build-number test.
        var osSpInfoSuccess = NativeMethods.GetVersionExA( ref osVersionInfo );

        if (!osSpInfoSuccess)
        {
            if (Log.IsInfoEnabled)
            {
                // GetLastWin32Error returns the call's error code here because the import is
                // declared with SetLastError = true.
                Log.Info(string.Format("GetVersionExA failed to get OSVERSIONINFOEXA structure with error code {0}.", Marshal.GetLastWin32Error()));
            }
        }

        var systemInfo = new NativeMethods.SystemInfo();
        int bitness = 0;

        try
        {
            // GetNativeSystemInfo reports the machine's architecture even when the process runs
            // under 32-bit emulation. If the entry point is missing, the catch below falls back to
            // GetSystemInfo, which reports the architecture as the process sees it.
            NativeMethods.GetNativeSystemInfo(ref systemInfo);
        }
        catch (EntryPointNotFoundException ex)
        {
            if (Log.IsInfoEnabled)
            {
                Log.Info("Unable to find entry point for GetNativeSystemInfo when determining Windows OS version.", ex);
            }

            NativeMethods.GetSystemInfo(out systemInfo);
        }

        // Only three architecture codes set a bitness. For example, code 9 gives 64 and code 0
        // gives 32, while any other code leaves bitness at 0, and that 0 is passed on unchanged to
        // the version object.
        switch (systemInfo.ProcessorArchitecture)
        {
            case 9: // AMD64
            case 6: // IA64
                bitness = 64;
                break;
            case 0: // Intel
                bitness = 32;
                break;
            default:
                // bitness is zero
                break;
        }

        // The version numbers come from Environment.OSVersion rather than from the native
        // structure, so they are available even when GetVersionExA failed.
        var versionMajor = os.Version.Major;
        var versionMinor = os.Version.Minor;
        var versionBuild = os.Version.Build;

        switch (os.Platform)
        {
            case PlatformID.Win32NT:
            {
                // Major versions 4 and below skip straight to the exception at the end. Above 4,
                // only 5 and 6 are handled, and any other value also reaches that exception.
                if (os.Version.Major > 4)
                {
                    switch (os.Version.Major)
                    {
                        case 6:
                        {
                            // Stays Undefined when GetProductInfo fails or its entry point cannot
                            // be found, so a Windows 6 object is still returned in both cases.
                            var productType = Windows6Edition.Undefined;

                            try
                            {
                                uint typeCode = 0;

                                // The version passed is fixed at 6.0 with service pack 0.0,
                                // whatever minor number the system reported.
                                var getTypeSuccess = NativeMethods.GetProductInfo(
                                    // Windows 6.0
                                    6, 0,
                                    // major and minor service pack version info
                                    0, 0,
                                    ref typeCode);

                                if (!getTypeSuccess)
                                {
                                    if (Log.IsInfoEnabled)
                                    {
                                        Log.Info(string.Format("GetProductInfo failed to get DWORD product type with error code {0}.", Marshal.GetLastWin32Error()));
                                    }
                                }
                                else
                                {
                                    // The raw DWORD is cast straight to the enum, so a code with
                                    // no matching member is kept as an unnamed enum value.
                                    productType = (Windows6Edition)typeCode;
                                }
                            }
                            catch (EntryPointNotFoundException ex)
                            {
                                if (Log.IsInfoEnabled)
                                {
                                    Log.Info("Unable to find entry point for GetProductInfo when determining Windows OS version.", ex);
                                }
                            }

                            // When GetVersionExA succeeded, the server flag is ProductType != 1.
                            // Otherwise it falls back to whether the build number equals 6001, so
                            // build 6000 with a failed call gives false.
                            return new Windows6OsVersion( versionMajor, versionMinor, bitness, osSpInfoSuccess ? osVersionInfo.ProductType != 1 : versionBuild == 6001, productType );
                        }
                        case 5:
                        {
                            // Minor 2 is treated as Server 2003. However, product type 1 without
                            // the 0x400 suite bit returns an XP object instead, so version 5.2 can
                            // yield either class.
                            if (os.Version.Minor == 2)
                            {
                                var edition = WindowsServer2003Edition.Unknown;

                                // Without GetVersionExA data the edition stays Unknown, and a
                                // Server 2003 object is returned with that value.
                                if (osSpInfoSuccess)
                                {
                                    if (osVersionInfo.ProductType != 1)
                                    {
                                        var sku = edition;

                                        // The suite bits are tested in order and the first match
                                        // wins. For example, architecture 9 with SuiteMask 0x82
                                        // passes the 0x80 test first and gives DatacenterX64, not
                                        // EnterpriseX64.
                                        switch (systemInfo.ProcessorArchitecture)
                                        {
                                            case 6: // IA64
                                                // On IA64, when neither 0x80 nor 0x2 is set, sku
                                                // keeps its Unknown starting value, unlike the other
                                                // two branches, which end in Standard.
                                                if ((osVersionInfo.SuiteMask & 0x80) != 0)
                                                {
                                                    sku = WindowsServer2003Edition.DatacenterIA64;
                                                }
                                                else if ((osVersionInfo.SuiteMask & 0x2) != 0)
                                                {
                                                    sku = WindowsServer2003Edition.EnterpriseIA64;
                                                }
                                                break;
                                            case 9: // AMD64
                                                if ((osVersionInfo.SuiteMask & 0x80) != 0)
                                                {
                                                    sku = WindowsServer2003Edition.DatacenterX64;
                                                }
                                                else if ((osVersionInfo.SuiteMask & 0x2) != 0)
                                                {
                                                    sku = WindowsServer2003Edition.EnterpriseX64;
                                                }
                                                else
                                                {
                                                    sku = WindowsServer2003Edition.Standard;
                                                }
                                                break;
                                            default:
                                                // The 0x4000 bit is checked before 0x80, so a mask
                                                // with both bits set gives ComputeCluster.
                                                if ((osVersionInfo.SuiteMask & 0x4000) != 0)
                                                {
                                                    sku = WindowsServer2003Edition.ComputeCluster;
                                                }
                                                else if ((osVersionInfo.SuiteMask & 0x80) != 0)
                                                {
                                                    sku = WindowsServer2003Edition.Datacenter;
                                                }
                                                else if ((osVersionInfo.SuiteMask & 0x2) != 0)
                                                {
                                                    sku = WindowsServer2003Edition.Enterprise;
                                                }
                                                else if ((osVersionInfo.SuiteMask & 0x400) != 0)
                                                {
                                                    sku = WindowsServer2003Edition.Web;
                                                }
                                                else
                                                {
                                                    sku = WindowsServer2003Edition.Standard;
                                                }
                                                break;
                                        }

                                        edition = sku;
                                    }
                                    else
                                    {
                                        // Product type 1 on 5.2 with the 0x400 bit still counts as
                                        // Server 2003 Web. Otherwise it is reported as XP: Home
                                        // when the 0x200 bit is set, Professional when it is not.
                                        if ((osVersionInfo.SuiteMask & 0x400) != 0)
                                        {
                                            edition = WindowsServer2003Edition.Web;
                                        }
                                        else
                                        {
                                            var type =
                                                (osVersionInfo.SuiteMask & 0x200) != 0
                                                    ? WindowsXPEdition.Home
                                                    : WindowsXPEdition.Professional;

                                            return new WindowsXpOsVersion(os.Version.Major, os.Version.Minor, bitness,
                                                                          type);
                                        }
                                    }
                                }

                                return new WindowsServer2003OsVersion(os.Version.Major, os.Version.Minor, bitness, edition);
                            }
                            else if (os.Version.Minor == 1)
                            {
                                // Stays Unknown when GetVersionExA failed; otherwise the 0x200
                                // suite bit alone separates Home from Professional.
                                var type = WindowsXPEdition.Unknown;

                                if (osSpInfoSuccess)
                                {
                                    type = (osVersionInfo.SuiteMask & 0x200) != 0 ? WindowsXPEdition.Home : WindowsXPEdition.Professional;
                                }

                                return new WindowsXpOsVersion(os.Version.Major, os.Version.Minor, bitness, type);
                            }
                            else if (os.Version.Minor == 0)
                            {
                                // Product type 1 gives Professional. Any other type is graded by
                                // suite bits, with 0x80 tested before 0x2, and with neither set it
                                // is plain Server.
                                var type = Windows2000Edition.Unknown;

                                if (osSpInfoSuccess)
                                {
                                    if (osVersionInfo.ProductType == 1)
                                    {
                                        type = Windows2000Edition.Professional;
                                    }
                                    else
                                    {
                                        if ((osVersionInfo.SuiteMask & 0x80) != 0)
                                        {
                                            type = Windows2000Edition.DatacenterServer;
                                        }
                                        else if ((osVersionInfo.SuiteMask & 0x2) != 0)
                                        {
                                            type = Windows2000Edition.AdvancedServer;
                                        }
                                        else
                                        {
                                            type = Windows2000Edition.Server;
                                        }
                                    }
                                }

                                // Unlike the other branches, no bitness is passed for version 5.0.
                                return new Windows2000OsVersion(os.Version.Major, os.Version.Minor, type);
                            }
                        }
                            // Reached for major version 5 with a minor number other than 0, 1 or
                            // 2, and leads to the exception below.
                            break;
                    }
                }
            }
            break;

            case PlatformID.Win32S:
            case PlatformID.Unix:
            default:
            {
                // fall-through
                break;
            }
        }

        // Reached for every platform other than Win32NT and for every NT version not returned
        // above.
        throw new WindowsVersionDetectionException(LocalWindowsVersionInspectorStrings.Err_WindowsTooOld);
    }

    /// <summary>
    /// Returns the appropriate implementation
    /// </summary>
    /// <returns>The detected Windows version</returns>
    public override IWindowsOsVersion GetWindowsOsVersion()
    {
        // The lock makes concurrent first calls wait, so detection and its log entry happen once.
        // If GetWindowsVersion throws, osVersion stays null and the next call tries again.
        lock (oSVersionLock)
        {
            if (osVersion == null)
            {
                osVersion = GetWindowsVersion();
                // The detected version is logged at Warn level, so it appears whenever warnings
                // are enabled.
                if (Log.IsWarnEnabled)
                    Log.Warn("Detected Windows version: " + osVersion);
            }

            return osVersion;
        }
    }

    #region P/Invoke

    /// <summary>
    /// Class having static methods
    /// </summary>
    internal class NativeMethods
    {
        /// <summary>
        /// SetLastError = true lets callers read the Win32 error through Marshal.GetLastWin32Error
        /// after a false return.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetVersionExA", SetLastError = true)]
        internal static extern bool GetVersionExA(ref OsVersionInfoEx lpVersionInformation);

        /// <summary>
        /// Called inside a try block, because a missing entry point raises
        /// EntryPointNotFoundException, which triggers the GetSystemInfo fallback.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetNativeSystemInfo", SetLastError = true)]
        internal static extern void GetNativeSystemInfo(ref SystemInfo lpSystemInfo);

        [DllImport("kernel32.dll", EntryPoint = "GetSystemInfo", SetLastError = true)]
        internal static extern void GetSystemInfo(out SystemInfo lpSystemInfo);

        /// <summary>
        /// Also called inside a try block for EntryPointNotFoundException; the product code comes
        /// back through the ref parameter only when the call returns true.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetProductInfo", SetLastError = true)]
        internal static extern bool GetProductInfo(uint osMajorVersion, uint osMinorVersion, uint spMajorVersion,
                                                   uint spMinorVersion, ref uint productType);

        #region constants

        /// <summary>
        /// Written into OsVersionInfoEx.StructSize before each GetVersionExA call, so it has to
        /// match the marshalled size of that structure.
        /// </summary>
        internal static uint OsVersionInfoExSize = 156;

        #endregion constants

        #region structures

        // for GetVersionExA
        internal struct OsVersionInfoEx
        {
            public uint StructSize;
            public uint MajorVersion;
            public uint MinorVersion;
            public uint BuildNumber;
            public uint PlatformId;
            /// <summary>
            /// The service pack name is marshalled as a fixed inline buffer of 128 characters,
            /// matching the ANSI form of the call.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string ServicePackName;
            public ushort ServicePackMajor;
            public ushort ServicePackMinor;
            /// <summary>
            /// SuiteMask and ProductType are the only fields of this structure that
            /// GetWindowsVersion reads.
            /// </summary>
            public ushort SuiteMask;
            public byte ProductType;
            public byte Reserved;
        }

        internal struct SystemInfo
        {
            /// <summary>
            /// ProcessorArchitecture is the only field of SystemInfo that the detection code reads.
            /// </summary>
            public ushort ProcessorArchitecture;
            public ushort Reserved;
            public uint PageSize;
            public IntPtr MinimumApplicationAddress;
            public IntPtr MaximumApplicationAddress;
            public IntPtr ActiveProcessorMask;
            public uint NumberOfProcessors;
            public uint ProcessorType;
            public uint AllocationGranularity;
            public ushort ProcessorLevel;
            public ushort ProcessorRevision;
        }

        #endregion structures
    }

    #endregion
}

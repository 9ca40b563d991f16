#region

using System;
using System.Runtime.InteropServices;

#endregion

// ReSharper disable InconsistentNaming

namespace ZalriLio.SQLPrompt.Utilities.Interop
{
    /// <summary>
    /// Declarations for the Windows Restart Manager API, used to find which processes hold a file
    /// open. Structure layouts and enum values must match the native definitions exactly, or
    /// marshalling returns garbage.
    /// </summary>
    public class InteropHelper
    {
        #region

        /// <summary>
        /// Starts a new Restart Manager session. A Restart Manager session can 
        /// contain the list of resources (files, processes and services) that 
        /// will be checked to see if they are locked.
        /// 
        /// See: http://msdn.microsoft.com/en-us/library/windows/desktop/
        ///                          aa373685(v=vs.85).aspx
        /// 
        /// </summary>
        /// <param name="pSessionHandle">
        /// Parameter: pSessionHandle
        /// Type: [out] DWORD*
        /// A handle to a Restart Manager session.
        /// </param>
        /// <param name="dwSessionFlags">
        /// Parameter: dwSessionFlags
        /// Type: __reserved DWORD
        /// Reserved. This parameter should be 0.
        /// </param>
        /// <param name="strSessionKey">
        /// Parameter: strSessionKey
        /// Type: __reserved WCHAR*
        /// Reserved. This is a session key. The size of the buffer, including 
        /// the L"" terminating character, is CCH_RM_SESSION_KEY+ 1.
        /// </param>
        #endregion
        [DllImport("rstrtmgr.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern int
            RmStartSession(
                out uint pSessionHandle,
                int dwSessionFlags,
                string strSessionKey
            );

        #region

        /// <summary>
        /// (from: http://msdn.microsoft.com/en-us/library/windows/desktop/aa373683(v=vs.85).aspx)
        /// Maximum size, in characters, of a service short name. This size 
        /// includes a terminating L"".
        /// </summary>
        #endregion
        public const int CchRmMaxSvcName = 63;

        /// <summary>
        /// Values mirror the native RM_APP_TYPE, so the numbering must not change. Members after
        /// RmUnknownApp count up implicitly from 1.
        /// </summary>
        public enum RM_APP_TYPE
        {
            /// <summary>
            /// Zero is what an uninitialised ApplicationType field reads as.
            /// </summary>
            RmUnknownApp = 0,
            RmMainWindow,
            RmOtherWindow,
            RmService,
            RmExplorer,
            RmConsole,
            /// <summary>
            /// RmCritical sits apart at 1000 rather than following on, so it must keep its explicit
            /// value.
            /// </summary>
            RmCritical = 1000
        }
        #region

        /// <summary>
        /// Ends the Restart Manager session.
        /// 
        /// You must call the RmStartSession function before you can end a Restart 
        /// Manager session.
        /// 
        /// See http://msdn.microsoft.com/en-us/library/windows/desktop/
        ///                           aa373677(v=vs.85).aspx
        /// </summary>
        /// <param name="dwSessionHandle">
        /// Parameter: dwSessionHandle
        /// Type: [in] DWORD
        /// A handle to the Restart Manager session. The RmStartSession function 
        /// returns this handle.
        /// </param>
        /// <returns>ERROR_SUCCESS or a system error code</returns>
        #endregion
        [DllImport("rstrtmgr.dll")]
        public static extern int RmEndSession(uint dwSessionHandle);

        #region

        /// <summary>
        /// Determines the list of processes using resources that must be shut down 
        /// to restart them.
        /// 
        /// RmEndList does not list processes that are using resources but were not 
        /// shut down by Restart Manager. These are processes that called the 
        /// RmRegisterResources function to register the resource but did not shut 
        /// down when requested by Restart Manager.
        /// 
        /// See: http://msdn.microsoft.com/en-us/library/windows/desktop/aa373661%28v=vs.85%29.aspx
        /// </summary>
        /// <param name="dwSessionHandle">
        /// Parameter: dwSessionHandle
        /// Type: [in] DWORD
        /// A handle to the Restart Manager session. The RmStartSession function 
        /// returns this handle.
        /// </param>
        /// <param name="pnProcInfoNeeded">
        /// Parameter: pnProcInfoNeeded
        /// Type: [out] UINT*
        /// The total number of processes that the Restart Manager detected. This 
        /// number includes both processes that must be shut down to allow the 
        /// restart to proceed and processes that can be closed but not restarted.
        /// 
        /// Pass NULL in the pnProcInfoNeeded parameter to determine the number 
        /// of processes that must be stored in the rgAffectedApps array. Specify 
        /// the value of pnProcInfoNeeded in the pnProcInfo parameter.
        /// 
        /// </param>
        /// <param name="pnProcInfo">
        /// Parameter: pnProcInfo
        /// Type: [in, out] UINT*
        /// The number of elements allocated in the rgAffectedApps array. On output,
        /// the number of elements that the Restart Manager object returned in the rgAffectedApps array.
        /// </param>
        /// <param name="rgAffectedApps">
        /// Parameter: rgAffectedApps
        /// Type: [out] RM_PROCESS_INFO*
        /// An array large enough to hold the number of RM_PROCESS_INFO structures 
        /// specified by the pnProcInfo parameter.
        /// 
        /// For information about the contents of the array, see the RM_PROCESS_INFO 
        /// structure.
        /// </param>
        /// <param name="lpdwRebootReasons">
        /// Parameter: lpdwRebootReasons
        /// Type: [in, out] LPDWORD
        /// A Restart Manager error code if the RmGetList function fails with 
        /// ERROR_FAIL_RESTART, indicating that one or more processes could not 
        /// be restarted.
        /// 
        /// If RmGetList succeeds, this parameter contains the reasons that the 
        /// indicated reboot is required. 
        /// </param>
        /// <returns>
        /// A Restart Manager system error code. If the function succeeds, the return value is ERROR_SUCCESS. If the function fails, it can return one of the following system error codes.
        /// Return code     Description
        ///     
        /// ERROR_BAD_ARGUMENTS      160 (0xA0)  One or more of the function arguments are not valid. 
        /// ERROR_BROKEN_PIPE    109 (0x6D)  The pipe has been ended. 
        /// ERROR_GEN_FAILURE    31 (0x1F)   A device attached to the system is not functioning. 
        /// ERROR_INVALID_HANDLE     6 (0x6)     An invalid handle was specified. 
        /// ERROR_MAX_SESSIONS_REACHED   353 (0x161) The maximum number of restart manager sessions that can be concurrently open has been exceeded.
        /// Restart Manager can currently open a maximum of 64 sessions, including both private and shared sessions.
        /// ERROR_MORE_DATA      234 (0xEA)  More data is available. 
        /// ERROR_NOT_ENOUGH_MEMORY  8 (0x8) Not enough storage is available to process this command. 
        /// ERROR_OUTOFMEMORY    14 (0xE)
        /// ERROR_SEM_TIMEOUT    121 (0x79)  The semaphore timeout period has expired. 
        /// 
        /// </returns>
        #endregion
        [DllImport("rstrtmgr.dll")]
        public static extern int RmGetList(uint dwSessionHandle,
            out uint pnProcInfoNeeded,
            ref uint pnProcInfo,
            [In, Out] RM_PROCESS_INFO[] rgAffectedApps,
            ref RM_REBOOT_REASON lpdwRebootReasons);

        #region

        /// <summary>
        /// The RmRegisterResources function registers resources with a Restart Manager session. 
        /// The caller can then use the RmGetList function to determine all applications 
        /// and services that are using the resources and must be restarted. 
        /// 
        /// After determining the list of applications and services that must be shut down, 
        /// the resources should no longer be registered to the session. 
        /// Double registration of resources with applications or services and the Restart Manager can lead to unpredictable behavior.
        /// 
        /// Note that the caller cannot shut down the applications and services 
        /// that are using the resources registered with a Restart Manager session. 
        /// Only the Restart Manager object can initiate the shutdown.
        /// 
        /// Requires Vista +
        /// 
        /// See http://msdn.microsoft.com/en-us/library/windows/desktop/aa373546(v=vs.85).aspx to implement
        /// </summary>
        /// <param name="dwSessionHandle">
        /// C++ Description:
        /// Parameter: dwSessionHandle
        /// Type: [in] DWORD
        /// A handle to the Restart Manager session. 
        /// The RmStartSession function returns this handle.
        /// </param>
        /// <param name="nFiles">
        /// C++ Description:
        /// Parameter: nFiles
        /// Type: [in] UINT
        /// The number of files being registered.
        /// </param>
        /// <param name="rgsFilenames">
        /// C++ Description:
        /// Parameter: rgsFilenames
        /// Type: [in, optional] LPCWSTR*
        /// A pointer to an array of null-terminated strings that contain the full path of each file being registered (for example, "c:\temp\myapp.exe"). 
        /// This parameter can be NULL.
        /// </param>
        /// <param name="nApplications">
        /// C++ Description:
        /// Parameter: nApplications
        /// Type: [in] UINT
        /// The number of processes being registered.
        /// </param>
        /// <param name="rgApplications">
        /// C++ Description:
        /// Parameter: rgApplications
        /// Type: [in, size_is(nApplications), optional] RM_UNIQUE_PROCESS*
        /// An array of RM_UNIQUE_PROCESS structures. This array contains the unique process identifier for each process being registered. 
        /// This parameter can be NULL.
        /// </param>
        /// <param name="nServices">
        /// C++ Description:
        /// Parameter: nServices
        /// Type: [in] UINT
        /// The number of services being registered.
        /// </param>
        /// <param name="rgsServiceNames">
        /// Parameter: rgsServiceNames
        /// Type: [in, optional] LPCWSTR*
        /// An array of null-terminated strings that contain the short service names for the processes being registered (for example, kmsvc). 
        /// This parameter can be NULL.
        /// </param>
        /// <returns>If the function succeeds, the return value is ERROR_SUCCESS. If the return value is ERROR_MAX_SESSIONS_REACHED, the session could not be joined due to the maximum number of restart manager sessions that can be concurrently open. RM currently allows a maximum of 64 sessions, including both private and shared sessions. The caller can wait for another session to end and retry joining the session. If the function fails, the return value is a system error code.
        /// 
        /// ERROR_SEM_TIMEOUT occurs when the RmRegisterResources function fails in the initial call to the function or when the Restart Manager service terminates an SVCHOST process whose individual services are registered for restart. This error can occur for any critical service contained by the SVCHOST. However, the error should not occur for user mode services.</returns>
        #endregion
        [DllImport("rstrtmgr.dll", CharSet = CharSet.Unicode)]
        public static extern int RmRegisterResources(
            uint dwSessionHandle,
            uint nFiles,
            string[] rgsFilenames,
            uint nApplications,
            [In] RM_UNIQUE_PROCESS[] rgApplications,
            uint nServices,
            string[] rgsServiceNames);

        /// <summary>
        /// Flag values that can be OR-ed together, which is why each is a distinct power of two.
        /// Compare against them with bitwise tests, not equality.
        /// </summary>
        public enum RM_REBOOT_REASON : uint
        {
            /// <summary>
            /// None is zero, so it means no reboot reason bits are set.
            /// </summary>
            RmRebootReasonNone = 0x0,
            RmRebootReasonPermissionDenied = 0x1,
            RmRebootReasonSessionMismatch = 0x2,
            RmRebootReasonCriticalProcess = 0x4,
            RmRebootReasonCriticalService = 0x8,
            RmRebootReasonDetectedSelf = 0x10
        }

        /// <summary>
        /// Sequential layout with Unicode strings matches the native wide-character structure that
        /// RmGetList fills, one element per affected process.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct RM_PROCESS_INFO
        {
            /// <summary>
            /// The embedded process id and start time together identify a process even after its id
            /// is reused.
            /// </summary>
            public RM_UNIQUE_PROCESS Process;

            /// <summary>
            /// Fixed inline buffer of CchRmMaxAppName + 1 = 256 characters. The size must match the
            /// native field or every later field is read from the wrong offset.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr,
                SizeConst = CchRmMaxAppName + 1)]
            public string strAppName;

            /// <summary>
            /// Inline buffer of CchRmMaxSvcName + 1 = 64 characters, sized like strAppName for the
            /// same reason.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr,
                SizeConst = CchRmMaxSvcName + 1)]
            public string strServiceShortName;

            /// <summary>
            /// Read as a raw native value, so it can hold numbers not named in RM_APP_TYPE.
            /// </summary>
            public RM_APP_TYPE ApplicationType;
            /// <summary>
            /// Kept as a raw status bitmask from the native structure.
            /// </summary>
            public uint AppStatus;
            /// <summary>
            /// Terminal Services session id of the process.
            /// </summary>
            public uint TSSessionId;
            /// <summary>
            /// Marshalled as a four-byte Win32 BOOL rather than a one-byte bool, which keeps the
            /// structure size aligned with the native one.
            /// </summary>
            [MarshalAs(UnmanagedType.Bool)]
            public bool bRestartable;
        }
        #region

        /// <summary>
        /// (from: http://msdn.microsoft.com/en-us/library/windows/desktop/aa373683(v=vs.85).aspx)
        /// Maximum size, in characters, of a process name. This size 
        /// includes a terminating L"".
        /// </summary>
        #endregion
        public const int CchRmMaxAppName = 255;

        #region

        /// <summary>
        /// RM_UNIQUE_PROCESS
        /// Contains the unique process identifier for an affected application and the time it started.
        /// </summary>
        #endregion
        public struct RM_UNIQUE_PROCESS
        {
            /// <summary>
            /// Declared as int although the native field is an unsigned DWORD. Ids above
            /// int.MaxValue would read as negative numbers.
            /// </summary>
            public int dwProcessId;
            /// <summary>
            /// Start time as a FILETIME split into two 32-bit halves; TimeExtensions.ToDateTime
            /// turns it into a DateTime.
            /// </summary>
            public System.Runtime.InteropServices.ComTypes.FILETIME ProcessStartTime;
        }
    }
}

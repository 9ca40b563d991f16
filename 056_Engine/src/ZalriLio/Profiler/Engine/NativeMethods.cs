/*
 * Declares managed mirrors of Win32 structures for interop. Structs default to sequential layout,
 * so the field order and the 4-byte int fields must match the native definitions exactly.
 */
using System;
using System.Runtime.InteropServices;

namespace ZalriLio.Profiler.Engine {
    #region Profile Structures

    public struct PROFILEINFO {
        public int dwSize;
        public int dwFlags;
        [MarshalAs( UnmanagedType.LPWStr )]
        public string lpUserName;
        public string lpProfilePath;
        public string lpDefaultPath;
        public string lpServerName;
        public string lpPolicyPath;
        public IntPtr hProfile;
    }

    /// <summary>
    /// Seven ints, filled by ControlService when ServiceControl stops a service.
    /// </summary>
    public struct SERVICE_STATUS {
        public int dwServiceType;
        public int dwCurrentState;
        public int dwControlsAccepted;
        public int dwWin32ExitCode;
        public int dwServiceSpecificExitCode;
        public int dwCheckPoint;
        public int dwWaitHint;
    };

    /// <summary>
    /// Nine ints, 36 bytes; ServiceControl sizes its QueryServiceStatusEx buffer from this struct
    /// and reads dwCurrentState from it.
    /// </summary>
    public struct SERVICE_STATUS_PROCESS {
        public int dwServiceType;
        public int dwCurrentState;
        public int dwControlsAccepted;
        public int dwWin32ExitCode;
        public int dwServiceSpecificExitCode;
        public int dwCheckPoint;
        public int dwWaitHint;
        public int dwProcessId;
        public int dwServiceFlags;
    };

    #endregion Profile Structures
}

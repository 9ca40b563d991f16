using System;
using System.Runtime.InteropServices;

namespace ZalriLio.SQLPrompt.Utilities.Interop
{
    /// <summary>
    /// Defines various common Win32 error numbers (these are typically returned in the HResult property of exceptions).
    /// See http://msdn.microsoft.com/en-au/library/ms681381(v=vs.85).aspx for a complete list of error codes.
    /// See http://referencesource.microsoft.com/#mscorlib/system/io/__error.cs for clues on how to interpret exception Result codes.
    /// </summary>
    public static class WinError
    {
        /// <summary>
        /// The operation completed successfully.
        /// </summary>
        public const int ErrorSuccess = 0;

        /// <summary>
        /// Access is denied.
        /// </summary>
        public const int ErrorAccessDenied = 5;

        /// <summary>
        /// The process cannot access the file because it is being used by another process.
        /// </summary>
        public const int ErrorSharingViolation = 32;

        /// <summary>
        /// The process cannot access the file because another process has locked a portion of the file.
        /// </summary>
        public const int ErrorLockViolation = 33;

        /// <summary>
        /// More data is available.
        /// </summary>
        public const int ErrorMoreData = 234;

        /// <summary>
        /// Gets the Win32 error code from an exception.
        /// </summary>
        public static int GetErrorCodeFromException(Exception exception)
        {
            // Keeps only the low 16 bits of the HRESULT, which is where a Win32 code sits in a
            // wrapped error. For example, 0x80070020 yields 32, ErrorSharingViolation. An
            // exception with no Win32 origin still yields its low 16 bits, so the result is only
            // meaningful for Win32-derived failures.
            return Marshal.GetHRForException(exception) & 0xffff;
        }
    }
}

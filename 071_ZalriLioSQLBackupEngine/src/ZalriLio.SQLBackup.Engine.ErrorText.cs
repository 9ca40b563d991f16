/*
 * Supplies the engine's user-facing error strings and turns Windows system error codes into
 * message text. Each string property reads a resource through the generated Properties.Resources
 * class on every access, so nothing is cached here. GetWindowsSystemErrorText calls the Win32
 * FormatMessage function so the system allocates and fills a buffer. It then copies that buffer
 * into a managed string and releases it with LocalFree. DelphiMarshaller.ParseErrorMessage uses it
 * for <WINERROR> codes.
 */
using System;
using System.Runtime.InteropServices;

namespace ZalriLio.SQLBackup.Engine
{
    /// <summary>
    /// With no access modifier the class is internal, so its public members are reachable only
    /// inside this assembly.
    /// </summary>
    class ErrorText
    {
        /// <summary>
        /// FormatMessage flags, combined with | below. ALLOCATE_BUFFER makes the system allocate
        /// the output buffer and store its address in lpBuffer, and that buffer must later be freed
        /// with LocalFree.
        /// </summary>
        private const uint FORMAT_MESSAGE_ALLOCATE_BUFFER = 0x00000100;
        /// <summary>
        /// IGNORE_INSERTS leaves %1-style placeholders in the text as they are, which is needed
        /// because no Arguments are passed.
        /// </summary>
        private const uint FORMAT_MESSAGE_IGNORE_INSERTS = 0x00000200;
        /// <summary>
        /// FROM_SYSTEM looks the id up in the system message table, so lpSource is not used and is
        /// passed as IntPtr.Zero.
        /// </summary>
        private const uint FORMAT_MESSAGE_FROM_SYSTEM = 0x00001000;

        /// <summary>
        /// Resource-backed messages follow; this one is internal, while the rest are declared
        /// public.
        /// </summary>
        internal static string InsertNotSupported
        {
            get { return Properties.Resources.ErrorText_InsertNotSupported; }
        }

        public static string RemoveAtNotSupported
        {
            get { return Properties.Resources.ErrorText_RemoveAtNotSupported; }
        }

        public static string ItemSetNotSupported
        {
            get { return Properties.Resources.ErrorText_ItemSetNotSupported; }
        }

        public static string ExceptionThrownDuringConnection
        {
            get { return Properties.Resources.ErrorText_ExceptionThrownDuringConnection; }
        }

        public static string AddNotSupported
        {
            get { return Properties.Resources.ErrorText_AddNotSupported; }
        }

        public static string ClearNotSupported
        {
            get { return Properties.Resources.ErrorText_ClearNotSupported; }
        }

        public static string CopyToNotSupported
        {
            get { return Properties.Resources.ErrorText_CopyToNotSupported; }
        }

        public static string RemoveNotSupported
        {
            get { return Properties.Resources.ErrorText_RemoveNotSupported; }
        }

        public static string RowNotPresentInCache
        {
            get { return Properties.Resources.ErrorText_RowNotPresentInCache; }
        }

        public static string CreateTempTableFailed
        {
            get { return Properties.Resources.ErrorText_CreateTempTableFailed; }
        }

        public static string InsertIntoTempTableFailed
        {
            get { return Properties.Resources.ErrorText_InsertIntoTempTableFailed; }
        }

        /// <summary>
        /// Property and resource names differ in places: this property reads
        /// ErrorText_RowCountNotZero, and TemporaryTableCouldCurrentBeInUse reads
        /// ErrorText_TempTableCouldCurrentlyBeUse, so search by resource key when editing the
        /// resources.
        /// </summary>
        public static string RowCountIsNotZero
        {
            get { return Properties.Resources.ErrorText_RowCountNotZero; }
        }

        public static string ExceptionThownDuringAssertion
        {
            get { return Properties.Resources.ErrorText_ExceptionThrownDuringAssertion; }
        }

        public static string TemporaryTableCouldCurrentBeInUse
        {
            get { return Properties.Resources.ErrorText_TempTableCouldCurrentlyBeUse; }
        }

        public static string NoColumnsProvided
        {
            get { return Properties.Resources.ErrorText_NoColumnsProvided; }
        }

        public static string ActivityHistoryListSetNotSupported
        {
            get { return Properties.Resources.ErrorText_ActivityHistoryListSetNotSupported; }
        }

        public static string ConnectionAlreadyMade
        {
            get { return Properties.Resources.ErrorText_ConnectionAlreadyMade; }
        }

        public static string BackupJobStepIsNotBackupJob
        {
            get { return Properties.Resources.ErrorText_BackupJobStepIsNotBackupJob; }
        }

        public static string CannotInitLocalDataStore
        {
            get { return Properties.Resources.ErrorText_CannotInitLocalDataStore; }
        }

        public static string PleaseCallBeginEdit
        {
            get { return Properties.Resources.ErrorText_PleaseCallBeginEdit; }
        }

        public static string AlreadyEditingObject
        {
            get { return Properties.Resources.ErrorText_AlreadyEditingObject; }
        }

        public static string EndEditOnNewJob
        {
            get { return Properties.Resources.ErrorText_EndEditOnNewJob; }
        }

        public static string UnknownItemInListHistory
        {
            get { return Properties.Resources.ErrorText_UnknownItemInListHistory; }
        }

        public static string EndEditOnNewJobStep
        {
            get { return Properties.Resources.ErrorText_EndEditOnNewJobStep; }
        }

        public static string EndEditOnNewSchedule
        {
            get { return Properties.Resources.ErrorText_EndEditOnNewSchedule; }
        }

        public static string ServerNotYetConnected
        {
            get { return Properties.Resources.ErrorText_ServerNotYetConnected; }
        }

        public static string ServerSettingsNotYetAvailible
        {
            get { return Properties.Resources.ErrorText_ServerSettingsNotYetAvailible; }
        }

        public static string CannotLoadFromDisk
        {
            get { return Properties.Resources.ErrorText_CannotLoadFromDisk; }
        }

        public static string JobUpdateFailed
        {
            get { return Properties.Resources.ErrorText_JobUpdateFailed; }
        }

        public static string AddingJobServerFailed
        {
            get { return Properties.Resources.ErrorText_AddingJobServerFailed; }
        }

        public static string CouldNotStartJob
        {
            get { return Properties.Resources.ErrorText_CouldNotStartJob; }
        }

        public static string CouldNotStopJob
        {
            get { return Properties.Resources.ErrorText_CouldNotStopJob; }
        }

        public static string ScheduleUpdateFailed
        {
            get { return Properties.Resources.ErrorText_ScheduleUpdateFailed; }
        }

        public static string JobStepUpdateFailed
        {
            get { return Properties.Resources.ErrorText_JobStepUpdateFailed; }
        }

        public static string DatabaseParentMustBeServer
        {
            get { return Properties.Resources.ErrorText_DatabaseParentMustBeServer; }
        }

        public static string BackupFileBackedUpServerNotFound
        {
            get { return Properties.Resources.ErrorText_BackupFileBackedUpServerNotFound; }
        }

        public static string BackupFileBackedUpServerNotAvailable
        {
            get { return Properties.Resources.ErrorText_BackupFileBackedUpServerNotAvailable; }
        }

        public static string BackupFileBackedUpDatabaseNotFound
        {
            get { return Properties.Resources.ErrorText_BackupFileBackedUpDatabaseNotFound; }
        }

        /// <summary>
        /// Gets a Windows system error message.
        /// </summary>
        /// <param name="systemErrorCode">The Windows system error code.</param>
        /// <returns>A string containing the error message.</returns>
        internal static string GetWindowsSystemErrorText(uint systemErrorCode)
        {
            IntPtr buffer;
            // Language id 0 lets the system choose the language, and nSize 0 is the minimum size
            // to allocate. The return value is the number of characters written, not counting the
            // terminating null.
            uint numChars = FormatMessage(FORMAT_MESSAGE_ALLOCATE_BUFFER |
                                          FORMAT_MESSAGE_FROM_SYSTEM |
                                          FORMAT_MESSAGE_IGNORE_INSERTS,
                                          IntPtr.Zero, systemErrorCode, 0, out buffer, 0, IntPtr.Zero);

            // Zero means the call failed, for example for an id with no system message, and this
            // path frees nothing.
            if (numChars == 0)
            {
                // If the error can not be formatted, return an empty string.
                return "";
            }

            // Auto decoding matches the CharSet.Auto import, so the text FormatMessage wrote is
            // read with the same character width, up to the terminating null.
            string msg = Marshal.PtrToStringAuto(buffer);

            // Called only after the text has been copied into the managed string, which no longer
            // depends on the buffer; without this call every lookup would leave the system
            // allocation behind.
            LocalFree(buffer);

            return msg;
        }

        /// <summary>
        /// Formats a system message using the Windows API.
        /// </summary>
        [DllImport(@"kernel32.dll", CharSet=CharSet.Auto, SetLastError=true)]
        private static extern uint FormatMessage(
            uint dwFlags,
            IntPtr lpSource,
            uint dwMessageId,
            uint dwLanguageId,
            out IntPtr lpBuffer,
            uint nSize,
            IntPtr Arguments);

        /// <summary>
        /// Releases the buffer FormatMessage allocated; the returned handle is ignored by the
        /// caller.
        /// </summary>
        [DllImport(@"kernel32.dll", CharSet=CharSet.Auto, SetLastError=true)]
        private static extern System.IntPtr LocalFree(IntPtr hMem);
    }
}

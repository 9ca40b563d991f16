using System;
using System.Data.SqlClient;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SQLBackup.Engine
{
    /// <summary>
    /// Provides support for raising and handling server-side errors originating
    /// in the SQL Backup server component.
    /// </summary>
    internal class ServerComponentErrors
    {
        /// <summary>
        /// Component's Initialisation.
        /// </summary>
        public const int Error_InitialisingIPC = 5000;

        /// <summary>
        /// Unable to open the server's service's event.
        /// </summary>
        public const int Error_OpeningSQBServiceEvent = 5110;

        /// <summary>
        /// Unable to initialise the server's service's event.
        /// </summary>
        public const int Error_SettingServerEvent = 5120;

        /// <summary>
        /// Unable to start the SQB Service.
        /// </summary>
        public const int Error_StartingService = 5145;

        /// <summary>
        /// Unable to start the SQB Service - check you have sufficient rights to start Windows services.
        /// </summary>
        public const int Error_StartingServiceRights = 5146;

        /// <summary>
        /// Unable to query the SQB Service's status.
        /// </summary>
        public const int Error_QueryServiceStatus = 5147;

        /// <summary>
        /// Unable to open semaphore.
        /// </summary>
        public const int Error_OpenSemaphore = 5150;

        /// <summary>
        /// Unable to acquire exclusive access.
        /// </summary>
        public const int Error_GetSemaphore = 5160;

        /// <summary>
        /// Unable to release exclusive access.
        /// </summary>
        public const int Error_ReleaseSemaphore = 5170;

        /// <summary>
        /// Unable to close semaphore.
        /// </summary>
        public const int Error_CloseSemaphore = 5175;

        /// <summary>
        /// Unable to open memory mapped file.
        /// </summary>
        public const int Error_OpeningMemoryMappedFile = 5210;

        /// <summary>
        /// Unable to map view of memory mapped file.
        /// </summary>
        public const int Error_MappingViewOfMemoryMappedFile = 5220;

        /// <summary>
        /// Unable to unmap view of memory mapped file.
        /// </summary>
        public const int Error_UnamappingViewOfMemoryMappedFile = 5222;

        /// <summary>
        /// Unable to close memory mapped file.
        /// </summary>
        public const int Error_ClosingMemoryMappedFile = 5225;

        /// <summary>
        /// The service did not acknowledge receipt of the data, message cannot be sent to the client at this time.
        /// </summary>
        public const int Error_ServiceDidNotAcknowledgeReceiptOfData = 5240;

        /// <summary>
        /// Unable to connect to Service Control Manager / insufficient access rights.
        /// </summary>
        public const int Error_ConnectingToServiceControlManager = 5250;

        /// <summary>
        /// Unable to connect to Service.
        /// </summary>
        public const int Error_ConnectingToService = 5260;

        /// <summary>
        /// Service no longer running.
        /// </summary>
        public const int Error_ServiceNoLongerRunning = 5270;

        /// <summary>
        /// Unable to close the service manager.
        /// </summary>
        public const int Error_ClosingServiceManager = 5276;

        /// <summary>
        /// Unable to close the client event.
        /// </summary>
        public const int Error_ClosingClientEventHandle = 5285;

        /// <summary>
        /// Unable to close the client pipe.
        /// </summary>
        public const int Error_ClosingClientPipeHandle = 5295;

        /// <summary>
        /// Unable to convert UTF8 Client String.
        /// </summary>
        public const int Error_ConvertingUTF8ToWideChar = 5297;

        // Constants

        /// <summary>
        /// The lowest numbered error in the range reserved for SQL Backup component.
        /// </summary>
        public static readonly int Error_MinValue = 5000;

        /// <summary>
        /// The highest numbered error in the range reserved for SQL Backup component.
        /// </summary>
        public static readonly int Error_MaxValue = 6000;

        /// <summary>
        /// The err state assigned to our server-side errors.
        /// </summary>
        public static readonly int State_Error = 127;

        /// <summary>
        /// Raises an error in SQL.
        /// </summary>
        /// <param name="connection">
        /// The connection on which to reaise the error - normally this must be the 
        /// connection from the xp thast is executing.
        /// </param>
        /// <param name="errorNumber">
        /// The error number to raise - must be one of those listed in this class.
        /// </param>
        /// <param name="errorMessage">
        /// The error message to use.
        /// </param>
        public static void RaiseServerComponentError(SqlConnection connection, int errorNumber, string errorMessage)
        {
            // Component errors are sent as AdHocMessageBase plus the code, and
            // IsServerComponentError recognises them by that offset. For example, code 5150 is
            // raised as AdHocMessageBase + 5150.
            SQLMarshaller.RaiseError(connection,
                                     SQLMarshaller.AdHocMessageBase + errorNumber,
                                     errorMessage,
                                     SQLMarshaller.DefaultSeverity,
                                     State_Error);
        }

        /// <summary>
        /// Raises an ad hoc error in SQL - that is an error with no error number.
        /// </summary>
        /// <param name="connection">
        /// The connection on which to reaise the error - normally this must be the 
        /// connection from the xp thast is executing.
        /// </param>
        /// <param name="errorMessage">
        /// The error message to use.
        /// </param>
        public static void RaiseServerComponentError(SqlConnection connection, string errorMessage)
        {
            // No offset is added here, so the only way to recognise this error is the
            // AdHocMessageBase number together with State_Error.
            SQLMarshaller.RaiseError(connection,
                                     SQLMarshaller.AdHocMessageBase,
                                     errorMessage,
                                     SQLMarshaller.DefaultSeverity,
                                     State_Error);
        }

        /// <summary>
        /// Returns whether the specified exception is an error raised by the server component.
        /// </summary>
        /// <param name="ex">
        /// The caught exception to check.
        /// </param>
        public static bool IsServerComponentError(SqlException ex)
        {
            // An error counts as a component error if it is an ad hoc error carrying State_Error,
            // or if its number is in the offset range for 5000–6000 inclusive, whatever its state.
            if ((ex.State == State_Error && ex.Number == SQLMarshaller.AdHocMessageBase) ||
                (ex.Number >= SQLMarshaller.AdHocMessageBase + Error_MinValue &&
                 ex.Number <= SQLMarshaller.AdHocMessageBase + Error_MaxValue))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// If the specified ex is a server component error, we return it's 
        /// index, otherwise we return 0.
        /// </summary>
        /// <param name="ex">
        /// The exception to check for.
        /// </param>
        /// <returns>
        /// The error number if this is a SQB error, 0 otherwise.
        /// </returns>
        public static int GetServerComponentErrorNumber(SqlException ex)
        {
            if (!IsServerComponentError(ex))
            {
                return 0;
            }
            // For an ad hoc error this strips the base and returns 0, the same value as for a
            // non-component error.
            return ex.Number - SQLMarshaller.AdHocMessageBase;
        }

        /// <summary>
        /// If the specified ex is a server component error, we return it's 
        /// text, otherwise we return string.Empty.
        /// </summary>
        /// <param name="ex">
        /// The exception to check for.
        /// </param>
        /// <returns>
        /// The error message if this is a server component error or 
        /// string.Empty if the exception is not a server component error.
        /// </returns>
        public static string GetServerComponentErrorText(SqlException ex)
        {
            if (!IsServerComponentError(ex))
            {
                return string.Empty;
            }
            return ex.Message;
        }
    }
}

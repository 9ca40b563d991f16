/*
 * Opens a connection to the instructions' named database only to read back its connection string,
 * and disposes the connection before returning.
 */
using System.Data;
using ZalriLio.DalbeBex.Engine.SmartAssembly;

namespace ZalriLio.DalbeBex.Engine
{
    internal static class LiveConnectionInstructionsUtils
    {
        [DoNotCaptureVariables]
        public static string PullConnectionStringFromConnection(LiveConnectionInstructions connectionDetails)
        {
            using (IDbConnection connect = connectionDetails.ConnectToDatabase(connectionDetails.DatabaseName))
            {
                return connect.ConnectionString;
            }
        }
    }
}

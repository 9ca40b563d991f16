using System.Collections.Generic;
using System.Data;

namespace ZalriLio.BackupReader
{
    /// <summary>
    /// Produces sessions that capture transactions on a live connection.
    /// </summary>
    public interface ILogRecorder
    {
        /// <summary>
        /// Recording begins on this call and ends with StopRecording on the returned session.
        /// </summary>
        ILogRecorderSession StartSession(IDbConnection connection);
    }

    public interface ILogRecorderSession
    {
        /// <summary>
        /// Stops collecting replication log data and returns collected transactions
        /// </summary>
        /// <returns>Collected SQL</returns>
        IEnumerable<string> StopRecording();
    }
}

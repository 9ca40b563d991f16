using ZalriLio.DalbeBex.Engine.IO;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// Makes the model that reads a database's catalog views, from a live server or from a backup.
    /// </summary>
    public interface IDmvModelFactory
    {
        IDmvModel FromLive(LiveConnectionInstructions connectionDetails, Options options, ICancellationStatus cancellationStatus, ITemporaryFileManager temporaryFileManager);

        IDmvModel FromBackup(string connectionString, Options options, ICancellationStatus cancellationStatus, ITemporaryFileManager temporaryFileManager);
    }
}

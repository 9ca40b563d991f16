/*
 * Creates DMV models from one of two sources: a live server connection, or a connection string for
 * reading backups. Only the backup path validates its input, by requiring a fixed prefix.
 */
using ZalriLio.DalbeBex.Engine.IO;
using ZalriLio.DalbeBex.Engine.ReadFromBackup;
using ZalriLio.DalbeBex.Engine.Registration.ReadFromSql;
using ZalriLio.DalbeBex.Engine.SmartAssembly;

namespace ZalriLio.DalbeBex.Engine
{
    public class DmvModelFactory : IDmvModelFactory
    {
        internal const string s_CompareToBackupConnectionStringPrefix = "C_T_B:";

        [DoNotCaptureVariables]
        public virtual IDmvModel FromLive(LiveConnectionInstructions connectionDetails, Options options, ICancellationStatus cancellationStatus, ITemporaryFileManager temporaryFileManager)
        {
            return new LiveDMVModel(connectionDetails, cancellationStatus);
        }

        [DoNotCaptureVariables]
        public IDmvModel FromBackup(string connectionString, Options options, ICancellationStatus cancellationStatus, ITemporaryFileManager temporaryFileManager)
        {
            // The prefix must match exactly at the start of the string. For example, "C_T_B:..."
            // passes, while "c_t_b:..." fails with ArgumentException before any model is built.
            if (!connectionString.StartsWith(s_CompareToBackupConnectionStringPrefix))
            {
                throw new System.ArgumentException("Passed-in connection string does not appear to be a BackupReader connection string");
            }
            return new BackupDMVModel(connectionString, cancellationStatus, temporaryFileManager, false);
        }
    }
}

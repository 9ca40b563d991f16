/*
 * Engine exception whose message is always ErrorText.CannotInitLocalDataStore; it wraps the
 * underlying failure as the inner exception.
 */
using System;

namespace ZalriLio.SQLBackup.Engine
{
    public class SQLBackupLocalDataStoreException : SQLBackupEngineException
    {
        public SQLBackupLocalDataStoreException(Exception innerException)
            : base(ErrorText.CannotInitLocalDataStore, innerException)
        {
        }
    }
}

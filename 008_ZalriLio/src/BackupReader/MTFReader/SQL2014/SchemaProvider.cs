/*
 * Reuses the SQL2012 schema provider, which is itself the Katmai one, with no changes; it only
 * forwards the backup instance and store.
 */
using ZalriLio.BackupReader.MTFReader.SQL2012;
using ZalriLio.LogRescue.Engine.DBFullBackup;

namespace ZalriLio.BackupReader.MTFReader.SQL2014
{
    class SchemaProvider : ZalriLio.BackupReader.MTFReader.SQL2012.SchemaProvider
    {
        public SchemaProvider(FullDatabaseBackupInstance fdbi, ISysTableStore sysTableStore)
            : base(fdbi, sysTableStore)
        {
        }
    }
}

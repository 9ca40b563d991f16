/*
 * Gives this version the Katmai schema provider unchanged; the constructor only forwards the
 * backup instance and the system table store.
 */
using ZalriLio.BackupReader.MTFReader.Katmai;
using ZalriLio.BackupReader.MTFReader.SQL2005;
using ZalriLio.LogRescue.Engine.DBFullBackup;

namespace ZalriLio.BackupReader.MTFReader.SQL2012
{
    class SchemaProvider : Katmai.SchemaProvider
    {
        public SchemaProvider(FullDatabaseBackupInstance fdbi, ISysTableStore sysTableStore)
            : base(fdbi, sysTableStore)
        { }
    }
}

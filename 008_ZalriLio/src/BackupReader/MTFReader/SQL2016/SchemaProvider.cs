/*
 * Reuses the SQL2014 schema provider for SQL2016; the constructor passes both arguments straight
 * to the base.
 */
using ZalriLio.LogRescue.Engine.DBFullBackup;

namespace ZalriLio.BackupReader.MTFReader.SQL2016
{
    class SchemaProvider : SQL2014.SchemaProvider
    {

        public SchemaProvider(FullDatabaseBackupInstance fdbi, ISysTableStore sysTableStore)
            : base(fdbi, sysTableStore)
        {
        }
    }
}

/*
 * Exposes which database and backup types a job's data covers, whether it is encrypted, and a
 * per-database match test.
 */
using ZalriLio.SQLBackup.Engine.Jobs.JobData;

namespace ZalriLio.SQLBackup.Engine.Jobs.JobData
{
    public interface IJobData
    {
        Database AffectedDatabase { get; }

        BackupTypes BackupTypes { get; }

        bool IsEncrypted { get; }

        bool AffectsDatabase(Database database);
    }
}

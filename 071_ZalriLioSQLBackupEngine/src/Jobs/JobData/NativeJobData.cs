/*
 * Gives neutral answers for jobs that are neither backup nor restore jobs: no affected database,
 * no match for any database, an unknown backup type and no encryption. The job passed in is
 * ignored.
 */
namespace ZalriLio.SQLBackup.Engine.Jobs.JobData
{
    internal class NativeJobData : IJobData
    {
        public NativeJobData(Job job)
        {
            
        }

        public Database AffectedDatabase
        {
            get
            {
                return null;
            }
        }

        public bool AffectsDatabase(Database database)
        {
            return false;
        }

        public BackupTypes BackupTypes
        {
            get
            {
                return BackupTypes.Unknown;
                
            }
        }

        public bool IsEncrypted
        {
            get { return false; }
        }
    }
}

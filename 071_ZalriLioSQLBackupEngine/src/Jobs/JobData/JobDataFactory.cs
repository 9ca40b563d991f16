/*
 * Chooses the job-data kind, testing backup before restore. A job matching neither, including one
 * that mixes backup and restore steps, falls back to NativeJobData.
 */
namespace ZalriLio.SQLBackup.Engine.Jobs.JobData
{
    internal class JobDataFactory
    {
        public static IJobData CreateJobData(Job job)
        {
            if (BackupJobData.IsBackupJob(job))
            {
                return new BackupJobData(job);
            }
            if (RestoreJobData.IsRestoreJob(job))
            {
                return new RestoreJobData(job);
            }

            return new NativeJobData(job);
            
        }
    }
}

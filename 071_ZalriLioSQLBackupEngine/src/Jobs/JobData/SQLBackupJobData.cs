
/*
 * Abstract base for backup job data: subclasses supply the affected databases, backup type,
 * encryption flag and last successful run durations per database, and BackupTypes comes from
 * BackupType.Type.
 */
namespace ZalriLio.SQLBackup.Engine.Jobs.JobData
{
	public abstract class SQLBackupJobData : IJobData
	{
		public BackupTypes BackupTypes => BackupType.Type;

		public abstract string[] AffectedDatabaseNames { get; }
		public abstract BackupType BackupType { get; }
		public abstract Database AffectedDatabase { get; }
		public abstract bool AffectsDatabase(Database database);
		public abstract bool IsEncrypted { get; }
		public abstract System.Collections.Generic.IDictionary<Database, System.TimeSpan> 
			GetLastSuccessfulRunDurationsPerDatabase();
	}
}

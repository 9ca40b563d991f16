namespace ZalriLio.SQLToolsUI.Synchronization
{
	/// <summary>
	/// Numbers are explicit, so a stored choice keeps its meaning if members are reordered.
	/// </summary>
	public enum SynchronizationAction
	{
		/// <summary>
		/// SynchronizeDatabases - currently the one and only the default
		/// </summary>
		SynchronizeDatabases = 0,

		/// <summary>
		/// Colloquially known as the sync script
		/// </summary>
		LaunchExternalSQLEditor = 1
	}

	/// <summary>
	/// Explicit numbers for the kind of SQL Backup operation to run, kept stable for stored values.
	/// </summary>
	public enum BackupAction
	{
		/// <summary>
		/// SQL Backup snapshot
		/// </summary>
		Snapshot = 0,

		/// <summary>
		/// SQL Backup backup
		/// </summary>
		Backup = 1
	}

	/// <summary>
	/// The tool that makes the backup before a sync: the server's own backup or SQL Backup. Stored
	/// as a number (the backup settings' "Type").
	/// </summary>
	public enum BackupType
	{
		SqlServer = 0,
		SqlBackup = 1
	}

	/// <summary>
	/// Values rise with licence level, so a numeric comparison such as greater than or equal to
	/// Standard tests for at least that level.
	/// </summary>
	public enum SqlBackupLicenseType
	{
		/// <summary>
		/// No SQL Backup license is detected.
		/// </summary>
		None = 0,

		/// <summary>
		/// SQL Backup Lite license is detected.
		/// </summary>
		Lite = 1,

		/// <summary>
		/// SQL Backup Standard or Gringotts license is detected.
		/// </summary>
		Standard = 2,

		/// <summary>
		/// SQL Backup Pro license is detected.
		/// </summary>
		Pro = 3
	}

	/// <summary>
	/// Object and ModificationInOrder describe the same nesting order; they differ only in how
	/// modifications are ordered.
	/// </summary>
	public enum SummaryGroupBy
	{
		/// <summary>
		/// Summaries should be grouped by objects (Server -> Database -> Modification -> Object).
		/// </summary>
		Object,

		/// <summary>
		/// Summaries should be grouped by modification type (Server -> Database -> Object ->  Modification).
		/// </summary>
		Modification,

		/// <summary>
		/// Summaries should be grouped in order of modification (Server -> Database -> Modification -> Object).
		/// </summary>
		ModificationInOrder
	}
}

namespace ZalriLio.DalbeBex.Engine
{
	/// <summary>
	/// Describes the source of a database
	/// </summary>
    [ZalriLio.DalbeBex.Engine.SmartAssembly.DoNotObfuscateType]
	public enum DatabaseSource
	{
		/// <summary>
		/// The database source has not been defined
		/// </summary>
		Unknown,
		/// <summary>
		/// The database has been taken from a live connection
		/// </summary>
		LiveDatabase,
		/// <summary>
		/// The database has been loaded from a snapshot file
		/// </summary>
		Snapshot,
		/// <summary>
		/// The database has been read from a folder of scripts
		/// </summary>
		ScriptFolder,
		/// <summary>
		/// The database has been loaded from a backup file
		/// </summary>
		Backup,
	}
}

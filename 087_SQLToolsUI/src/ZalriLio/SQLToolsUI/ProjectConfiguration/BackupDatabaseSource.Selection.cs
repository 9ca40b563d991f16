namespace ZalriLio.DalbeBex.Engine
{
	/// <summary>
	/// The names of the backup set the backup page chose by itself when none was stored (written
	/// from 087's DataSourceBackup, which sets them).
	/// </summary>
	public partial class BackupDatabaseSource
	{
		public string LastDatabaseName { get; set; }

		public string LastServerName { get; set; }
	}
}

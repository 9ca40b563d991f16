namespace ZalriLio.Oracle.Common.DataSources
{
	/// <summary>
	/// Represents all Live Data Sources.
	/// </summary>
	public interface ILiveDataSource : IDataSource
	{
		/// <summary>
		/// Connection details and DBA permission level for a live database.
		/// </summary>
		string ConnectionString { get; }
		string UserId { get; }
		Permissions PermissionsDba { get; }
	}
}

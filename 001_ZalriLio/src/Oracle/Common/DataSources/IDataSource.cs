namespace ZalriLio.Oracle.Common.DataSources
{
	/// <summary>
	/// Represents a datasource used for comparison or deployment.
	/// </summary>
	public interface IDataSource
	{
		/// <summary>
		/// Returns an object which identifies this data source.
		/// </summary>
		IDatabaseIdentifier GetDatabaseIdentifier();
	}
}

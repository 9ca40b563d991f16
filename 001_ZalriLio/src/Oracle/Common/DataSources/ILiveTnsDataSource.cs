namespace ZalriLio.Oracle.Common.DataSources
{
	/// <summary>
	/// Represents a Live Data Source (residing on an oracle server) who's connection string
	/// references a tns alias.
	/// </summary>
	public interface ILiveTnsDataSource : ILiveDataSource
	{
		/// <summary>
		/// Oracle home used to resolve the TNS alias.
		/// </summary>
		string OracleHome { get; }
	}
}

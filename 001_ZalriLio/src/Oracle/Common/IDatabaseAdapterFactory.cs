using ZalriLio.Oracle.Common.DataSources;

namespace ZalriLio.Oracle.Common
{
	/// <summary>
	/// Used to create IDatabaseAdapter instances.
	/// </summary>
	public interface IDatabaseAdapterFactory
	{
		/// <summary>
		/// Creates a connection for a live data source with the given client id.
		/// </summary>
		IDatabaseAdapter GetConnection(ILiveDataSource liveDataSource, string clientId);
	}
}

/*
 * Describes where a database lives: its name, connection string, server version and a source of
 * wrapped SQL connections.
 */
using ZalriLio.SQLPrompt.Utilities;

namespace ZalriLio.SqlPrompt.Metadata.CandidateInterfaces
{
	public interface IDatabaseConnectionProvider
	{
		bool IsDatabaseOnServer { get; }

		string ConnectionString { [DoNotCaptureVariables] get; }
		
		ISqlConnectionWrapper GetConnectionSource();

		string DatabaseName { [DoNotCaptureVariables] get; }
		
		ServerVersion ServerVersion { get; }
	}
}

/*
 * Describes a loadable server candidate holding its databases, collations, linked servers, global
 * variables and logins, together with its version, grammar, connection creator, connection string
 * and case sensitivity. Loading is reported through events for server start and finish, database
 * start and finish, and progress. The Do methods are public entry points that trigger the database
 * and progress notifications from outside the server. SetConnectionProperties supplies the master
 * connection properties, and WaitForMasterDatabase reports its outcome as a bool.
 */
using System.Data.SqlClient;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.CandidateCollections;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SQLPrompt.Utilities;

namespace ZalriLio.SqlPrompt.Metadata.CandidateInterfaces
{
	public interface IServerCandidate : IDbObject, ILoadableCandidate
	{
		ICandidateCollection<IDatabaseCandidate> Candidates { get; }

		ICandidateCollection<ICandidate> Collations { get; }

		ICandidateCollection<ICandidate> LinkedServers { get; }
		ICandidateCollection<IGlobalVariableCandidate> GlobalVariables { get; }
		ICandidateCollection<ILoginCandidate> Logins { get; }

		ServerVersion ServerVersion { get; }

		ISqlGrammar Grammar { get; }
		IConnectionCreator ConnectionCreator { get; }

		string ConnectionString { [DoNotCaptureVariables] get; }

		bool IsCaseSensitive { get; }

		event System.Action<IDatabaseCandidate> DatabaseLoadStarted;

		event System.Action<IDatabaseCandidate, CacheEventArgs> DatabaseLoadFinished;

		event System.Action<ILoadableCandidate, System.ComponentModel.ProgressChangedEventArgs> LoadingProgress;

		event System.Action<IServerCandidate> ServerLoadStarted;

		event System.Action<IServerCandidate, CacheEventArgs> ServerLoadFinished;

		/// <summary>
		/// HandleTypes receives data types keyed by integer id.
		/// </summary>
		void HandleTypes(System.Collections.Generic.IDictionary<int, IDataType> dataTypes);
		
		ConnectionProperties MasterConnectionProperties { get; }

		void SetConnectionProperties(ConnectionProperties connectionProperties);

		bool WaitForMasterDatabase();

		void DoDatabaseLoadingFinished(IDatabaseCandidate sender, CacheEventArgs args);

		void DoLoadingProgress(ILoadableCandidate sender, System.ComponentModel.ProgressChangedEventArgs args);

		void DoDatabaseLoadingStarted(IDatabaseCandidate sender);
	}
}

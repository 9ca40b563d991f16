/*
 * Describes a database candidate that can be loaded, unloaded and cancelled through
 * ILoadableCandidate and exposes its metadata as typed candidate collections: schemas, indexes,
 * columns, triggers, roles, users, Service Broker objects and filegroups. It reports its owning
 * server, version, case sensitivity and default schema, and raises LoadingFinished with cache
 * event data.
 */
using System;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.CandidateCollections;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Metadata.CandidateInterfaces
{
	public interface IDatabaseCandidate : IDbObject, ILoadableCandidate
	{
		event EventHandler<CacheEventArgs> LoadingFinished;

		ServerVersion ServerVersion { get; }
		
		bool IsCaseSensitive { get; }
		
		bool IsDatabaseOnServer { get; }
		
		ICandidateCollection<ISchemaCandidate> Schemas { get; }
		ICandidateCollection<IIndexCandidate> Indexes { get; }
		ICandidateCollection<IColumnCandidate> Columns { get; }
		ICandidateCollection<ITriggerCandidate> Triggers { get; }
		
		IServerCandidate ServerOwner { get; }
		ICandidateCollection<IRoleCandidate> Roles { get; }
		ICandidateCollection<IDatabaseUserCandidate> DatabaseUsers { get; }
		
		System.Collections.Generic.IEnumerable<IDbObject> AllObjects { get; }
		
		/// <summary>
		/// Scripts are looked up by numeric object id, with database triggers fetched through their
		/// own method.
		/// </summary>
		string GetScript(int objectID);
		string GetScriptForDatabaseTrigger(int objectID);

		ICandidateCollection<IServiceCandidate> Services { get; }
		ICandidateCollection<IContractCandidate> Contracts { get; }
		ICandidateCollection<IMessageTypeCandidate> MessageTypes { get; }
		ICandidateCollection<IRouteCandidate> Routes { get; }
		
		ICandidateCollection<IFilegroupCandidate> Filegroups { get; }

		void ReLoad();
		string DefaultSchema { get; }
	}
}

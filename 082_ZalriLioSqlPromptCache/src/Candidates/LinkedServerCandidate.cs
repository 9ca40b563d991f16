/*
 * Represents a linked server in the metadata cache and loads its databases lazily through
 * OPENQUERY, using the parent server's master connection. Reading Children queues a background
 * load when nothing is loaded yet, while ForceLoad runs the same load on the calling thread. Both
 * check the caching option and the load state under _loadingLock, and LoadChildren checks again
 * before setting _loading, so only one load runs at a time. Once the database list is built,
 * loading of its master database starts, and its LoadingFinished event releases
 * WaitForMasterDatabase.
 */
using System;
using System.Data.SqlClient;
using System.Drawing;
using System.Linq;
using System.Threading;
using ZalriLio.SqlPrompt.Cache.Scripting;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateCollections;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Metadata.Options;
using ZalriLio.SqlPrompt.Metadata.ResourceCache;
using ZalriLio.SqlPrompt.Metadata.Utils;

namespace ZalriLio.SqlPrompt.Cache.Candidates
{
	class LinkedServerCandidate : DbObjectBase, ILinkedServerCandidate
	{
		private readonly IConnectionCreator _connectionCreator;
		private readonly ConnectionProperties _masterConnectionProperties;
		private readonly IMetadataCacheOptions _options;
		private ICandidateCollection _children;
		private readonly object _loadingLock = new object();
		private bool _loadFailed;
		private bool _loading;
		/// <summary>
		/// Starts unset and is set only by the master database's LoadingFinished handler; nothing
		/// resets it, so after the first signal later waits return at once.
		/// </summary>
		private readonly ManualResetEvent waiter = new ManualResetEvent(false);

		public ServerVersion ServerVersion { get; private set; }
		/// <summary>
		/// True after a success or a failure, so a failed load is not retried through Children;
		/// while a load is in progress it stays false.
		/// </summary>
		public bool IsLoaded => null != _children || _loadFailed;
		public IServerCandidate Server { get; }

		public LinkedServerCandidate(string name, IMetadataCacheOptions options, IServerCandidate server) : base(name)
		{
			_options = options;
			Server = server;
			_masterConnectionProperties = server.MasterConnectionProperties;
			_connectionCreator = server.ConnectionCreator;
		}

		public override SqlPromptObjectType ObjectType => SqlPromptObjectType.LinkedServer;

		public override ICandidateCollection Children
		{
			get
			{
				if (!IsLoaded)
				{
					Load();
				}

				// May be null: when caching linked servers is off, after a failed load, or while a
				// queued load has not yet published its result.
				return _children;
			}
		}

		public ICandidateCollection<IDatabaseCandidate> Candidates =>
			throw new NotImplementedException();

		public override IDbObject Owner => Server;

		public override Image GetImage() =>
			ResourceCache<Icons>.GetBitmap("LinkedServerNormal");

		public void ForceLoad()
		{
			if (!_options.CacheLinkedServers)
			{
				return;
			}

			lock (_loadingLock)
			{
				if (ShouldSkipLoad())
				{
					return;
				}
			}

			// Runs synchronously, unlike Load, so the children are published (or the failure
			// recorded) before this returns.
			LoadWithState(null);
		}

		private void Load()
		{
			if (!_options.CacheLinkedServers)
			{
				return;
			}

			lock (_loadingLock)
			{
				if (ShouldSkipLoad())
				{
					return;
				}
			}

			// Queued on the thread pool so the Children getter does not block; that caller gets
			// null and sees the collection on a later read.
			ThreadPool.QueueUserWorkItem(LoadWithState);
		}

		private bool ShouldSkipLoad() => _loading || _loadFailed || null != _children;

		private void LoadWithState(object state) => LoadChildren();

		private void LoadChildren()
		{
			// Checked again because Load and ForceLoad release the lock before starting, so two
			// callers can both pass their first check; only the first to get here sets _loading.
			lock (_loadingLock)
			{
				if (ShouldSkipLoad())
				{
					return;
				}

				_loading = true;
			}

			try
			{
				CandidateCollection<ICandidate> tempChildren;
				using (var conn = _connectionCreator.CreateConnection(_masterConnectionProperties, 15))
				{
					conn.Open();
					string selectOpenquery1 =
						$"select * from openquery({IdentifierNameUtils.ForceEscapeName(Name)},'select SERVERPROPERTY(''Collation'') ');";
					string selectOpenquery2 =
						$"select * from openquery({IdentifierNameUtils.ForceEscapeName(Name)},'SELECT SERVERPROPERTY(''productversion'')');";
					string selectOpenquery3 =
						$"select * from openquery({IdentifierNameUtils.ForceEscapeName(Name)},'SELECT name , DATABASEPROPERTYEX(name, ''Collation'') AS collation " +
						$"FROM master.dbo.sysdatabases')";
					// The three OPENQUERY statements go as one batch and come back as three result
					// sets, read in order below with NextResult: server collation, product
					// version, then each database name with its collation. The linked server name
					// is escaped with ForceEscapeName before being embedded.
					var cmd1 = new SqlCommand(selectOpenquery1 + selectOpenquery2 + selectOpenquery3, conn)
					{
						CommandTimeout = _options.CommandTimeout
					};
					using (var cmd = cmd1)
					using (var reader = cmd.ExecuteReader())
					{
						var isCaseSensitive = false;

						// If several rows came back, the last one wins; the collection's case
						// sensitivity follows the linked server's collation.
						while (reader.Read())
						{
							isCaseSensitive = DatabaseCandidate.GetIsCaseSensitive(reader[0].ToString());
						}

						tempChildren = new CandidateCollection<ICandidate>(isCaseSensitive);

						reader.NextResult();

						while (reader.Read())
						{
							var productVersion = reader[0].ToString();
							ServerVersion = ServerVersionUtils.FromSqlServerVersionString(productVersion);
						}

						reader.NextResult();

						while (reader.Read())
						{
							string name = reader[0].ToString();
							string collation = reader[1].ToString();
							tempChildren.Add(new LinkedDatabaseCandidate(name, collation, this, _options));
						}
					}
				}

				// The master database load starts before the collection is published, and its
				// completion is what signals the waiter.
				var masterDatabase = tempChildren["master"] as IDatabaseCandidate;
				masterDatabase.LoadingFinished += _masterDatabase_LoadingFinished;
				masterDatabase.Load();

				// Published under the lock so IsLoaded becomes true only once the whole collection
				// is ready.
				lock (_loadingLock)
				{
					_children = tempChildren;
					_loadFailed = false;
					_loading = false;
				}
			}
			catch (Exception)
			{
				// Any exception, from connecting, the queries or the master lookup, marks the load
				// failed; ShouldSkipLoad then blocks every later attempt.
				lock (_loadingLock)
				{
					_loadFailed = true;
					_children = null;
					_loading = false;
				}
			}
		}

		/// <summary>
		/// Blocks with no timeout until the master database reports loading finished, then returns
		/// true only if master is present and loaded.
		/// </summary>
		public bool WaitForMasterDatabase()
		{
			waiter.WaitOne();
			var db = _children.Find("master") as IDatabaseCandidate;
			return db != null && db.IsLoaded;
		}

		private void _masterDatabase_LoadingFinished(object sender, CacheEventArgs e)
		{
			waiter.Set();
		}
	}
}

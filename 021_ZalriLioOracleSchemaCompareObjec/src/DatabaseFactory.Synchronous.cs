/*
 * Holds the state and setup steps of a factory that reads Oracle schema objects into a
 * SchemaCompareDatabase. The constructor fixes the schemas, options and executor cache. Initialize
 * must then run once: it reads the schema list and database version and picks which object types
 * to load. Dependency rows can be read with GetDependencies and passed back through
 * SetDependencies, which also hands the unique objects to the executor cache. Each population step
 * goes through TimeRetryStatusPopulate, which waits for earlier tasks, takes an executor, reports
 * the running steps under a lock and moves the percentage on.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.Common.DataSources;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Population;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Shared.Utils;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.Shared.Utils.ExtensionMethods;
using ZalriLio.Shared.Utils.Logging;
using ZalriLio.Oracle.Utils;
using StringUtils = ZalriLio.Oracle.Utils.StringUtils;
using Type = ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.Type;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
	internal sealed partial class DatabaseFactory : Cancellable
	{
		readonly IMessageLogger m_Logger = ZalriLio.Shared.Utils.Utils.Log; // Use this instead of the static method so that tests can override the logger being used.
		readonly DataReaderInfo m_ReaderInfo = new DataReaderInfo();
		/// <summary>
		/// Not readonly because SetDependencies replaces it with a fresh instance when given an
		/// empty sequence.
		/// </summary>
		Dependencies m_Deps = new Dependencies();

		readonly SchemaObjectCollection<Table> m_Tables = new SchemaObjectCollection<Table>();
		readonly SchemaObjectCollection<View> m_Views = new SchemaObjectCollection<View>();
        readonly SchemaObjectCollection<Index> m_Indexes = new SchemaObjectCollection<Index>();
        readonly SchemaObjectCollection<Function> m_Functions = new SchemaObjectCollection<Function>();
        readonly SchemaObjectCollection<Procedure> m_Procedures = new SchemaObjectCollection<Procedure>();
        readonly SchemaObjectCollection<Type> m_Types = new SchemaObjectCollection<Type>();
		readonly SchemaObjectCollection<Package> m_Packages = new SchemaObjectCollection<Package>();
        readonly SchemaObjectCollection<PackageBody> m_PackageBodies = new SchemaObjectCollection<PackageBody>();
		readonly SchemaObjectCollection<Trigger> m_Triggers = new SchemaObjectCollection<Trigger>();
        readonly SchemaObjectCollection<Sequence> m_Sequences = new SchemaObjectCollection<Sequence>();
        readonly SchemaObjectCollection<Synonym> m_Synonyms = new SchemaObjectCollection<Synonym>();
        readonly SchemaObjectCollection<PublicSynonym> m_PublicSynonyms = new SchemaObjectCollection<PublicSynonym>();
        readonly SchemaObjectCollection<QueueTable> m_QueueTables = new SchemaObjectCollection<QueueTable>();
        readonly SchemaObjectCollection<Queue> m_Queues = new SchemaObjectCollection<Queue>();
        readonly SchemaObjectCollection<Job> m_Jobs = new SchemaObjectCollection<Job>();
        readonly SchemaObjectCollection<Schedule> m_Schedules = new SchemaObjectCollection<Schedule>();

        readonly UserPrivileges m_Privileges = new UserPrivileges();
        readonly DatabaseObjectCollection<IUser> m_Users = new DatabaseObjectCollection<IUser>();
        readonly SchemaObjectCollection<Index> m_AllIndexes = new SchemaObjectCollection<Index>();
        readonly SchemaObjectCollection<Table> m_AllTables = new SchemaObjectCollection<Table>();
        readonly SchemaObjectCollection<MaterializedView> m_AllMaterializedViews = new SchemaObjectCollection<MaterializedView>();
        readonly SchemaObjectCollection<MaterializedViewLog> m_AllMaterializedViewLogs = new SchemaObjectCollection<MaterializedViewLog>();
        readonly SchemaObjectCollection<Cluster> m_Clusters = new SchemaObjectCollection<Cluster>();
        readonly IndexConstraintCollection m_AllIndexConstraints = new IndexConstraintCollection();
        readonly List<KeyValuePair<Table, Table>> m_OverflowTables = new List<KeyValuePair<Table, Table>>();
        readonly ClusterTableMapping m_ClusterMapping = new ClusterTableMapping();
        /// <summary>
        /// The same set instance is handed to m_LobPopulator in the constructor, so entries added
        /// on either side are seen by both.
        /// </summary>
        readonly Set<string> m_VarrayLobSegments = new Set<string>();

        readonly Dictionary<string, Column> m_IdentityExpressionToColumnLookup = new Dictionary<string, Column>();

        readonly string m_Schema;
        readonly Options m_Options;
        /// <summary>
        /// Stays null when the constructor gets null schemas; that null then reaches the executor
        /// cache and executor.Initialize.
        /// </summary>
        readonly Set<string> m_Schemas;

        private readonly IFilteringDataSource m_FilteringDataSource;
        readonly ScriptExecutorCache m_ExecutorCache;

        /// <summary>
        /// Only SetTypesToPopulate changes this, and it sets it to true for a non-empty limit list
        /// but never clears it again.
        /// </summary>
        private bool m_AllowLimitedPopulation = false;
        /// <summary>
        /// Running progress value, raised by about 3.45 per finished step; TimeRetryStatusPopulate
        /// reads and changes it only inside m_PopulatingLock.
        /// </summary>
        private float m_PopulationPercentDone = 0f;
        private readonly LobPopulator m_LobPopulator;

        private readonly bool m_CheckForData;
        private readonly bool m_PopulateDependencies;
        /// <summary>
        /// Chooses whether TimeRetryStatusPopulate starts its tasks on the scheduler or runs them
        /// on the calling thread.
        /// </summary>
        private readonly bool m_UseAsync;

        private bool m_NeedToPopulateIdentityColumns = false;

        private readonly HashSet<ObjectType> m_TypesToPopulate = new HashSet<ObjectType>();

        /// <summary>
        /// Guards m_PopulatingMessages and m_PopulationPercentDone, because population tasks may
        /// start and finish at the same time.
        /// </summary>
        private readonly ReaderWriterLockSlim m_PopulatingLock = new ReaderWriterLockSlim();
        /// <summary>
        /// Names of the steps running at the moment, joined into the status text.
        /// </summary>
        private readonly List<string> m_PopulatingMessages = new List<string>();

		/// <summary>
		/// Initializes a new instance of the <see cref="DatabaseFactory"/> class.
		/// </summary>
		public DatabaseFactory(IDatabaseIdentifier identifier, Func<IScriptExecutor> executorFactory, IEnumerable<string> schemas, Options options, bool checkForData, bool populateDependencies, IFilteringDataSource filteringDataSource, bool useAsync = true)
		{
			if(schemas!=null)
			{
				m_Schemas = new Set<string>(schemas);
			}
            m_Options = options;
            m_CheckForData = checkForData;
            m_PopulateDependencies = populateDependencies;
            m_UseAsync = useAsync;
            Database = new SchemaCompareDatabase(identifier);
			m_FilteringDataSource = filteringDataSource;
			// Must follow the m_Schemas assignment so the cache sees the filtered schema set, or
			// null when none was given.
			m_ExecutorCache = new ScriptExecutorCache(executorFactory, m_Schemas, populateDependencies);
			m_LobPopulator = new LobPopulator(GetTableStoredObject, PopulateStorage, m_VarrayLobSegments);
		}

        public Set<string> Schemas
        {
            get { return m_Schemas; }
        }

        public SchemaCompareDatabase Database { get; private set; }

        protected override void StatusMessage(string message, int percentage)
        {
            base.StatusMessage(message,percentage);
	        ZalriLio.Shared.Utils.Utils.Log.Info("{0} {1}%", message, percentage);
        }

	    /// <summary>
	    /// Must be called once before population; a second call after the database is marked
	    /// populated throws.
	    /// </summary>
	    public void Initialize(ObjectType[] limitTypesToPopulate)
	    {
            if (Database.Populated)
            {
                throw new InvalidOperationException("This database has already been populated");
            }

	        ZalriLio.Shared.Utils.Utils.Log.Info("Populating database " + Database.Identifier);
	        ZalriLio.Shared.Utils.Utils.Log.Trace("Options " + string.Join(", ", m_Options));
	        if (m_Schemas != null)
	        {
	            ZalriLio.Shared.Utils.Utils.Log.Trace("Populating schemas " + StringUtils.GetList(m_Schemas, ','));
	        }

            StatusMessage(StatusMessages.Initialize, 0); // in case checking for index constraints takes a while
            // The executor is disposed as soon as the schema list and version are read.
            using (var executor = m_ExecutorCache.GetExecutor("schemas"))
            {
                Database.Schemas = executor.Initialize(m_Schemas);
                Database.DatabaseVersion = executor.DatabaseVersion;
            }

	        // Runs after the executor work, so a failure while reading schemas leaves the type set
	        // from any earlier call untouched.
	        SetTypesToPopulate(limitTypesToPopulate);
        }

		/// <summary>
		/// Only allowed when the factory was built with populateDependencies true.
		/// </summary>
		public IEnumerable<Dependency> GetDependencies(IEnumerable<string> schemas)
		{
            if (!m_PopulateDependencies) throw new InvalidOperationException("Attempt to get dependencies when populateDependencies set to false");

			using (var executor = m_ExecutorCache.GetExecutor("dependencies"))
			{
			    // The static overload builds the full list before returning, so disposing the
			    // executor here does not cut off the rows.
			    return GetDependencies(executor, schemas, CheckCancel);
			}
		}

        internal static IEnumerable<Dependency> GetDependencies(IScriptExecutor scriptExecutor, IEnumerable<string> schemas, Action checkCancel)
        {
            // Reuses the argument when it is already a collection and copies it otherwise, so a
            // lazy sequence is enumerated once, not again on a retry.
            var schemasList = (schemas as ICollection<string>) ?? new List<string>(schemas);

            // Wrapped in RetryAsNonDba, so a missing-view failure after running as DBA is retried
            // once as an ordinary user.
            return RetryAsNonDba(scriptExecutor, executor =>
            {
                using (var reader = executor.ExecuteDependencies(schemasList))
                {
                    var deps = new List<Dependency>();
                    int read = 0;
                    while (reader.Read())
                    {
                        var from = new ObjectReference((string) reader["TYPE"], (string) reader["OWNER"],
                                                       (string) reader["NAME"]);
                        var to = new ObjectReference((string) reader["REFERENCED_TYPE"],
                                                     (string) reader["REFERENCED_OWNER"],
                                                     (string) reader["REFERENCED_NAME"]);
                        deps.Add(new Dependency(from, to));
                        // Checked for every row so a cancel request is noticed during a long read.
                        checkCancel();
                        // Logs progress at every 1000th row, for example after rows 1000 and 2000,
                        // but not after 999.
                        if (++read%1000 == 0)
                        {
                            ZalriLio.Shared.Utils.Utils.Log.Info(read + " rows read");
                        }
                    }
                    return deps;
                }
            });
        }

        /// <summary>
        /// Runs the action at most twice. A first failure whose message starts with ORA-00942
        /// (table or view does not exist) while ExecutedAsDba is true switches the executor to
        /// non-DBA mode and loops. Null ExecutedAsDba counts as false. Any other failure, or a
        /// second failure, is rethrown.
        /// </summary>
        private static T RetryAsNonDba<T>(IScriptExecutor executor, Func<IScriptExecutor, T> action)
        {
            bool retry = false;
            while (true)
            {
                try
                {
                    return action(executor);
                }
                catch (Exception ex)
                {
                    if (!retry && executor.ExecutedAsDba.GetValueOrDefault(false) && ex.Message.StartsWith("ORA-00942:"))
                    {
                        executor.TryAgainAsNonDba();
                        retry = true;
                        ZalriLio.Shared.Utils.Utils.Log.Warn("Retrying query as non-dba user");
                    }
                    else
                    {
                        // Bare throw keeps the original stack trace.
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Adapts an Action to the generic overload by returning a dummy 0 that is thrown away.
        /// </summary>
        private static void RetryAsNonDba(IScriptExecutor executor, Action<IScriptExecutor> action)
        {
            RetryAsNonDba(executor, e =>
                                        {
                                            action(e);
                                            return 0;
                                        });
        }

		/// <summary>
		/// Requires populateDependencies. The sequence is enumerated up to three times, by Any, the
		/// loop and GetUniqueSingleObjects, so it should be re-enumerable.
		/// </summary>
		public void SetDependencies(IEnumerable<Dependency> deps)
		{
            if (!m_PopulateDependencies) throw new InvalidOperationException("Attempt to set dependencies when populateDependencies set to false");

			if (!deps.Any())
			{
				// An empty input drops all earlier dependencies.
				m_Deps = new Dependencies();
			}
			else {
				// A non-empty input is added to what is already held, so repeated calls build up.
				foreach (var dep in deps) m_Deps.Add(dep);
			}
			m_ExecutorCache.SetDependencies(Utils.GetUniqueSingleObjects(deps).ToList());
		}

		/// <summary>
		/// Adds a fixed step to the running value and returns it rounded for display.
		/// </summary>
		private static int IncreasePercent(ref float numDone)
		{
			// So we want to increase the percentage by about 3 without going over 95, and it needs to be a number without too many decimal places
			// 95 = 27.6 * 3.4482758 or 28 * 3.3928572
			
			numDone = numDone + 3.4482758f;
			// Example: from 0 the value becomes 3.448 and returns 3; after ten steps it is 34.48
			// and returns 34.
			return (int)Math.Round(numDone);

		}

	    private void SetTypesToPopulate(ICollection<ObjectType> limitTypesToPopulate)
	    {
	        // Cleared first, so each call replaces rather than extends the previous choice.
	        m_TypesToPopulate.Clear();

            if (limitTypesToPopulate != null && limitTypesToPopulate.Count > 0)
	        {
	            m_AllowLimitedPopulation = true;
	            m_TypesToPopulate.UnionWith(limitTypesToPopulate);
                // QueueTable is always included in a limited run, whatever the caller asked for.
                if (!m_TypesToPopulate.Contains(ObjectType.QueueTable))
                {
                    m_TypesToPopulate.Add(ObjectType.QueueTable);
                }
	        }
	        else
	        {
                // With a null or empty limit, the full default list of object types is used.
                m_TypesToPopulate.UnionWith(new[] { ObjectType.Table, ObjectType.View,
                                           ObjectType.Cluster, ObjectType.Index,
                                           ObjectType.Job, ObjectType.Schedule,
                                           ObjectType.Function, ObjectType.Lob, ObjectType.LobPartition,
                                           ObjectType.Procedure, ObjectType.Package, ObjectType.PackageBody,
                                           ObjectType.Type, ObjectType.Trigger, ObjectType.MaterializedView,
                                           ObjectType.MaterializedViewLog,
                                           ObjectType.Sequence, ObjectType.Synonym, ObjectType.PublicSynonym,
                                           ObjectType.DatabaseLink,
                                           ObjectType.QueueTable, ObjectType.Queue,
                                           ObjectType.UserObjectPrivileges, ObjectType.UserSystemPrivileges, ObjectType.Clustring, ObjectType.UserRolePrivileges, ObjectType.UserProgUnitPrivileges });
	        }
	    }

	    /// <summary>
	    /// Builds one population step as a task that waits for the given prerequisite tasks, runs
	    /// populationAction with an executor named after objectType, and keeps the status text and
	    /// percentage current. AttachedToParent makes an enclosing parent task wait for this one.
	    /// </summary>
	    private Task TimeRetryStatusPopulate(string objectType, Action<IScriptExecutor> populationAction, params Task[] waitFor)
	    {
	        var populatingTask =
	            new Task(() =>
	                         {
	                             var taskTimer = Stopwatch.StartNew();
                                 m_Logger.Debug("Populating waiting {0}", objectType);
                                 if (waitFor != null)
                                 {
                                     // Null entries are dropped because Task.WaitAll rejects an
                                     // array with null elements; callers may pass null for steps
                                     // that were not scheduled.
                                     var nonNullTasks = waitFor.Where(t => t != null).ToArray();
                                     if (nonNullTasks.Length != 0)
                                     {
                                         // If a prerequisite failed, WaitAll throws an
                                         // AggregateException and this step's action never runs.
                                         Task.WaitAll(nonNullTasks);
                                     }
                                 }
                                 m_Logger.Debug("Populating getting executor {0} - waited {1}ms for other tasks", objectType, taskTimer.ElapsedMilliseconds);
                                 // Restarted so the next log line shows only the time spent
                                 // waiting for an executor.
                                 taskTimer.Restart();
                                 // The executor is taken only after the wait, so a step blocked on
                                 // prerequisites does not hold one.
                                 using (IScriptExecutor executor = m_ExecutorCache.GetExecutor(objectType))
	                             {
	                                 m_PopulatingLock.EnterWriteLock();
	                                 try
	                                 {
	                                     m_PopulatingMessages.Add(objectType);
	                                     // The percentage is cast, not rounded, so 3.45 shows as
	                                     // 3.
	                                     StatusMessage("Populating " + string.Join(", ", m_PopulatingMessages),
	                                                   (int) m_PopulationPercentDone);
	                                 }
	                                 finally
	                                 {
	                                     m_PopulatingLock.ExitWriteLock();
	                                 }
                                     m_Logger.Debug("Populating {0} - waited {1}ms for executor", objectType, taskTimer.ElapsedMilliseconds);
	                                 taskTimer.Restart();
	                                 try
	                                 {
	                                     // The population work runs outside the lock, so several
	                                     // steps can query at once.
	                                     RetryAsNonDba(executor, populationAction);
	                                 }
	                                 finally
	                                 {
	                                     // Runs in finally, so a failed step is still removed from
	                                     // the running list and still advances the percentage
	                                     // before the exception leaves the task.
	                                     m_Logger.Debug("{0} took {1} ms", objectType, taskTimer.ElapsedMilliseconds);
	                                     m_PopulatingLock.EnterWriteLock();
	                                     try
	                                     {
	                                         m_PopulatingMessages.Remove(objectType);
	                                         StatusMessage("Populating " + string.Join(", ", m_PopulatingMessages),
	                                                       IncreasePercent(ref m_PopulationPercentDone));
	                                     }
	                                     finally
	                                     {
	                                         m_PopulatingLock.ExitWriteLock();
	                                     }
	                                 }
	                             }
	                         }, TaskCreationOptions.AttachedToParent);
	        if (m_UseAsync)
	        {
	            populatingTask.Start();
	        }
	        else
	        {
	            // Without async the step runs on the calling thread, so the returned task has
	            // already completed, or faulted, when this method returns.
	            populatingTask.RunSynchronously();
	        }
	        return populatingTask;
	    }
	}
}

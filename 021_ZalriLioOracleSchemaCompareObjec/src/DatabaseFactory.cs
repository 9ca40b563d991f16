/*
 * Reads a live Oracle database's schema into the object model by running catalog scripts as a set
 * of concurrent steps, then post-processes and seals the result. Populate picks steps from
 * m_TypesToPopulate, the options, m_AllowLimitedPopulation and the database version, and passes
 * each step's prerequisites to TimeRetryStatusPopulate as parent tasks. Each step calls
 * ExecuteScript, which streams reader rows into a per-row processor and checks for cancellation
 * after every row. Some steps tolerate Oracle error 942, which the warnings attribute to missing
 * permissions. A failure disposes and clears Database; a cancellation is rethrown as itself, and
 * any other failure becomes a DetailedPopulationException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.Utils;
using ZalriLio.Shared.Utils;
using ZalriLio.Shared.Utils.Logging;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    sealed partial class DatabaseFactory : Cancellable
    {
        public void Populate()
        {
            // Progress and status messages are reset at the start, so a second call to Populate
            // does not add to the totals of the first.
            m_PopulationPercentDone = 0f;
            m_PopulatingMessages.Clear();

            // Measures the whole run, including post-processing, for the debug timing line at the
            // end.
            var stopwatch = Stopwatch.StartNew();
            m_Logger.Debug("Populating from live database {0}", Database.Identifier);
            try
            {
                // Holds every step that is started, so the single wait below covers all of them,
                // including dependent ones.
                var populationTasks = new List<Task>();

                // These three are declared here because later conditions use them as parents:
                // typeTask for object text, varrayLobSegmentsTask for LOBs, queueTableTask for
                // queues.
                Task typeTask = null, varrayLobSegmentsTask = null, queueTableTask = null;

                // Users are populated on every run, whatever object types were requested, and have
                // no parent step.
                populationTasks.Add(TimeRetryStatusPopulate(StatusMessages.Users,
                    PopulateUsers));

                if (m_TypesToPopulate.Contains(ObjectType.Type))
                {
                    typeTask = TimeRetryStatusPopulate(StatusMessages.Types,
                        PopulateTypes);
                    populationTasks.Add(typeTask);
                }

                Task plsqlObjectTask = null;

                // One step reads all four PL/SQL kinds, so asking for any one of them loads all of
                // them.
                if (m_TypesToPopulate.Contains(ObjectType.Function) ||
                    m_TypesToPopulate.Contains(ObjectType.Procedure) ||
                    m_TypesToPopulate.Contains(ObjectType.Package) ||
                    m_TypesToPopulate.Contains(ObjectType.PackageBody))
                {
                    plsqlObjectTask = TimeRetryStatusPopulate(StatusMessages.PLSQLObjects,
                        PopulatePLSQLObjects);
                    populationTasks.Add(plsqlObjectTask);
                }

                if (m_TypesToPopulate.Contains(ObjectType.Trigger))
                {
                    // Triggers and their text run one after the other in the same step, on the
                    // same executor, so the text is read only once the trigger rows are done.
                    populationTasks.Add(TimeRetryStatusPopulate(StatusMessages.Triggers,
                        executor =>
                        {
                            PopulateTriggers(executor);
                            PopulateTriggerText(executor);
                        }));
                }

                // Object text waits for types and PL/SQL objects. Either parent may be null: if
                // only Function is requested, the parents are { null, plsqlObjectTask }.
                if (typeTask != null || plsqlObjectTask != null)
                {
                    populationTasks.Add(TimeRetryStatusPopulate(StatusMessages.ObjectText,
                        PopulateObjectText,
                        new[] { typeTask, plsqlObjectTask }));
                }

                Task operatorsTask = null;
                // Operators are also loaded when only Indextype is requested, because the
                // indextype step below takes operatorsTask as its parent.
                if (m_TypesToPopulate.Contains(ObjectType.Operator) ||
                    m_TypesToPopulate.Contains(ObjectType.Indextype))
                {
                    operatorsTask = TimeRetryStatusPopulate(StatusMessages.Operators,
                        PopulateOperators);
                    populationTasks.Add(operatorsTask);
                }

                if (m_TypesToPopulate.Contains(ObjectType.Indextype))
                {
                    populationTasks.Add(TimeRetryStatusPopulate(StatusMessages.Indextypes,
                        PopulateIndextypes,
                        new[] { operatorsTask }));
                }

                Task clustersTask = null;
                if (m_TypesToPopulate.Contains(ObjectType.Cluster))
                {
                    clustersTask = TimeRetryStatusPopulate(StatusMessages.Clusters,
                        PopulateClusters);
                    populationTasks.Add(clustersTask);
                }

                Task materializedViewTask = null;
                if (m_TypesToPopulate.Contains(ObjectType.MaterializedView))
                {
                    // Materialized view comments are skipped only when limited population is
                    // allowed and IgnoreObjectComments is set. If either is false, !A || !B is
                    // true and comments are read.
                    materializedViewTask = TimeRetryStatusPopulate(StatusMessages.MaterializedViews,
                        executor =>
                        {
                            PopulateMaterializedViews(executor);
                            if (!m_AllowLimitedPopulation || !m_Options[Option.IgnoreObjectComments])
                            {
                                PopulateMaterializedViewsComments(executor);
                            }
                        });
                    populationTasks.Add(materializedViewTask);
                }

                Task materializedViewLogTask = null;
                if (m_TypesToPopulate.Contains(ObjectType.MaterializedViewLog))
                {
                    // Materialized view logs wait for materialized views, which may be null if
                    // MaterializedView was not requested.
                    materializedViewLogTask = TimeRetryStatusPopulate(StatusMessages.MaterializedViewLogs,
                        PopulateMaterializedViewLogs,
                        new[] { materializedViewTask });
                    populationTasks.Add(materializedViewLogTask);
                }

                Task tableTask = null;
                if (m_TypesToPopulate.Contains(ObjectType.Table))
                {
                    // Tables wait for materialized views and their logs. Period-for definitions
                    // are read only on 12c or later; comments follow the same rule as materialized
                    // view comments.
                    tableTask = TimeRetryStatusPopulate(StatusMessages.Tables,
                        executor =>
                        {
                            PopulateTables(executor);
                            if (!m_AllowLimitedPopulation || !m_Options[Option.IgnoreObjectComments])
                            {
                                PopulateTableComments(executor);
                            }

                            if (Database.DatabaseVersion >= DatabaseVersion.TwelveC)
                            {
                                PopulateTablePeriodsFor(executor);
                            }
                        },
                        new[] { materializedViewTask, materializedViewLogTask });
                    populationTasks.Add(tableTask);
                }

                Task clusteringsTask = null;
                // Clustering needs both the object type and 12c or later. Its parent tableTask is
                // null when Table itself was not requested.
                if (m_TypesToPopulate.Contains(ObjectType.Clustring) && Database.DatabaseVersion >= DatabaseVersion.TwelveC)
                {
                    clusteringsTask = TimeRetryStatusPopulate(StatusMessages.Clustering,
                        PopulateClusterings,
                        new[] { tableTask });
                    populationTasks.Add(clusteringsTask);
                }

                Task viewTask = null;
                if (m_TypesToPopulate.Contains(ObjectType.View))
                {
                    viewTask = TimeRetryStatusPopulate(StatusMessages.Views,
                        PopulateViews);
                    populationTasks.Add(viewTask);
                }

                Task columnTask = null;
                // Columns are read when at least one column owner (materialized view, table, view
                // or cluster) is scheduled. They wait for all four, some of which may be null.
                if (materializedViewTask != null || tableTask != null || viewTask != null ||
                    clustersTask !=null)
                {
                    columnTask = TimeRetryStatusPopulate(StatusMessages.Columns,
                        executor =>
                        {
                            PopulateColumns(executor);
                            if (!m_AllowLimitedPopulation || !m_Options[Option.IgnoreObjectComments])
                            {
                                PopulateColumnComments(executor);
                            }
                        },
                        new[] { tableTask, viewTask, clustersTask, materializedViewTask });
                    populationTasks.Add(columnTask);
                }

                Task identityColumnTask = null;
                // The identity column step is scheduled under the same condition as columns, but
                // it checks m_NeedToPopulateIdentityColumns only when it runs. That is after
                // columnTask, whose PopulateColumns clears the flag first, so the step does
                // nothing unless the flag is set back to true during column reading.
                if (materializedViewTask != null || tableTask != null || viewTask != null ||
                    clustersTask != null)
                {
                    identityColumnTask = TimeRetryStatusPopulate(StatusMessages.IdentityColumns,
                        executor => { if (m_NeedToPopulateIdentityColumns) PopulateIdentityColumns(executor); },
                        new[] { columnTask });
                    populationTasks.Add(identityColumnTask);
                }
                
                // VARRAY LOB segment names are gathered for types, LOBs and LOB partitions. The
                // step has no parents, and the LOB step below depends on it.
                if (m_TypesToPopulate.Contains(ObjectType.Type) || m_TypesToPopulate.Contains(ObjectType.Lob) ||
                    m_TypesToPopulate.Contains(ObjectType.LobPartition))
                {
                    varrayLobSegmentsTask = TimeRetryStatusPopulate(StatusMessages.VarrayLobSegments, PopulateVarrayLobSegments);
                    populationTasks.Add(varrayLobSegmentsTask);
                }

                Task indexTask = null;
                // Indexes wait for columns and identity columns.
                if (m_TypesToPopulate.Contains(ObjectType.Index))
                {
                    indexTask = TimeRetryStatusPopulate(StatusMessages.Indexes,
                        PopulateIndexes,
                        new[] { columnTask, identityColumnTask });
                    populationTasks.Add(indexTask);
                }

                Task constraintsTask = null;
                // Constraints wait for indexes, and foreign keys wait for constraints. When Index
                // is not requested the parent is { null }.
                if (m_TypesToPopulate.Contains(ObjectType.Table) ||
                    m_TypesToPopulate.Contains(ObjectType.View) ||
                    m_TypesToPopulate.Contains(ObjectType.MaterializedView))
                {
                    constraintsTask = TimeRetryStatusPopulate(StatusMessages.Constraints,
                        PopulateConstraints,
                        new[] {indexTask});
                    populationTasks.Add(constraintsTask);

                    populationTasks.Add(TimeRetryStatusPopulate(StatusMessages.ForeignKeyConstraints,
                        PopulateForeignKeyConstraints,
                        new[] { constraintsTask }));
                }

                Task materializedViewLogColumnsTask = null;
                // A second step for materialized view log columns reuses the MaterializedViewLogs
                // status text. It waits for tables, the logs themselves and constraints.
                if (m_TypesToPopulate.Contains(ObjectType.MaterializedViewLog))
                {
                    materializedViewLogColumnsTask = TimeRetryStatusPopulate(StatusMessages.MaterializedViewLogs,
                        PopulateMViewLogsColumns,
                        new[] { tableTask, materializedViewLogTask, constraintsTask });
                    populationTasks.Add(materializedViewLogColumnsTask);
                }

                if (m_TypesToPopulate.Contains(ObjectType.Table) || m_TypesToPopulate.Contains(ObjectType.MaterializedView))
                {
                    populationTasks.Add(TimeRetryStatusPopulate(StatusMessages.RefConstraints,
                        PopulateRefConstraints,
                        new[] { tableTask, materializedViewTask }));
                }

                Task partitionTask = null;
                if (m_TypesToPopulate.Contains(ObjectType.Table))
                {
                    // Log groups and partition information are read unless population is limited
                    // and no storage option is set. Otherwise partitionTask stays null, and the
                    // LOB, queue table, job and schedule steps below get a null parent.
                    if (!m_AllowLimitedPopulation || m_Options.HasAnyStorageOption())
                    {
                        populationTasks.Add(TimeRetryStatusPopulate(StatusMessages.LogGroups,
                            PopulateLogGroups,
                            new[] { tableTask }));

                        partitionTask = TimeRetryStatusPopulate(StatusMessages.Partitions,
                            PopulatePartitionInformation,
                            new[] { indexTask });
                        populationTasks.Add(partitionTask);
                    }
                }

                if (m_TypesToPopulate.Contains(ObjectType.Lob) || m_TypesToPopulate.Contains(ObjectType.LobPartition))
                {
                    // varrayLobSegmentsTask and partitionTask are always put in the list even when
                    // null; constraintsTask is added only when it exists.
                    var parents = new List<Task> { varrayLobSegmentsTask, partitionTask };
                    if (constraintsTask != null)
                        parents.Add(constraintsTask);

                    populationTasks.Add(TimeRetryStatusPopulate(StatusMessages.Lobs,
                        PopulateLobs,
                        parents.ToArray()));
                }

                // Queue tables are also loaded when only Queue is requested, because the queue
                // step waits on queueTableTask.
                if (m_TypesToPopulate.Contains(ObjectType.QueueTable) || m_TypesToPopulate.Contains(ObjectType.Queue))
                {
                    queueTableTask = TimeRetryStatusPopulate(StatusMessages.QueueTables,
                        PopulateQueueTables,
                        new[] { partitionTask });
                    populationTasks.Add(queueTableTask);
                }

                if (m_TypesToPopulate.Contains(ObjectType.Queue))
                {
                    populationTasks.Add(TimeRetryStatusPopulate(StatusMessages.Queues,
                        PopulateQueues,
                        new[] { queueTableTask }));
                }

                // Jobs and schedules (below) both wait only for partition information.
                if (m_TypesToPopulate.Contains(ObjectType.Job))
                {
                    populationTasks.Add(TimeRetryStatusPopulate(StatusMessages.Jobs,
                        PopulateJobs,
                        new[] { partitionTask }));
                }

                if (m_TypesToPopulate.Contains(ObjectType.Schedule))
                {
                    populationTasks.Add(TimeRetryStatusPopulate(StatusMessages.Schedules,
                        PopulateSchedules,
                        new[] { partitionTask }));
                }

                if (m_TypesToPopulate.Contains(ObjectType.Transformation))
                {
                    populationTasks.Add(TimeRetryStatusPopulate(StatusMessages.Transformations,
                        PopulateTransformations));
                }

                // Sequences wait for identity columns.
                if (m_TypesToPopulate.Contains(ObjectType.Sequence))
                {
                    populationTasks.Add(TimeRetryStatusPopulate(StatusMessages.Sequences,
                        PopulateSequences,
                        new[] {identityColumnTask}));
                }

                if (m_TypesToPopulate.Contains(ObjectType.Synonym))
                {
                    populationTasks.Add(TimeRetryStatusPopulate(StatusMessages.Synonyms,
                        PopulateSynonyms));
                }

                if (m_TypesToPopulate.Contains(ObjectType.PublicSynonym))
                {
                    populationTasks.Add(TimeRetryStatusPopulate(StatusMessages.PublicSynonyms,
                        PopulatePublicSynonyms));
                }

                if (m_TypesToPopulate.Contains(ObjectType.DatabaseLink))
                {
                    populationTasks.Add(TimeRetryStatusPopulate(StatusMessages.DatabaseLinks,
                        PopulateDatabaseLinks));
                }

                // Object privileges are skipped when IgnorePermissions is set. Each of the three
                // privilege kinds below also needs its own Include option.
                if (!m_Options[Option.IgnorePermissions] && m_TypesToPopulate.Contains(ObjectType.UserObjectPrivileges))
                {
                    populationTasks.Add(TimeRetryStatusPopulate(StatusMessages.ObjectPrivileges,
                        PopulateObjectPrivileges));
                }

                if (!m_Options[Option.IgnorePermissions] && m_Options[Option.IncludeSystemPermissions] && m_TypesToPopulate.Contains(ObjectType.UserSystemPrivileges))
                {
                    populationTasks.Add(TimeRetryStatusPopulate(StatusMessages.SystemPrivileges,
                        PopulateSystemPrivileges));
                }

                if (!m_Options[Option.IgnorePermissions] && m_Options[Option.IncludeRolePermissions] && m_TypesToPopulate.Contains(ObjectType.UserRolePrivileges))
                {
                    populationTasks.Add(TimeRetryStatusPopulate(StatusMessages.RolePrivileges,
                        PopulateRolePrivileges));
                }

                if (!m_Options[Option.IgnorePermissions] && m_Options[Option.IncludeProgUnitPermissions] && m_TypesToPopulate.Contains(ObjectType.UserProgUnitPrivileges))
                {
                    populationTasks.Add(TimeRetryStatusPopulate(StatusMessages.ProgUnitPrivileges,
                        PopulateProgUnitPrivileges));
                }

                // ILM policies need Table and 12c or later, and wait for tables.
                if (m_TypesToPopulate.Contains(ObjectType.Table) && Database.DatabaseVersion >= DatabaseVersion.TwelveC)
                {
                    var ilmPolicyTask = TimeRetryStatusPopulate(StatusMessages.IlmPolicies,
                        PopulateIlmPolicies, new[] {tableTask});

                    populationTasks.Add(ilmPolicyTask);
                }


                // Every step is started before this wait, so independent catalog queries overlap;
                // dependencies are expressed only through the parent arrays passed to
                // TimeRetryStatusPopulate. A failing or cancelled step surfaces here inside an
                // AggregateException; the catch below rethrows a cancel and reports a failure.
                Task.WaitAll(populationTasks.ToArray());
            }
            catch (Exception exception)
            {
                // On any failure the database is disposed and cleared before rethrowing, so
                // post-processing never runs on a partly populated model. Every path out of this
                // catch throws.
                if (Database != null)
                {
                    Database.Dispose();
                    Database = null;
                }

                // A cancellation thrown directly is rethrown unchanged, with its stack kept.
                if (exception is OperationCanceledException)
                    throw;

                // Task.WaitAll wraps step failures in AggregateException, possibly nested, so the
                // exception is flattened. The first cancellation found is rethrown with its
                // original stack, so callers see a cancel rather than a population error.
                var cancellation = (exception as AggregateException)?.Flatten().InnerExceptions
                    .OfType<OperationCanceledException>().FirstOrDefault();
                if (cancellation != null)
                    ExceptionDispatchInfo.Capture(cancellation).Throw();

                // Takes a snapshot of the reader diagnostics into an array and reverses the order
                // CopyTo produced, for the exception's report.
                var readerDiagnostics = new object[m_ReaderInfo.Count][];
                m_ReaderInfo.CopyTo(readerDiagnostics, 0);
                Array.Reverse(readerDiagnostics);

                // Every other failure, including a plain step error, is wrapped together with the
                // reader diagnostics and the last field data.
                throw new DetailedPopulationException(exception,
                    readerDiagnostics, m_ReaderInfo.LastFieldData,
                    Array.Empty<string>());
            }
            // Reports the post-process status with an increased percentage. The ref argument moves
            // m_PopulationPercentDone forward.
            StatusMessage(StatusMessages.Postprocess, IncreasePercent(ref m_PopulationPercentDone));
            //the post process need to be done regardless of the percent done

            TimeRetryStatusPopulate("Post process", Postprocess).Wait();
            
            // Objects are sealed only after post-processing has finished, and the database object
            // is set after that.
            SealAllObjects();
            SetDatabaseObject();
            // Populated becomes true only on this success path; on failure Database has already
            // been set to null.
            Database.Populated = true;
            m_Logger.Debug("Populating from {0} took {1}ms", Database.Identifier, stopwatch.ElapsedMilliseconds);
        }

        /// <summary>
        /// Runs one catalog script and calls rowProcessor once per row, passing the same executor
        /// so a processor can issue more queries. The reader is disposed on every exit. If
        /// customErrorHandler returns true, the failure is swallowed and the rows already processed
        /// are kept. Otherwise the failure is logged under friendlyName and rethrown.
        /// </summary>
        void ExecuteScript(IScriptExecutor executor,
            ScriptType scriptType,
            Action<IDataReader, IScriptExecutor> rowProcessor,
            string friendlyName,
            Func<Exception, bool> customErrorHandler = null)
        {
            try
            {
                // CheckCancel is passed in, so the executor can observe cancellation while the
                // script runs, not only between rows.
                using (var reader = executor.ExecuteScript(scriptType, CheckCancel))
                {
                    while (reader.Read())
                    {
                        rowProcessor(reader, executor);
                        // Cancellation is checked after each row, so a long result set stops
                        // promptly. An exception raised here also reaches the catch and its
                        // handler.
                        CheckCancel();
                    }
                }
            }
            catch (Exception exception)
            {
                // A cancellation also goes to the handler. The handlers in this file return true
                // only for error 942 from the Oracle client.
                if (customErrorHandler != null && customErrorHandler(exception))
                    return;

                ZalriLio.Shared.Utils.Utils.Log.Error($"Failed to populate {friendlyName}", exception);
                // A bare throw keeps the original stack trace for the task and the
                // AggregateException built from it.
                throw;
            }
        }

        void PopulateVarrayLobSegments(IScriptExecutor executor)
        {
            ExecuteScript(executor, ScriptType.VarrayLobSegments, PopulateVarrayLobSegment, 
                "VArray LOB segments");
        }

        void PopulateTables(IScriptExecutor executor)
        {
            ExecuteScript(executor, ScriptType.Tables, PopulateTable, "tables");
        }
        
        /// <summary>
        /// On 12c or later, called from the table step. Error 942 is logged as a warning and the
        /// table step continues without period definitions; any other error fails the step.
        /// </summary>
        void PopulateTablePeriodsFor(IScriptExecutor executor)
        {
            ExecuteScript(executor, ScriptType.PeriodFor, PopulateTablePeriodFor, "table period definitions", e =>
            {
                var e2 = e as Devart.Data.Oracle.OracleException;
                if (e2 != null && e2.Code == 942)
                {
                    ZalriLio.Shared.Utils.Utils.Log.Warn("Failed to populate table period definitions. " +
                                   "This is most commonly because there are insufficient permissions " +
                                   "to query table sys.sys_fba_period.");
                    return true;
                }

                return false;
            });
        }

        void PopulateTableComments(IScriptExecutor executor)
        {
            ExecuteScript(executor, ScriptType.TableComments, PopulateTableComment, "table comments");
        }

        void PopulateMaterializedViewsComments(IScriptExecutor executor)
        {
            ExecuteScript(executor, ScriptType.MViewComments, PopulateMaterializedViewsComment,
                "materialized view comments");
        }

        void PopulateClusters(IScriptExecutor executor)
        {
            ExecuteScript(executor, ScriptType.Clusters, PopulateCluster, "clusters");
        }
        
        void PopulateClusterings(IScriptExecutor executor)
        {
            ExecuteScript(executor, ScriptType.Clustering, PopulateClustering, "clusterings");
        }

        /// <summary>
        /// The main materialized view script must succeed. The reduced-precision script that
        /// follows tolerates error 942 and leaves that setting unpopulated.
        /// </summary>
        void PopulateMaterializedViews(IScriptExecutor executor)
        {
            ExecuteScript(executor, ScriptType.MViews, PopulateMaterializedView, "materialized views");

            ExecuteScript(executor, ScriptType.MViewsReducedPrecision, PopulateMaterializedViewReducedPrecision, 
                "whether materialized views have WITH REDUCED PRECISION set", exception =>
            {
                var e2 = exception as Devart.Data.Oracle.OracleException;
                if (e2 != null && e2.Code == 942)
                {
                    ZalriLio.Shared.Utils.Utils.Log.Warn("Failed to populate whether materialized views have WITH REDUCED PRECISION set. " +
                                   "This is most commonly because there are insufficient permissions to query table sys.snap$.");
                    return true;
                }
                return false;
            });
        }

        void PopulateMaterializedViewLogs(IScriptExecutor executor)
        {
            ExecuteScript(executor, ScriptType.MViewLogs, PopulateMaterializedViewLog, "materialized view logs");
        }

        void PopulateMViewLogsColumns(IScriptExecutor executor)
        {
            ExecuteScript(executor, ScriptType.MViewLogsColumns, 
                PopulateMViewLogColumn, "materialized view log columns");
        }

        /// <summary>
        /// Clears the identity flag before reading columns, so the separate identity column step
        /// depends only on what this run finds. Cluster columns are read after table and view
        /// columns.
        /// </summary>
        void PopulateColumns(IScriptExecutor executor)
        {
            m_NeedToPopulateIdentityColumns = false;
            ExecuteScript(executor, ScriptType.Columns, PopulateColumn, "columns");
            ExecuteScript(executor, ScriptType.ClusterColumns, PopulateClusterColumn, "cluster columns");
        }

        void PopulateIdentityColumns(IScriptExecutor executor)
        {
            ExecuteScript(executor, ScriptType.IdentityColumnProperties, PopulateIdentityColumn, "identity columns");
        }

        void PopulateIlmPolicies(IScriptExecutor executor)
        {
            ExecuteScript(executor, ScriptType.IlmPolicies, ProcessIlmPolicyRecord, "ILM policies");
        }

        void PopulateColumnComments(IScriptExecutor executor)
        {
            ExecuteScript(executor, ScriptType.ColumnComments, PopulateColumnComment, "column comments");
        }

        /// <summary>
        /// Index rows are read before index join columns, so each joined-column row is handled
        /// after every index row.
        /// </summary>
        void PopulateIndexes(IScriptExecutor executor)
        {
            ExecuteScript(executor, ScriptType.Indexes, PopulateIndex, "indexes");
            ExecuteScript(executor, ScriptType.IndexJoinedColumns, PopulateIndexJoinedColumn, "index joins");
        }

        /// <summary>
        /// Runs index partitions, table partitions, subpartition templates and partition key
        /// columns in that order, all on one executor.
        /// </summary>
        void PopulatePartitionInformation(IScriptExecutor executor)
        {
            ExecuteScript(executor, ScriptType.IndexPartitions, 
                PopulateIndexPartitions, "index partitions");

            ExecuteScript(executor, ScriptType.TablePartitions, 
                PopulateTablePartitions, "table partitions");

            ExecuteScript(executor, ScriptType.TableSubpartitionTemplates,
                PopulateTableSubpartitionTemplates, "table subpartition templates");

            PopulatePartitionKeyColumns(executor);
        }

        /// <summary>
        /// Row handling for LOBs and LOB partitions goes to m_LobPopulator; partitions are read
        /// after the LOBs.
        /// </summary>
        void PopulateLobs(IScriptExecutor executor)
        {
            ExecuteScript(executor, ScriptType.Lobs, m_LobPopulator.PopulateLob, "lobs");

            ExecuteScript(executor, ScriptType.LobPartitions, m_LobPopulator.PopulateLobPartition, 
                "lob partitions");
        }

        /// <summary>
        /// The PUBLIC user is added before the users script if it is not already present. The
        /// ContainsKey check stops a second Populate from adding it twice.
        /// </summary>
        void PopulateUsers(IScriptExecutor executor)
        {
            if (!m_Users.ContainsKey("PUBLIC"))
                m_Users.Add(new DatabaseObjects.User("PUBLIC", Database));
            
            ExecuteScript(executor, ScriptType.Users, PopulateUser, "users");
        }

        void PopulateRefConstraints(IScriptExecutor executor)
        {
            ExecuteScript(executor, ScriptType.RefConstraints, PopulateRefConstraint, "reference constraints");
        }

        void PopulateLogGroups(IScriptExecutor executor)
        {
            ExecuteScript(executor, ScriptType.LogGroups, PopulateLogGroup, "log groups");
            ExecuteScript(executor, ScriptType.LogGroupColumns, PopulateLogGroupColumns, "log group columns");
        }

        void PopulateTypes(IScriptExecutor executor)
        {
            ExecuteScript(executor, ScriptType.Types, PopulateType, "types");
        }

        void PopulateTriggers(IScriptExecutor executor)
        {
            ExecuteScript(executor, ScriptType.Triggers, PopulateTrigger, "triggers");
        }

        void PopulateQueueTables(IScriptExecutor executor)
        {
            ExecuteScript(executor, ScriptType.QueueTables, PopulateQueueTable, "queue tables");
        }

        void PopulateQueues(IScriptExecutor executor)
        {
            ExecuteScript(executor, ScriptType.Queues, PopulateQueue, "queues");
            ExecuteScript(executor, ScriptType.QueueSubscribers, PopulateQueueSubscriber, "queue subscribers");
        }

        void PopulateJobs(IScriptExecutor executor)
        {
            ExecuteScript(executor, ScriptType.Job, PopulateJob, "jobs");
        }

        void PopulateSchedules(IScriptExecutor executor)
        {
            ExecuteScript(executor, ScriptType.Schedule, PopulateSchedule, "schedules");
        }

        void PopulateSequences(IScriptExecutor executor)
        {
            ExecuteScript(executor, ScriptType.Sequences, PopulateSequence, "sequences");
        }

        void PopulateDatabaseLinks(IScriptExecutor executor)
        {
            ExecuteScript(executor, ScriptType.DatabaseLinks, PopulateDatabaseLink, "database links");
        }

        void PopulateSynonyms(IScriptExecutor executor)
        {
            ExecuteScript(executor, ScriptType.Synonyms, PopulateSynonym, "synonyms");
        }

        void PopulatePublicSynonyms(IScriptExecutor executor)
        {
            // The row processor is the PopulatePublicSynonyms overload that takes a reader and an
            // executor, chosen by the delegate signature.
            ExecuteScript(executor, ScriptType.PublicSynonyms, PopulatePublicSynonyms, "public synonyms");
        }

        void PopulateObjectPrivileges(IScriptExecutor executor)
        {
            ExecuteScript(executor, ScriptType.ObjectPrivileges, PopulateObjectPrivilege, "object privileges");
        }

        /// <summary>
        /// Error 942 is tolerated for system privileges. ExecuteScript has already logged it as an
        /// error before rethrowing, so the failure is logged but population goes on. Any other
        /// code, or a DbException without a readable code, is rethrown.
        /// </summary>
        void PopulateSystemPrivileges(IScriptExecutor executor)
        {
            try
            {
                ExecuteScript(executor, ScriptType.SystemPrivileges, PopulateSystemPrivilege, "system privileges");
            }
            catch (DbException exception)
            {
                int code;
                if (!ExceptionUtils.TryGetCode(exception, out code) || code != 942)
                    throw;
            }
        }

        /// <summary>
        /// Same 942 handling as system privileges, for role privileges.
        /// </summary>
        void PopulateRolePrivileges(IScriptExecutor executor)
        {
            try
            {
                ExecuteScript(executor, ScriptType.RolePrivileges, PopulateRolePrivilege, "role privileges");
            }
            catch (DbException exception)
            {
                int code;
                if (!ExceptionUtils.TryGetCode(exception, out code) || code != 942)
                    throw;
            }
        }

        /// <summary>
        /// Same 942 handling, for program unit privileges.
        /// </summary>
        void PopulateProgUnitPrivileges(IScriptExecutor executor)
        {
            try
            {
                ExecuteScript(executor, ScriptType.ProgUnitPrivileges, 
                    PopulateProgUnitPrivilege, "roles to program privileges");
            }
            catch (DbException exception)
            {
                int code;
                if (!ExceptionUtils.TryGetCode(exception, out code) || code != 942)
                    throw;
            }
        }

        /// <summary>
        /// Keeps only string values. A database null gives null through the as cast and is skipped.
        /// </summary>
        void PopulateVarrayLobSegment(IDataReader reader, IScriptExecutor executor)
        {
            var varrayLobSegment = reader["VARRAY_LOB_SEGMENT"] as string;
            if (varrayLobSegment != null)
                m_VarrayLobSegments.Add(varrayLobSegment);
        }
    }
}

/*
 * Turns a set of database differences and options into planned changes and warnings, then wraps
 * them in a SqlGenerationQueues result that is used to generate SQL. ProcessDifferences drives
 * each run in order: it maps owners if needed and picks the target and source by runOnTwo. It then
 * calculates work for each selected difference, adds warnings, runs the rebuilders and sanitizes
 * the queues last. ResetFields must run before any calculation, because it creates the
 * PlannedChanges, the WorkResult and the per-run calculators that every later step reads and
 * writes. All steps share state through one WorkFields instance, which is also handed to the
 * returned queues. A Canceler checked between differences lets CancelOperation stop a run.
 */
using ZalriLio.Shared.SQL.ExecutionBlock;
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.Engine.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.SqlGenerators;
using ZalriLio.Shared.ComparisonInterfaces;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.Shared.ComparisonInterfaces.TSql;
using System.Reflection;
using System.ComponentModel;

using ZalriLio.Legacy.ProgressTasks;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.Model.XmlIndexes;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.Rebuilders;
using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.WarningGenerators;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators;
using MemoryOptimizedRebuilderFactory = ZalriLio.DalbeBex.Engine.Deployment.MemoryOptimizedRebuilderFactory;


namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// SqlGenerationQueueBuilder receives a set of Differences &amp; Options and builds the SQL to apply those differences.
    /// It then returns a SqlGenerationQueues holding the queue of statements.
    /// </summary>
    public class SqlGenerationQueueBuilder : IWorkStage, ICancellable
    {
        /// <summary>
        /// Replaced at the start of every ProcessDifferences call; ResetFields only creates one
        /// when none exists yet, so a canceler set by ProcessDifferences survives the reset inside
        /// the same run.
        /// </summary>
        private Canceler m_Canceler;
        private string m_TransactionIsolationLevel;
        private PartitionFunctionChangesCalculator m_PartitionFunctionChangesCalculator;
        private TableChangesCalculator m_TableChangesCalculator;
        private IndexesChangeCalculator m_IndexesChangeCalculator;
        private NCSPRebuilder m_NCSPRebuilder;
        private StrongDependencyWarningDeployer m_StrongDependencyWarningDeployer;
        private readonly Model.Messaging.WarningsGenerator m_WarningsGenerator;
        private DifferenceCalculator m_DifferenceCalculator;
        private readonly DifferenceCalculatorFactory m_DifferenceCalculatorFactory;
        private readonly MemoryOptimizedRebuilderFactory m_MemoryOptimizedRebuilderFactory;
        private WorkForDependenciesCalculator m_WorkForDependenciesCalculator;
        private readonly FileGroupWarningGenerator m_FileGroupWarningGenerator;
        private QueueSanitizer m_QueueSanitizer;
        /// <summary>
        /// Readonly and reused across runs; ProcessDifferences runs these rebuilders in the order
        /// the factory returned them, after the NCSP rebuild.
        /// </summary>
        private readonly List<IRebuilderForMemoryOptimized> m_MORebuilders = new List<IRebuilderForMemoryOptimized>();

        // ReSharper disable InconsistentNaming
        // Public API, so changing name would be breaking change.
        public IDateTimeProvider DateTimeProvider { get; set; }
        // ReSharper restore InconsistentNaming

        public String TransactionIsolationLevel
        {
            // Reading stores the default back into the field, so a value that was never set, or
            // set to null, reads as SERIALIZABLE. The result feeds both the options/USE block and
            // the deployment options.
            get => m_TransactionIsolationLevel = m_TransactionIsolationLevel ?? "SERIALIZABLE";
            set => m_TransactionIsolationLevel = value;
        }

        /// <summary>
        /// Returns the same instance the builder changes during a run, so its contents differ after
        /// each ProcessDifferences call.
        /// </summary>
        public WorkFields WorkFields => m_WorkFields;

        /// <summary>
        /// Kept inside WorkFields rather than in a field of its own, so the value travels with
        /// WorkFields into the returned queues and is also read by the backup warning check.
        /// </summary>
        public BackupOptions BackupOptions
        {
            // this is a "hack" to allow the old (pre-BackupConfiguration) SQL Compare Engine to drive the BackupConfiguration design.
            // but, at least the data is 'strongly-typed' unlike before.
            get => m_WorkFields.BackupOptions;
            internal set => m_WorkFields.BackupOptions = value;
        }

        /// <summary>
        /// Gets or sets product version information that would be included in the script 
        /// produced by the engine.
        /// As a rule, the property should be set to identify the product and its version
        /// for which the script is generated.
        /// </summary>
        /// <remarks>
        /// If the property is not set, then a default value of @"SQL Compare Engine version 1.2.3.4567" 
        /// is used.
        /// This informs users that the generated script was produced by a tool that embeds 
        /// SQL Compare Engine.
        /// This same version applies to all tools that embed the engine, irrespective of 
        /// which tool is embedding the engine.
        /// An empty string is valid value and instructs the engine not to produce any such 
        /// informational message.
        /// </remarks>
        public String ProductInfo { get; set; } = $"SQL Compare Engine version {Assembly.GetExecutingAssembly().GetName().Version}";

        /// <summary>
        /// One instance for the builder's whole lifetime. ResetWorkFields swaps only its plans,
        /// result and differences for each run, so members such as BackupOptions and
        /// CanRollBackOnFailure keep their values until they are overwritten.
        /// </summary>
        private readonly WorkFields m_WorkFields = new WorkFields();

        /// <summary>
        /// Only run-independent helpers are made here. Every calculator that depends on a
        /// Differences set is built in ResetFields, so a new builder cannot calculate anything
        /// until ResetFields has run.
        /// </summary>
        public SqlGenerationQueueBuilder()
        {
            m_WarningsGenerator = new Model.Messaging.WarningsGenerator();
            m_DifferenceCalculatorFactory = new DifferenceCalculatorFactory();
            m_MemoryOptimizedRebuilderFactory = new MemoryOptimizedRebuilderFactory();
            m_FileGroupWarningGenerator = new FileGroupWarningGenerator();
        }

        /// <summary>
        /// Replaces every per-run collaborator and the planned changes. It is called once per
        /// calculation, so anything planned before the call is discarded. m_MORebuilders is
        /// cleared here, so only the rebuilders of this calculation run.
        /// </summary>
        internal void ResetFields(bool caseSensitive, Differences differences)
        {
            // Both callers take caseSensitive from the CaseSensitiveObjectDefinition option; each
            // run starts from empty plans.
            PlannedChanges plannedChanges = new PlannedChanges(caseSensitive);
            WorkResult workResult = new WorkResult();
            // The collector writes into the same Types plan that the other calculators read later.
            TypeRebuilderCollector typeRebuilderCollector = new TypeRebuilderCollector(plannedChanges.Types);

            // Must come before the factory calls below. The difference calculator factory receives
            // m_WorkFields, and the memory-optimized factory reads m_WorkFields.PlannedChanges,
            // which only matches the new plannedChanges after this call.
            ResetWorkFields(differences, plannedChanges, workResult);
            m_Canceler = m_Canceler ?? new Canceler();
            
            // The factory returns a bag of calculators that share these plans, warnings and work
            // fields; the locals below unpack it so each one can be stored or wired into the
            // others.
            var bag = m_DifferenceCalculatorFactory.CreateDifferenceCalculator(differences, typeRebuilderCollector, plannedChanges, workResult.Warnings, m_WorkFields);

            var calculator = bag.DifferenceCalculator;
            var dependenciesCollector = bag.DependenciesCollector;
            var dependenciesResultCalculator = bag.DependenciesResultCalculator;
            var extendedPropertyChangesCalculator = bag.ExtendedPropertyChangesCalculator;
            var storedProcedureChangesCalculator = bag.StoredProcedureChangesCalculator;
            var partitionFunctionChangesCalculator = bag.PartitionFunctionChangesCalculator;
            var indexesChangeCalculator = bag.IndexesChangeCalculator;
            var tableChangesCalculator = bag.TableChangesCalculator;

            var moCalculators = m_MemoryOptimizedRebuilderFactory.CreateMemoryOptimizedRebuilders(dependenciesCollector, m_WorkFields.PlannedChanges);
            m_MORebuilders.Clear();
            foreach (var moCalculator in moCalculators)
            {
                m_MORebuilders.Add(moCalculator);
            }

            // Gets the table and procedure plans together with the procedure calculator and the
            // dependency collector from the same bag, so what it rebuilds lands in this run's
            // plans.
            m_NCSPRebuilder = new NCSPRebuilder(plannedChanges.Tables, plannedChanges.StoredProcedures, storedProcedureChangesCalculator, dependenciesCollector);
            // Writes its warnings straight into this run's WorkResult list.
            m_StrongDependencyWarningDeployer = new StrongDependencyWarningDeployer(dependenciesCollector, workResult.Warnings);
            m_PartitionFunctionChangesCalculator = partitionFunctionChangesCalculator;
            m_TableChangesCalculator = tableChangesCalculator;
            m_IndexesChangeCalculator = indexesChangeCalculator;
            // Receives this builder itself, so dependency work can call back into it.
            m_WorkForDependenciesCalculator = new WorkForDependenciesCalculator(this, dependenciesResultCalculator);
            // Receives the Differences passed in, which is the mapped set when mapping took place.
            m_QueueSanitizer = new QueueSanitizer(extendedPropertyChangesCalculator, plannedChanges, differences, tableChangesCalculator, m_WorkFields);
            m_DifferenceCalculator = calculator;
        }

        private void ResetWorkFields(Differences differences, PlannedChanges plannedChanges, WorkResult workResult)
        {
            m_WorkFields.PlannedChanges = plannedChanges;
            m_WorkFields.WorkResult = workResult;
            m_WorkFields.Differences = differences;
        }

        internal IExecutionBlock GetOptionsAndUseBlock(Options options, IDatabase targetDatabase)
        {
            // Null-conditional access: the name is null when the target has no DatabaseName
            // metadata.
            var dbName = targetDatabase.GetMetadata<Model.DatabaseObjects.Meta.DatabaseName>()?.Name;
            var factory = new OptionsAndUseBlockFactory(targetDatabase.GetSupportedFeatures(), TransactionIsolationLevel, dbName);
            // Any warnings raised while building the block go into the current run's WorkResult,
            // so ResetFields must have run first.
            return factory.GetOptionsAndUseBlock(options, m_WorkFields.WorkResult.Warnings);
        }

        public Regions ScriptObject(ITSqlObject objectToScript, Options options)
        {
            // Delegates entirely to the object; no builder state is used.
            return objectToScript.ScriptObject(options);
        }

        /// <summary>
        /// Cancels the Canceler that is current at the time. ProcessDifferences replaces it for
        /// each run and ResetFields keeps it, so a cancel sent during a run applies to that run.
        /// </summary>
        public void CancelOperation()
        {
            m_Canceler.Cancel();
        }

        public StatusEventHandler Status { get; set; }

        [Obsolete("Currently only used by tests -they should be creating their own table changes calculators")]
        internal TableChangesCalculator TableChangesCalculator { get { return m_TableChangesCalculator; } }

        private void OnStatus(StatusEventArgs e)
        {
            // Handlers are started asynchronously through BeginInvoke, with
            // Utils.EndStatusEventHandlerInvoke as the completion callback and the handler as its
            // state, so OnStatus returns without waiting for them.
            if (Status != null)
                Status.BeginInvoke(this, e, Utils.EndStatusEventHandlerInvoke, Status);
		}

        /// <summary>
        /// EditorBrowsableState.Never hides this method from IntelliSense while keeping it public.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public SqlGenerationQueues ProcessDifferences(Differences userDifferences, Difference onlyDifferenceToInclude, Options options, bool runOnTwo)
        {
            // A fresh Canceler per call means a cancel sent to an earlier run does not stop this
            // one.
            m_Canceler = new Canceler();
            
            // Rollback is only possible when no NoTransactions option is enabled.
            m_WorkFields.CanRollBackOnFailure = !options.AreAnyEnabled(Options.NoTransactions);

            EngineLogger.Engine.LogInformation("Map Differences start.");

            // When mapping happens, onlyDifferenceToInclude is passed by ref and replaced with its
            // copy in the mapped set, so a single-difference run works on objects of the mapped
            // database.
            MapDifferences(userDifferences, ref onlyDifferenceToInclude, runOnTwo);

            EngineLogger.Engine.LogInformation("Map Differences finished.");

            IEnumerable<Message> warnings;

            // Falls back to the user's set when no mapped set is present.
            var differences = userDifferences.MappedDifferences ?? userDifferences;

            Database targetDatabase, database;

            // With runOnTwo, Database2 is the deployment target and Database1 the source;
            // otherwise the roles are reversed.
            if (runOnTwo)
            {
                targetDatabase = differences.Database2;
                database = differences.Database1;
            }
            else
            {
                targetDatabase = differences.Database1;
                database = differences.Database2;
            }

            var targetDatabaseSource = targetDatabase.DatabaseSource;
            
            // True only when the target is a script folder and ForceSyncScriptGeneration is on.
            // The target is then treated as a snapshot during calculation, so the checks that skip
            // script-folder targets (view refresh, equal-table work, memory-optimized warnings)
            // run as they would for a snapshot.
            var sourceIsScriptFolder = targetDatabaseSource == DatabaseSource.ScriptFolder && options.AreAnyEnabled(Options.ForceSyncScriptGeneration);

            if(sourceIsScriptFolder)
                targetDatabase.DatabaseSource = DatabaseSource.Snapshot;

            // The try/finally restores the target's source type even when calculation throws,
            // including when it is cancelled.
            try
            {
                // CalculateWorkAndReturnWarnings is an iterator, so the work calculation only runs
                // while the foreach below enumerates it; without that loop nothing would be
                // calculated.
                warnings = CalculateWorkAndReturnWarnings(differences, onlyDifferenceToInclude, options, runOnTwo);

                foreach (var warning in warnings)
                {
                    m_WorkFields.WorkResult.Warnings.Add(warning);
                }

                // Rewrites the finished plans, so it must follow the calculation. Planned
                // extended-property alters become drop plus create, and altered triggers are also
                // planned for dropping.
                if (options.AreAnyEnabled(Options.DropAndCreateInsteadOfAlter))
                {
                    ConvertExtendedPropertyUpdatesToDropCreate();
                    DropAllTriggerAlters();
                }

                // Create a warning if memory-optimized objects are being 
                // deployed in a transaction or if a target database has no memory-optimized
                // filegroup.
                this.GenerateMemoryOptimizedDeploymentWarnings(targetDatabase, options);

                // Receives the current DatabaseSource, which is Snapshot for a forced
                // script-folder target.
                GenerateBackupWarning(options, targetDatabase.DatabaseSource);

                var supportedFeatures = targetDatabase.GetSupportedFeatures();
                GenerateSelectiveXmlIndexWarning(supportedFeatures.SupportsSelectiveXmlIndexes);

                // Rebuilders run after the work calculation so they see the full plan. The order
                // is NCSP, memory-optimized objects, partition-scheme index rebuilds, then
                // strong-dependency warnings.
                m_NCSPRebuilder.Rebuild(database, targetDatabase, options, differences);

                foreach (var moCalculator in m_MORebuilders)
                {
                    moCalculator.Rebuild(differences, options, targetDatabase);
                }

                m_IndexesChangeCalculator.RebuildDueToPartitionSchemeChanges(options);

                m_StrongDependencyWarningDeployer.GenerateStrongDependecyWarnings(options);

                // Sanitizing comes last so it sees every change the steps above added.
                SanitizeQueues(options, database, targetDatabase, runOnTwo);
            }
            finally
            {
                if(sourceIsScriptFolder)
                    targetDatabase.DatabaseSource = targetDatabaseSource;
            }
            
            // Captures the options as they stand after the run, including the defaulted isolation
            // level.
            var deploymentOptions = new ApiHelpers.DeploymentOptions(options, this.BackupOptions, this.ProductInfo, this.DateTimeProvider, this.TransactionIsolationLevel);

            // The queues get the user's unmapped set, the possibly mapped single difference and
            // the shared WorkFields holding the plans and warnings.
            return new SqlGenerationQueues(m_WorkFields, userDifferences, onlyDifferenceToInclude, runOnTwo, deploymentOptions, Status);
        }

        private void GenerateSelectiveXmlIndexWarning(bool supportsSelectiveXmlIndexes)
        {
            // Only XML indexes planned for creation are checked against the target's support.
            var xmlIndexes = m_WorkFields.PlannedChanges.Indexes.IndexesToCreate.Xml;

            if (m_WarningsGenerator.GivesSelectiveXmlIndexWarning(supportsSelectiveXmlIndexes, xmlIndexes, out var xmlWarning))
                m_WorkFields.WorkResult.Warnings.Add(xmlWarning);
        }

        private void GenerateBackupWarning(Options options, DatabaseSource targetType)
        {
            if (m_WarningsGenerator.GivesNoTransactionsAndNoBackupsWarning(options, targetType, this.BackupOptions, out var warning))
                m_WorkFields.WorkResult.Warnings.Add(warning);
        }

        private void GenerateMemoryOptimizedDeploymentWarnings(Database targetDatabase, Options options)
        {
            // Example: with NoTransactions enabled and a target that has a memory-optimized
            // filegroup, both this flag and the negated filegroup flag below are false, so the
            // outer test fails and no warning is raised.
            bool deployInTransaction = !options.AreAllEnabled(Options.NoTransactions);
            bool targetDatabaseHasMemoryOptimizedFileGroup = targetDatabase.HasMemoryOptimizedFileGroup;
            bool atLeastOneExecuteInMemoryManner = false;

            if (deployInTransaction || !targetDatabaseHasMemoryOptimizedFileGroup)
            {
                // Script-folder targets are skipped; a forced script-folder target has been
                // switched to Snapshot by ProcessDifferences, so it is checked.
                if (targetDatabase.DatabaseSource != DatabaseSource.ScriptFolder)
                {
                    // Any() stops at the first match. Table types count only when they have a
                    // TypeTable that is memory-optimized.
                    atLeastOneExecuteInMemoryManner = m_WorkFields.PlannedChanges.Tables.TablesToCreate.Any(x => x.IsMemoryOptimized) ||
                        m_WorkFields.PlannedChanges.Tables.TablesToRebuild.Any(x => x.IsMemoryOptimized) ||
                        m_WorkFields.PlannedChanges.StoredProcedures.ProceduresToCreate.Any(x => x.NativelyCompiled) ||
                        m_WorkFields.PlannedChanges.StoredProcedures.ProceduresToRebuild.Any(x => x.NativelyCompiled) ||
                        m_WorkFields.PlannedChanges.Types.TypesToCreate.Any(x => x.TypeTable != null && x.TypeTable.IsMemoryOptimized);

                    if (atLeastOneExecuteInMemoryManner)
                    {
                        // The transaction and filegroup warnings are independent, so one run can
                        // add both.
                        if (deployInTransaction)
                        {
                            const string messageSource = "You’re attempting to deploy one or more memory-optimized objects (memory-optimized tables, natively compiled stored procedures or memory-optimized table types) in a transaction, which is not supported by SQL Server.  \r\n\r\nIf you want to deploy memory-optimized objects, you need to select the 'Do not use transactions in deployment scripts' project option.\r\n    ";

                            m_WorkFields.WorkResult.Warnings.Add(new Message("DeploymentOfMemoryOptimizedObjectsInTransaction", null, WarningSeverity.High, messageSource));
                        }

                        if (!targetDatabase.HasMemoryOptimizedFileGroup)
                        {
                            const string messageSource = "This deployment includes one or more memory-optimized objects (memory-optimized tables, natively compiled stored procedures or memory-optimized table types). Make sure that your target database has a memory-optimized filegroup.";
                            
                            m_WorkFields.WorkResult.Warnings.Add(new Message("TargetServerMemoryOptimizedFileGroup", null, WarningSeverity.Medium, messageSource));
                        }
                    }
                }
            }
        }

        private void SanitizeQueues(Options options, Database database, Database targetDatabase, bool runOnTwo)
        {
            // Reports the status before sanitizing, with progress 0.
            OnStatus(new StatusEventArgs("Generating SQL", 0));
            // Each out warning is added only when the sanitizer produced one.
            m_QueueSanitizer.SanitizeQueues(options, database, targetDatabase, runOnTwo, out Message definitionWarning, out Message removalWarning);
            
            if (definitionWarning != null)
                m_WorkFields.WorkResult.Warnings.Add(definitionWarning);

            if (removalWarning != null)
                m_WorkFields.WorkResult.Warnings.Add(removalWarning);
        }

        private IEnumerable<Message> CalculateWorkAndReturnWarnings(Differences differences, Difference onlyDifferenceToInclude, Options options, bool runOnTwo)
        {
            // The filegroup warnings are checked against the features of the deployment target,
            // chosen by runOnTwo.
            var target = runOnTwo ? differences.Database2 : differences.Database1;
            var featureChecker = target.GetSupportedFeatures();

            // A null single difference means the whole set is calculated.
            if (onlyDifferenceToInclude == null)
            {
                EngineLogger.Engine.LogInformation("Calculate Work for multiple differences start.");

                // CalculateWork calls ResetFields itself, including dependency selection.
                CalculateWork(differences, options, runOnTwo);

                // Filegroup warnings are derived from the plans that CalculateWork just filled.
                foreach (var message in m_FileGroupWarningGenerator.GetFilegroupWarnings(options, m_WorkFields.PlannedChanges, featureChecker))
                {
                    yield return message;
                }

                EngineLogger.Engine.LogInformation("Calculate Work for multiple differences finished.");
            }
            else
            {
                EngineLogger.Engine.LogInformation("Calculate Work for single difference start.");
                EngineLogger.Engine.LogInformation("Calculate Work Options: {0}", options);

                // The single-difference path resets and calculates only that difference: no
                // dependency work and no forced rebuild check.
                bool caseSensitive = options.AreAnyEnabled(Options.CaseSensitiveObjectDefinition);
                ResetFields(caseSensitive, differences);
                CalculateDifference(differences, onlyDifferenceToInclude, options, runOnTwo);

                foreach (var message in m_FileGroupWarningGenerator.GetFilegroupWarnings(options, m_WorkFields.PlannedChanges, featureChecker))
                {
                    yield return message;
                }

                EngineLogger.Engine.LogInformation("Calculate Work for single difference finished.");
            }
        }

        private void CalculateWork(Differences differences, Options options, bool runOnTwo)
        {
            EngineLogger.Engine.LogInformation("Calculating Work start {0}-{1} onTwo={2}.",
                                                differences.Database1.DatabaseSource, differences.Database2.DatabaseSource,
                                                runOnTwo);
            OnStatus(new StatusEventArgs("Calculating work to do", 0));
            bool caseSensitive = options.AreAnyEnabled(Options.CaseSensitiveObjectDefinition);
            ResetFields(caseSensitive, differences);

            Database targetDatabase;
            Database sourceDatabase;

            if (runOnTwo)
            {
                targetDatabase = differences.Database2;
                sourceDatabase = differences.Database1;
            }
            else
            {
                targetDatabase = differences.Database1;
                sourceDatabase = differences.Database2;
            }

            // the writing of the commands can change the SelectedAsDependency flag, so we should blank it before we start
            foreach (Difference diff in differences)
            {
                diff.SelectedAsDependency = false;
                // The original difference's flag is cleared too, so flags left by a previous run
                // cannot leak into this one.
                if (diff.OriginalDifference != null)
                    diff.OriginalDifference.SelectedAsDependency = false;
            }

            // Marks SelectedAsDependency on the differences that the selected ones need; the loops
            // below treat those like user selections.
            m_WorkForDependenciesCalculator.CalculateDependencyWork(differences, options, runOnTwo, targetDatabase, sourceDatabase);

            // Cancellation is checked here and before each difference below, so a cancel stops the
            // run between differences, not in the middle of one.
            m_Canceler.ThrowIfCancelled();

            // Example: starting from 1, four selected or dependency differences of which one is
            // Equal give 1 + 3 = 4.
            long maxProgress = 1;
            foreach (Difference difference in differences)
            {
                // OnlyIn2 with runOnTwo, or OnlyIn1 without it, means the object exists only in
                // the target. Such dependency-only entries are unselected here, so they are
                // neither counted nor calculated.
                if (difference.SelectedAsDependency && !difference.Selected)
                {
                    // this means to say we've already written one direction and we don't want to have to write the other
                    if ((runOnTwo && difference.Type == DifferenceType.OnlyIn2) || (!runOnTwo && difference.Type == DifferenceType.OnlyIn1))
                    {
                        difference.SelectedAsDependency = false;
                    }
                }
                if (difference.Selected || difference.SelectedAsDependency)
                {
                    if (difference.Type != DifferenceType.Equal)
                        ++maxProgress;
                }
            }

            EngineLogger.Engine.LogInformation("Calculating Work dependencies selected.");

            // The tracker is sized by maxProgress and advanced each time CalculateDifference
            // reports that it processed a difference.
            var tracker = new ProgressTracker(this, (int)maxProgress);

            // first do functions, types and assemblies
            foreach (Difference difference in differences)
            {
                m_Canceler.ThrowIfCancelled();
                if (difference.Selected || difference.SelectedAsDependency)
                {
                    switch (difference.DatabaseObjectType)
                    {
                        case ObjectType.Function:
                        case ObjectType.UserDefinedType:
                        case ObjectType.Assembly:
                            // we need to do these before we try to work out whether anything else needs to be rebuilt
                            // on the other hand, this means that we could rebuild them even if we eventually decide not
                            // to deploy it due to other decisions
                            if (CalculateDifference(differences, difference, options, runOnTwo))
                            {
                                tracker.Increment();
                            }
                            break;
                    }
                }
            }

            // Read after the first pass so it reflects any type rebuilds planned there; passed as
            // forceRebuildCheck so Equal differences are still calculated in the second pass.
            var typesRebuilt = m_WorkFields.PlannedChanges.Types.TypesToRebuild.Count > 0;

            // do the rest of the work
            foreach (Difference difference in differences)
            {
                m_Canceler.ThrowIfCancelled();
                if (difference.Selected || difference.SelectedAsDependency)
                {
                    m_Canceler.ThrowIfCancelled();
                    switch (difference.DatabaseObjectType)
                    {
                        case ObjectType.Function:
                        case ObjectType.UserDefinedType:
                        case ObjectType.Assembly:
                            // These types were handled in the first pass and are skipped here.
                            break;

                        default:
                            // we must check if we have synchronized a type such that we need to rebuild that type
                            // even if the sides are equal -this can only happen on synchronize
                            if (CalculateDifference(differences, difference, options, runOnTwo, typesRebuilt))
                            {
                                tracker.Increment();
                            }
                            break;
                    }
                }
            }

            EngineLogger.Engine.LogInformation("Calculating Work finish");
        }

        private bool CalculateDifference(Differences differences, Difference difference, Options options, bool runOnTwo, bool forceRebuildCheck = false)
        {
            // Equal differences are skipped unless a rebuild check is forced, IgnoreFileGroups is
            // fully enabled, or the type is PartitionFunction, Table or View. Example: an Equal
            // stored procedure with no forced check and IgnoreFileGroups off returns false and
            // does not advance progress.
            if (difference.Type == DifferenceType.Equal
                  && !forceRebuildCheck
                  && !options.AreAllEnabled(Options.IgnoreFileGroups)
                  && difference.DatabaseObjectType != ObjectType.PartitionFunction
                  && difference.DatabaseObjectType != ObjectType.Table
                  && difference.DatabaseObjectType != ObjectType.View)
                return false;

            IDatabaseObject targetDatabaseObject, sourceDatabaseObject;
            Database targetDatabase, sourceDatabase;

            // The target side follows runOnTwo, matching ProcessDifferences.
            if (runOnTwo)
            {
                targetDatabaseObject = difference.ObjectIn2;
                sourceDatabaseObject = difference.ObjectIn1;
                targetDatabase = differences.Database2;
                sourceDatabase = differences.Database1;
            }
            else
            {
                targetDatabaseObject = difference.ObjectIn1;
                sourceDatabaseObject = difference.ObjectIn2;
                targetDatabase = differences.Database1;
                sourceDatabase = differences.Database2;
            }

            // The view refresh check comes before the Equal/non-Equal split, so both Equal and
            // Different views can be refreshed. Casting a null source (an object only in the
            // target) gives null, which ShouldRefreshView rejects.
            if (targetDatabase.DatabaseSource != DatabaseSource.ScriptFolder && difference.DatabaseObjectType == ObjectType.View)
            {
                var sourceView = (View)sourceDatabaseObject;
                if (ShouldRefreshView(options, sourceView, targetDatabaseObject, difference.Type, difference.MustRebuildTo2, difference.MustRebuildTo1, difference.SelectedAsDependency))
                {
                    m_WorkFields.PlannedChanges.Views.ViewsToRefresh.AddIfNotExists(sourceView);
                }
            }

            // Equal objects only get table or partition-function work, and none for script-folder
            // targets. Other Equal types that pass the filter do nothing here but still return
            // true.
            if (difference.Type == DifferenceType.Equal)
            {
                if (targetDatabase.DatabaseSource != DatabaseSource.ScriptFolder)
                {
                    if (difference.DatabaseObjectType == ObjectType.Table)
                    {
                        // Builds the column mappings for this table pair from the set's table
                        // mappings and direction.
                        DalbeBexFieldMappings table2ExistingFieldMappings = MappingsConverter.GetFieldMappings(difference, differences.TableMappings, runOnTwo);
                        m_TableChangesCalculator.CalculateWork((Table)sourceDatabaseObject, (Table)targetDatabaseObject,
                                                            sourceDatabase, targetDatabase, options, table2ExistingFieldMappings, runOnTwo, difference.Context);
                    }

                    // An Equal partition function passes the filter whatever the options, so
                    // IgnoreFileGroups is checked again here.
                    if (difference.DatabaseObjectType == ObjectType.PartitionFunction && !options.AreAllEnabled(Options.IgnoreFileGroups))
                    {
                        var supportedFeatures = targetDatabase.GetSupportedFeatures();
                        m_PartitionFunctionChangesCalculator.CalculateWork((PartitionFunction)sourceDatabaseObject, (PartitionFunction)targetDatabaseObject, options, supportedFeatures);
                    }
                }
            }
            else
            {
                // Every non-Equal difference goes to the difference calculator, which may return
                // one warning.
                m_DifferenceCalculator.CalculateDifferenceForNonEqualObject(differences, difference, options, runOnTwo, sourceDatabaseObject, targetDatabaseObject,
                    sourceDatabase, targetDatabase, out MessageBase warning);

                if (warning != null)
                    m_WorkFields.WorkResult.Warnings.Add(warning);
            }

            // True means the difference passed the filter; callers use it to advance progress.
            return true;
        }

        private bool ShouldRefreshView(Options options, View sourceView, IDatabaseObject targetObject, DifferenceType differenceType, bool mustRebuildTo2, bool mustRebuildTo1, bool selectedAsDependency)
        {
            // Example: a view that is not schema-bound, needs no rebuild, is selected only as a
            // dependency with IncludeDependencies on, and is Different but equal once extended
            // properties and permissions are ignored returns true. If its definition differs, the
            // result is false.
            if (sourceView == null)
            {
                return false;
            }
            if (sourceView.SchemaBound)
            {
                return false;
            }
            if (mustRebuildTo2 || mustRebuildTo1)
            {
                return false;
            }
            if (!selectedAsDependency || !options.AreAllEnabled(Options.IncludeDependencies))
            {
                return false;
            }

            if (differenceType == DifferenceType.Different)
            {
                // Plus adds the two ignore options for this comparison only, so differences in
                // only extended properties or permissions still count as equal.
                if (sourceView.Equals(targetObject, options.Plus(new[] { Options.IgnoreExtendedProperties, Options.IgnorePermissions })))
                {
                    return true;
                }

                return false;
            }
            else if (differenceType == DifferenceType.Equal)
            {
                return true;
            }

            // Any other difference type, such as an object on one side only, does not refresh.
            return false;
        }

        private void ConvertExtendedPropertyUpdatesToDropCreate()
        {
            // Example: alter {A} and create {B} become create {B, A} and alter {}, and then drop
            // gains both A and B.
            foreach (var prop in m_WorkFields.PlannedChanges.ExtendedProperties.PropertiesToAlter)
            {
                m_WorkFields.PlannedChanges.ExtendedProperties.PropertiesToCreate.AddIfNotExists(prop);
            }

            m_WorkFields.PlannedChanges.ExtendedProperties.PropertiesToAlter.Clear();

            // Runs over every planned create, including those planned before the conversion, so
            // each created property is dropped first.
            foreach (var prop in m_WorkFields.PlannedChanges.ExtendedProperties.PropertiesToCreate)
            {
                m_WorkFields.PlannedChanges.ExtendedProperties.PropertiesToDrop.AddIfNotExists(prop);
            }
        }

        private void DropAllTriggerAlters()
        {
            // Each altered trigger is added to the drop list if it is not there yet; the alter
            // list itself is left unchanged here.
            foreach (var trg in m_WorkFields.PlannedChanges.DmlTriggers.TriggersToAlter)
            {
                m_WorkFields.PlannedChanges.DmlTriggers.TriggersToDrop.AddIfNotExists(trg);
            }
        }

        /// <summary>
        /// Maps the differences given and returns the new differences
        /// </summary>
        private static void MapDifferences(Differences origDiffs, ref Difference onlyDiffToInclude, bool runOnTwo)
        {
            // Nothing to map without owner mappings or with a trivial mapping, and
            // MappedDifferences is then left as it is.
            if ((origDiffs.OwnerMappings == null) || (origDiffs.OwnerMappings.IsTrivialMapping))
                return;

            Differences newDiffs = new Differences(origDiffs.CaseSensitive, null, origDiffs.TableMappings, true);
            DatabaseMapper mapper;
            
            // The mapper is chosen for the source side: the DB1 mapper when runOnTwo, since
            // Database1 is the source then.
            if (runOnTwo)
                mapper = origDiffs.OwnerMappings.DB1Mapper;
            else
                mapper = origDiffs.OwnerMappings.DB2Mapper;

            // A mapper maps its database once; later runs reuse its MappedDatabase.
            if (!mapper.Mapped)
            {
                EngineLogger.Engine.LogInformation("Map database start.");
                mapper.MapDatabase(origDiffs.OwnerMappings);
                EngineLogger.Engine.LogInformation("Map database finished.");
            }

            // Only the source database is replaced by its mapped version; the target stays as it
            // was.
            if (runOnTwo)
            {
                newDiffs.Database1 = mapper.MappedDatabase;
                newDiffs.Database2 = origDiffs.Database2;
            }
            else
            {
                newDiffs.Database1 = origDiffs.Database1;
                newDiffs.Database2 = mapper.MappedDatabase;
            }

            foreach (Difference oldDiff in origDiffs)
            {
                // Each difference is copied, so the user's set stays unchanged apart from
                // MappedDifferences.
                Difference newDiff = new Difference(oldDiff);
                IDatabaseObject oldObject, newObject;

                if (runOnTwo)
                {
                    oldObject = oldDiff.ObjectIn1;
                    newObject = newDiff.ObjectIn1;
                }
                else
                {
                    oldObject = oldDiff.ObjectIn2;
                    newObject = newDiff.ObjectIn2;
                }

                // When the source side has no object (it exists only in the target), the copy
                // keeps the value it was copied with.
                if (oldObject != null)
                {
                    // Schema-object differences resolve through SchemaObjectMappings by fully
                    // qualified name.
                    if (oldDiff.ObjectIn1 is SchemaObject || oldDiff.ObjectIn2 is SchemaObject)
                    {
                        newObject = mapper.Mappings.SchemaObjectMappings.FromOne(oldObject.FullyQualifiedName).Obj2;
                    }
                    else if (ShouldMapOwner(oldDiff))
                    {
                        // Schemas use the owner mapping when one exists; otherwise they are looked
                        // up by name and type in the mapped database.
                        var ownerMapping = mapper.Mappings.FromOne(oldObject.FullyQualifiedName);
                        newObject = ownerMapping != null ? 
                            ownerMapping.Obj2 : 
                            mapper.MappedDatabase.GetDatabaseObject(oldObject.FullyQualifiedName, oldObject.ObjectType);
                    }
                    else
                    {
                        // All other objects are found in the mapped database by fully qualified
                        // name and object type.
                        newObject = mapper.MappedDatabase.GetDatabaseObject(oldObject.FullyQualifiedName, oldObject.ObjectType);
                    }
                }

                if (runOnTwo)
                    newDiff.ObjectIn1 = newObject;
                else
                    newDiff.ObjectIn2 = newObject;

                //Remove the maped obj name. The name must be the full name.
                newDiff.Name = newDiff.ObjectIn1 != null ? newDiff.ObjectIn1.FullyQualifiedName : newDiff.ObjectIn2.FullyQualifiedName;

                // A reference comparison, so the caller's single difference is swapped only when
                // it is this exact instance.
                if (onlyDiffToInclude == oldDiff)
                    onlyDiffToInclude = newDiff;

                newDiffs.Add(newDiff);
            }

            // Stored on the user's set, where ProcessDifferences reads it back.
            origDiffs.MappedDifferences = newDiffs;
        }

        private static bool ShouldMapOwner(Difference oldDiff)
        {
            // True when either side of the difference is a Schema.
            return ShouldMapOwner(oldDiff.ObjectIn1) || ShouldMapOwner(oldDiff.ObjectIn2);
        }

        private static bool ShouldMapOwner(IDatabaseObject objectIn)
        {
            return objectIn is Schema;
        }
    }
}

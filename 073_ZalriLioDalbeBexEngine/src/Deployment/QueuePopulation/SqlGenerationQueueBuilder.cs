/*
 * Turns the selected differences between two databases into planned changes, then returns them
 * wrapped as SQL generation queues. ProcessDifferences drives each run. It can first map owners
 * and schemas into a mapped copy of the differences, then picks source and target by runOnTwo and
 * rebuilds all per-run helpers in ResetFields. After that it calculates work for every selected
 * difference or for one, applies drop/create conversions and memory-optimized rebuilds, sanitizes
 * the queues and appends warnings. The helpers share the WorkFields instance, which holds the
 * planned changes, differences and warnings of the current run, so ResetFields must run before any
 * calculation step.
 */
using ZalriLio.Shared.SQL.ExecutionBlock;
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Legacy.ProgressTasks;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators;
using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.Rebuilders;
using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.SubObjects;
using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.WarningGenerators;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators;
using ZalriLio.DalbeBex.Engine.Model.Messaging;
using ZalriLio.DalbeBex.Engine.Model.XmlIndexes;
using ZalriLio.Shared.ComparisonInterfaces;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.Shared.ComparisonInterfaces.TSql;

namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation
{
    /// <summary>
    /// This class calculates the planned changes used to build the SQL generation queues.
    /// </summary>
    internal class SqlGenerationQueueBuilder : IWorkStage, ICancellable
    {
        private readonly WarningsGenerator m_WarningsGenerator;
        private readonly DifferenceCalculatorFactory m_DifferenceCalculatorFactory;
        private readonly MemoryOptimizedRebuilderFactory m_MemoryOptimizedRebuilderFactory;
        /// <summary>
        /// Kept across runs, but ResetFields clears and refills it every time, so it only ever
        /// holds the rebuilders made for the latest run.
        /// </summary>
        private readonly List<IRebuilderForMemoryOptimized> m_MORebuilders = new List<IRebuilderForMemoryOptimized>();
        private readonly FileGroupWarningGenerator m_FileGroupWarningGenerator;

        /// <summary>
        /// Shared state handed to the calculator factory and the queue sanitizer. ResetWorkFields
        /// swaps its planned changes, result and differences each run, and the public properties
        /// below read and write through it.
        /// </summary>
        private WorkFields WorkFields { get; } = new WorkFields();
        private string m_TransactionIsolationLevel;
        /// <summary>
        /// Passed into the DeploymentOptions of every returned SqlGenerationQueues object,
        /// combining a fixed label with the executing assembly's version.
        /// </summary>
        private string ProductInfo { get; } = "SQL Compare Engine version " +
                                                 System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;

        /// <summary>
        /// These per-run helpers are null until the first ProcessDifferences call and are replaced
        /// by ResetFields on each run.
        /// </summary>
        private DifferenceCalculator m_DifferenceCalculator;
        private NcspDependencyChecker m_NcspDependencyChecker;
        private StrongDependencyWarningDeployer m_StrongDependencyWarningDeployer;
        private WorkForDependenciesCalculator m_WorkForDependenciesCalculator;
        private QueueSanitizer m_QueueSanitizer;

        public SqlGenerationQueueBuilder()
        {
            m_WarningsGenerator = new WarningsGenerator();
            m_DifferenceCalculatorFactory = new DifferenceCalculatorFactory();
            m_MemoryOptimizedRebuilderFactory = new MemoryOptimizedRebuilderFactory();
            m_FileGroupWarningGenerator = new FileGroupWarningGenerator();
        }

        public BackupOptions BackupOptions
        {
            get => WorkFields.BackupOptions;
            set => WorkFields.BackupOptions = value;
        }

        internal IExecutionBlock GetOptionsAndUseBlock(Options options, IDatabase targetDatabase)
        {
            // The initial catalog is null when the target has no DatabaseName metadata.
            var initialCatalog = targetDatabase.GetMetadata<Model.DatabaseObjects.Meta.DatabaseName>()?.Name;

            var optionsAndUseBlockFactory = new OptionsAndUseBlockFactory(
                targetDatabase.GetSupportedFeatures(),
                TransactionIsolationLevel,
                initialCatalog);

            // Warnings raised while building the block go into the warnings list of the run now
            // held in WorkFields.
            return optionsAndUseBlockFactory.GetOptionsAndUseBlock(options, WorkFields.WorkResult.Warnings);
        }

        internal Changes.PlannedChanges PlannedChanges
        {
            get => WorkFields.PlannedChanges;
            set => WorkFields.PlannedChanges = value;
        }

        internal Differences Differences
        {
            get => WorkFields.Differences;
            set => WorkFields.Differences = value;
        }

        private Canceler m_Canceler;

        public string TransactionIsolationLevel
        {
            // Reading fills in SERIALIZABLE when no level is set, so setting null restores that
            // default on the next read.
            get => m_TransactionIsolationLevel = m_TransactionIsolationLevel ?? "SERIALIZABLE";
            set => m_TransactionIsolationLevel = value;
        }

        public Regions ScriptObject(ITSqlObject objectToScript, Options options)
        {
            return IDatabaseObjectExtensionMethods.ScriptObject(objectToScript, options);
        }

        public void CancelOperation()
        {
            // Signals the canceler that CalculateWork polls between differences, which makes the
            // run throw at its next check.
            m_Canceler.Cancel();
        }

        public StatusEventHandler Status { get; set; }

        private void OnStatus(StatusEventArgs e)
        {
            // The handler is invoked asynchronously, with Utils.EndStatusEventHandlerInvoke as the
            // callback and the delegate itself as state; nothing happens when no handler is
            // attached.
            Status?.BeginInvoke(this, e, Utils.EndStatusEventHandlerInvoke, Status);
        }

        private void ResetFields(Options options, IDatabase targetDatabase,
            IDatabase sourceDatabase, Differences differences, bool generatingScriptActions, bool runOnTwo)
        {
            // Whether planned changes compare object definitions case-sensitively follows the
            // CaseSensitiveObjectDefinition option.
            var plannedChanges = new Changes.PlannedChanges(
                options.AreAllEnabled(Options.CaseSensitiveObjectDefinition));
            var workResult = new WorkResult();

            // Type rebuilds found during calculation are collected into this run's Types queue.
            var typeRebuilderCollector = new TypeRebuilderCollector(plannedChanges.Types);
            // This must come before the rebuilder factory call below, which reads
            // WorkFields.PlannedChanges and would otherwise get the previous run's changes.
            ResetWorkFields(differences, plannedChanges, workResult);
            // Keeps the canceler ProcessDifferences just made and only creates one when none
            // exists.
            m_Canceler = m_Canceler ?? new Canceler();
            // One factory call builds the difference calculator and the collectors it shares with
            // the helpers below. Passing the same warnings list and WorkFields lets their output
            // land in this run's result.
            var calculatorBag = m_DifferenceCalculatorFactory.CreateDifferenceCalculator(differences,
                typeRebuilderCollector, workResult.Warnings, WorkFields, options, sourceDatabase, targetDatabase,
                generatingScriptActions, runOnTwo);
            var differenceCalculator = calculatorBag.DifferenceCalculator;
            var dependenciesCollector = calculatorBag.DependenciesCollector;
            var dependenciesResultCalculator = calculatorBag.DependenciesResultCalculator;
            var extendedPropertyChangesCalculator = calculatorBag.ExtendedPropertyChangesCalculator;
            var tableChangesCalculator = calculatorBag.TableChangesCalculator;

            var moRebuilders = m_MemoryOptimizedRebuilderFactory.CreateMemoryOptimizedRebuilders(dependenciesCollector,
                WorkFields.PlannedChanges, generatingScriptActions);

            // The member list is cleared before the rebuilders for this run are added, so only
            // rebuilders bound to the current planned changes run.
            m_MORebuilders.Clear();
            foreach(var memoryOptimizedRebuilder in moRebuilders)
            {
                m_MORebuilders.Add(memoryOptimizedRebuilder);
            }

            // The NCSP checker, the warning deployer and the dependency work calculator all read
            // the dependencies collector that the difference calculator fills.
            m_NcspDependencyChecker = new NcspDependencyChecker(plannedChanges.Tables, plannedChanges.StoredProcedures,
                dependenciesCollector);
            m_StrongDependencyWarningDeployer =
                new StrongDependencyWarningDeployer(dependenciesCollector, workResult.Warnings);

            m_WorkForDependenciesCalculator = new WorkForDependenciesCalculator(dependenciesResultCalculator);
            m_QueueSanitizer = new QueueSanitizer(extendedPropertyChangesCalculator, plannedChanges, differences,
                tableChangesCalculator, WorkFields);
            m_DifferenceCalculator = differenceCalculator;
        }

        private void ResetWorkFields(Differences differences, Changes.PlannedChanges plannedChanges,
            WorkResult workResult)
        {
            WorkFields.PlannedChanges = plannedChanges;
            WorkFields.WorkResult = workResult;
            WorkFields.Differences = differences;
        }

        public SqlGenerationQueues ProcessDifferences(Differences userDifferences,
            Difference onlyDifferenceToInclude,
            Options options, bool runOnTwo, IDateTimeProvider dateTimeProvider = null)
        {
            // A new canceler is made here for each run, and ResetFields keeps it, so a
            // CancelOperation call during owner mapping still applies to this run.
            m_Canceler = new Canceler();

            // Rollback on failure is possible only when transactions are used.
            WorkFields.CanRollBackOnFailure = !options.AreAnyEnabled(Options.NoTransactions);
            // Passed by ref because mapping replaces the single difference with its mapped copy.
            MapDifferences(userDifferences, ref onlyDifferenceToInclude, runOnTwo);

            // When owner mappings were applied, all later work uses the mapped copy; otherwise it
            // uses the caller's differences.
            var differences = userDifferences.MappedDifferences ?? userDifferences;
            // With runOnTwo true, Database1 is the source and Database2 the target; with false,
            // the roles swap.
            var sourceDatabase = runOnTwo ? differences.Database1 : differences.Database2;
            var targetDatabase = runOnTwo ? differences.Database2 : differences.Database1;
            // Script folder targets get script folder actions unless ForceSyncScriptGeneration is
            // set.
            var generatingScriptActions = targetDatabase.DatabaseSource == DatabaseSource.ScriptFolder &&
                                          !options.AreAnyEnabled(Options.ForceSyncScriptGeneration);
            ResetFields(options, targetDatabase, sourceDatabase, differences, generatingScriptActions, runOnTwo);

            if (onlyDifferenceToInclude == null)
            {
                // Only this path clears the dependency flags, adds dependency work and reports
                // progress; the single-difference path goes straight to CalculateDifference.
                CalculateWork(differences, options, runOnTwo, generatingScriptActions);
            }
            else
            {
                EngineLogger.Engine.LogInformation("Calculate Work for single difference start.");
                CalculateDifference(differences, onlyDifferenceToInclude, options, runOnTwo, generatingScriptActions);
                EngineLogger.Engine.LogInformation("Calculate Work for single difference finished.");
            }
            
            if (options.AreAnyEnabled(Options.DropAndCreateInsteadOfAlter))
            {
                // Both conversions run after all calculation, so they see every queued alter.
                ConvertExtendedPropertyUpdatesToDropCreate();
                DropAllTriggerAlters();
            }

            // Memory-optimized rebuilders run once the main queues are filled and before
            // sanitizing.
            foreach (var rebuilder in m_MORebuilders)
            {
                rebuilder.Rebuild(differences, options, targetDatabase);
            }
            
            // Sanitizing comes before warnings, so the warning checks inspect the final queues.
            SanitizeQueues(options, sourceDatabase, targetDatabase, runOnTwo, generatingScriptActions);
            GenerateRemainingWarnings(options, targetDatabase, generatingScriptActions);

            // The caller's unmapped differences and the possibly remapped single difference are
            // passed on together with the shared WorkFields.
            return new SqlGenerationQueues(WorkFields, userDifferences, onlyDifferenceToInclude, runOnTwo,
                new Engine.ApiHelpers.DeploymentOptions(options, WorkFields.BackupOptions, ProductInfo, dateTimeProvider,
                    TransactionIsolationLevel), Status);
        }

        static private bool ShouldMapOwner(IDatabaseObject objectIn)
        {
            // Only schemas take the owner-mapping lookup in MapDifferences.
            return objectIn is Schema;
        }

        static private bool ShouldMapOwner(Difference oldDiff)
        {
            return ShouldMapOwner(oldDiff.ObjectIn1) || ShouldMapOwner(oldDiff.ObjectIn2);
        }

        private static void MapDifferences(Differences origDiffs, ref Difference onlyDiffToInclude, bool runOnTwo)
        {
            EngineLogger.Engine.LogInformation("Map Differences start.");

            // With no owner mappings, or a trivial one, MappedDifferences is left unchanged and
            // the caller's differences are used as they are.
            if (origDiffs.OwnerMappings == null || origDiffs.OwnerMappings.IsTrivialMapping)
            {
                return;
            }

            // Copy diffs
            var mappedDiffs = new Differences(origDiffs.CaseSensitive, null, origDiffs.TableMappings, true);

            // Only one side is remapped: DB1Mapper and Database1 when runOnTwo is true, DB2Mapper
            // and Database2 otherwise. The other side keeps the original database.
            var databaseMapper = runOnTwo
                ? origDiffs.OwnerMappings.DB1Mapper
                : origDiffs.OwnerMappings.DB2Mapper;

            // A mapper that is already mapped is reused without mapping again.
            if (!databaseMapper.Mapped)
            {
                EngineLogger.Engine.LogInformation("Map database start.");
                databaseMapper.MapDatabase(origDiffs.OwnerMappings);
                EngineLogger.Engine.LogInformation("Map database finished.");
            }

            // Map database
            if (runOnTwo)
            {
                mappedDiffs.Database1 = databaseMapper.MappedDatabase;
                mappedDiffs.Database2 = origDiffs.Database2;
            }
            else
            {
                mappedDiffs.Database1 = origDiffs.Database1;
                mappedDiffs.Database2 = databaseMapper.MappedDatabase;
            }

            // Apply mapping to all differences, except for objects in the source database - just use the reference in origDiffs
            foreach (Difference oldDiff in origDiffs)
            {
                // Each difference is copied, and only the object on the mapped side is replaced
                // below.
                var mappedDiff = new Difference(oldDiff);

                IDatabaseObject objectInOldDatabase;
                IDatabaseObject objectInNewDatabase;

                if (runOnTwo)
                {
                    objectInOldDatabase = oldDiff.ObjectIn1;
                    objectInNewDatabase = mappedDiff.ObjectIn1;
                }
                else
                {
                    objectInOldDatabase = oldDiff.ObjectIn2;
                    objectInNewDatabase = mappedDiff.ObjectIn2;
                }

                // When the old object is null, objectInNewDatabase keeps the value the copy
                // already holds.
                if (objectInOldDatabase != null)
                {
                    if (oldDiff.ObjectIn1 is SchemaObject || oldDiff.ObjectIn2 is SchemaObject)
                    {
                        // don't try to map schema qualified objects based on just their name
                        // because we could end up overwriting an object with an extended property etc.
                        objectInNewDatabase = databaseMapper.Mappings.SchemaObjectMappings.FromOne(objectInOldDatabase.FullyQualifiedName).Obj2;
                    }
                    else if (ShouldMapOwner(oldDiff))
                    {
                        // A schema uses its explicit owner mapping when one exists; otherwise it
                        // is looked up by fully qualified name and type in the mapped database.
                        var ownerMapping = databaseMapper.Mappings.FromOne(objectInOldDatabase.FullyQualifiedName);
                        objectInNewDatabase = ownerMapping == null ? databaseMapper.MappedDatabase.GetDatabaseObject(objectInOldDatabase.FullyQualifiedName, objectInOldDatabase.ObjectType) : ownerMapping.Obj2;
                    }
                    else
                    {
                        // All other objects are looked up by fully qualified name and object type
                        // in the mapped database.
                        objectInNewDatabase = databaseMapper.MappedDatabase.GetDatabaseObject(objectInOldDatabase.FullyQualifiedName, objectInOldDatabase.ObjectType);
                    }
                }


                if (runOnTwo)
                {
                    mappedDiff.ObjectIn1 = objectInNewDatabase;
                }
                else
                {
                    mappedDiff.ObjectIn2 = objectInNewDatabase;
                }

                // The name comes from ObjectIn1 when present, otherwise from ObjectIn2, so a
                // difference with both objects null would throw here.
                mappedDiff.Name = mappedDiff.ObjectIn1 != null ? mappedDiff.ObjectIn1.FullyQualifiedName : mappedDiff.ObjectIn2.FullyQualifiedName;

                // The reference check finds the caller's single difference, so ProcessDifferences
                // goes on with its mapped copy.
                if (ReferenceEquals(onlyDiffToInclude, oldDiff))
                {
                    onlyDiffToInclude = mappedDiff;
                }
                mappedDiffs.Add(mappedDiff);
            }

            // Stored on the original differences, where ProcessDifferences reads it back.
            origDiffs.MappedDifferences = mappedDiffs;
            EngineLogger.Engine.LogInformation("Map Differences finished.");
        }

        private void CalculateWork(Differences differences, Options options, bool runOnTwo,
            bool generatingScriptActions)
        {
            EngineLogger.Engine.LogInformation("Calculate Work for multiple differences start.");
            // the order in which objects are calced is significant. Tables are handled after things they depend on.
            EngineLogger.Engine.LogInformation("Calculating Work start {0}-{1} onTwo={2}.", differences.Database1.DatabaseSource,
                differences.Database2.DatabaseSource, runOnTwo);
            OnStatus(new StatusEventArgs("Calculating work to do", 0));

            // Every dependency flag, including those on original differences, is cleared first, so
            // only the dependency calculation below can set it again.
            foreach (Difference difference in differences)
            {
                difference.SelectedAsDependency = false;
                if (difference.OriginalDifference != null)
                    difference.OriginalDifference.SelectedAsDependency = false;
            }

            // Only calculate dependency work when dependencies are included
            if (options.AreAnyEnabled(Options.IncludeDependencies))
            {
                // Without IncludeDependencies, no difference is marked as a dependency, so only
                // user selections get work.
                m_WorkForDependenciesCalculator.CalculateDependencyWork(differences, options, runOnTwo,
                    generatingScriptActions);
            }
            
            m_Canceler.ThrowIfCancelled();
            // For example, three selected non-equal differences give a total of 4.
            long queueItemCount = 1; // start from 1 so the 100% doesn't get rounded
            foreach (Difference difference in differences)
            {
                if (difference.SelectedAsDependency && !difference.Selected)
                {
                    // objects that exist only in the target are not dropped just because they are dependencies
                    if ((runOnTwo && difference.Type == DifferenceType.OnlyIn2) ||
                        (!runOnTwo && difference.Type == DifferenceType.OnlyIn1))
                    {
                        // Clearing the flag here also keeps the object out of the counting and
                        // both calculation passes below.
                        difference.SelectedAsDependency = false;
                    }
                }

                if ((difference.Selected) || difference.SelectedAsDependency)
                {
                    // Equal differences are not counted, even though CalculateDifference can still
                    // return true for some of them.
                    if (difference.Type != DifferenceType.Equal) queueItemCount++;
                }
            }

            EngineLogger.Engine.LogInformation("Calculating Work dependencies selected.");

            // The tracker counts toward queueItemCount, and each difference that
            // CalculateDifference reports as worked moves it forward.
            var progressTracker = new ProgressTracker(this, queueItemCount);

            // catch user types and assemblies first, these need other types dependencies in place,
            // provided by the dependency work calculated above.
            foreach (Difference difference in differences)
            {
                m_Canceler.ThrowIfCancelled();
                if ((difference.Selected || difference.SelectedAsDependency))
                {
                    // This first pass takes user-defined types, user-defined data types and
                    // assemblies; the second pass takes every other type, so each difference is
                    // calculated once.
                    if (difference.DatabaseObjectType == ObjectType.UserDefinedType || difference.DatabaseObjectType == ObjectType.UserDefinedDataType ||
                        difference.DatabaseObjectType == ObjectType.Assembly)
                    {
                        if (CalculateDifference(differences, difference, options, runOnTwo, generatingScriptActions))
                        {
                            progressTracker.Increment();
                        }
                    }
                }
            }

            // catch the rest
            foreach (Difference difference in differences)
            {
                m_Canceler.ThrowIfCancelled();
                // Cancellation is checked both before and after the selection test, so a cancel
                // lands on the next difference.
                if (difference.Selected || difference.SelectedAsDependency)
                {
                    m_Canceler.ThrowIfCancelled();
                    if (difference.DatabaseObjectType != ObjectType.UserDefinedType &&
                        difference.DatabaseObjectType != ObjectType.UserDefinedDataType &&
                        difference.DatabaseObjectType != ObjectType.Assembly)
                    {
                        if (CalculateDifference(differences, difference, options, runOnTwo, generatingScriptActions))
                        {
                            progressTracker.Increment();
                        }
                    }
                }
            }

            EngineLogger.Engine.LogInformation("Calculating Work finish");
            EngineLogger.Engine.LogInformation("Calculate Work for multiple differences finished.");
        }

        private bool CalculateDifference(Differences differences, Difference difference, Options options,
            bool runOnTwo, bool generatingScriptActions)
        {
            EngineLogger.Engine.LogInformation("Calculate Work Options: {0}", options);

            // Equal differences return false unless they are filegroup files with filegroups not
            // ignored, or indexes or full-text indexes.
            if (difference.Type == DifferenceType.Equal)
            {
                // equal filegroup files still need work unless filegroups are ignored
                if (difference.DatabaseObjectType == ObjectType.FilegroupFile && !options.AreAllEnabled(Options.IgnoreFileGroups))
                {
                }
                else if (difference.DatabaseObjectType != ObjectType.Index && difference.DatabaseObjectType != ObjectType.FullTextIndex)
                {
                    return false; // we don't issue syncs for equal objects, except for indexes which may still need an alter
                }
            } 

            // leftOb is the source-side object and rightOb the target-side object, matching the
            // source and target chosen in ProcessDifferences.
            IDatabaseObject leftOb = runOnTwo ? difference.ObjectIn1 : difference.ObjectIn2;
            IDatabaseObject rightOb = runOnTwo ? difference.ObjectIn2 : difference.ObjectIn1;
            if (difference.Type == DifferenceType.Equal)
            {
                if (generatingScriptActions)
                {
                    // Counted as work for progress even though nothing is calculated.
                    return true; // skip recalculation when generating script folder actions
                }
                m_DifferenceCalculator.CalculateDifferenceForEqualObject(difference, options, leftOb, rightOb);
            }
            else
            {
                // The rename map of the differences goes to the calculator together with both
                // sides.
                m_DifferenceCalculator.CalculateDifferenceForNonEqualObject(differences.ObjectToRename, difference,
                    runOnTwo, leftOb, rightOb);
            }

            return true; // Work done
        }

        /// <summary>
        /// Convert any outstanding extended property alters to drop/create pairs.
        /// </summary>
        private void ConvertExtendedPropertyUpdatesToDropCreate()
        {
            // Every alter first becomes a create, and the alter queue is emptied.
            foreach (ExtendedProperty toAlter in WorkFields.PlannedChanges.ExtendedProperties.PropertiesToAlter)
            {
                WorkFields.PlannedChanges.ExtendedProperties.PropertiesToCreate.AddIfNotExists(toAlter);
            }
            WorkFields.PlannedChanges.ExtendedProperties.PropertiesToAlter.Clear();

            // Then every create, whether new or converted, is also queued for drop. For example,
            // one alter and one new property give two creates and two drops.
            foreach (ExtendedProperty toCreate in WorkFields.PlannedChanges.ExtendedProperties.PropertiesToCreate)
            {
                WorkFields.PlannedChanges.ExtendedProperties.PropertiesToDrop.AddIfNotExists(toCreate);
            }
        }

        /// <summary>
        /// Turn every DML Trigger alter into a drop, so that the create is done later.
        /// </summary>
        private void DropAllTriggerAlters()
        {
            // Alters stay queued; each altered trigger is also added to the drop queue.
            foreach (Trigger toAlter in WorkFields.PlannedChanges.DmlTriggers.TriggersToAlter)
            {
                WorkFields.PlannedChanges.DmlTriggers.TriggersToDrop.AddIfNotExists(toAlter);
            }
        }

        private void SanitizeQueues(Options options, Database database, Database targetDatabase, bool runOnTwo, bool generatingScriptActions)
        {
            // Progress is reported as SQL generation from this point on.
            this.OnStatus(new StatusEventArgs("Generating SQL", 0));
            var queueSanitizationWarning =
                m_QueueSanitizer.SanitizeQueues(options, database, targetDatabase, runOnTwo, generatingScriptActions);

            // The sanitizer returns at most one warning, and null means none.
            if (queueSanitizationWarning != null)
            {
                WorkFields.WorkResult.Warnings.Add(queueSanitizationWarning);
            }
        }

        static private bool IsStretchEnabled(Changes.TableChange tableChange)
        {
            // A table change counts when it alters the remote data archive state; a table counts
            // when that state is anything but Disabled.
            return tableChange.AlterRemoteDataArchiveState;
        }

        static private bool IsStretchEnabled(Table table)
        {
            return table.RemoteDataArchiveState != RemoteDataArchiveState.Disabled;
        }

        private void GenerateMemoryOptimizedDeploymentWarnings(Database targetDatabase, Options options, bool generatingScriptActions)
        {
            // Transactions are in use unless NoTransactions is set.
            var transactions = !options.AreAllEnabled(Options.NoTransactions);

            // Without transactions and with a memory-optimized filegroup on the target, don’t generate any warnings.
            // Likewise, don’t generate any warnings for sync script folders (where this doesn’t matter).
            if ((!transactions && targetDatabase.HasMemoryOptimizedFileGroup) || generatingScriptActions)
            {
                return;
            }

            // Warnings are only needed when a memory-optimized table, natively compiled procedure
            // or function, or memory-optimized table type is being created or rebuilt.
            if (!(WorkFields.PlannedChanges.Tables.TablesToCreate.Any(x => x.IsMemoryOptimized)
                || WorkFields.PlannedChanges.Tables.TablesToRebuild.Any(x => x.IsMemoryOptimized)
                || WorkFields.PlannedChanges.StoredProcedures.ProceduresToCreate.Any(x => x.NativelyCompiled)
                || WorkFields.PlannedChanges.StoredProcedures.ProceduresToRebuild.Any(x => x.NativelyCompiled)
                || WorkFields.PlannedChanges.Types.TypesToCreate.Any(x => x.TypeTable?.IsMemoryOptimized == true)
                || WorkFields.PlannedChanges.Functions.FunctionsToCreate.Any(x => x.NativelyCompiled)))
            {
                return;
            }

            // Both warnings can be added. With transactions on and no memory-optimized filegroup
            // on the target, the result gets two messages.
            if (transactions)
            {
                WorkFields.WorkResult.Warnings.Add(new Message(nameof(ProjectMessages.DeploymentOfMemoryOptimizedObjectsInTransaction),
                    "Deploying memory-optimized objects in transactions", null, WarningSeverity.SummaryWarning,
                    @"You’re attempting to deploy one or more memory-optimized objects (memory-optimized tables, natively compiled stored procedures or memory-optimized table types) in a transaction, which is not supported by SQL Server.  

If you want to deploy memory-optimized objects, you need to select the 'Do not use transactions in deployment scripts' project option.
    "));
            }

            if (!targetDatabase.HasMemoryOptimizedFileGroup)
            {
                WorkFields.WorkResult.Warnings.Add(new Message(nameof(ProjectMessages.TargetServerMemoryOptimizedFileGroup),
                    "Memory-optimized filegroup required", null, WarningSeverity.One,
                    @"This deployment includes one or more memory-optimized objects (memory-optimized tables, natively compiled stored procedures or memory-optimized table types). Make sure that your target database has a memory-optimized filegroup."));
            }
        }

        private void GenerateRemainingWarnings(Options options, Database targetDatabase, bool generatingScriptActions)
        {
            // Created, rebuilt and modified tables are all checked for stretch.
            if (WorkFields.PlannedChanges.Tables.TablesToCreate.Any(IsStretchEnabled)
                || WorkFields.PlannedChanges.Tables.TablesToRebuild.Any(IsStretchEnabled)
                || WorkFields.PlannedChanges.Tables.TablesToModify.Any(IsStretchEnabled)
            )
            {
                //  Stretch tables were included, but Stretch DB isn't enabled on the target DB, add a warning.
                if (targetDatabase.DatabaseSource == DatabaseSource.LiveDatabase && !targetDatabase.RemoteDataArchiveEnabled)
                {
                    WorkFields.WorkResult.Warnings.Add(new Message(
                        nameof(ProjectMessages.StretchDatabaseMakeSureEnabled),
                        "Need to enable Stretch Database", null, WarningSeverity.SummaryWarning,
                        @"The deployment includes stretch tables but Stretch Database isn't enabled on the target database. Make sure Stretch Database is enabled on the target database before you run the deployment script."));
                }
            }

            // Add dependencies between the new NCSPs and any updated tables
            m_NcspDependencyChecker.AddStrongDependenciesIfRequired();

            // Filegroup warnings depend on the options, the final planned changes and the target's
            // supported features.
            foreach (var filegroupWarning in m_FileGroupWarningGenerator.GetFilegroupWarnings(options, WorkFields.PlannedChanges, targetDatabase.SupportedFeatures))
            {
                WorkFields.WorkResult.Warnings.Add(filegroupWarning);
            }

            GenerateMemoryOptimizedDeploymentWarnings(targetDatabase, options, generatingScriptActions);

            // The out message is only read when the method returns true, which is why it is marked
            // non-null.
            if (m_WarningsGenerator.GivesNoTransactionsAndNoBackupsWarning(options, targetDatabase.DatabaseSource,
                    WorkFields.BackupOptions, out var noTransactionsAndNoBackupMessage))
            {
                WorkFields.WorkResult.Warnings.Add(noTransactionsAndNoBackupMessage!);
            }

            // Only XML indexes being created are checked against the target's support for
            // selective XML indexes.
            var indexesToCreate = WorkFields.PlannedChanges.Indexes.IndexesToCreate.Xml;
            if (m_WarningsGenerator.GivesSelectiveXmlIndexWarning(
                    targetDatabase.GetSupportedFeatures().SupportsSelectiveXmlIndexes, indexesToCreate,
                    out var message))
            {
                WorkFields.WorkResult.Warnings.Add(message!);
            }

            // Strong dependency warnings come last, after the NCSP checker above may have added
            // dependencies.
            m_StrongDependencyWarningDeployer.GenerateStrongDependecyWarnings(options);
        }
    }
}

/*
 * Turns a set of differences between two databases, plus the work fields already planned from
 * them, into a deployment SQL script or a set of folder synchronization actions. The constructor
 * resolves the source and target databases from the differences and the runOnTwo flag, then builds
 * one pipeline factory whose progress tracker is sized from the work fields' estimate. GenerateSql
 * logs every difference, asks that factory for schema change sections, applies one sections
 * transformation and builds the final SQL for the target database name.
 * SetImplicitlySelectedDifferences first clears every implicit-selection flag, then marks
 * unselected differences whose objects, or whose owning objects, occur in the planned changes.
 * AssertDifferencesValid lets callers check that the differences they hold are the same instances
 * this object was built with.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Deployment
{
    /// <summary>
    /// Cancellation goes through the Canceler made in the constructor, and status reporting goes
    /// through the Status handler passed in.
    /// </summary>
    public sealed class SqlGenerationQueues : IProgressTrackerProvider, IWorkStage, ZalriLio.Legacy.ProgressTasks.ICancellable
    {
        /// <summary>
        /// Shared with the pipeline factory, the progress estimate, the folder sync builder and
        /// most properties below, so changes made through those properties are seen by later
        /// generation steps.
        /// </summary>
        private readonly WorkFields m_WorkFields;

        private readonly Differences m_Differences;

        /// <summary>
        /// May be null; it is handed to the pipeline factory and checked by reference in
        /// AssertDifferencesValid.
        /// </summary>
        private readonly Difference m_OnlyDifferenceToInclude;

        /// <summary>
        /// Passed with the differences to GetSourceDatabase and GetTargetDatabase to choose which
        /// database is the source and which is the target.
        /// </summary>
        private readonly bool m_RunOnTwo;

        private readonly ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlDeploymentPipelineFactory m_SqlDeploymentPipelineFactory;

        private readonly IDatabase m_SourceDatabase;

        private readonly IDatabase m_TargetDatabase;

        /// <summary>
        /// Not readonly; TransactionIsolationLevel and ProductInfo write through this field, and
        /// both GenerateSql and the pipeline factory read it.
        /// </summary>
        private ZalriLio.DalbeBex.Engine.ApiHelpers.DeploymentOptions m_DeploymentOptions;

        internal SqlGenerationQueues(WorkFields workFields, Differences differences, Difference onlyDifferenceToInclude, bool runOnTwo, ZalriLio.DalbeBex.Engine.ApiHelpers.DeploymentOptions deploymentOptions, ZalriLio.Legacy.ProgressTasks.StatusEventHandler status)
        {
            // Fields must be assigned before the call at the end of the constructor, because
            // CreateSqlDeploymentGenerator reads the options, the work fields and both databases.
            m_Differences = differences;
            m_OnlyDifferenceToInclude = onlyDifferenceToInclude;
            m_RunOnTwo = runOnTwo;
            m_DeploymentOptions = deploymentOptions;
            Canceler = new Canceler();
            Status = status;
            m_WorkFields = workFields;
            m_SourceDatabase = ZalriLio.DalbeBex.Engine.ExtensionMethods.DifferenceExtensions.GetSourceDatabase(differences, runOnTwo);
            m_TargetDatabase = ZalriLio.DalbeBex.Engine.ExtensionMethods.DifferenceExtensions.GetTargetDatabase(differences, runOnTwo);
            // Must stay the last step: building the factory also builds the progress tracker,
            // which calls EstimateTotalWorkEntryCount on m_WorkFields, so a null m_WorkFields at
            // this point would fail here.
            m_SqlDeploymentPipelineFactory = CreateSqlDeploymentGenerator();
        }

        /// <summary>
        /// Builds the factory once from the deployment options, the target's supported features, a
        /// progress tracker, a script header generator for the two databases and the single
        /// difference to include.
        /// </summary>
        private ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlDeploymentPipelineFactory CreateSqlDeploymentGenerator()
        {
            Options options = m_DeploymentOptions.Options;
            // GetSupportedFeatures is called twice on the target database, once for the factory
            // and once to size the progress tracker.
            return new ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlDeploymentPipelineFactory(
                options,
                DatabaseExtensions.GetSupportedFeatures(m_TargetDatabase),
                GetProgressTracker(options, DatabaseExtensions.GetSupportedFeatures(m_TargetDatabase)),
                new ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.ScriptHeaderStatementsGenerator(m_SourceDatabase, m_TargetDatabase),
                m_OnlyDifferenceToInclude);
        }

        /// <summary>
        /// Enforces that later calls use the very same Differences and Difference instances given
        /// to the constructor; equal but distinct objects are rejected. A null argument skips its
        /// check, so callers may omit either one.
        /// </summary>
        internal void AssertDifferencesValid(Differences differences, Difference onlyDifferenceToInclude)
        {
            if (differences != null && !ReferenceEquals(differences, m_Differences))
            {
                throw new System.ArgumentException("Incorrect API use. The differences object must be the same one used with this instance in ProcessDifferences.", "differences");
            }
            if (onlyDifferenceToInclude != null && !ReferenceEquals(onlyDifferenceToInclude, m_OnlyDifferenceToInclude))
            {
                throw new System.ArgumentException("Incorrect API use. The onlyDifferenceToInclude object must be the same one used with this instance in ProcessDifferences.", "onlyDifferenceToInclude");
            }
        }

        /// <summary>
        /// Explicit interface implementation, so code in this class reaches it only through the
        /// IProgressTrackerProvider cast in GetProgressTracker below.
        /// </summary>
        ProgressTracker IProgressTrackerProvider.GetProgressTracker(Options options, ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning.IFeatureChecker targetFeatures)
        {
            long workEntryCount = m_WorkFields.EstimateTotalWorkEntryCount(options, targetFeatures);
            // Sizes the tracker as the estimated entry count plus one; for example an estimate of
            // 41 entries gives a tracker of 42.
            return new ProgressTracker(this, (int)workEntryCount + 1);
        }

        /// <summary>
        /// Reads and writes the value stored on the deployment options, so a change made after
        /// construction is seen when GenerateSql later passes those options to the SQL builder.
        /// </summary>
        public string TransactionIsolationLevel
        {
            get { return m_DeploymentOptions.TransactionIsolationLevel; }
            set { m_DeploymentOptions.TransactionIsolationLevel = value; }
        }

        /// <summary>
        /// The steps run in a fixed order: sections are generated first, then transformed, then
        /// turned into SQL, and the rollback flag from the work fields decides how the builder is
        /// created.
        /// </summary>
        internal SqlGenerationResult GenerateSql()
        {
            EngineLogger.Engine.LogInformation("Generating synchronization scripts start");
            // Logging happens before generation, so the trace shows the selection state of every
            // difference exactly as generation sees it.
            LogDifferences();
            ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlSections sections = m_SqlDeploymentPipelineFactory.CreateSchemaChangeSectionsGenerator(m_WorkFields, m_SourceDatabase, m_TargetDatabase).GenerateSections();
            sections = ApplyDeploymentScriptTransformations(sections);
            // Resolves the target again from m_Differences rather than using m_TargetDatabase; if
            // the DatabaseName metadata lookup returns null, the name passed on is null instead of
            // an exception being thrown.
            string targetDatabaseName = DatabaseExtensions.GetMetadata<ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.Meta.DatabaseName>(ZalriLio.DalbeBex.Engine.ExtensionMethods.DifferenceExtensions.GetTargetDatabase(m_Differences, m_RunOnTwo))?.Name;
            return m_SqlDeploymentPipelineFactory.CreateSectionsToSqlBuilder(targetDatabaseName, m_DeploymentOptions, m_WorkFields.CanRollBackOnFailure).GenerateSql(sections);
        }

        /// <summary>
        /// Resolves the source and target databases again and passes them with the options to the
        /// one transformation applied here, which concerns security policies when functions are
        /// altered.
        /// </summary>
        private ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlSections ApplyDeploymentScriptTransformations(ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlSections sqlSections)
        {
            IDatabase sourceDatabase = ZalriLio.DalbeBex.Engine.ExtensionMethods.DifferenceExtensions.GetSourceDatabase(m_Differences, m_RunOnTwo);
            IDatabase targetDatabase = ZalriLio.DalbeBex.Engine.ExtensionMethods.DifferenceExtensions.GetTargetDatabase(m_Differences, m_RunOnTwo);
            return ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlSectionsTransformations.FixSecurityPolicyDependencyWhenAlteringFunctions(sqlSections, sourceDatabase, targetDatabase, m_DeploymentOptions.Options);
        }

        /// <summary>
        /// Writes one trace header line, then one line per difference giving its name and its
        /// Selected, SelectedAsDependency and SelectedImplicity flags.
        /// </summary>
        private void LogDifferences()
        {
            EngineLogger.Engine.LogTrace("Difference Name - Selected - AsDep - Implicitly");
            foreach (Difference difference in m_Differences)
            {
                EngineLogger.Engine.LogTrace("Difference {0} - {1} - {2} - {3} ", new object[] { difference.Name, difference.Selected, difference.SelectedAsDependency, difference.SelectedImplicity });
            }
        }

        /// <summary>
        /// Private wrapper so the constructor can call the explicit interface method without
        /// casting at the call site.
        /// </summary>
        private ProgressTracker GetProgressTracker(Options options, ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning.IFeatureChecker supportedFeatures)
        {
            return ((IProgressTrackerProvider)this).GetProgressTracker(options, supportedFeatures);
        }

        /// <summary>
        /// Exposes the changes planned in the work fields; SetImplicitlySelectedDifferences reads
        /// the same object.
        /// </summary>
        internal ZalriLio.DalbeBex.Engine.Deployment.Changes.PlannedChanges PlannedChanges
        {
            get { return m_WorkFields.PlannedChanges; }
        }

        /// <summary>
        /// Reads and writes straight through to the work fields, so the value is shared with
        /// everything else holding m_WorkFields.
        /// </summary>
        public BackupOptions BackupOptions
        {
            get { return m_WorkFields.BackupOptions; }
            set { m_WorkFields.BackupOptions = value; }
        }

        /// <summary>
        /// Returns the work fields' dictionary itself, not a copy of it.
        /// </summary>
        public System.Collections.Generic.IDictionary<Difference, System.Collections.Generic.HashSet<Difference>> Dependencies
        {
            get { return m_WorkFields.Dependencies; }
        }

        public Messages Warnings
        {
            get { return m_WorkFields.WorkResult.Warnings; }
        }

        /// <summary>
        /// Uses only its arguments and none of this instance's state.
        /// </summary>
        public Regions ScriptObject(ZalriLio.Shared.ComparisonInterfaces.TSql.ITSqlObject objectToScript, Options options)
        {
            return IDatabaseObjectExtensionMethods.ScriptObject(objectToScript, options);
        }

        /// <summary>
        /// Cancels through whichever Canceler is current; the internal setter allows another part
        /// of the engine to replace it.
        /// </summary>
        public void CancelOperation()
        {
            Canceler.Cancel();
        }

        public ZalriLio.Legacy.ProgressTasks.StatusEventHandler Status { get; set; }

        internal Canceler Canceler { get; set; }

        internal WorkFields WorkFields
        {
            get { return m_WorkFields; }
        }

        internal ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlDeploymentPipelineFactory DeploymentPipelineFactory
        {
            get { return m_SqlDeploymentPipelineFactory; }
        }

        public string ProductInfo
        {
            get { return m_DeploymentOptions.ProductInfo; }
            set { m_DeploymentOptions.ProductInfo = value; }
        }

        /// <summary>
        /// Recomputes the implicit-selection flags from the current planned changes, so it is meant
        /// to run after the planned changes have been filled in.
        /// </summary>
        public void SetImplicitlySelectedDifferences()
        {
            // Clears every flag first so marks left by an earlier run do not survive; this loop
            // covers m_Differences, not the mapped set used below.
            foreach (Difference difference in m_Differences)
            {
                difference.SelectedImplicity = false;
            }

            // Lookups go through the mapped differences when there are any, otherwise through the
            // original set.
            Differences differences = m_Differences.MappedDifferences ?? m_Differences;
            ZalriLio.DalbeBex.Engine.Deployment.Changes.PlannedChanges changes = m_WorkFields.PlannedChanges;

            // For dependent objects the converter picks the owning object whose difference is
            // marked; a check constraint to drop marks its table's difference, not a difference
            // for the constraint.
            SetDifferenceImplicitness<CheckConstraint>(differences, changes.CheckConstraints.CheckConstraintsToDrop, obj => obj.Table);
            SetDifferenceImplicitness<Index>(differences, changes.Indexes.IndexesToDrop, obj => obj.Parent);
            SetDifferenceImplicitness<ForeignKey>(differences, changes.ForeignKeys.ForeignKeysToDrop, obj => obj.DefinedTable);
            // Overloads without a converter look up the difference of the planned object itself.
            SetDifferenceImplicitness<Table>(differences, changes.Tables.TablesToRebuild);
            SetDifferenceImplicitness<Table>(differences, changes.Tables.TablesToDoubleRebuild);
            SetDifferenceImplicitness<TableChange>(differences, changes.Tables.TablesToModify, obj => obj.Table);
            SetDifferenceImplicitness<Table>(differences, changes.Tables.TablesToCreate);
            SetDifferenceImplicitness<Table>(differences, changes.Tables.TablesToDrop);
            SetDifferenceImplicitness<Table>(differences, changes.Tables.TablesToRename);
            SetDifferenceImplicitness<Table>(differences, changes.ChangeTrackings.ChangeTrackingToAlter);
            SetDifferenceImplicitness<Table>(differences, changes.ChangeTrackings.ChangeTrackingToDisable);
            SetDifferenceImplicitness<CheckConstraint>(differences, changes.CheckConstraints.CheckConstraintsToCreate, obj => obj.Table);
            SetDifferenceImplicitness<Index>(differences, changes.Indexes.IndexesToCreate, obj => obj.Parent);

            // Foreign keys to create are handled inline because both ends are checked: the
            // defining table's difference is marked only when that table and the referenced table
            // are each selected or dependent in m_WorkFields.Differences.
            try
            {
                // The try wraps the whole loop, so an ObjectNotInDifferences or
                // ObjectNotInDatabaseException ends processing of the remaining foreign keys,
                // unlike the helper below, which skips only the failing item.
                foreach (ForeignKey foreignKey in changes.ForeignKeys.ForeignKeysToCreate)
                {
                    if (m_WorkFields.Differences.IsSelectedOrIsDependent(foreignKey.DefinedTable) && foreignKey.IsReferencedTableSelectedOrDependent(m_WorkFields.Differences))
                    {
                        Difference difference = differences.GetDifferenceFromObject(foreignKey.DefinedTable);
                        // A mapped difference is swapped for its OriginalDifference so the flag is
                        // set on the difference that was first presented, matching what
                        // GetOriginalDifference does in the helper.
                        if (difference != null && difference.OriginalDifference != null)
                        {
                            difference = difference.OriginalDifference;
                        }
                        // Differences already selected are left alone; the implicit flag marks
                        // only those pulled in as a side effect of other changes.
                        if (difference != null && !difference.Selected)
                        {
                            difference.SelectedImplicity = true;
                        }
                    }
                }
            }
            catch (ObjectNotInDifferences)
            {
            }
            catch (ObjectNotInDatabaseException)
            {
            }

            SetDifferenceImplicitness<Trigger>(differences, changes.DmlTriggers.TriggersToDrop, obj => obj.Parent);
            SetDifferenceImplicitness<Trigger>(differences, changes.DmlTriggers.TriggersToCreate, obj => obj.Parent);
            SetDifferenceImplicitness<Trigger>(differences, changes.DmlTriggers.TriggersToAlter, obj => obj.Parent);
            SetDifferenceImplicitness<FieldBinding>(differences, changes.DriDefaults.DRIDefaultsToDrop, obj => obj.Table);
            SetDifferenceImplicitness<FieldBinding>(differences, changes.Defaults.FieldDefaultsToUnbind, obj => obj.Table);
            SetDifferenceImplicitness<FieldBinding>(differences, changes.Rules.FieldRulesToUnbind, obj => obj.Table);
            SetDifferenceImplicitness<FieldBinding>(differences, changes.UDTsToRemoveFromFields, obj => obj.Table);
            SetDifferenceImplicitness<FieldBinding>(differences, changes.DriDefaults.DRIDefaultsToCreate, obj => obj.Table);
            SetDifferenceImplicitness<FieldBinding>(differences, changes.Defaults.FieldDefaultsToBind, obj => obj.Table);
            SetDifferenceImplicitness<FieldBinding>(differences, changes.Rules.FieldRulesToBind, obj => obj.Table);
            SetDifferenceImplicitness<UDTBinding>(differences, changes.Defaults.UDTDefaultsToBind, obj => obj.Type);
            SetDifferenceImplicitness<UDTBinding>(differences, changes.Defaults.UDTDefaultsToUnbind, obj => obj.Type);
            SetDifferenceImplicitness<UDTBinding>(differences, changes.Rules.UDTRulesToBind, obj => obj.Type);
            SetDifferenceImplicitness<UDTBinding>(differences, changes.Rules.UDTRulesToUnbind, obj => obj.Type);
            SetDifferenceImplicitness<SchemaBinding>(differences, changes.SchemaBindingsToUnbind, obj => obj.BoundObject);
            SetDifferenceImplicitness<Permissions>(differences, changes.Permissions.PermissionsToAlter, obj => obj.Parent);
            SetDifferenceImplicitness<Default>(differences, changes.Defaults.DefaultsToCreate);
            SetDifferenceImplicitness<Default>(differences, changes.Defaults.DefaultsToDrop);
            SetDifferenceImplicitness<Rule>(differences, changes.Rules.RulesToCreate);
            SetDifferenceImplicitness<Rule>(differences, changes.Rules.RulesToDrop);
            SetDifferenceImplicitness<Function>(differences, changes.Functions.FunctionsToDrop);
            SetDifferenceImplicitness<Function>(differences, changes.Functions.FunctionsToCreate);
            SetDifferenceImplicitness<Function>(differences, changes.Functions.FunctionsToAlter);
            SetDifferenceImplicitness<Function>(differences, changes.Functions.FunctionsToRebuild);
            SetDifferenceImplicitness<User>(differences, changes.Users.UsersToCreate);
            SetDifferenceImplicitness<User>(differences, changes.Users.UsersToDrop);
            SetDifferenceImplicitness<User>(differences, changes.Users.UsersToAlter);
            SetDifferenceImplicitness<Schema>(differences, changes.Schemas.SchemasToCreate);
            SetDifferenceImplicitness<Schema>(differences, changes.Schemas.SchemasToDrop);
            SetDifferenceImplicitness<Schema>(differences, changes.Schemas.SchemasToAlter);
            SetDifferenceImplicitness<Role>(differences, changes.Roles.RolesToCreate);
            SetDifferenceImplicitness<Role>(differences, changes.Roles.RolesToDrop);
            SetDifferenceImplicitness<Role>(differences, changes.Roles.RolesToAlter);
            SetDifferenceImplicitness<UserDefinedType>(differences, changes.Types.TypesToDrop);
            SetDifferenceImplicitness<UserDefinedType>(differences, changes.Types.TypesToCreate);
            SetDifferenceImplicitness<View>(differences, changes.Views.ViewsToAlter);
            SetDifferenceImplicitness<View>(differences, changes.Views.ViewsToDrop);
            SetDifferenceImplicitness<View>(differences, changes.Views.ViewsToCreate);
            SetDifferenceImplicitness<View>(differences, changes.Views.ViewsToRefresh);
            SetDifferenceImplicitness<StoredProcedure>(differences, changes.StoredProcedures.ProceduresToAlter);
            SetDifferenceImplicitness<StoredProcedure>(differences, changes.StoredProcedures.ProceduresToDrop);
            SetDifferenceImplicitness<StoredProcedure>(differences, changes.StoredProcedures.ProceduresToCreate);
            SetDifferenceImplicitness<StoredProcedure>(differences, changes.StoredProcedures.ProceduresToRebuild);
            // Extended properties mark the difference of the object resolved from the property's
            // type and name; when that resolves to null the helper skips the item.
            SetDifferenceImplicitness<ExtendedProperty>(differences, changes.ExtendedProperties.PropertiesToCreate, obj => obj.GetObjectFromTypeAndName());
            SetDifferenceImplicitness<ExtendedProperty>(differences, changes.ExtendedProperties.PropertiesToDrop, obj => obj.GetObjectFromTypeAndName());
            SetDifferenceImplicitness<ExtendedProperty>(differences, changes.ExtendedProperties.PropertiesToAlter, obj => obj.GetObjectFromTypeAndName());
            SetDifferenceImplicitness<IField>(differences, changes.Fulltext.FullTextColumnsToCreate, obj => obj.TableOrView);
            SetDifferenceImplicitness<IField>(differences, changes.Fulltext.FullTextColumnsToDrop, obj => obj.TableOrView);
            SetDifferenceImplicitness<ViewTableSuperClass>(differences, changes.Fulltext.FullTextViewsAndTablesToCreate);
            SetDifferenceImplicitness<ViewTableSuperClass>(differences, changes.Fulltext.FullTextViewsAndTablesToDrop);
            SetDifferenceImplicitness<ViewTableSuperClass>(differences, changes.Fulltext.FullTextViewsAndTablesToAlter);
            SetDifferenceImplicitness<FullTextCatalog>(differences, changes.Fulltext.CatalogsToCreate);
            SetDifferenceImplicitness<FullTextCatalog>(differences, changes.Fulltext.CatalogsToDrop);
            SetDifferenceImplicitness<FullTextCatalog>(differences, changes.Fulltext.CatalogsToAlter);
            // Stoplists are looked up in m_Differences directly, never in the mapped set, and
            // without mapping back to an original difference.
            SetUnmappedDifferenceImplicitness<FullTextStoplist>(m_Differences, changes.Stoplists.StoplistsToCreate);
            SetUnmappedDifferenceImplicitness<FullTextStoplist>(m_Differences, changes.Stoplists.StoplistsToDrop);
            SetUnmappedDifferenceImplicitness<FullTextStoplist>(m_Differences, changes.Stoplists.StoplistsToAlter);
            SetDifferenceImplicitness<IField>(differences, changes.FieldsToStripFunctionsAndComputedUDTsFrom, obj => obj.TableOrView);
            SetDifferenceImplicitness<Synonym>(differences, changes.Synonyms.SynonymsToCreate);
            SetDifferenceImplicitness<Synonym>(differences, changes.Synonyms.SynonymsToDrop);
            SetDifferenceImplicitness<XmlSchemaCollection>(differences, changes.XmlSchemaCollections.XmlSchemaCollectionsToCreate);
            SetDifferenceImplicitness<XmlSchemaCollection>(differences, changes.XmlSchemaCollections.XmlSchemaCollectionsToDrop);
            SetDifferenceImplicitness<XmlSchemaCollection>(differences, changes.XmlSchemaCollections.XmlSchemaCollectionsToAlter);
            SetDifferenceImplicitness<ClrAssembly>(differences, changes.ClrAssemblies.ClrAssembliesToCreate);
            SetDifferenceImplicitness<ClrAssembly>(differences, changes.ClrAssemblies.ClrAssembliesToDrop);
            SetDifferenceImplicitness<ClrAssembly>(differences, changes.ClrAssemblies.ClrAssembliesToAlter);
            SetDifferenceImplicitness<MessageType>(differences, changes.MessageTypes.MessageTypesToCreate);
            SetDifferenceImplicitness<MessageType>(differences, changes.MessageTypes.MessageTypesToDrop);
            SetDifferenceImplicitness<MessageType>(differences, changes.MessageTypes.MessageTypesToAlter);
            SetDifferenceImplicitness<Contract>(differences, changes.Contracts.ContractsToCreate);
            SetDifferenceImplicitness<Contract>(differences, changes.Contracts.ContractsToDrop);
            SetDifferenceImplicitness<Contract>(differences, changes.Contracts.ContractsToAlter);
            SetDifferenceImplicitness<Queue>(differences, changes.Queues.QueuesToCreate);
            SetDifferenceImplicitness<Queue>(differences, changes.Queues.QueuesToDrop);
            SetDifferenceImplicitness<Queue>(differences, changes.Queues.QueuesToAlter);
            SetDifferenceImplicitness<Service>(differences, changes.Services.ServicesToCreate);
            SetDifferenceImplicitness<Service>(differences, changes.Services.ServicesToDrop);
            SetDifferenceImplicitness<Service>(differences, changes.Services.ServicesToAlter);
            SetDifferenceImplicitness<EventNotification>(differences, changes.EventNotifications.EventNotificationsToCreate);
            SetDifferenceImplicitness<EventNotification>(differences, changes.EventNotifications.EventNotificationsToDrop);
            SetDifferenceImplicitness<Route>(differences, changes.Routes.RoutesToCreate);
            SetDifferenceImplicitness<Route>(differences, changes.Routes.RoutesToDrop);
            SetDifferenceImplicitness<Route>(differences, changes.Routes.RoutesToAlter);
            SetDifferenceImplicitness<DdlTrigger>(differences, changes.DdlTriggers.DdlTriggersToCreate);
            SetDifferenceImplicitness<DdlTrigger>(differences, changes.DdlTriggers.DdlTriggersToDrop);
            SetDifferenceImplicitness<DdlTrigger>(differences, changes.DdlTriggers.DdlTriggersToAlter);
            SetDifferenceImplicitness<PartitionFunction>(differences, changes.PartitionFunctions.PartitionFunctionsToCreate);
            SetDifferenceImplicitness<PartitionFunction>(differences, changes.PartitionFunctions.PartitionFunctionsToDrop);
            SetDifferenceImplicitness<PartitionFunction>(differences, changes.PartitionFunctions.PartitionFunctionsToAlter);
            SetDifferenceImplicitness<PartitionScheme>(differences, changes.PartitionSchemes.PartitionSchemesToCreate);
            SetDifferenceImplicitness<PartitionScheme>(differences, changes.PartitionSchemes.PartitionSchemesToDrop);
            SetDifferenceImplicitness<PartitionScheme>(differences, changes.PartitionSchemes.PartitionSchemesToRebuild);
            SetDifferenceImplicitness<PartitionScheme>(differences, changes.PartitionSchemes.PartitionSchemesToAlter);
            SetDifferenceImplicitness<ServiceBinding>(differences, changes.ServiceBindings.ServiceBindingsToCreate);
            SetDifferenceImplicitness<ServiceBinding>(differences, changes.ServiceBindings.ServiceBindingsToDrop);
            SetDifferenceImplicitness<ServiceBinding>(differences, changes.ServiceBindings.ServiceBindingsToAlter);
            SetDifferenceImplicitness<SymmetricKey>(differences, changes.SymmetricKeys.SymmetricKeysToCreate);
            SetDifferenceImplicitness<SymmetricKey>(differences, changes.SymmetricKeys.SymmetricKeysToDrop);
            SetDifferenceImplicitness<SymmetricKey>(differences, changes.SymmetricKeys.SymmetricKeysToAlter);
            SetDifferenceImplicitness<AsymmetricKey>(differences, changes.AsymmetricKeys.AsymmetricKeysToCreate);
            SetDifferenceImplicitness<AsymmetricKey>(differences, changes.AsymmetricKeys.AsymmetricKeysToDrop);
            SetDifferenceImplicitness<AsymmetricKey>(differences, changes.AsymmetricKeys.AsymmetricKeysToAlter);
            SetDifferenceImplicitness<Certificate>(differences, changes.Certificates.CertificatesToCreate);
            SetDifferenceImplicitness<Certificate>(differences, changes.Certificates.CertificatesToDrop);
            SetDifferenceImplicitness<Certificate>(differences, changes.Certificates.CertificatesToAlter);
            SetDifferenceImplicitness<Sequence>(differences, changes.Sequences.SequencesToCreate);
            SetDifferenceImplicitness<Sequence>(differences, changes.Sequences.SequencesToDrop);
            SetDifferenceImplicitness<Sequence>(differences, changes.Sequences.SequencesToAlter);
            // Security policies are the last group; the order of these calls does not matter for
            // the result, because each only sets flags to true on unselected differences.
            SetDifferenceImplicitness<SchemaObjectWithAuthorization>(differences, changes.SchemaObjectAuthorizations.SchemaObjectAuthorizationsToAlter);
            SetDifferenceImplicitness<ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.Security.SecurityPolicies.SecurityPolicy>(differences, changes.SecurityPolicies.SecurityPoliciesToCreate);
            SetDifferenceImplicitness<ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.Security.SecurityPolicies.SecurityPolicy>(differences, changes.SecurityPolicies.SecurityPoliciesToAlter);
            SetDifferenceImplicitness<ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.Security.SecurityPolicies.SecurityPolicy>(differences, changes.SecurityPolicies.SecurityPoliciesToDrop);
        }

        /// <summary>
        /// Identity overload: each planned object is its own difference object.
        /// </summary>
        private static void SetDifferenceImplicitness<T>(Differences differences, IEnumerable<T> collection) where T : IDatabaseObject
        {
            SetDifferenceImplicitness<T>(differences, collection, obj => obj);
        }

        /// <summary>
        /// Marks the difference for each item's converted object; the catch sits inside the loop,
        /// so an object missing from the differences or from the database skips only that item and
        /// the loop goes on.
        /// </summary>
        private static void SetDifferenceImplicitness<T>(Differences differences, IEnumerable<T> collection, System.Converter<T, IDatabaseObject> getDifferenceObject)
        {
            foreach (T item in collection)
            {
                try
                {
                    // The converter can return null, for example for an item without an owner, and
                    // such items are skipped rather than looked up.
                    IDatabaseObject differenceObject = getDifferenceObject(item);
                    if (differenceObject == null)
                    {
                        continue;
                    }
                    // The looked-up difference is passed through Difference.GetOriginalDifference
                    // before the flag is set, so the mark lands on the original difference.
                    Difference difference = Difference.GetOriginalDifference(differences.GetDifferenceFromObject(differenceObject));
                    // A null result or an already selected difference leaves the flags unchanged.
                    if (difference != null && !difference.Selected)
                    {
                        difference.SelectedImplicity = true;
                    }
                }
                catch (ObjectNotInDifferences)
                {
                }
                catch (ObjectNotInDatabaseException)
                {
                }
            }
        }

        /// <summary>
        /// Same per-item marking as above, but the difference found for the item is flagged as is,
        /// with no converter and no mapping back to an original difference.
        /// </summary>
        private static void SetUnmappedDifferenceImplicitness<T>(Differences differences, IEnumerable<T> collection) where T : IDatabaseObject
        {
            foreach (T item in collection)
            {
                try
                {
                    Difference difference = differences.GetDifferenceFromObject(item);
                    if (difference != null && !difference.Selected)
                    {
                        difference.SelectedImplicity = true;
                    }
                }
                catch (ObjectNotInDifferences)
                {
                }
                catch (ObjectNotInDatabaseException)
                {
                }
            }
        }

        /// <summary>
        /// Hands this instance, its work fields and its Canceler to a SyncToScriptBuilder with the
        /// given options, databases and script information; the file name generator is optional and
        /// passed through even when null.
        /// </summary>
        public ScriptGenerationResult GenerateFolderSynchronizationActions(Options options, ZalriLio.DalbeBex.Engine.ReadFromFolder.ScriptDatabaseInformation dbInfo, IDatabase database, Database targetDatabase, ZalriLio.DalbeBex.Engine.ReadFromFolder.PathChooser.IFileNameGenerator generator = null)
        {
            var builder = new ZalriLio.DalbeBex.Engine.Deployment.SyncToFolder.SyncToScriptBuilder(generator, this, WorkFields, Canceler, options, database, targetDatabase, dbInfo);
            return builder.GenerateFolderSynchronizationActions();
        }
    }
}

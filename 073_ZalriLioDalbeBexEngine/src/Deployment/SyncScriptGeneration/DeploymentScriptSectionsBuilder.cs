/*
 * Turns the planned changes held in WorkFields into three ordered lists of deployment script
 * statements: one to run before a transaction, one to run inside it, and one to run after it. The
 * constructor builds one generator per object kind once, and GenerateSqlSections passes a fresh
 * SectionBuilder through a fixed sequence of calls on those generators and on private helpers.
 * Within each section the order of calls is the order of the script, so objects are dropped before
 * the objects they depend on and created after them. Several helpers also record messages and
 * warnings in WorkFields.WorkResult. BuildSchemaBindingsUnbind also adds planned alters, index
 * creates and extended-property changes that later steps in the same section then script.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine.DatabaseCollaborators;
using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.SubObjects;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.Security.SecurityPolicies;
using ZalriLio.DalbeBex.Engine.Model.Messaging;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.Model.XmlIndexes;
using IDatabaseObject = ZalriLio.DalbeBex.Engine.IDatabaseObject;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration
{
    /// <summary>
    /// Holds the generators and shared state for a single deployment, and orders their output into
    /// the pre-transaction, in-transaction and post-transaction sections.
    /// </summary>
    internal class DeploymentScriptSectionsBuilder
    {
        /// <summary>
        /// Each generator field is built once in the constructor and reused by whichever of the
        /// three section builders calls it, so a generator may be called in more than one section
        /// during one GenerateSqlSections call.
        /// </summary>
        private readonly TableRebuilder m_TableRebuilder;
        private readonly TableFeatureSqlGenerator m_TableFeatureSqlGenerator;
        private readonly AssemblySqlGenerator m_AssemblySqlGenerator;
        private readonly PartitionSqlGenerator m_PartitionSqlGenerator;
        private readonly RouteSqlGenerator m_RouteSqlGenerator;
        private readonly DdlTriggerSqlGenerator m_DdlTriggerSqlGenerator;
        /// <summary>
        /// The feature checker handed in by the caller; GenerateSqlSections passes it to every
        /// section as the target features. The source database's own checker is read separately
        /// from the source database.
        /// </summary>
        private readonly IFeatureChecker m_SupportedFeatures;
        /// <summary>
        /// Holds the result of GetValidatedOptions rather than the options passed in, and
        /// GenerateSqlSections hands this value to every section builder.
        /// </summary>
        private readonly Options m_Options;
        private readonly ServiceBindingSqlGenerator m_ServiceBindingSqlGenerator;
        private readonly ExtendedPropertiesSqlGenerator m_ExtendedPropertiesSqlGenerator;
        private readonly AsymmetricKeySqlGenerator m_AsymmetricKeySqlGenerator;
        private readonly SchemaSqlGenerator m_SchemaSqlGenerator;
        private readonly XmlSchemaSqlGenerator m_XmlSchemaSqlGenerator;
        private readonly MessageTypeSqlGenerator m_MessageTypeSqlGenerator;
        private readonly CertificateSqlGenerator m_CertificateSqlGenerator;
        private readonly SymmetricKeySqlGenerator m_SymmetricKeySqlGenerator;
        private readonly ContractSqlGenerator m_ContractSqlGenerator;
        private readonly SequenceSqlGenerator m_SequenceSqlGenerator;
        private readonly QueueSqlGenerator m_QueueSqlGenerator;
        private readonly ServiceSqlGenerator m_ServiceSqlGenerator;
        private readonly EventNotificationSqlGenerator m_EventNotificationSqlGenerator;
        private readonly SearchPropertyListSqlGenerator m_SearchPropertyListSqlGenerator;
        private readonly UdtSqlGenerator m_UdtSqlGenerator;
        private readonly DefaultSqlGenerator m_DefaultSqlGenerator;
        private readonly FullTextIndexSqlGenerator m_FullTextIndexSqlGenerator;
        private readonly FullTextCatalogSqlGenerator m_FullTextCatalogSqlGenerator;
        private readonly PermissionSqlGenerator m_PermissionSqlGenerator;
        private readonly TriggerSqlGenerator m_TriggerSqlGenerator;
        private readonly IndexSqlGenerator m_IndexSqlGenerator;
        private readonly SecurityPolicySqlGenerator m_SecurityPoliciesSqlGenerator;

        /// <summary>
        /// The three shared properties are assigned before any generator is created, because
        /// several generators receive WorkFields, Canceler or ProgressTracker directly and others
        /// receive this builder itself. The order of construction also matters: the full-text index
        /// generator must exist before IndexSqlGenerator, and both IndexSqlGenerator and
        /// SecurityPolicySqlGenerator must exist before TableRebuilder, because each is passed into
        /// the next.
        /// </summary>
        internal DeploymentScriptSectionsBuilder(WorkFields workFields, Canceler canceler, Options options, IFeatureChecker supportedFeatures, ProgressTracker progressTracker)
        {
            ProgressTracker = progressTracker;
            WorkFields = workFields;
            Canceler = canceler;
            m_SupportedFeatures = supportedFeatures;
            m_Options = options.GetValidatedOptions();
            m_FullTextIndexSqlGenerator = new FullTextIndexSqlGenerator(WorkFields, Canceler, ProgressTracker);
            m_IndexSqlGenerator = new IndexSqlGenerator(WorkFields, m_FullTextIndexSqlGenerator);
            m_SecurityPoliciesSqlGenerator = new SecurityPolicySqlGenerator(WorkFields.PlannedChanges.SecurityPolicies.SecurityPolicyTargets, WorkFields.WorkResult.Messages, progressTracker, Canceler);
            m_TableFeatureSqlGenerator = new TableFeatureSqlGenerator(WorkFields, Canceler, ProgressTracker);
            m_TableRebuilder = new TableRebuilder(WorkFields, Canceler, ProgressTracker, m_IndexSqlGenerator, m_SecurityPoliciesSqlGenerator);
            m_AssemblySqlGenerator = new AssemblySqlGenerator(Canceler, ProgressTracker, WorkFields.WorkResult.Messages, WorkFields.PlannedChanges.ClrAssemblies);
            m_PartitionSqlGenerator = new PartitionSqlGenerator(WorkFields, Canceler, ProgressTracker);
            m_RouteSqlGenerator = new RouteSqlGenerator(WorkFields, Canceler, ProgressTracker);
            m_DdlTriggerSqlGenerator = new DdlTriggerSqlGenerator(Canceler, ProgressTracker, WorkFields.PlannedChanges.DdlTriggers, WorkFields.WorkResult.Messages);
            m_ServiceBindingSqlGenerator = new ServiceBindingSqlGenerator(WorkFields.PlannedChanges.ServiceBindings.ServiceBindingsToCreate, WorkFields.PlannedChanges.ServiceBindings.ServiceBindingsToDrop, WorkFields.PlannedChanges.ServiceBindings.ServiceBindingsToAlter, ProgressTracker, Canceler, WorkFields.PlannedChanges.ServiceBindings.ServiceBindingTargets, WorkFields.WorkResult.Messages);
            m_ExtendedPropertiesSqlGenerator = new ExtendedPropertiesSqlGenerator(WorkFields.RenamedObject, Canceler, ProgressTracker, WorkFields.WorkResult.Messages, WorkFields.PlannedChanges.ExtendedProperties);
            m_AsymmetricKeySqlGenerator = new AsymmetricKeySqlGenerator(WorkFields.PlannedChanges.AsymmetricKeys, WorkFields, ProgressTracker, Canceler);
            UserSqlGenerator = new UserSqlGenerator(this);
            m_SchemaSqlGenerator = new SchemaSqlGenerator(this);
            m_XmlSchemaSqlGenerator = new XmlSchemaSqlGenerator(this);
            m_MessageTypeSqlGenerator = new MessageTypeSqlGenerator(this);
            m_CertificateSqlGenerator = new CertificateSqlGenerator(WorkFields, WorkFields.PlannedChanges.Certificates, WorkFields.WorkResult.Messages, ProgressTracker, Canceler);
            m_SymmetricKeySqlGenerator = new SymmetricKeySqlGenerator(this);
            m_ContractSqlGenerator = new ContractSqlGenerator(WorkFields.PlannedChanges.Contracts, WorkFields.WorkResult.Messages, ProgressTracker, Canceler);
            m_SequenceSqlGenerator = new SequenceSqlGenerator(WorkFields.PlannedChanges.Sequences, WorkFields.WorkResult.Messages, ProgressTracker, Canceler);
            m_QueueSqlGenerator = new QueueSqlGenerator(this);
            m_ServiceSqlGenerator = new ServiceSqlGenerator(this);
            m_EventNotificationSqlGenerator = new EventNotificationSqlGenerator(WorkFields.PlannedChanges.EventNotifications, WorkFields.WorkResult.Messages, ProgressTracker, Canceler);
            m_SearchPropertyListSqlGenerator = new SearchPropertyListSqlGenerator(WorkFields, WorkFields.PlannedChanges.SearchPropertyLists, WorkFields.WorkResult.Messages, ProgressTracker, Canceler);
            m_UdtSqlGenerator = new UdtSqlGenerator(this);
            RolesSqlGenerator = new RolesSqlGenerator(WorkFields, Canceler, ProgressTracker);
            m_DefaultSqlGenerator = new DefaultSqlGenerator(WorkFields, Canceler, ProgressTracker);
            m_FullTextCatalogSqlGenerator = new FullTextCatalogSqlGenerator(WorkFields, Canceler, ProgressTracker);
            FullTextStoplistSqlGenerator = new FullTextStoplistSqlGenerator(WorkFields, Canceler, ProgressTracker);
            m_PermissionSqlGenerator = new PermissionSqlGenerator(WorkFields, Canceler, ProgressTracker);
            m_TriggerSqlGenerator = new TriggerSqlGenerator(WorkFields, Canceler, ProgressTracker);
        }

        /// <summary>
        /// These properties are readable from outside, so code that holds this builder, such as the
        /// generators constructed with this, can reach the shared state.
        /// </summary>
        public WorkFields WorkFields { get; }
        public Canceler Canceler { get; }
        public ProgressTracker ProgressTracker { get; }
        internal UserSqlGenerator UserSqlGenerator { get; }
        internal RolesSqlGenerator RolesSqlGenerator { get; }
        internal FullTextStoplistSqlGenerator FullTextStoplistSqlGenerator { get; }

        /// <summary>
        /// Builds the three sections in order (pre-transaction, in-transaction, post-transaction)
        /// and returns them with a snapshot of all messages. The snapshot is taken last so it
        /// includes the messages every section added. A null onlyDifferenceToInclude means the
        /// whole set of planned changes is scripted. sourceDatabase must also implement
        /// IVersionedDatabase, because the direct cast throws InvalidCastException otherwise.
        /// </summary>
        internal SqlSections GenerateSqlSections(IDatabase sourceDatabase, IDatabase targetDatabase, Difference onlyDifferenceToInclude)
        {
            var preTransactionalSection = CreatePreTransactionalSection(m_Options, m_SupportedFeatures, ((IVersionedDatabase)sourceDatabase).SupportedFeatures);
            var allowedInTransactionSection = CreateAllowedInTransactionSection(onlyDifferenceToInclude, m_Options, targetDatabase, sourceDatabase, m_SupportedFeatures);
            var postTransactionalSection = CreatePostTransactionalSection(m_Options, m_SupportedFeatures);

            return new SqlSections(preTransactionalSection, allowedInTransactionSection, postTransactionalSection, WorkFields.WorkResult.GetAllMessagesSnapshot());
        }

        /// <summary>
        /// Statements that must run outside the deployment transaction. Certificates come first,
        /// then users and roles, then search property lists, stoplists and full-text objects. SQL
        /// Server rejects several full-text catalog and index statements inside a user transaction.
        /// Creates and alters come before drops, so a stoplist or property list is dropped only
        /// after the full-text indexes that might use it have been altered or removed.
        /// </summary>
        private IEnumerable<IDeploymentScriptStatement> CreatePreTransactionalSection(Options options, IFeatureChecker targetFeatures, IFeatureChecker sourceFeatures)
        {
            var sqlBuilder = new SectionBuilder(options, targetFeatures);
            m_CertificateSqlGenerator.BuildCertificatesCreate(sqlBuilder, options);
            m_CertificateSqlGenerator.BuildCertificatesAlter(sqlBuilder, options);
            UserSqlGenerator.BuildUsersCreate(sqlBuilder, options);
            UserSqlGenerator.BuildUsersAlter(sqlBuilder, options);
            RolesSqlGenerator.BuildRolesCreate(sqlBuilder, options);
            RolesSqlGenerator.BuildRolesAlterAuthorization(sqlBuilder, options);
            RolesSqlGenerator.BuildRolesAlterMembership(sqlBuilder, options);
            RolesSqlGenerator.BuildRoleMembersDrop(sqlBuilder, options);
            m_SearchPropertyListSqlGenerator.BuildSearchPropertyListsCreate(sqlBuilder, options);
            m_SearchPropertyListSqlGenerator.BuildSearchPropertyListsAlter(sqlBuilder, options);
            FullTextStoplistSqlGenerator.BuildFullTextStoplistCreate(sqlBuilder, options);
            FullTextStoplistSqlGenerator.BuildFullTextStoplistAlter(sqlBuilder, options);
            // Full-text indexes are removed from tables and columns before catalogs are altered or
            // dropped, and catalogs are dropped only after the index alters. This keeps any
            // catalog that still holds an index from being dropped.
            m_FullTextIndexSqlGenerator.BuildFullTextDropFromTablesAndColumns(options, sqlBuilder);
            m_FullTextCatalogSqlGenerator.BuildFullTextCatalogAlters(options, sqlBuilder);
            m_FullTextIndexSqlGenerator.BuildFullTextIndexAlters(sqlBuilder, sourceFeatures, targetFeatures, options);
            m_FullTextCatalogSqlGenerator.BuildFullTextCatalogDrops(options, sqlBuilder);
            m_FullTextCatalogSqlGenerator.BuildFullTextCatalogCreates(options, sqlBuilder, targetFeatures);
            FullTextStoplistSqlGenerator.BuildFullTextStoplistDrops(sqlBuilder, options);
            m_SearchPropertyListSqlGenerator.BuildSearchPropertyListsDrop(sqlBuilder, options);
            // Placed at the end of the pre-transaction section, ahead of the in-transaction
            // section where CreateIndexes scripts new indexes, including any selective XML index.
            EnableSelectiveXmlIndexFunctionality(sqlBuilder, options);
            return sqlBuilder.DeploymentScriptStatements;
        }

        /// <summary>
        /// The main body of the script. DDL triggers are disabled first and re-enabled last. Schema
        /// bindings, constraints, indexes, triggers, bindings and computed columns are removed
        /// before the objects they reference are dropped. Drops and recreates of partitions,
        /// defaults, rules, assemblies, broker objects, XML schema collections, user-defined types
        /// and sequences then run before the core objects are rebuilt, created and altered.
        /// Indexes, constraints, triggers, keys, broker objects, extended properties, permissions
        /// and authorizations follow.
        /// </summary>
        private IEnumerable<IDeploymentScriptStatement> CreateAllowedInTransactionSection(Difference onlyDifferenceToInclude,
            Options options, IDatabase targetDatabase, IDatabase sourceDatabase, IFeatureChecker targetFeatures)
        {
            var sqlBuilder = new SectionBuilder(options, targetFeatures);

            m_TriggerSqlGenerator.BuildDisableDdlTriggers(sqlBuilder, options, targetDatabase);
            m_SchemaSqlGenerator.BuildSchemasCreate(sqlBuilder, options);
            m_SchemaSqlGenerator.BuildSchemasAlter(sqlBuilder, options);
            // Runs before the extended-property drops, index work and core-object creates and
            // alters further down. Those later steps are where the alters, index creates and
            // extended-property changes that this call adds to PlannedChanges get scripted.
            BuildSchemaBindingsUnbind(sqlBuilder, options, (IDatabaseObjects)sourceDatabase, targetDatabase);
            BuildTableChangeTrackingDrops(options, sqlBuilder);
            m_ExtendedPropertiesSqlGenerator.BuildExtendedPropertiesDrops(options, sqlBuilder, targetFeatures);
            // Foreign keys are dropped before the check constraints and keys they may reference,
            // and XML and spatial indexes are dropped before the other indexes.
            m_TableFeatureSqlGenerator.BuildForeignKeysDrops(options, sqlBuilder);
            m_TableFeatureSqlGenerator.BuildIndexesXmlSpatialDrops(options, sqlBuilder);
            m_TableFeatureSqlGenerator.BuildCheckConstraintsAndKeysDrops(options, sqlBuilder);
            m_TableFeatureSqlGenerator.BuildIndexesDrops(options, sqlBuilder);
            m_TableFeatureSqlGenerator.BuildIndexesAlters(options, sqlBuilder);
            m_TriggerSqlGenerator.BuildTriggersDrops(options, sqlBuilder);
            // Defaults and rules are unbound here, well before BuildRulesDrop and
            // BuildDefaultsDrop, because SQL Server refuses to drop a rule or default that is
            // still bound to a column or type.
            BuildBindablesUnbinds(options, sqlBuilder);
            sqlBuilder.AddErrorHandling(options);
            // Computed columns are dropped before user-defined types are unbound and before the
            // core objects, such as functions, are dropped, since a computed column can reference
            // either.
            BuildComputedColumnsDrops(sqlBuilder, options);
            m_UdtSqlGenerator.BuildUdtsUnbind(sqlBuilder, options, targetDatabase);
            m_EventNotificationSqlGenerator.BuildEventNotificationsDrop(sqlBuilder, options);
            m_DdlTriggerSqlGenerator.BuildDrops(sqlBuilder, options);
            BuildCoreObjectsDrops(onlyDifferenceToInclude, targetDatabase, sqlBuilder, options);
            // Tables are unbound from CLR types after the core drops and before BuildDrops for
            // assemblies, so no table column still uses a type from an assembly that is being
            // dropped.
            BuildTablesUnbindFromClrUdts(sqlBuilder, options, targetFeatures);
            m_SequenceSqlGenerator.BuildSequencesDrop(sqlBuilder, options);
            BuildRulesDrop(sqlBuilder, options);
            m_DefaultSqlGenerator.BuildDefaultsDrop(sqlBuilder, options);
            m_UdtSqlGenerator.BuildUdtsDrop(sqlBuilder, options);
            m_AssemblySqlGenerator.BuildDrops(sqlBuilder, options, targetDatabase);
            m_SymmetricKeySqlGenerator.BuildSymmetricKeysDrop(sqlBuilder, options);
            m_AsymmetricKeySqlGenerator.BuildAsymmetricKeysDrop(sqlBuilder, options);
            // Partition schemes are dropped before the partition functions they are built on. On
            // the way back, functions are created and altered before the schemes that use them.
            m_PartitionSqlGenerator.BuildPartitionSchemesDrop(sqlBuilder, options);
            m_PartitionSqlGenerator.BuildPartitionFunctionsDrop(sqlBuilder, options);
            m_PartitionSqlGenerator.BuildPartitionFunctionsCreate(sqlBuilder, options, targetFeatures);
            m_PartitionSqlGenerator.BuildPartitionFunctionsAlter(sqlBuilder, options);
            m_PartitionSqlGenerator.BuildPartitionSchemesCreate(sqlBuilder, options);
            m_DefaultSqlGenerator.BuildDefaultsCreate(sqlBuilder, options);
            BuildRulesCreate(sqlBuilder, options);
            m_RouteSqlGenerator.BuildDrops(sqlBuilder, options);
            m_AssemblySqlGenerator.BuildCreates(sqlBuilder, options, sourceDatabase);
            m_AssemblySqlGenerator.BuildAlters(sqlBuilder, options, sourceDatabase);
            // Broker objects are dropped from the most dependent to the least: service bindings,
            // services, queues, synonyms, contracts, then message types. The creates near the end
            // of this method run in the opposite direction.
            m_ServiceBindingSqlGenerator.BuildServiceBindingsDrop(sqlBuilder, options);
            m_ServiceSqlGenerator.BuildServicesDrop(sqlBuilder, options);
            m_QueueSqlGenerator.BuildQueuesDrop(sqlBuilder, options);
            BuildSynonymsDrop(sqlBuilder, options);
            m_ContractSqlGenerator.BuildContractsDrop(sqlBuilder, options);
            m_MessageTypeSqlGenerator.BuildMessageTypesDrop(sqlBuilder, options);
            // XML schema collections are dropped and recreated here, before user-defined types and
            // before the table and module creates, which can refer to them.
            m_XmlSchemaSqlGenerator.BuildXmlSchemaCollectionsDrop(sqlBuilder, options, targetDatabase);
            m_XmlSchemaSqlGenerator.BuildXmlSchemaCollectionsCreate(sqlBuilder, options);
            m_UdtSqlGenerator.BuildUdtsCreate(sqlBuilder, options, sourceDatabase.DependenciesGraph);
            m_UdtSqlGenerator.BuildUdtsRebind(sqlBuilder, options, sourceDatabase, targetFeatures);
            m_SequenceSqlGenerator.BuildSequencesCreate(sqlBuilder, options);
            m_SequenceSqlGenerator.BuildSequencesAlter(sqlBuilder, options);
            // The table rebuilder first scripts module rebuilds and table renames, then the
            // creates and alters of core objects. Everything dropped or unbound above is out of
            // the way by this point, and sequences, types, assemblies, defaults and rules already
            // exist.
            m_TableRebuilder.BuildCoreObjectsModuleRebuildsAndTableRenames(options, onlyDifferenceToInclude, sourceDatabase, targetDatabase, sqlBuilder, targetFeatures);
            m_TableRebuilder.BuildCoreObjectsCreatesAndAlters(options, onlyDifferenceToInclude, sqlBuilder, sourceDatabase,
                targetDatabase, targetFeatures);

            // These SET options are switched on before the bindings, index creation and constraint
            // creation that follow. SQL Server requires ANSI_NULLS and QUOTED_IDENTIFIER ON for
            // indexes on views and computed columns.
            sqlBuilder.SetOption(SqlSetOption.ANSI_NULLS, true);
            sqlBuilder.SetOption(SqlSetOption.QUOTED_IDENTIFIER, true);
            sqlBuilder.SetOption(SqlSetOption.ARITHABORT, true);

            BindUDTBindables(options, sqlBuilder);
            BuildFieldBindables(options, sqlBuilder);

            // Only clustered indexes of history tables that are not AlreadyDone are dropped here,
            // after the table rebuilds, rather than with the index drops near the start of the
            // section.
            m_TableFeatureSqlGenerator.ScriptIndexesDrops(
                options, sqlBuilder,
                WorkFields.PlannedChanges.Indexes.IndexesToDrop.Relational.Where(x => x.IsHistoryTableClusteredIndex() && !x.AlreadyDone));

            // The not-yet-done indexes are copied into a list before CreateIndexes receives them,
            // so it works on a fixed set.
            m_IndexSqlGenerator.CreateIndexes(WorkFields.PlannedChanges.Indexes.IndexesToCreate.Where(i => !i.AlreadyDone).ToList(), sqlBuilder,
                options, null, targetFeatures);

            // Full-text columns are added inside this section only when NoTransactions is enabled
            // and full-text indexing is not ignored. CreateFullTextIndexesIfTransactionsAreOn does
            // the full-text index initialization in the post-transaction section, and only when
            // NoTransactions is not enabled.
            if (options.AreAnyEnabled(Options.NoTransactions) && !options.AreAnyEnabled(Options.IgnoreFullTextIndexing))
            {
                m_FullTextIndexSqlGenerator.BuildFullTextIndexAddColumns(options, sqlBuilder, WorkFields.PlannedChanges.Fulltext.FullTextColumnsToCreate);
            }

            ProgressTracker.Increment();

            // Constraints are created first, then disabled, then foreign keys are enabled. That
            // way each constraint exists before its enabled state is scripted.
            m_TableFeatureSqlGenerator.CreateCheckConstraintsAndForeignKeys(options, sqlBuilder, targetDatabase);
            m_TableFeatureSqlGenerator.DisableCheckConstraintsAndForeignKeys(options, sqlBuilder, targetDatabase);
            m_TableFeatureSqlGenerator.EnableForeignKeys(options, sqlBuilder, targetDatabase);
            sqlBuilder.AddErrorHandling(options);
            m_TriggerSqlGenerator.BuildTriggersAlter(options, sqlBuilder, targetFeatures);

            // Both options are set again before the keys, broker objects and the rest of this
            // section are scripted, whatever the trigger batches above left in place.
            sqlBuilder.SetOption(SqlSetOption.QUOTED_IDENTIFIER, true);
            sqlBuilder.SetOption(SqlSetOption.ANSI_NULLS, true);

            // Creates follow dependency order: message types before the contracts that list them,
            // queues before the services on them, and services before service bindings, event
            // notifications and routes.
            m_SymmetricKeySqlGenerator.BuildSymmetricKeysCreate(sqlBuilder, options);
            m_SymmetricKeySqlGenerator.BuildSymmetricKeysAlter(sqlBuilder, options);
            m_AsymmetricKeySqlGenerator.BuildAsymmetricKeysCreate(sqlBuilder, options);
            m_AsymmetricKeySqlGenerator.BuildAsymmetricKeysAlter(sqlBuilder, options);
            m_MessageTypeSqlGenerator.BuildMessageTypesCreate(sqlBuilder, options);
            m_MessageTypeSqlGenerator.BuildMessageTypesAlter(sqlBuilder, options);
            m_ContractSqlGenerator.BuildContractsAlter(sqlBuilder, options);
            m_ContractSqlGenerator.BuildContractsCreate(sqlBuilder, options);
            m_QueueSqlGenerator.BuildQueuesCreate(sqlBuilder, options);
            m_QueueSqlGenerator.BuildQueuesAlter(sqlBuilder, options);
            m_ServiceSqlGenerator.BuildServicesCreate(sqlBuilder, options);
            m_ServiceSqlGenerator.BuildServicesAlter(sqlBuilder, options);
            m_ServiceBindingSqlGenerator.BuildServiceBindingsAlter(sqlBuilder, options);
            m_ServiceBindingSqlGenerator.BuildServiceBindingsCreate(sqlBuilder, options);
            m_EventNotificationSqlGenerator.BuildEventNotificationsCreate(sqlBuilder, options);
            m_DdlTriggerSqlGenerator.BuildCreates(sqlBuilder, options);
            m_DdlTriggerSqlGenerator.BuildAlters(sqlBuilder, options);
            m_RouteSqlGenerator.BuildAlters(sqlBuilder, options);
            m_RouteSqlGenerator.BuildCreates(sqlBuilder, options);
            m_ExtendedPropertiesSqlGenerator.BuildExtendedPropertiesAltersCreates(options, sqlBuilder, targetFeatures);
            // The permission generator is called with false here and with true in the
            // post-transaction section, so its work is split between the two sections by that
            // flag.
            m_PermissionSqlGenerator.BuildPermissionsAlter(options, sqlBuilder, false, targetFeatures);
            m_PermissionSqlGenerator.BuildPermissionsRestore(options, sqlBuilder, targetFeatures);
            m_PermissionSqlGenerator.BuildDBPermissionsAlter(options, sqlBuilder);
            BuildSchemaObjectAuthorizationAlters(options, sqlBuilder);
            // Schemas are dropped only near the end, after every object that might have lived in
            // them has been dropped or moved.
            m_SchemaSqlGenerator.BuildSchemasDrop(sqlBuilder, options);
            // Pairs with BuildDisableDdlTriggers at the start of this section, so DDL triggers are
            // switched back on after all DDL in the section.
            m_TriggerSqlGenerator.BuildReenableDdlTriggers(sqlBuilder, options, sourceDatabase, targetDatabase);
            return sqlBuilder.DeploymentScriptStatements;
        }

        /// <summary>
        /// Runs after the transaction. Full-text index initialization comes first, then the
        /// permission alters flagged true, then role, user and certificate drops. This reverses the
        /// order of the pre-transaction creates, so roles go before the users that may be their
        /// members, and users before certificates.
        /// </summary>
        private IEnumerable<IDeploymentScriptStatement> CreatePostTransactionalSection(Options options, IFeatureChecker targetFeatures)
        {
            var sqlBuilder = new SectionBuilder(options, targetFeatures);
            CreateFullTextIndexesIfTransactionsAreOn(options, sqlBuilder, targetFeatures);
            m_PermissionSqlGenerator.BuildPermissionsAlter(options, sqlBuilder, true, targetFeatures);
            RolesSqlGenerator.BuildRolesDrop(sqlBuilder, options, targetFeatures);
            UserSqlGenerator.BuildUsersDrop(sqlBuilder, options, targetFeatures);
            m_CertificateSqlGenerator.BuildCertificatesDrop(sqlBuilder, options);
            sqlBuilder.AddErrorHandling(options);
            return sqlBuilder.DeploymentScriptStatements;
        }

        /// <summary>
        /// Counterpart of the NoTransactions branch in CreateAllowedInTransactionSection. With
        /// NoTransactions enabled it returns at once. Otherwise it scripts full-text index
        /// initialization from the planned tables, views and columns, and then may add a warning
        /// about objects depending on full-text indexes.
        /// </summary>
        private void CreateFullTextIndexesIfTransactionsAreOn(Options options, ISqlSectionBuilder sqlBuilder, IFeatureChecker targetFeatures)
        {
            if (options.AreAllEnabled(Options.NoTransactions))
            {
                return;
            }
            m_FullTextIndexSqlGenerator.BuildFullTextIndexInitialization(options, sqlBuilder, targetFeatures,
                WorkFields.PlannedChanges.Fulltext.FullTextViewsAndTablesToCreateOrAdd, WorkFields.PlannedChanges.Fulltext.FullTextColumnsToCreate);
            AddObjectsMayDependOnFullTextIndexWarningIfNecessary();
        }

        /// <summary>
        /// The warning goes into WorkResult.Warnings, not into Messages, and only when the
        /// generator reports that one applies to the planned full-text changes.
        /// </summary>
        private void AddObjectsMayDependOnFullTextIndexWarningIfNecessary()
        {
            Message objectsMayDependOnFullTextIndexWarning;
            var warningsGenerator = new WarningsGenerator();
            var objectsMayDependOnFullTextIndexWarningCreated = warningsGenerator.GivesObjectsMayDependOnFullTextIndexWarning(
                WorkFields.PlannedChanges.Fulltext, out objectsMayDependOnFullTextIndexWarning);
            if (objectsMayDependOnFullTextIndexWarningCreated)
            {
                WorkFields.WorkResult.Warnings.Add(objectsMayDependOnFullTextIndexWarning);
            }
        }

        /// <summary>
        /// Returns early unless at least one planned XML index is selective. With an empty list,
        /// All returns true, so nothing is added. For example, with one primary and one selective
        /// XML index planned, All is false and the enable statement is scripted. When it is
        /// scripted, a message is recorded, then a print, the enable batch and error handling are
        /// added.
        /// </summary>
        private void EnableSelectiveXmlIndexFunctionality(ISqlSectionBuilder sqlBuilder, Options options)
        {
            bool anyIndexesToCreateAreNotSelective = WorkFields.PlannedChanges.Indexes.IndexesToCreate.Xml.All(x => x.XmlIndexType != XmlIndexType.Selective);
            if (anyIndexesToCreateAreNotSelective) { return; }

            WorkFields.WorkResult.Messages.Add(new Message("SelectiveXmlIndexEnable", null, null, WarningSeverity.Medium, "Enable selective XML indexes"));
            sqlBuilder.AddPrintStatement(options, "Adding selective XML indexes");
            sqlBuilder.AddBatch(EnableSelectiveXmlIndexesStatement.Instance);
            sqlBuilder.AddErrorHandling(options);
        }

        /// <summary>
        /// Builds the block comment placed at the top of a script. The server name and a dot go
        /// before the database name only when the server name is not empty: server Srv1 with
        /// database Db1 gives Srv1.Db1, while an empty server gives just Db1. Placeholders 4 and 5
        /// add scripts-folder wording to the target line, and 6 adds it to the source line. The
        /// time is formatted by string.Format using the current culture.
        /// </summary>
        internal static string GetCommentHeader(string sourceServerName, string sourceDatabaseName, string targetServerName,
            string targetDatabaseName, string productAndVersion, bool sourceIsScriptsFolder, bool targetIsScriptsFolder, DateTime now)
        {
            string source = string.Empty;
            if (!string.IsNullOrEmpty(sourceServerName))
            {
                source += sourceServerName;
                source += ".";
            }
            source += sourceDatabaseName;

            string target = string.Empty;
            if (!string.IsNullOrEmpty(targetServerName))
            {
                target += targetServerName;
                target += ".";
            }
            target += targetDatabaseName;
            return string.Format(
@"/*
Run this script on{4}:

        {0}    -  This database will be modified{5}

to synchronize it with{6}:

        {1}

You are recommended to back up your database before running this script

Script created by {2} from ZalriLio Software Ltd at {3}

*/", target, source, productAndVersion, now, targetIsScriptsFolder ? " a database with the schema represented by" : string.Empty
                , targetIsScriptsFolder ? ". The scripts folder will not be modified." : string.Empty
                , sourceIsScriptsFolder ? " a database with the schema represented by" : string.Empty);
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside an N'...' literal. For example,
        /// a'b becomes a''b. A null input returns null, and string concatenation then treats it as
        /// empty.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// The progress step is counted before the empty check, so it is recorded even when no
        /// table needs a double rebuild. Each table gets a print, a message, and the rebuild that
        /// unbinds its CLR types, using the table's entry in TableTargets and a new comparison
        /// context built from the options.
        /// </summary>
        private void BuildTablesUnbindFromClrUdts(ISqlSectionBuilder sqlBuilder, Options options,
            IFeatureChecker targetFeatures)
        {
            ProgressTracker.Increment();
            if (WorkFields.PlannedChanges.Tables.TablesToDoubleRebuild.Count <= 0) { return; }

            foreach (Table tableToDoubleRebuild in WorkFields.PlannedChanges.Tables.TablesToDoubleRebuild)
            {
                sqlBuilder.AddPrintStatement(options, $"Rebuild table (Unbind CLR types) {tableToDoubleRebuild.FullyQualifiedName}");
                WorkFields.WorkResult.Messages.Add(new Message("TableRebuildWithUnbinds", null, tableToDoubleRebuild, WarningSeverity.Medium, "Rebuild table (Unbind CLR types) {0}", tableToDoubleRebuild.FullyQualifiedName));
                m_TableRebuilder.RebuildSQLUnbindCLRTypes(sqlBuilder, WorkFields.PlannedChanges.Tables.TableTargets[tableToDoubleRebuild], options, targetFeatures, new ComparisonContext(options, null));
            }
        }

        /// <summary>
        /// Binds rules, then defaults, to columns after the tables exist. Both are skipped entirely
        /// when IgnoreBindings is enabled. Each binding is wrapped in error handling before and
        /// after its batch, and a cancellation check runs after each of the two loops.
        /// </summary>
        private void BuildFieldBindables(Options options, ISqlSectionBuilder sqlBuilder)
        {
            if (options.AreAllEnabled(Options.IgnoreBindings)) { return; }

            if (WorkFields.PlannedChanges.Rules.FieldRulesToBind.Count != 0)
            {
                sqlBuilder.AddPrintStatement(options, "Binding rules to columns");
            }
            foreach (FieldBinding fieldBinding in WorkFields.PlannedChanges.Rules.FieldRulesToBind)
            {
                sqlBuilder.AddErrorHandling(options);
                WorkFields.WorkResult.Messages.Add(
                    new Message("RulesToColumnBinding", null, fieldBinding.Table, WarningSeverity.Medium,
                        "Bind rule {0} to column [{1}] on table {2}",
                        fieldBinding.BoundObjectName, fieldBinding.Field.Name,
                        fieldBinding.Table.FullyQualifiedName));

                var o = fieldBinding.Table;
                // Builds a two-argument call. For a binding of rule R to column C on a table whose
                // FullyQualifiedName is T, it produces sp_bindrule N'R', N'T.[C]', with both
                // arguments passed through EscapeSqlLiteral.
                sqlBuilder.AddBatch(new ArbitrarySqlStatement("sp_bindrule N'" + EscapeSqlLiteral(fieldBinding.BoundObjectName) + "', N'" +
                                                   EscapeSqlLiteral(fieldBinding.Table.FullyQualifiedName + ".[" + fieldBinding.Field.Name +
                                                   "]") + "'", BatchType.DataDefinition, o.ObjectType, null));
                sqlBuilder.AddErrorHandling(options);
                ProgressTracker.Increment();
            }
            Canceler.ThrowIfCancelled();
            if (WorkFields.PlannedChanges.Defaults.FieldDefaultsToBind.Count != 0)
            {
                sqlBuilder.AddPrintStatement(options, "Binding defaults to columns");
            }
            foreach (FieldBinding fieldBinding in WorkFields.PlannedChanges.Defaults.FieldDefaultsToBind)
            {
                // Bindings marked AlreadyBound produce no SQL and no message, but still advance
                // progress, so the progress count matches the list size.
                if (!fieldBinding.AlreadyBound)
                {
                    sqlBuilder.AddErrorHandling(options);
                    WorkFields.WorkResult.Messages.Add(
                        new Message("DefaultsToColumnBind", null, fieldBinding.Table, WarningSeverity.Medium,
                            "Bind default {0} to column [{1}] on table {2}",
                            fieldBinding.BoundObjectName, fieldBinding.Field.Name,
                            fieldBinding.Table.FullyQualifiedName));

                    var boundTable = fieldBinding.Table;
                    // The sp_bindefault call is wrapped by AddCreateTestIfNeeded with the table
                    // and binding, which may guard it with an existence test depending on the
                    // options.
                    sqlBuilder.AddBatch(new ArbitrarySqlStatement(
                        ExistenceChecker.AddCreateTestIfNeeded(fieldBinding.Table, fieldBinding,
                            "EXEC sp_bindefault N'" + EscapeSqlLiteral(fieldBinding.BoundObjectName) + "', N'" +
                            EscapeSqlLiteral(fieldBinding.Table.FullyQualifiedName + ".[" + fieldBinding.Field.Name + "]") + "'", options), BatchType.DataDefinition, boundTable.ObjectType, null));
                    sqlBuilder.AddErrorHandling(options);
                }
                ProgressTracker.Increment();
            }
            Canceler.ThrowIfCancelled();
        }

        /// <summary>
        /// Type bindings are scripted before the column bindings in
        /// CreateAllowedInTransactionSection. Rules come before defaults, with a cancellation check
        /// between them, and nothing is done when IgnoreBindings is enabled.
        /// </summary>
        private void BindUDTBindables(Options options, ISqlSectionBuilder sqlBuilder)
        {
            if (options.AreAllEnabled(Options.IgnoreBindings)) { return; }
            BuildUDTRulesToBind(options, sqlBuilder);
            Canceler.ThrowIfCancelled();
            BuildUDTDefaultsToBind(options, sqlBuilder);
        }

        /// <summary>
        /// Adds a print header only when there is at least one binding. Each rule-to-type binding
        /// then gets a message and an sp_bindrule call naming the type.
        /// </summary>
        private void BuildUDTRulesToBind(Options options, ISqlSectionBuilder sqlBuilder)
        {
            if (WorkFields.PlannedChanges.Rules.UDTRulesToBind.Count == 0) { return; }
            sqlBuilder.AddPrintStatement(options, "Binding rules to types");

            foreach (UDTBinding udtBinding in WorkFields.PlannedChanges.Rules.UDTRulesToBind)
            {
                sqlBuilder.AddErrorHandling(options);
                WorkFields.WorkResult.Messages.Add(
                                new Message("RulesToTypeBinding", null, udtBinding.Type, WarningSeverity.Medium,
                                "Bind rule {0} to type [{1}]",
                                udtBinding.BoundObjectName, udtBinding.Type.Name));

                string typeName = udtBinding.Type.FullyQualifiedName;

                var o = udtBinding.Type;

                // The futureonly argument makes SQL Server apply the rule only to columns of this
                // type created later, leaving existing columns of the type as they are.
                sqlBuilder.AddBatch(new ArbitrarySqlStatement("EXEC sp_bindrule N'" + EscapeSqlLiteral(udtBinding.BoundObjectName) + "', N'" +
                                                   EscapeSqlLiteral(typeName) + "', futureonly", BatchType.DataDefinition, o.ObjectType, null));
                sqlBuilder.AddErrorHandling(options);
                ProgressTracker.Increment();
                Canceler.ThrowIfCancelled();
            }
        }
        /// <summary>
        /// Same shape as BuildUDTRulesToBind, except the sp_bindefault call is wrapped by
        /// AddCreateTestIfNeeded with the type and binding.
        /// </summary>
        private void BuildUDTDefaultsToBind(Options options, ISqlSectionBuilder sqlBuilder)
        {
            if (WorkFields.PlannedChanges.Defaults.UDTDefaultsToBind.Count == 0) { return; }
            sqlBuilder.AddPrintStatement(options, "Binding defaults to types");

            foreach (UDTBinding udtBinding in WorkFields.PlannedChanges.Defaults.UDTDefaultsToBind)
            {
                sqlBuilder.AddErrorHandling(options);
                WorkFields.WorkResult.Messages.Add(
                                new Message("DefaultsToTypeBinding", null, udtBinding.Type, WarningSeverity.Medium,
                                "Bind default {0} to type [{1}]",
                                udtBinding.BoundObjectName, udtBinding.Type.Name));

                string typeName = udtBinding.Type.FullyQualifiedName;

                var o = udtBinding.Type;
                sqlBuilder.AddBatch(new ArbitrarySqlStatement(ExistenceChecker.AddCreateTestIfNeeded(udtBinding.Type, udtBinding, "EXEC sp_bindefault N'" + EscapeSqlLiteral(udtBinding.BoundObjectName) + "', N'" +
                                                   EscapeSqlLiteral(typeName) + "', futureonly", options), BatchType.DataDefinition, o.ObjectType, null));
                sqlBuilder.AddErrorHandling(options);
                ProgressTracker.Increment();
                Canceler.ThrowIfCancelled();
            }
        }

        /// <summary>
        /// Gathers every function, table, view, security policy and stored procedure to drop into
        /// one WorkItems list, keyed by each object's SysobjectID. Each one is then scripted
        /// between error-handling batches, with a print, messages and a progress step. The method
        /// is internal, so it can be called outside the section flow.
        /// </summary>
        internal void BuildCoreObjectsDrops(Difference onlyDifferenceToInclude, IDatabase targetDatabase,
                           ISqlSectionBuilder sqlBuilder, Options options)
        {
            var allCoreObjectsDrops = new WorkItems();
            foreach (Function function in WorkFields.PlannedChanges.Functions.FunctionsToDrop)
            {
                allCoreObjectsDrops.Add(new WorkItem(function.SysobjectID, function, WorkType.Drop));
            }
            foreach (Table tableDrop in WorkFields.PlannedChanges.Tables.TablesToDrop)
            {
                allCoreObjectsDrops.Add(new WorkItem(tableDrop.SysobjectID, tableDrop, WorkType.Drop));
            }
            foreach (View viewDrop in WorkFields.PlannedChanges.Views.ViewsToDrop)
            {
                allCoreObjectsDrops.Add(new WorkItem(viewDrop.SysobjectID, viewDrop, WorkType.Drop));
            }
            foreach (SecurityPolicy securityPolicyDrop in WorkFields.PlannedChanges.SecurityPolicies.SecurityPoliciesToDrop)
            {
                allCoreObjectsDrops.Add(new WorkItem(securityPolicyDrop.SysobjectID, securityPolicyDrop, WorkType.Drop));
            }
            foreach (StoredProcedure procedureDrop in WorkFields.PlannedChanges.StoredProcedures.ProceduresToDrop)
            {
                allCoreObjectsDrops.Add(new WorkItem(procedureDrop.SysobjectID, procedureDrop, WorkType.Drop));
            }

            // When scripting the whole comparison, drops are sorted against the target's
            // dependency graph, so dependents are dropped before what they use. When a single
            // difference is requested, the list keeps the order it was built in: functions,
            // tables, views, security policies, then procedures.
            if (onlyDifferenceToInclude == null)
            {
                allCoreObjectsDrops.SortByDependency(targetDatabase.DependenciesGraph, true);
            }

            foreach (WorkItem workItem in allCoreObjectsDrops)
            {
                Canceler.ThrowIfCancelled();
                string fqAndSpaceName = workItem.ItemToScript.FullyQualifiedName;
                sqlBuilder.AddErrorHandling(options);
                sqlBuilder.AddPrintStatement(options, string.Format("Dropping {0}", workItem.ItemToScript.FullyQualifiedName));
                switch (workItem.ItemToScript.ObjectType)
                {
                    case ObjectType.Table:
                        Table tableToDrop = (Table)workItem.ItemToScript;
                        // Besides the usual message, a table drop adds a high-severity warning to
                        // WorkResult.Warnings, because the table's data is lost.
                        WorkFields.WorkResult.Messages.Add(new Message("TableDrop", null, tableToDrop, WarningSeverity.Medium, "Drop table {0}", fqAndSpaceName));
                        WorkFields.WorkResult.Warnings.Add(
                            new Message("TableDropDataLoss", "Table drop", tableToDrop, WarningSeverity.High, "This deployment drops the table {0}. To preserve any data in this table, make sure a migration script covers the change."
                                , fqAndSpaceName));
                        // For a temporal table, system versioning is switched off before the drop,
                        // and the history table is dropped afterwards without an existence check.
                        // SQL Server does not allow a system-versioned table to be dropped while
                        // versioning is on.
                        if (tableToDrop.IsTemporalTable())
                        {
                            sqlBuilder.AddBatch(new AlterTableSetSystemVersioningStatement(tableToDrop, false));
                        }
                        sqlBuilder.AddBatch(new DropTableStatement(tableToDrop));

                        if (tableToDrop.IsTemporalTable())
                        {
                            sqlBuilder.AddBatch(new DropTableWithoutExistenceCheckStatement(tableToDrop.HistoryTable));
                        }
                        break;
                    case ObjectType.View:
                        View viewToDrop = (View)workItem.ItemToScript;
                        WorkFields.WorkResult.Messages.Add(new Message("ViewDrop", null, viewToDrop, WarningSeverity.Medium, "Drop view {0}", fqAndSpaceName));
                        sqlBuilder.AddBatch(new DropViewStatement(viewToDrop));
                        break;
                    case ObjectType.Function:
                        Function function = (Function)workItem.ItemToScript;
                        // Aggregates are dropped with a DROP AGGREGATE statement built from the
                        // name and wrapped by AddDropTestIfNeeded. Every other function type uses
                        // DropFunctionStatement.
                        if (function.FunctionType == FunctionType.Aggregate)
                        {
                            WorkFields.WorkResult.Messages.Add(new Message("AggregateDrop", null, function, WarningSeverity.Medium, "Drop aggregate {0}", fqAndSpaceName));
                            sqlBuilder.AddBatch(new ArbitrarySqlStatement(ExistenceChecker.AddDropTestIfNeeded(function, "DROP AGGREGATE " + fqAndSpaceName, options),
                                BatchType.DataDefinition, function.ObjectType, null));
                        }
                        
                        else
                        {
                            WorkFields.WorkResult.Messages.Add(new Message("FunctionDrop", null, function, WarningSeverity.Medium, "Drop function {0}", fqAndSpaceName));
                            sqlBuilder.AddBatch(new DropFunctionStatement(function));
                        }
                        break;
                    case ObjectType.SecurityPolicy:
                        var securityPolicy = (SecurityPolicy)workItem.ItemToScript;
                        // Security policies are handed entirely to their own generator, so this
                        // case adds no message of its own.
                        m_SecurityPoliciesSqlGenerator.BuildSecurityPolicyDrop(sqlBuilder, securityPolicy, options);
                        break;
                    case ObjectType.StoredProcedure:
                        StoredProcedure procedureToDrop = (StoredProcedure)workItem.ItemToScript;
                        WorkFields.WorkResult.Messages.Add(new Message("ProcedureDrop", null, procedureToDrop, WarningSeverity.Medium, "Drop procedure {0}", fqAndSpaceName));
                        sqlBuilder.AddBatch(new DropStoredProcedureStatement(procedureToDrop));
                        break;
                }
                sqlBuilder.AddErrorHandling(options);
                ProgressTracker.Increment();
            }
        }
        /// <summary>
        /// Drops every field listed in FieldsToStripFunctionsAndComputedUDTsFrom with one ALTER
        /// TABLE batch each. Unlike the other loops here, error handling is added once after the
        /// loop rather than around each batch.
        /// </summary>
        private void BuildComputedColumnsDrops(ISqlSectionBuilder sqlBuilder, Options options)
        {
            if (WorkFields.PlannedChanges.FieldsToStripFunctionsAndComputedUDTsFrom.Count == 0) { return; }
            sqlBuilder.AddPrintStatement(options, "Dropping computed columns");
            foreach (IField computedField in WorkFields.PlannedChanges.FieldsToStripFunctionsAndComputedUDTsFrom)
            {
                WorkFields.WorkResult.Messages.Add(
                    new Message("ComputedColumnsDrop", null, computedField.Table, WarningSeverity.Medium,
                        "Drop computed column {0}.[{1}]",
                        computedField.Table.FullyQualifiedName, computedField.Name));

                sqlBuilder.AddBatch(new AlterTableDropColumnStatement(computedField, options));

                ProgressTracker.Increment();
                Canceler.ThrowIfCancelled();
            }
            sqlBuilder.AddErrorHandling(options);
        }

        /// <summary>
        /// Runs only when IgnoreBindings is not enabled. Column defaults are unbound first, then
        /// column rules, then type defaults, then type rules. Each helper returns at once on an
        /// empty list.
        /// </summary>
        private void BuildBindablesUnbinds(Options options, ISqlSectionBuilder sqlBuilder)
        {
            if (options.AreAllEnabled(Options.IgnoreBindings)) { return; }

            BuildFieldDefaultsToUnbind(options, sqlBuilder);
            Canceler.ThrowIfCancelled();
            BuildFieldRulesToUnbind(options, sqlBuilder);
            BuildUDTDefaultsToUnbind(options, sqlBuilder);
            BuildUDTRulesToUnbind(options, sqlBuilder);
        }

        /// <summary>
        /// Each column default is unbound with sp_unbindefault on the qualified column name.
        /// AddDropTestIfNeeded, given the field and binding, may add a guard depending on the
        /// options.
        /// </summary>
        private void BuildFieldDefaultsToUnbind(Options options, ISqlSectionBuilder sqlBuilder)
        {
            if (WorkFields.PlannedChanges.Defaults.FieldDefaultsToUnbind.Count == 0) { return; }
            sqlBuilder.AddPrintStatement(options, "Unbinding defaults from columns");

            foreach (FieldBinding fieldBinding in WorkFields.PlannedChanges.Defaults.FieldDefaultsToUnbind)
            {
                sqlBuilder.AddErrorHandling(options);
                WorkFields.WorkResult.Messages.Add(
                    new Message("DefaultsToColumnUnbinding", null, fieldBinding.Table, WarningSeverity.Medium,
                        "Unbind default from column [{0}] on table {1}",
                        fieldBinding.Field.Name, fieldBinding.Table.FullyQualifiedName));

                var o = fieldBinding.Table;
                sqlBuilder.AddBatch(new ArbitrarySqlStatement(ExistenceChecker.AddDropTestIfNeeded(fieldBinding.Field, fieldBinding,
                    "EXEC sp_unbindefault N'" + EscapeSqlLiteral(fieldBinding.Table.FullyQualifiedName + ".[" + fieldBinding.Field.Name + "]") + "'", options), BatchType.DataDefinition, o.ObjectType, null));

                sqlBuilder.AddErrorHandling(options);
                ProgressTracker.Increment();
            }
        }

        /// <summary>
        /// The guard is built from the column's current Rule and the field, which
        /// AddDropRuleBindTestIfNeeded uses to decide what test, if any, surrounds sp_unbindrule.
        /// </summary>
        private void BuildFieldRulesToUnbind(Options options, ISqlSectionBuilder sqlBuilder)
        {
            if (WorkFields.PlannedChanges.Rules.FieldRulesToUnbind.Count == 0) { return; }
            sqlBuilder.AddPrintStatement(options, "Unbinding rules from columns");

            foreach (FieldBinding fieldBinding in WorkFields.PlannedChanges.Rules.FieldRulesToUnbind)
            {
                sqlBuilder.AddErrorHandling(options);
                WorkFields.WorkResult.Messages.Add(
                                new Message("RulesToColumnUnbinding", null, fieldBinding.Table, WarningSeverity.Medium,
                                "Unbind rule from column [{0}] on table {1}",
                                fieldBinding.Field.Name, fieldBinding.Table.FullyQualifiedName));
                var o = fieldBinding.Table;
                sqlBuilder.AddBatch(new ArbitrarySqlStatement(
                    ExistenceChecker.AddDropRuleBindTestIfNeeded(fieldBinding.Field.Rule, fieldBinding.Field,
                     "EXEC sp_unbindrule N'" + EscapeSqlLiteral(fieldBinding.Table.FullyQualifiedName + ".[" + fieldBinding.Field.Name + "]") + "'", options),
                     BatchType.DataDefinition, o.ObjectType, null));

                sqlBuilder.AddErrorHandling(options);
                ProgressTracker.Increment();
            }
            Canceler.ThrowIfCancelled();
        }

        /// <summary>
        /// As with binding, futureonly limits the unbind to columns created later, so existing
        /// columns of the type keep their default.
        /// </summary>
        private void BuildUDTDefaultsToUnbind(Options options, ISqlSectionBuilder sqlBuilder)
        {
            if (WorkFields.PlannedChanges.Defaults.UDTDefaultsToUnbind.Count == 0) { return; }
            sqlBuilder.AddPrintStatement(options, "Unbinding defaults from types");

            foreach (UDTBinding udtBinding in WorkFields.PlannedChanges.Defaults.UDTDefaultsToUnbind)
            {
                sqlBuilder.AddErrorHandling(options);
                WorkFields.WorkResult.Messages.Add(
                    new Message("DefaultsToTypeUnbinding", null, udtBinding.Type, WarningSeverity.Medium,
                        "Unbind default from type [{0}]",
                        udtBinding.Type.Name));

                string typeName = udtBinding.Type.FullyQualifiedName;

                var o = udtBinding.Type;
                sqlBuilder.AddBatch(new ArbitrarySqlStatement(ExistenceChecker.AddDropTestIfNeeded(udtBinding.Type, udtBinding,
                    "EXEC sp_unbindefault N'" + EscapeSqlLiteral(typeName) + "', futureonly", options),
                    BatchType.DataDefinition, o.ObjectType, null));
                sqlBuilder.AddErrorHandling(options);
                ProgressTracker.Increment();
            }
            Canceler.ThrowIfCancelled();
        }

        /// <summary>
        /// Uses the type's own Rule to build the guard, with no futureonly argument, so the unbind
        /// is not limited to future columns.
        /// </summary>
        private void BuildUDTRulesToUnbind(Options options, ISqlSectionBuilder sqlBuilder)
        {
            if (WorkFields.PlannedChanges.Rules.UDTRulesToUnbind.Count == 0) { return; }
            sqlBuilder.AddPrintStatement(options, "Unbinding rules from types");

            foreach (UDTBinding udtBinding in WorkFields.PlannedChanges.Rules.UDTRulesToUnbind)
            {
                sqlBuilder.AddErrorHandling(options);
                WorkFields.WorkResult.Messages.Add(
                                new Message("RulesToTypeUnbinding", null, udtBinding.Type, WarningSeverity.Medium,
                                "Unbind rule from type [{0}]",
                                 udtBinding.Type.Name));
                var o = udtBinding.Type;
                // Like the other type bindings, this one passes the type's FullyQualifiedName
                // rather than its short Name.
                sqlBuilder.AddBatch(new ArbitrarySqlStatement(ExistenceChecker.AddDropRuleBindTestIfNeeded(udtBinding.Type.Rule, udtBinding.Type,
                    "EXEC sp_unbindrule N'" + EscapeSqlLiteral(udtBinding.Type.FullyQualifiedName) + "'", options),
                    BatchType.DataDefinition, o.ObjectType, null));

                sqlBuilder.AddErrorHandling(options);
                ProgressTracker.Increment();
            }
            Canceler.ThrowIfCancelled();
        }

        /// <summary>
        /// Change tracking is disabled early in the section, before constraints and indexes are
        /// dropped and before tables are dropped or rebuilt. Each table gets its own batch between
        /// error-handling statements, and a cancellation check follows.
        /// </summary>
        private void BuildTableChangeTrackingDrops(Options options, ISqlSectionBuilder sqlBuilder)
        {
            if (WorkFields.PlannedChanges.ChangeTrackings.ChangeTrackingToDisable.Count == 0)
            {
                return;
            }
            sqlBuilder.AddPrintStatement(options, "Disabling table change tracking");
            foreach (Table tableToDisableChangeTracking in WorkFields.PlannedChanges.ChangeTrackings.ChangeTrackingToDisable)
            {
                sqlBuilder.AddErrorHandling(options);
                WorkFields.WorkResult.Messages.Add(
                    new Message("TableChangeTrackingDisable", null, tableToDisableChangeTracking,
                        WarningSeverity.Medium, "Disable change tracking on table {0}",
                        tableToDisableChangeTracking.FullyQualifiedName));

                sqlBuilder.AddBatch(new AlterTableDisableChangeTrackingStatement(tableToDisableChangeTracking, options));
                sqlBuilder.AddErrorHandling(options);
                ProgressTracker.Increment();
                Canceler.ThrowIfCancelled();
            }
        }

        /// <summary>
        /// The ALTER AUTHORIZATION statements are written into the builder by each object's
        /// GetAlterAuthSql. This runs after all creates and permission changes and before schemas
        /// are dropped.
        /// </summary>
        private void BuildSchemaObjectAuthorizationAlters(Options options, ISqlSectionBuilder sqlBuilder)
        {
            if (WorkFields.PlannedChanges.SchemaObjectAuthorizations.SchemaObjectAuthorizationsToAlter.Count == 0) { return; }
            sqlBuilder.AddPrintStatement(options, "Altering schema object authorizations");

            foreach (SchemaObjectWithAuthorization schemaObjectWithAuthorization in WorkFields.PlannedChanges.SchemaObjectAuthorizations.SchemaObjectAuthorizationsToAlter)
            {
                sqlBuilder.AddErrorHandling(options);
                WorkFields.WorkResult.Messages.Add(
                    new Message("SchemaAuthAlters", null, schemaObjectWithAuthorization,
                        WarningSeverity.Medium, "Alter authorization on {0}",
                        schemaObjectWithAuthorization.FullyQualifiedName));

                schemaObjectWithAuthorization.GetAlterAuthSql(sqlBuilder, options, true);
                sqlBuilder.AddErrorHandling(options);
                ProgressTracker.Increment();
                Canceler.ThrowIfCancelled();
            }
        }

        /// <summary>
        /// Runs after the core objects and computed columns are dropped and after rules are
        /// unbound. Each DROP RULE is wrapped by AddDropTestIfNeeded.
        /// </summary>
        private void BuildRulesDrop(ISqlSectionBuilder sqlBuilder, Options options)
        {
            if (WorkFields.PlannedChanges.Rules.RulesToDrop.Count == 0) { return; }
            sqlBuilder.AddPrintStatement(options, "Dropping rules");

            foreach (Rule rule in WorkFields.PlannedChanges.Rules.RulesToDrop)
            {
                sqlBuilder.AddErrorHandling(options);
                WorkFields.WorkResult.Messages.Add(
                                new Message("RulesDrops", null, rule,
                                            WarningSeverity.Medium, "Drop rule {0}",
                                            rule.FullyQualifiedName));

                sqlBuilder.AddBatch(new ArbitrarySqlStatement(ExistenceChecker.AddDropTestIfNeeded(rule, "DROP RULE " + rule.FullyQualifiedName, options), BatchType.DataDefinition, rule.ObjectType, null));

                sqlBuilder.AddErrorHandling(options);
                ProgressTracker.Increment();
                Canceler.ThrowIfCancelled();
            }
        }
        /// <summary>
        /// Each rule writes its own CREATE statements through GetSql. Cancellation is checked once,
        /// after the whole loop.
        /// </summary>
        private void BuildRulesCreate(ISqlSectionBuilder sqlBuilder, Options options)
        {
            if (WorkFields.PlannedChanges.Rules.RulesToCreate.Count == 0) { return; }
            sqlBuilder.AddPrintStatement(options, "Creating rules");

            foreach (Rule rule in WorkFields.PlannedChanges.Rules.RulesToCreate)
            {
                sqlBuilder.AddErrorHandling(options);
                WorkFields.WorkResult.Messages.Add(
                                new Message("RulesCreate", null, rule,
                                WarningSeverity.Medium, "Create rule {0}",
                                rule.FullyQualifiedName));
                rule.GetSql(sqlBuilder, options);
                sqlBuilder.AddErrorHandling(options);
                ProgressTracker.Increment();
            }
            Canceler.ThrowIfCancelled();
        }

        /// <summary>
        /// Sorts the bindings in place by the target's dependency graph, then removes SCHEMABINDING
        /// from each bound function or view. Any bound object that is not a Function is cast to
        /// View. The method also queues follow-up work in PlannedChanges, so the objects can be put
        /// back later in this section.
        /// </summary>
        private void BuildSchemaBindingsUnbind(ISqlSectionBuilder sqlBuilder, Options options, IDatabaseObjects sourceDatabase, IDatabase targetDatabase)
        {
            WorkFields.PlannedChanges.SchemaBindingsToUnbind.SortByDependency(targetDatabase.DependenciesGraph, true);
            foreach (SchemaBinding schemabinding in WorkFields.PlannedChanges.SchemaBindingsToUnbind)
            {
                sqlBuilder.AddErrorHandling(options);
                var function = schemabinding.BoundObject as Function;
                if (function != null)
                {
                    sqlBuilder.AddPrintStatement(options, string.Format("Removing schema binding from {0}", function.FullyQualifiedName));
                    WorkFields.WorkResult.Messages.Add(
                                    new Message("SchemaBindingRemoveFromFunction", null, function,
                                                WarningSeverity.Medium, "Remove schema binding from function {0}",
                                                function.FullyQualifiedName));
                    Function targetFunction;
                    // If the function has no entry in FunctionTargets, targetFunction stays null
                    // and the alter is scripted as not encrypted.
                    WorkFields.PlannedChanges.Functions.FunctionTargets.TryGetValue(function, out targetFunction);
                    var isTargetFunctionEncrypted = targetFunction != null && targetFunction.Encrypted;
                    sqlBuilder.AddBatch(new AlterFunctionStatement(function, isTargetFunctionEncrypted,
                                                       options,
                                                       SqlScriptAdjuster.RemoveSchemabinding(function)));
                    // The source version of the function is queued for alter when it exists in the
                    // source, so it is scripted again later in this section.
                    if (sourceDatabase.Functions.Contains(function))
                    {
                        WorkFields.PlannedChanges.Functions.FunctionsToAlter.AddIfNotExists(sourceDatabase.Functions[function.FullyQualifiedName]);
                    }
                }
                else
                {
                    var view = (View)schemabinding.BoundObject;
                    WorkFields.WorkResult.Messages.Add(
                                    new Message("SchemaBindingRemoveFromView", null, view,
                                                WarningSeverity.Medium, "Remove schema binding from view {0}",
                                                view.FullyQualifiedName));
                    sqlBuilder.AddPrintStatement(options, string.Format("Removing schema binding from {0}", view.FullyQualifiedName));
                    sqlBuilder.AddBatch(new ArbitrarySqlStatement(
                        ExistenceChecker.AddAlterTestIfNeeded(view, SqlScriptAdjuster.RemoveSchemabinding(view), options),
                        BatchType.DataDefinition, view.ObjectType, null));
                    // When the view exists in the source, its source version is queued for alter
                    // unless it is already being created. Its indexes are queued for creation
                    // through a new IndexChangesCalculator. Its extended properties at level 2 and
                    // above are taken off the drop list, and the source's are added to the create
                    // list. This happens before BuildExtendedPropertiesDrops runs.
                    if (sourceDatabase.Views.Contains(view))
                    {
                        View sourceView = sourceDatabase.Views[view.FullyQualifiedName];
                        if (!WorkFields.PlannedChanges.Views.ViewsToCreate.Contains(sourceView))
                        {
                            WorkFields.PlannedChanges.Views.ViewsToAlter.AddIfNotExists(sourceView);
                        }

                        foreach (var index in sourceView.Indexes)
                        {
                            new IndexChangesCalculator(WorkFields.WorkResult.Warnings, WorkFields.PlannedChanges.Indexes, options,
                                ((IVersionedDatabase)targetDatabase).SupportedFeatures).QueueObjectForCreate(index, null);
                        }

                        foreach (ExtendedProperty extendedProperty in view.ExtendedProperties)
                        {
                            if (extendedProperty.Level >= 2)
                                WorkFields.PlannedChanges.ExtendedProperties.PropertiesToDrop.Remove(extendedProperty);
                        }

                        foreach (ExtendedProperty extendedProperty in sourceView.ExtendedProperties)
                        {
                            if (extendedProperty.Level >= 2)
                                WorkFields.PlannedChanges.ExtendedProperties.PropertiesToCreate.AddIfNotExists(extendedProperty);
                        }
                    }
                }
                sqlBuilder.AddErrorHandling(options);
                ProgressTracker.Increment();
                Canceler.ThrowIfCancelled();
            }
        }
        /// <summary>
        /// Synonyms are dropped after services and queues and before contracts. Each DROP SYNONYM
        /// is wrapped by AddDropTestIfNeeded, with no error handling inside this loop and one
        /// cancellation check at the end.
        /// </summary>
        private void BuildSynonymsDrop(ISqlSectionBuilder sqlBuilder, Options options)
        {
            if (WorkFields.PlannedChanges.Synonyms.SynonymsToDrop.Count == 0) { return; }
            sqlBuilder.AddPrintStatement(options, "Dropping synonyms");

            foreach (Synonym synonym in WorkFields.PlannedChanges.Synonyms.SynonymsToDrop)
            {
                WorkFields.WorkResult.Messages.Add(
                    new Message("SynonymsDrop", null, synonym, WarningSeverity.Medium, "Drop synonym {0}",
                        synonym.FullyQualifiedName));
                sqlBuilder.AddBatch(new ArbitrarySqlStatement(ExistenceChecker.AddDropTestIfNeeded(synonym, "DROP SYNONYM " + synonym.FullyQualifiedName, options), BatchType.DataDefinition, synonym.ObjectType, null));
                ProgressTracker.Increment();
            }
            Canceler.ThrowIfCancelled();
        }
    }
}

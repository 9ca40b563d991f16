/*
 * Turns the planned changes held in a shared WorkFields into three ordered lists of deployment
 * statements: one that runs before the transaction, one inside it, and one after it.
 * GenerateSqlSections builds each list with its own SectionBuilder. It calls a long, fixed
 * sequence of per-object SQL generators and local Build methods, so drops, unbinds, creates and
 * rebinds come out in a dependency-safe order. The steps read WorkFields.PlannedChanges, append to
 * the WorkResult messages and warnings, advance the shared ProgressTracker and check the Canceler.
 * Some steps also add to the plans that later steps consume. GetCommentHeader separately formats
 * the comment block that heads the script.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Shared.ComparisonInterfaces.CompareType;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine.AssemblyDependencies;
using ZalriLio.DalbeBex.Engine.DatabaseCollaborators;
using ZalriLio.DalbeBex.Engine.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.Sections;
using ZalriLio.DalbeBex.Engine.Deployment.SqlGenerators;
using ZalriLio.DalbeBex.Engine.Deployment.SqlScriptStatements;
using ZalriLio.DalbeBex.Engine.Model;
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects;
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.Enums;
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.Security.SecurityPolicies;
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.ServiceBroker;
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.TablesViews.Enums;
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.TablesViews.Integrity;
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.Xml;
using ZalriLio.DalbeBex.Engine.Model.Messaging;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.Model.XmlIndexes;
using ZalriLio.DalbeBex.Engine.NameResolution;
using ZalriLio.DalbeBex.Engine.Properties;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// Holds one instance of each per-object generator for its whole lifetime, so a generator used
    /// in two sections is the same object in both. For example, certificates are created by
    /// m_CertificateSqlGenerator in the pre-transaction section and dropped by it in the
    /// post-transaction section. Several generators are constructed with this builder itself and
    /// can use the WorkFields, Canceler, ProgressTracker and generator properties it exposes.
    /// </summary>
    internal class DeploymentScriptSectionsBuilder
    {
        private readonly TableRebuilder m_TableRebuilder;
        private readonly TableFeatureSqlGenerator m_TableFeatureSqlGenerator;
        private readonly AssemblySqlGenerator m_AssemblySqlGenerator;
        private readonly PartitionSqlGenerator m_PartitionSqlGenerator;
        private readonly RouteSqlGenerator m_RouteSqlGenerator;
        private readonly DdlTriggerSqlGenerator m_DdlTriggerSqlGenerator;
        /// <summary>
        /// Shared state handed in at construction. The generators below receive the same
        /// WorkFields, Canceler and ProgressTracker, so progress and cancellation are shared across
        /// every step.
        /// </summary>
        private readonly WorkFields m_WorkFields;
        private readonly Canceler m_Canceler;
        private readonly IFeatureChecker m_SupportedFeatures;
        private readonly ProgressTracker m_ProgressTracker;
        /// <summary>
        /// Holds the result of GetValidatedOptions rather than the Options passed in.
        /// GenerateSqlSections hands this value to every section, so no section sees the
        /// unvalidated options.
        /// </summary>
        private readonly Options m_Options;
        private readonly ServiceBindingSqlGenerator m_ServiceBindingSqlGenerator;
        private readonly ExtendedPropertiesSqlGenerator m_ExtendedPropertiesSqlGenerator;
        private readonly AsymmetricKeySqlGenerator m_AsymmetricKeySqlGenerator;
        private readonly UserSqlGenerator m_UserSqlGenerator;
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
        private readonly RolesSqlGenerator m_RolesSqlGenerator;
        private readonly DefaultSqlGenerator m_DefaultSqlGenerator;
        private readonly FullTextIndexSqlGenerator m_FullTextIndexSqlGenerator;
        private readonly FullTextCatalogSqlGenerator m_FullTextCatalogSqlGenerator;
        private readonly FullTextStoplistSqlGenerator m_FullTextStoplistSqlGenerator;
        private readonly PermissionSqlGenerator m_PermissionSqlGenerator;
        private readonly TriggerSqlGenerator m_TriggerSqlGenerator;
        private readonly IndexSqlGenerator m_IndexSqlGenerator;
        private readonly SecurityPolicySqlGenerator m_SecurityPoliciesSqlGenerator;

        /// <summary>
        /// Wires up every generator from the shared state. Construction order matters because some
        /// generators take others as arguments.
        /// </summary>
        internal DeploymentScriptSectionsBuilder(WorkFields workFields, Canceler canceler, Options options, IFeatureChecker supportedFeatures, ProgressTracker progressTracker)
        {
            m_ProgressTracker = progressTracker;
            m_WorkFields = workFields;
            m_Canceler = canceler;
            m_SupportedFeatures = supportedFeatures;
            m_Options = options.GetValidatedOptions();
            // Created first because IndexSqlGenerator takes it as an argument.
            m_FullTextIndexSqlGenerator = new FullTextIndexSqlGenerator(WorkFields, m_Canceler, m_ProgressTracker);
#pragma warning disable 612
            m_IndexSqlGenerator           = new IndexSqlGenerator(WorkFields, m_FullTextIndexSqlGenerator);
            m_SecurityPoliciesSqlGenerator = new SecurityPolicySqlGenerator(WorkFields.PlannedChanges.SecurityPolicies.SecurityPolicyTargets, WorkFields.WorkResult.Messages, progressTracker, Canceler);
            // TableRebuilder is given the same index and security-policy generator objects that
            // this class uses directly, in CreateIndexes and BuildCoreObjectsDrops.
            m_TableRebuilder              = new TableRebuilder(WorkFields, m_Canceler, m_ProgressTracker, m_IndexSqlGenerator, m_SecurityPoliciesSqlGenerator);
            m_TableFeatureSqlGenerator    = new TableFeatureSqlGenerator(WorkFields, m_Canceler, m_ProgressTracker);
            m_AssemblySqlGenerator         = new AssemblySqlGenerator(m_Canceler, m_ProgressTracker, WorkFields.WorkResult.Messages, WorkFields.PlannedChanges.ClrAssemblies);
            m_PartitionSqlGenerator        = new PartitionSqlGenerator(WorkFields, m_Canceler, m_ProgressTracker);
            m_RouteSqlGenerator            = new RouteSqlGenerator(WorkFields, m_Canceler, m_ProgressTracker);
            m_DdlTriggerSqlGenerator      = new DdlTriggerSqlGenerator(m_Canceler, m_ProgressTracker, WorkFields.PlannedChanges.DdlTriggers, WorkFields.WorkResult.Messages);
            // The service-binding generator gets the create, drop and alter lists plus the target
            // map separately, rather than the whole WorkFields.
            m_ServiceBindingSqlGenerator  = new ServiceBindingSqlGenerator(WorkFields.PlannedChanges.ServiceBindings.ServiceBindingsToCreate, WorkFields.PlannedChanges.ServiceBindings.ServiceBindingsToDrop, WorkFields.PlannedChanges.ServiceBindings.ServiceBindingsToAlter, ProgressTracker, Canceler, WorkFields.PlannedChanges.ServiceBindings.ServiceBindingTargets, WorkFields.WorkResult.Messages);
            m_ExtendedPropertiesSqlGenerator = new ExtendedPropertiesSqlGenerator(WorkFields.RenamedObject, Canceler, ProgressTracker, WorkFields.WorkResult.Messages, WorkFields.PlannedChanges.ExtendedProperties);
            m_AsymmetricKeySqlGenerator   = new AsymmetricKeySqlGenerator(WorkFields.PlannedChanges.AsymmetricKeys, WorkFields, ProgressTracker, Canceler);
            // Generators built with this builder receive it while the constructor is still
            // running. Only fields assigned above this point hold values at that moment; for
            // example, m_RolesSqlGenerator and m_FullTextStoplistSqlGenerator are assigned further
            // down.
            m_UserSqlGenerator            = new UserSqlGenerator(this);
            m_SchemaSqlGenerator          = new SchemaSqlGenerator(this);
            m_XmlSchemaSqlGenerator       = new XmlSchemaSqlGenerator(this);
            m_MessageTypeSqlGenerator     = new MessageTypeSqlGenerator(this);
            m_CertificateSqlGenerator     = new CertificateSqlGenerator(WorkFields, WorkFields.PlannedChanges.Certificates, WorkFields.WorkResult.Messages, ProgressTracker, Canceler);
            m_SymmetricKeySqlGenerator    = new SymmetricKeySqlGenerator(this);
            m_ContractSqlGenerator        = new ContractSqlGenerator(WorkFields.PlannedChanges.Contracts, WorkFields.WorkResult.Messages, ProgressTracker, Canceler);
            m_SequenceSqlGenerator         = new SequenceSqlGenerator(WorkFields.PlannedChanges.Sequences, WorkFields.WorkResult.Messages, ProgressTracker, Canceler);
            m_QueueSqlGenerator           = new QueueSqlGenerator(this);
            m_ServiceSqlGenerator         = new ServiceSqlGenerator(this);
            m_EventNotificationSqlGenerator = new EventNotificationSqlGenerator(WorkFields.PlannedChanges.EventNotifications, WorkFields.WorkResult.Messages, ProgressTracker, Canceler);
            m_SearchPropertyListSqlGenerator = new SearchPropertyListSqlGenerator(WorkFields, WorkFields.PlannedChanges.SearchPropertyLists, WorkFields.WorkResult.Messages, ProgressTracker, Canceler);
            m_UdtSqlGenerator             = new UdtSqlGenerator(this);
            m_RolesSqlGenerator           = new RolesSqlGenerator(WorkFields, m_Canceler, m_ProgressTracker);
            m_DefaultSqlGenerator         = new DefaultSqlGenerator(WorkFields, m_Canceler, m_ProgressTracker);
            m_FullTextCatalogSqlGenerator = new FullTextCatalogSqlGenerator(WorkFields, m_Canceler, m_ProgressTracker);
            m_FullTextStoplistSqlGenerator = new FullTextStoplistSqlGenerator(WorkFields, m_Canceler, m_ProgressTracker);
            m_PermissionSqlGenerator      = new PermissionSqlGenerator(WorkFields, m_Canceler, m_ProgressTracker);
            m_TriggerSqlGenerator         = new TriggerSqlGenerator(WorkFields, m_Canceler, m_ProgressTracker);
#pragma warning restore 612
        }

        /// <summary>
        /// Returns the WorkFields passed to the constructor, for the generators that hold a
        /// reference to this builder.
        /// </summary>
        public WorkFields WorkFields
        {
            get
            {
                return m_WorkFields;
            }
        }

        public Canceler Canceler
        {
            get
            {
                return m_Canceler;
            }
        }

        public ProgressTracker ProgressTracker
        {
            get
            {
                return m_ProgressTracker;
            }
        }

        /// <summary>
        /// Also used by this class itself when building the user creates and alters before the
        /// transaction and the user drops after it.
        /// </summary>
        internal UserSqlGenerator UserSqlGenerator
        {
            get
            {
                return m_UserSqlGenerator;
            }
        }

        internal RolesSqlGenerator RolesSqlGenerator
        {
            get
            {
                return m_RolesSqlGenerator;
            }
        }

        internal FullTextStoplistSqlGenerator FullTextStoplistSqlGenerator
        {
            get
            {
                return m_FullTextStoplistSqlGenerator;
            }
        }

        /// <summary>
        /// Builds all three sections in order and packages them with a snapshot of the messages.
        /// Each section gets a fresh SectionBuilder, so the three statement lists are independent.
        /// </summary>
        internal SqlSections GenerateSqlSections(IDatabase sourceDatabase, IDatabase targetDatabase, Difference onlyDifferenceToInclude)
        {
            // Despite its name, this variable holds only the pre-transaction statements.
            IEnumerable<IDeploymentScriptStatement> allBatches = CreatePreTransactionalSection(m_Options, m_SupportedFeatures, sourceDatabase, targetDatabase);
            // onlyDifferenceToInclude reaches only the transactional section. Null means a full
            // deployment, which switches on dependency sorting of drops and is passed on as a flag
            // to the partition generator.
            IEnumerable<IDeploymentScriptStatement> transactionalBatches = CreateAllowedInTransactionSection(onlyDifferenceToInclude, m_Options, targetDatabase, sourceDatabase, m_SupportedFeatures);
            IEnumerable<IDeploymentScriptStatement> postTransactionalBatches = CreatePostTransactionalSection(m_Options, targetDatabase, m_SupportedFeatures);
            // The snapshot is taken after all three builders have run, so it includes every
            // message they added, including the ones from BuildSchemaBindingsUnbind and the drop
            // loops.
            SqlSections sqlSections = new SqlSections(allBatches, transactionalBatches, postTransactionalBatches, m_WorkFields.WorkResult.GetAllMessagesSnapshot());
            return sqlSections;
        }

        /// <summary>
        /// Emits the statements that must run before the transaction: certificates, users, roles,
        /// search property lists, full-text stoplists, catalogs and indexes, and the selective XML
        /// index switch.
        /// </summary>
        private IEnumerable<IDeploymentScriptStatement> CreatePreTransactionalSection(Options options, IFeatureChecker targetFeatures, IDatabase database, IDatabase targetDatabase)
        {
            // The two trailing arguments are passed as null in all three sections.
            SectionBuilder sqlBuilder = new SectionBuilder(options, targetFeatures, null, null);
            // Certificates come first in the whole script; their drops wait until the
            // post-transaction section.
            m_CertificateSqlGenerator.BuildCertificatesCreate(sqlBuilder, options);
            m_CertificateSqlGenerator.BuildCertificatesAlter(sqlBuilder, options);
            UserSqlGenerator.BuildUsersCreate(sqlBuilder, options, targetFeatures);
            UserSqlGenerator.BuildUsersAlter(sqlBuilder, options);
            // Role work runs in four steps: create, change authorization, change membership, and
            // then remove members.
            m_RolesSqlGenerator.BuildRolesCreate(sqlBuilder, options, targetFeatures);
            m_RolesSqlGenerator.BuildRolesAlterAuthorization(sqlBuilder, options, targetFeatures);
            m_RolesSqlGenerator.BuildRolesAlterMembership(sqlBuilder, options);
            m_RolesSqlGenerator.BuildRoleMembersDrop(sqlBuilder, options);
            m_SearchPropertyListSqlGenerator.BuildSearchPropertyListsCreate(sqlBuilder, options);
            m_SearchPropertyListSqlGenerator.BuildSearchPropertyListsAlter(sqlBuilder, options);
            FullTextStoplistSqlGenerator.BuildFullTextStoplistCreate(sqlBuilder, options);
            FullTextStoplistSqlGenerator.BuildFullTextStoplistAlter(sqlBuilder, options);
            // Full-text indexing is removed from tables and columns before catalogs are altered,
            // and catalog drops come after the index alters. This way, no catalog is dropped while
            // an index emitted earlier in this section still points at it.
            m_FullTextIndexSqlGenerator.BuildFullTextDropFromTablesAndColumns(options, sqlBuilder);
            m_FullTextCatalogSqlGenerator.BuildFullTextCatalogAlters(options, sqlBuilder);
            m_FullTextIndexSqlGenerator.BuildFullTextIndexAlters(sqlBuilder, database, targetDatabase, options);
            // Catalog drops precede catalog creates.
            m_FullTextCatalogSqlGenerator.BuildFullTextCatalogDrops(options, sqlBuilder, targetFeatures);
            m_FullTextCatalogSqlGenerator.BuildFullTextCatalogCreates(options, sqlBuilder, targetFeatures);
            // Stoplist and search property list drops come after the full-text index alters above,
            // so any index change that stops using them is emitted first.
            FullTextStoplistSqlGenerator.BuildFullTextStoplistDrops(sqlBuilder, options);
            m_SearchPropertyListSqlGenerator.BuildSearchPropertyListsDrop(sqlBuilder, options);
            // Runs last, so the switch is emitted before the transactional section creates the
            // selective XML indexes.
            EnableSelectiveXmlIndexFunctionality(sqlBuilder, options);
            return sqlBuilder.DeploymentScriptStatements;
        }

        /// <summary>
        /// Emits the bulk of the deployment inside the transaction. The order is: disable DDL
        /// triggers, unbind and drop dependents, drop objects, create supporting objects, rebuild
        /// or create tables, rebind, create constraints, keys and Service Broker objects, apply
        /// permissions, drop schemas, and re-enable DDL triggers. Here database is the source
        /// database and targetDatabase the one being changed, matching the argument order used by
        /// GenerateSqlSections.
        /// </summary>
        private IEnumerable<IDeploymentScriptStatement> CreateAllowedInTransactionSection(Difference onlyDifferenceToInclude, Options options, IDatabase targetDatabase, IDatabase database, IFeatureChecker targetFeatures)
        {
            SectionBuilder sqlBuilder = new SectionBuilder(options, targetFeatures, null, null);
            // DDL triggers are disabled first and re-enabled by the last step, so the DDL between
            // them does not fire them.
            m_TriggerSqlGenerator.BuildDisableDdlTriggers(sqlBuilder, options, targetDatabase);
            // Schemas are created before any object that may live in them; schema drops wait until
            // near the end of this section.
            m_SchemaSqlGenerator.BuildSchemasCreate(sqlBuilder, options);
            m_SchemaSqlGenerator.BuildSchemasAlter(sqlBuilder, options);
            // Removes schema binding before any referenced object is dropped or rebuilt. This step
            // also edits the plans: it adds to FunctionsToAlter and ViewsToAlter, and trims or
            // extends the extended-property lists. The extended-property drops must therefore be
            // emitted after it, at the next steps.
            BuildSchemaBindingsUnbind(sqlBuilder, options, database, targetDatabase);
            BuildTableChangeTrackingDrops(options, sqlBuilder);
            m_ExtendedPropertiesSqlGenerator.BuildExtendedPropertiesDrops(options, sqlBuilder, targetFeatures);
            // Foreign keys are dropped before the keys, constraints and indexes they may depend
            // on.
            m_TableFeatureSqlGenerator.BuildForeignKeysDrops(options, sqlBuilder);
            m_TableFeatureSqlGenerator.BuildIndexesXmlSpatialDrops(options, sqlBuilder);
            m_TableFeatureSqlGenerator.BuildCheckConstraintsAndKeysDrops(options, sqlBuilder);
            m_TableFeatureSqlGenerator.BuildIndexesDrops(options, sqlBuilder);
            m_TableFeatureSqlGenerator.BuildIndexesAlters(options, sqlBuilder);
            m_TriggerSqlGenerator.BuildTriggersDrops(options, sqlBuilder);
            // Unbinds of defaults and rules come before the rule and default drops later in this
            // section, so nothing is still bound when those drops run.
            BuildBindablesUnbinds(options, sqlBuilder, targetFeatures);
            sqlBuilder.AddErrorHandling(options);
            // Computed columns are dropped before UDTs are unbound and before functions and types
            // are dropped, so no column still uses them.
            BuildComputedColumnsDrops(sqlBuilder, options);
            m_UdtSqlGenerator.BuildUdtsUnbind(sqlBuilder, options, targetDatabase);
            m_EventNotificationSqlGenerator.BuildEventNotificationsDrop(sqlBuilder, options);
            m_DdlTriggerSqlGenerator.BuildDrops(sqlBuilder, options);
            BuildCoreObjectsDrops(onlyDifferenceToInclude, targetDatabase, sqlBuilder, options);
            // Runs after the core object drops and before the sequence, rule, default, UDT,
            // assembly, key and partition drops. Tables that are rebuilt twice therefore no longer
            // reference CLR types or partition schemes when those objects go.
            BuildTablesUnbindFromClrUdtsAndPartitionSchemes(sqlBuilder, options, targetFeatures);
            m_SequenceSqlGenerator.BuildSequencesDrop(sqlBuilder, options);
            BuildRulesDrop(sqlBuilder, options);
            m_DefaultSqlGenerator.BuildDefaultsDrop(sqlBuilder, options);
            m_UdtSqlGenerator.BuildUdtsDrop(sqlBuilder, options);
            m_AssemblySqlGenerator.BuildDrops(sqlBuilder, options, targetDatabase);
            m_SymmetricKeySqlGenerator.BuildSymmetricKeysDrop(sqlBuilder, options);
            m_AsymmetricKeySqlGenerator.BuildAsymmetricKeysDrop(sqlBuilder, options);
            // Partition schemes are dropped before partition functions. Functions are then created
            // and altered before schemes are created. The boolean is true when only one difference
            // is being deployed.
            m_PartitionSqlGenerator.BuildPartitionSchemesDrop(sqlBuilder, options, onlyDifferenceToInclude != null);
            m_PartitionSqlGenerator.BuildPartitionFunctionsDrop(sqlBuilder, options);
            m_PartitionSqlGenerator.BuildPartitionFunctionsCreate(sqlBuilder, options, targetFeatures);
            m_PartitionSqlGenerator.BuildPartitionFunctionsAlter(sqlBuilder, options);
            m_PartitionSqlGenerator.BuildPartitionSchemesCreate(sqlBuilder, options, onlyDifferenceToInclude != null);
            // Defaults, rules and assemblies are recreated before UDTs are created at the later
            // step and before tables are rebuilt, so the new definitions can reference them.
            m_DefaultSqlGenerator.BuildDefaultsCreate(sqlBuilder, options);
            BuildRulesCreate(sqlBuilder, options);
            // Service Broker drops run in this order: routes, service bindings, services, queues,
            // then contracts and message types. The creates near the end of this section go the
            // opposite way.
            m_RouteSqlGenerator.BuildDrops(sqlBuilder, options);
            m_AssemblySqlGenerator.BuildCreates(sqlBuilder, options, database);
            m_AssemblySqlGenerator.BuildAlters(sqlBuilder, options, database);
            m_ServiceBindingSqlGenerator.BuildServiceBindingsDrop(sqlBuilder, options);
            m_ServiceSqlGenerator.BuildServicesDrop(sqlBuilder, options);
            m_QueueSqlGenerator.BuildQueuesDrop(sqlBuilder, options);
            BuildSynonymsDrop(sqlBuilder, options);
            m_ContractSqlGenerator.BuildContractsDrop(sqlBuilder, options);
            m_MessageTypeSqlGenerator.BuildMessageTypesDrop(sqlBuilder, options);
            // XML schema collections are dropped and recreated before UDTs and tables that may
            // type columns with them.
            m_XmlSchemaSqlGenerator.BuildXmlSchemaCollectionsDrop(sqlBuilder, options, targetDatabase);
            m_XmlSchemaSqlGenerator.BuildXmlSchemaCollectionsCreate(sqlBuilder, options);
            // UDTs are created from the source dependencies and then rebound before sequences and
            // tables are built.
            m_UdtSqlGenerator.BuildUdtsCreate(sqlBuilder, options, database.Dependencies);
            m_UdtSqlGenerator.BuildUdtsRebind(sqlBuilder, options, database, targetFeatures);
            m_SequenceSqlGenerator.BuildSequencesCreate(sqlBuilder, options);
            m_SequenceSqlGenerator.BuildSequencesAlter(sqlBuilder, options);
            // Tables and related core objects are rebuilt first, then renamed, then created or
            // altered, all limited by onlyDifferenceToInclude.
            m_TableRebuilder.BuildCoreObjectsRebuilds(options, onlyDifferenceToInclude, database, targetDatabase, sqlBuilder, targetFeatures);
            m_TableRebuilder.BuildCoreObjectsRenames(options, onlyDifferenceToInclude, database, targetDatabase, sqlBuilder, targetFeatures);
            m_TableRebuilder.BuildCoreObjectsCreatesAndAlters(options, onlyDifferenceToInclude, sqlBuilder, database, targetDatabase, targetFeatures);
            // These SET options are emitted once, ahead of the binds and index creation that
            // follow.
            sqlBuilder.SetOption(SqlSetOption.ANSI_NULLS, true);
            sqlBuilder.SetOption(SqlSetOption.QUOTED_IDENTIFIER, true);
            sqlBuilder.SetOption(SqlSetOption.ARITHABORT, true);
            // Type-level binds run before column-level binds.
            BuildBindablesBinds(options, sqlBuilder, targetFeatures);
            BuildBindablesBinds2(options, sqlBuilder);
            // Skips indexes whose AlreadyDone flag is set, so none is created twice. ToList takes
            // the filtered set at this point.
            m_IndexSqlGenerator.CreateIndexes(WorkFields.PlannedChanges.Indexes.IndexesToCreate.Where(i => !i.AlreadyDone).ToList(), sqlBuilder, options, null, targetDatabase);
            // With NoTransactions enabled, full-text columns are added here. Otherwise,
            // CreateFullTextIndexesIfTransactionsAreOn handles full-text work in the
            // post-transaction section.
            if (options.AreAnyEnabled(Options.NoTransactions))
            {
                m_FullTextIndexSqlGenerator.BuildFullTextIndexAddColumns(options, sqlBuilder, WorkFields.PlannedChanges.Fulltext.FullTextColumnsToCreate);
            }
            // A single progress step covers the index and full-text block above.
            m_ProgressTracker.Increment();
            // Constraints are created, then those meant to be disabled are disabled, then foreign
            // keys are enabled, in that order.
            m_TableFeatureSqlGenerator.CreateCheckConstraintsAndForeignKeys(options, sqlBuilder, targetDatabase);
            m_TableFeatureSqlGenerator.DisableCheckConstraintsAndForeignKeys(options, sqlBuilder, targetDatabase);
            m_TableFeatureSqlGenerator.EnableForeignKeys(options, sqlBuilder, targetDatabase);
            sqlBuilder.AddErrorHandling(options);
            m_TriggerSqlGenerator.BuildTriggersAlter(options, sqlBuilder, targetFeatures);
            // SET options are emitted again before keys and Service Broker objects are created.
            sqlBuilder.SetOption(SqlSetOption.QUOTED_IDENTIFIER, true);
            sqlBuilder.SetOption(SqlSetOption.ANSI_NULLS, true);
            m_SymmetricKeySqlGenerator.BuildSymmetricKeysCreate(sqlBuilder, options);
            m_SymmetricKeySqlGenerator.BuildSymmetricKeysAlter(sqlBuilder, options);
            m_AsymmetricKeySqlGenerator.BuildAsymmetricKeysCreate(sqlBuilder, options);
            m_AsymmetricKeySqlGenerator.BuildAsymmetricKeysAlter(sqlBuilder, options);
            // Service Broker creates run from message types through contracts, queues, services
            // and bindings to event notifications, so each object exists before the objects that
            // name it.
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
            // The false argument marks the in-transaction pass; the post-transaction section calls
            // the same method with true.
            m_PermissionSqlGenerator.BuildPermissionsAlter(options, sqlBuilder, false, targetFeatures);
            m_PermissionSqlGenerator.BuildPermissionsRestore(options, sqlBuilder, targetFeatures);
            m_PermissionSqlGenerator.BuildDBPermissionsAlter(options, sqlBuilder);
            // Ownership changes are emitted before the schema drops on the next step.
            BuildSchemaObjectAuthorizationAlters(options, sqlBuilder);
            m_SchemaSqlGenerator.BuildSchemasDrop(sqlBuilder, options);
            // Re-enables the DDL triggers disabled by the first step of this section. It gets both
            // databases.
            m_TriggerSqlGenerator.BuildReenableDdlTriggers(sqlBuilder, options, database, targetDatabase);
            return sqlBuilder.DeploymentScriptStatements;
        }

        /// <summary>
        /// Emits what must run after the transaction: full-text index setup when transactions are
        /// used, the second permissions pass, and then drops of roles, users and certificates.
        /// </summary>
        private IEnumerable<IDeploymentScriptStatement> CreatePostTransactionalSection(Options options, IDatabase targetDatabase, IFeatureChecker targetFeatures)
        {
            SectionBuilder sqlBuilder = new SectionBuilder(options, targetFeatures, null, null);
            CreateFullTextIndexesIfTransactionsAreOn(options, sqlBuilder, targetDatabase);
            m_PermissionSqlGenerator.BuildPermissionsAlter(options, sqlBuilder, true, targetFeatures);
            // Roles, users and certificates are dropped only after the permissions pass, in that
            // order. Certificates are the last objects dropped, mirroring their creation first in
            // the pre-transaction section.
            m_RolesSqlGenerator.BuildRolesDrop(sqlBuilder, options, targetFeatures);
            UserSqlGenerator.BuildUsersDrop(sqlBuilder, options, targetFeatures);
            m_CertificateSqlGenerator.BuildCertificatesDrop(sqlBuilder, options);
            // One error-handling block follows the whole post-transaction section.
            sqlBuilder.AddErrorHandling(options);
            return sqlBuilder.DeploymentScriptStatements;
        }

        /// <summary>
        /// Adds full-text index initialization to the post-transaction section unless
        /// NoTransactions is enabled. That is the complement of the branch in the transactional
        /// section that adds full-text columns when NoTransactions is on.
        /// </summary>
        private void CreateFullTextIndexesIfTransactionsAreOn(Options options, ISqlSectionBuilder sqlBuilder, IDatabase targetDatabase)
        {
            if (!options.AreAllEnabled(Options.NoTransactions))
            {
                m_FullTextIndexSqlGenerator.BuildFullTextIndexInitialization(options, sqlBuilder, targetDatabase, WorkFields.PlannedChanges.Fulltext.FullTextViewsAndTablesToCreateOrAdd, WorkFields.PlannedChanges.Fulltext.FullTextColumnsToCreate);
                // The dependency warning is considered only when the initialization above was
                // emitted.
                AddObjectsMayDependOnFullTextIndexWarningIfNecessary();
            }
        }

        /// <summary>
        /// Asks WarningsGenerator whether the planned full-text changes call for a warning. The out
        /// message is added to the warnings only when the call returns true.
        /// </summary>
        private void AddObjectsMayDependOnFullTextIndexWarningIfNecessary()
        {
            Message fullTextWarning;
            WarningsGenerator warningsGenerator = new WarningsGenerator();
            if (warningsGenerator.GivesObjectsMayDependOnFullTextIndexWarning(WorkFields.PlannedChanges.Fulltext, out fullTextWarning))
            {
                WorkFields.WorkResult.Warnings.Add(fullTextWarning);
            }
        }

        /// <summary>
        /// Emits the statement enabling selective XML indexes only when at least one planned XML
        /// index is selective. For example, two planned XML indexes, one primary and one selective,
        /// produce the message, a print statement, the batch and error handling. With no selective
        /// index, nothing is emitted.
        /// </summary>
        private void EnableSelectiveXmlIndexFunctionality(ISqlSectionBuilder sqlBuilder, Options options)
        {
            if (!WorkFields.PlannedChanges.Indexes.IndexesToCreate.Xml.Any(x => x.XmlIndexType == XmlIndexType.Selective))
            {
                return;
            }
            WorkFields.WorkResult.Messages.Add(new Message("SelectiveXmlIndexEnable", null, "Enable selective XML indexes"));
            sqlBuilder.AddPrintStatement(options, "Adding selective XML indexes");
            // The statement object is a shared singleton instance, added as its own batch.
            sqlBuilder.AddBatch(EnableSelectiveXmlIndexesStatement.Instance);
            sqlBuilder.AddErrorHandling(options);
        }

        /// <summary>
        /// Builds the comment block placed at the top of the script, naming the target (the
        /// database modified) and the source it is synchronized with.
        /// </summary>
        internal static string GetCommentHeader(
            string sourceServerName, string sourceDatabaseName, string targetServerName, string targetDatabaseName, string productAndVersion, bool sourceIsScriptsFolder, bool targetIsScriptsFolder, DateTime now)
        {
            // Server names are optional. With a server, the full name is server, dot, database;
            // with a null or empty server, it is just the database name. For example, "S1" and
            // "Sales" give "S1.Sales", while null and "Sales" give "Sales".
            string sourceFullName = string.Empty;
            if (!string.IsNullOrEmpty(sourceServerName))
            {
                sourceFullName += sourceServerName;
                sourceFullName += ".";
            }
            sourceFullName += sourceDatabaseName;

            string targetFullName = string.Empty;
            if (!string.IsNullOrEmpty(targetServerName))
            {
                targetFullName += targetServerName;
                targetFullName += ".";
            }
            targetFullName += targetDatabaseName;

            // The placeholders are: {0} target name, {1} source name, {2} product and version, and
            // {3} the time, formatted with the current culture. {4} and {5} add the scripts-folder
            // phrases when the target is a scripts folder, and {6} adds the phrase when the source
            // is one. When a flag is false, its phrase is an empty string.
            return string.Format(@"/*
Run this script on{4}:

        {0}    -  This database will be modified{5}

to synchronize it with{6}:

        {1}

You are recommended to back up your database before running this script

Script created by {2} from ZalriLio Software Ltd at {3}

*/"
                , targetFullName, sourceFullName, productAndVersion, now, targetIsScriptsFolder ? " a database with the schema represented by" : string.Empty, targetIsScriptsFolder ? ". The scripts folder will not be modified." : string.Empty, sourceIsScriptsFolder ? " a database with the schema represented by" : string.Empty);
        }

        /// <summary>
        /// For each table scheduled for a double rebuild, emits a rebuild that removes its CLR UDT
        /// and partition-scheme dependencies. The table's target definition is looked up in
        /// TableTargets, and each call gets a fresh ComparisonContext built from the options.
        /// </summary>
        private void BuildTablesUnbindFromClrUdtsAndPartitionSchemes(ISqlSectionBuilder sqlBuilder, Options options, IFeatureChecker targetFeatures)
        {
            // Progress advances once here even when there are no tables to rebuild.
            m_ProgressTracker.Increment();
            if (WorkFields.PlannedChanges.Tables.TablesToDoubleRebuild.Count <= 0)
            {
                return;
            }
            foreach (Table table in WorkFields.PlannedChanges.Tables.TablesToDoubleRebuild)
            {
                sqlBuilder.AddPrintStatement(options, string.Format("Rebuild table (Unbind CLR types and partition schemes) {0}", table.FullyQualifiedName));
                WorkFields.WorkResult.Messages.Add(new Message("TableRebuildWithUnbinds", table, "Rebuild table (Unbind CLR types and partition schemes) {0}", table.FullyQualifiedName));
                m_TableRebuilder.RebuildSQLUnbindCLRTypesAndFileGroups(sqlBuilder, WorkFields.PlannedChanges.Tables.TableTargets[table], options, targetFeatures, new ComparisonContext(options, null));
            }
        }

        /// <summary>
        /// Emits column-level binds, first rules and then defaults, unless IgnoreBindings is fully
        /// enabled. A header print is emitted only when the matching list is non-empty.
        /// </summary>
        private void BuildBindablesBinds2(Options options, ISqlSectionBuilder sqlBuilder)
        {
            if (options.AreAllEnabled(Options.IgnoreBindings))
            {
                return;
            }
            if (WorkFields.PlannedChanges.Rules.FieldRulesToBind.Count != 0)
            {
                sqlBuilder.AddPrintStatement(options, string.Format("Binding rules to columns"));
            }
            // Each rule bind is wrapped in error handling before and after, with one progress step
            // each. Example: rule [dbo].[R1] on column C of [dbo].[T] gives sp_bindrule
            // N'[dbo].[R1]', N'[dbo].[T].[C]'.
            foreach (FieldBinding binding in WorkFields.PlannedChanges.Rules.FieldRulesToBind)
            {
                sqlBuilder.AddErrorHandling(options);
                WorkFields.WorkResult.Messages.Add(new Message("RulesToColumnBinding", binding.Table, "Bind rule {0} to column [{1}] on table {2}", binding.BoundObjectName, binding.Field.Name, binding.Table.FullyQualifiedName));
                IDatabaseObject table = binding.Table;
                sqlBuilder.AddBatch(new ArbitrarySqlStatement("sp_bindrule N'" + binding.BoundObjectName + "', N'" + binding.Table.FullyQualifiedName + ".[" + binding.Field.Name + "]'", BatchType.DataDefinition, table.ObjectType, null));
                sqlBuilder.AddErrorHandling(options);
                m_ProgressTracker.Increment();
            }
            m_Canceler.ThrowIfCancelled();
            if (WorkFields.PlannedChanges.Defaults.FieldDefaultsToBind.Count != 0)
            {
                sqlBuilder.AddPrintStatement(options, "Binding defaults to columns");
            }
            // Defaults flagged AlreadyBound are skipped, but progress still advances for them, so
            // the progress count matches the full list.
            foreach (FieldBinding binding2 in WorkFields.PlannedChanges.Defaults.FieldDefaultsToBind)
            {
                if (!binding2.AlreadyBound)
                {
                    sqlBuilder.AddErrorHandling(options);
                    WorkFields.WorkResult.Messages.Add(new Message("DefaultsToColumnBind", binding2.Table, "Bind default {0} to column [{1}] on table {2}", binding2.BoundObjectName, binding2.Field.Name, binding2.Table.FullyQualifiedName));
                    IDatabaseObject table = binding2.Table;
                    // The EXEC sp_bindefault text is passed through
                    // ExistenceChecker.AddCreateTestIfNeeded before becoming a batch. Example:
                    // default [dbo].[D1] on column C of [dbo].[T] gives EXEC sp_bindefault
                    // N'[dbo].[D1]', N'[dbo].[T].[C]'.
                    sqlBuilder.AddBatch(new ArbitrarySqlStatement(ExistenceChecker.AddCreateTestIfNeeded(binding2.Table, binding2, "EXEC sp_bindefault N'" + binding2.BoundObjectName + "', N'" + binding2.Table.FullyQualifiedName + ".[" + binding2.Field.Name + "]'", options), BatchType.DataDefinition, table.ObjectType, null));
                    sqlBuilder.AddErrorHandling(options);
                }
                m_ProgressTracker.Increment();
            }
            m_Canceler.ThrowIfCancelled();
        }

        /// <summary>
        /// Emits type-level binds, rules before defaults, unless IgnoreBindings is fully enabled.
        /// Cancellation is checked between the two lists.
        /// </summary>
        private void BuildBindablesBinds(Options options, ISqlSectionBuilder sqlBuilder, IFeatureChecker targetFeatures)
        {
            if (options.AreAllEnabled(Options.IgnoreBindings))
            {
                return;
            }
            BuildUDTRulesToBind(options, sqlBuilder, targetFeatures);
            m_Canceler.ThrowIfCancelled();
            BuildUDTDefaultsToBind(options, sqlBuilder, targetFeatures);
        }

        /// <summary>
        /// Binds each planned rule to its user-defined type. Returns before printing anything when
        /// the list is empty.
        /// </summary>
        private void BuildUDTRulesToBind(Options options, ISqlSectionBuilder sqlBuilder, IFeatureChecker targetFeatures)
        {
            if (WorkFields.PlannedChanges.Rules.UDTRulesToBind.Count == 0)
            {
                return;
            }
            sqlBuilder.AddPrintStatement(options, string.Format("Binding rules to types"));
            foreach (UDTBinding bind in WorkFields.PlannedChanges.Rules.UDTRulesToBind)
            {
                sqlBuilder.AddErrorHandling(options);
                WorkFields.WorkResult.Messages.Add(new Message("RulesToTypeBinding", bind.Type, "Bind rule {0} to type [{1}]", bind.BoundObjectName, bind.Type.Name));
                string typeName = bind.Type.FullyQualifiedName;
                IDatabaseObject type = bind.Type;
                // futureonly limits the binding to columns of the type created afterwards, leaving
                // existing columns as they are. Example: rule [dbo].[R1] on type [dbo].[Phone]
                // gives EXEC sp_bindrule N'[dbo].[R1]', N'[dbo].[Phone]', futureonly.
                sqlBuilder.AddBatch(new ArbitrarySqlStatement("EXEC sp_bindrule N'" + bind.BoundObjectName + "', N'" + typeName + "', futureonly", BatchType.DataDefinition, type.ObjectType, null));
                sqlBuilder.AddErrorHandling(options);
                m_ProgressTracker.Increment();
                m_Canceler.ThrowIfCancelled();
            }
        }

        /// <summary>
        /// Binds each planned default to its user-defined type with futureonly. The EXEC text is
        /// wrapped by ExistenceChecker.AddCreateTestIfNeeded, as for column defaults.
        /// </summary>
        private void BuildUDTDefaultsToBind(Options options, ISqlSectionBuilder sqlBuilder, IFeatureChecker targetFeatures)
        {
            if (WorkFields.PlannedChanges.Defaults.UDTDefaultsToBind.Count == 0)
            {
                return;
            }
            sqlBuilder.AddPrintStatement(options, string.Format("Binding defaults to types"));
            foreach (UDTBinding bind in WorkFields.PlannedChanges.Defaults.UDTDefaultsToBind)
            {
                sqlBuilder.AddErrorHandling(options);
                WorkFields.WorkResult.Messages.Add(new Message("DefaultsToTypeBinding", bind.Type, "Bind default {0} to type [{1}]", bind.BoundObjectName, bind.Type.Name));
                string typeName = bind.Type.FullyQualifiedName;
                IDatabaseObject type = bind.Type;
                sqlBuilder.AddBatch(new ArbitrarySqlStatement(ExistenceChecker.AddCreateTestIfNeeded(bind.Type, bind, "EXEC sp_bindefault N'" + bind.BoundObjectName + "', N'" + typeName + "', futureonly", options), BatchType.DataDefinition, type.ObjectType, null));
                sqlBuilder.AddErrorHandling(options);
                m_ProgressTracker.Increment();
                m_Canceler.ThrowIfCancelled();
            }
        }

        /// <summary>
        /// Drops functions, tables, views, security policies and stored procedures as a single
        /// list. For a full deployment, the list is sorted by the target database's dependencies;
        /// when one difference is being deployed, it stays in insertion order: functions, tables,
        /// views, policies, then procedures.
        /// </summary>
        internal void BuildCoreObjectsDrops(Difference onlyDifferenceToInclude, IDatabase targetDatabase, ISqlSectionBuilder sqlBuilder, Options options)
        {
            // Each object becomes a Drop work item keyed by its SysobjectID.
            WorkItems expected = new WorkItems();
            foreach (Function function in WorkFields.PlannedChanges.Functions.FunctionsToDrop)
            {
                expected.Add(new WorkItem(function.SysobjectID, function, WorkType.Drop));
            }
            foreach (Table table in WorkFields.PlannedChanges.Tables.TablesToDrop)
            {
                expected.Add(new WorkItem(table.SysobjectID, table, WorkType.Drop));
            }
            foreach (View view in WorkFields.PlannedChanges.Views.ViewsToDrop)
            {
                expected.Add(new WorkItem(view.SysobjectID, view, WorkType.Drop));
            }
            foreach (SecurityPolicy policy in WorkFields.PlannedChanges.SecurityPolicies.SecurityPoliciesToDrop)
            {
                expected.Add(new WorkItem(policy.SysobjectID, policy, WorkType.Drop));
            }
            foreach (StoredProcedure stored in WorkFields.PlannedChanges.StoredProcedures.ProceduresToDrop)
            {
                expected.Add(new WorkItem(stored.SysobjectID, stored, WorkType.Drop));
            }
            // Sorting happens only when onlyDifferenceToInclude is null.
            if (onlyDifferenceToInclude == null)
            {
                expected.SortByDependency(targetDatabase.Dependencies, true);
            }
            // Each item gets a cancellation check, error handling, a print statement, its drop
            // statements, more error handling and one progress step.
            foreach (WorkItem work in expected)
            {
                m_Canceler.ThrowIfCancelled();
                string name = work.ItemToScript.FullyQualifiedName;
                sqlBuilder.AddErrorHandling(options);
                sqlBuilder.AddPrintStatement(options, string.Format("Dropping {0}", work.ItemToScript.FullyQualifiedName));
                // The item's runtime type picks the branch; only these five types are added to the
                // list above.
                Table table2 = work.ItemToScript as Table;
                View view2 = work.ItemToScript as View;
                Function function2 = work.ItemToScript as Function;
                SecurityPolicy policy2 = work.ItemToScript as SecurityPolicy;
                StoredProcedure stored = work.ItemToScript as StoredProcedure;
                if (table2 != null)
                {
                    WorkFields.WorkResult.Messages.Add(new Message("TableDrop", table2, "Drop table {0}", name));
                    // Every table drop adds a high-severity data-loss warning alongside the
                    // message.
                    WorkFields.WorkResult.Warnings.Add(new Message("TableDropDataLoss", table2, WarningSeverity.High, "This deployment drops the table {0}. To preserve any data in this table, make sure a migration script covers the change.", name));
                    // For a temporal table, system versioning is switched off first. The table is
                    // then dropped, and its history table is dropped afterwards without an
                    // existence check.
                    if (table2.TemporalType == TemporalType.TemporalTable)
                    {
                        sqlBuilder.AddBatch(new AlterTableSetSystemVersioningStatement(table2, false));
                    }

                    sqlBuilder.AddBatch(new DropTableStatement(table2));
                    if (table2.TemporalType == TemporalType.TemporalTable)
                    {
                        sqlBuilder.AddBatch(new DropTableWithoutExistenceCheckStatement(table2.HistoryTable));
                    }
                }
                else if (view2 != null)
                {
                    WorkFields.WorkResult.Messages.Add(new Message("ViewDrop", view2, "Drop view {0}", name));
                    sqlBuilder.AddBatch(new DropViewStatement(view2));
                }
                else if (function2 != null)
                {
                    // Aggregates are dropped with DROP AGGREGATE text wrapped by
                    // ExistenceChecker.AddDropTestIfNeeded; other functions use
                    // DropFunctionStatement.
                    if (function2.FunctionType == FunctionType.Aggregate)
                    {
                        WorkFields.WorkResult.Messages.Add(new Message("AggregateDrop", function2, "Drop aggregate {0}", name));
                        sqlBuilder.AddBatch(new ArbitrarySqlStatement(ExistenceChecker.AddDropTestIfNeeded(function2, "DROP AGGREGATE " + name, options), BatchType.DataDefinition, function2.ObjectType, null));
                    }
                    else
                    {
                        WorkFields.WorkResult.Messages.Add(new Message("FunctionDrop", function2, "Drop function {0}", name));
                        sqlBuilder.AddBatch(new DropFunctionStatement(function2));
                    }
                }
                else if (policy2 != null)
                {
                    // The security policy generator writes the drop; this branch adds no message
                    // of its own.
                    m_SecurityPoliciesSqlGenerator.BuildSecurityPolicyDrop(sqlBuilder, policy2, options);
                }
                else if (stored != null)
                {
                    WorkFields.WorkResult.Messages.Add(new Message("ProcedureDrop", stored, "Drop procedure {0}", name));
                    sqlBuilder.AddBatch(new DropStoredProcedureStatement(stored));
                }
                sqlBuilder.AddErrorHandling(options);
                m_ProgressTracker.Increment();
            }
        }

        /// <summary>
        /// Drops every column listed in FieldsToStripFunctionsAndComputedUDTsFrom. This clears the
        /// way for the functions and computed UDTs those columns use to be dropped or changed later
        /// in the section.
        /// </summary>
        private void BuildComputedColumnsDrops(ISqlSectionBuilder sqlBuilder, Options options)
        {
            if (WorkFields.PlannedChanges.FieldsToStripFunctionsAndComputedUDTsFrom.Count == 0)
            {
                return;
            }
            sqlBuilder.AddPrintStatement(options, string.Format("Dropping computed columns"));
            foreach (IField field in WorkFields.PlannedChanges.FieldsToStripFunctionsAndComputedUDTsFrom)
            {
                WorkFields.WorkResult.Messages.Add(new Message("ComputedColumnsDrop", field.Table, "Drop computed column {0}.[{1}]", field.Table.FullyQualifiedName, field.Name));
                // Each column becomes its own ALTER TABLE drop statement, with a progress step and
                // a cancellation check per column.
                sqlBuilder.AddBatch(new AlterTableDropColumnStatement(field, options));
                m_ProgressTracker.Increment();
                m_Canceler.ThrowIfCancelled();
            }
            // Error handling is added once after all the column drops, rather than around each
            // one.
            sqlBuilder.AddErrorHandling(options);
        }

        /// <summary>
        /// Emits all unbinds unless IgnoreBindings is fully enabled. The order is column defaults,
        /// column rules, type defaults, then type rules.
        /// </summary>
        private void BuildBindablesUnbinds(Options options, ISqlSectionBuilder sqlBuilder, IFeatureChecker targetFeatures)
        {
            if (options.AreAllEnabled(Options.IgnoreBindings))
            {
                return;
            }
            BuildFieldDefaultsToUnbind(options, sqlBuilder);
            m_Canceler.ThrowIfCancelled();
            BuildFieldRulesToUnbind(options, sqlBuilder);
            BuildUDTDefaultsToUnbind(options, sqlBuilder, targetFeatures);
            BuildUDTRulesToUnbind(options, sqlBuilder);
        }

        /// <summary>
        /// Unbinds each planned default from its column. Returns before printing anything when
        /// there is nothing to unbind.
        /// </summary>
        private void BuildFieldDefaultsToUnbind(Options options, ISqlSectionBuilder sqlBuilder)
        {
            if (WorkFields.PlannedChanges.Defaults.FieldDefaultsToUnbind.Count == 0)
            {
                return;
            }
            sqlBuilder.AddPrintStatement(options, string.Format("Unbinding defaults from columns"));
            foreach (FieldBinding bind in WorkFields.PlannedChanges.Defaults.FieldDefaultsToUnbind)
            {
                sqlBuilder.AddErrorHandling(options);
                WorkFields.WorkResult.Messages.Add(new Message("DefaultsToColumnUnbinding", bind.Table, "Unbind default from column [{0}] on table {1}", bind.Field.Name, bind.Table.FullyQualifiedName));
                IDatabaseObject table = bind.Table;
                // The drop test is built from the field and the binding. Example: column C of
                // [dbo].[T] gives EXEC sp_unbindefault N'[dbo].[T].[C]'.
                sqlBuilder.AddBatch(new ArbitrarySqlStatement(ExistenceChecker.AddDropTestIfNeeded(bind.Field, bind, "EXEC sp_unbindefault N'" + bind.Table.FullyQualifiedName + ".[" + bind.Field.Name + "]'", options), BatchType.DataDefinition, table.ObjectType, null));
                sqlBuilder.AddErrorHandling(options);
                m_ProgressTracker.Increment();
            }
        }

        /// <summary>
        /// Unbinds each planned rule from its column. The test wrapper is based on the column's
        /// current rule, from bind.Field.Rule.
        /// </summary>
        private void BuildFieldRulesToUnbind(Options options, ISqlSectionBuilder sqlBuilder)
        {
            if (WorkFields.PlannedChanges.Rules.FieldRulesToUnbind.Count == 0)
            {
                return;
            }
            sqlBuilder.AddPrintStatement(options, string.Format("Unbinding rules from columns"));
            foreach (FieldBinding bind in WorkFields.PlannedChanges.Rules.FieldRulesToUnbind)
            {
                sqlBuilder.AddErrorHandling(options);
                WorkFields.WorkResult.Messages.Add(new Message("RulesToColumnUnbinding", bind.Table, "Unbind rule from column [{0}] on table {1}", bind.Field.Name, bind.Table.FullyQualifiedName));
                IDatabaseObject table = bind.Table;
                // Example: column C of [dbo].[T] gives EXEC sp_unbindrule N'[dbo].[T].[C]',
                // wrapped by ExistenceChecker.AddDropRuleBindTestIfNeeded.
                sqlBuilder.AddBatch(new ArbitrarySqlStatement(ExistenceChecker.AddDropRuleBindTestIfNeeded(bind.Field.Rule, bind.Field, "EXEC sp_unbindrule N'" + bind.Table.FullyQualifiedName + ".[" + bind.Field.Name + "]'", options), BatchType.DataDefinition, table.ObjectType, null));
                sqlBuilder.AddErrorHandling(options);
                m_ProgressTracker.Increment();
            }
            m_Canceler.ThrowIfCancelled();
        }

        /// <summary>
        /// Unbinds each planned default from its user-defined type, using futureonly and the type's
        /// fully qualified name.
        /// </summary>
        private void BuildUDTDefaultsToUnbind(Options options, ISqlSectionBuilder sqlBuilder, IFeatureChecker targetFeatures)
        {
            if (WorkFields.PlannedChanges.Defaults.UDTDefaultsToUnbind.Count == 0)
            {
                return;
            }
            sqlBuilder.AddPrintStatement(options, string.Format("Unbinding defaults from types"));
            foreach (UDTBinding bind in WorkFields.PlannedChanges.Defaults.UDTDefaultsToUnbind)
            {
                sqlBuilder.AddErrorHandling(options);
                WorkFields.WorkResult.Messages.Add(new Message("DefaultsToTypeUnbinding", bind.Type, "Unbind default from type [{0}]", bind.Type.Name));
                string typeName = bind.Type.FullyQualifiedName;
                IDatabaseObject type = bind.Type;
                // Example: type [dbo].[Phone] gives EXEC sp_unbindefault N'[dbo].[Phone]',
                // futureonly.
                sqlBuilder.AddBatch(new ArbitrarySqlStatement(ExistenceChecker.AddDropTestIfNeeded(bind.Type, bind, "EXEC sp_unbindefault N'" + typeName + "', futureonly", options), BatchType.DataDefinition, type.ObjectType, null));
                sqlBuilder.AddErrorHandling(options);
                m_ProgressTracker.Increment();
            }
            m_Canceler.ThrowIfCancelled();
        }

        /// <summary>
        /// Unbinds each planned rule from its user-defined type. The test wrapper is based on
        /// bind.Type.Rule, and the call names the type by Name rather than FullyQualifiedName.
        /// </summary>
        private void BuildUDTRulesToUnbind(Options options, ISqlSectionBuilder sqlBuilder)
        {
            if (WorkFields.PlannedChanges.Rules.UDTRulesToUnbind.Count == 0)
            {
                return;
            }
            sqlBuilder.AddPrintStatement(options, string.Format("Unbinding rules from types"));
            foreach (UDTBinding bind in WorkFields.PlannedChanges.Rules.UDTRulesToUnbind)
            {
                sqlBuilder.AddErrorHandling(options);
                WorkFields.WorkResult.Messages.Add(new Message("RulesToTypeUnbinding", bind.Type, "Unbind rule from type [{0}]", bind.Type.Name));
                IDatabaseObject type = bind.Type;
                sqlBuilder.AddBatch(new ArbitrarySqlStatement(ExistenceChecker.AddDropRuleBindTestIfNeeded(bind.Type.Rule, bind.Type, "EXEC sp_unbindrule N'" + bind.Type.Name + "'", options), BatchType.DataDefinition, type.ObjectType, null));
                sqlBuilder.AddErrorHandling(options);
                m_ProgressTracker.Increment();
            }
            m_Canceler.ThrowIfCancelled();
        }

        /// <summary>
        /// Disables change tracking on each listed table. This runs before the foreign key and
        /// index drops in the transactional section.
        /// </summary>
        private void BuildTableChangeTrackingDrops(Options options, ISqlSectionBuilder sqlBuilder)
        {
            if (WorkFields.PlannedChanges.ChangeTrackings.ChangeTrackingToDisable.Count == 0)
            {
                return;
            }
            sqlBuilder.AddPrintStatement(options, string.Format("Disabling table change tracking"));
            foreach (Table table in WorkFields.PlannedChanges.ChangeTrackings.ChangeTrackingToDisable)
            {
                sqlBuilder.AddErrorHandling(options);
                WorkFields.WorkResult.Messages.Add(new Message("TableChangeTrackingDisable", table, "Disable change tracking on table {0}", table.FullyQualifiedName));
                sqlBuilder.AddBatch(new AlterTableDisableChangeTrackingStatement(table, options));
                sqlBuilder.AddErrorHandling(options);
                m_ProgressTracker.Increment();
                m_Canceler.ThrowIfCancelled();
            }
        }

        /// <summary>
        /// Changes ownership of each listed schema-scoped object. Each object writes its own ALTER
        /// AUTHORIZATION SQL into the builder, with true as the final argument.
        /// </summary>
        private void BuildSchemaObjectAuthorizationAlters(Options options, ISqlSectionBuilder sqlBuilder)
        {
            if (WorkFields.PlannedChanges.SchemaObjectAuthorizations.SchemaObjectAuthorizationsToAlter.Count == 0)
            {
                return;
            }
            sqlBuilder.AddPrintStatement(options, string.Format("Altering schema object authorizations"));
            foreach (SchemaObjectWithAuthorization schemaObject in WorkFields.PlannedChanges.SchemaObjectAuthorizations.SchemaObjectAuthorizationsToAlter)
            {
                sqlBuilder.AddErrorHandling(options);
                WorkFields.WorkResult.Messages.Add(new Message("SchemaAuthAlters", schemaObject, "Alter authorization on {0}", schemaObject.FullyQualifiedName));
                schemaObject.GetAlterAuthSql(sqlBuilder, options, true);
                sqlBuilder.AddErrorHandling(options);
                m_ProgressTracker.Increment();
                m_Canceler.ThrowIfCancelled();
            }
        }

        /// <summary>
        /// Drops each planned rule with DROP RULE text wrapped by
        /// ExistenceChecker.AddDropTestIfNeeded. Runs after the unbinds, so no rule is still bound
        /// when it is dropped.
        /// </summary>
        private void BuildRulesDrop(ISqlSectionBuilder sqlBuilder, Options options)
        {
            if (WorkFields.PlannedChanges.Rules.RulesToDrop.Count == 0)
            {
                return;
            }
            sqlBuilder.AddPrintStatement(options, string.Format("Dropping rules"));
            foreach (Rule rule in WorkFields.PlannedChanges.Rules.RulesToDrop)
            {
                sqlBuilder.AddErrorHandling(options);
                WorkFields.WorkResult.Messages.Add(new Message("RulesDrops", rule, "Drop rule {0}", rule.FullyQualifiedName));
                sqlBuilder.AddBatch(new ArbitrarySqlStatement(ExistenceChecker.AddDropTestIfNeeded(rule, "DROP RULE " + rule.FullyQualifiedName, options), BatchType.DataDefinition, rule.ObjectType, null));
                sqlBuilder.AddErrorHandling(options);
                m_ProgressTracker.Increment();
                m_Canceler.ThrowIfCancelled();
            }
        }

        /// <summary>
        /// Creates each planned rule by letting the rule write its own SQL into the builder.
        /// Cancellation is checked once after the loop rather than per rule.
        /// </summary>
        private void BuildRulesCreate(ISqlSectionBuilder sqlBuilder, Options options)
        {
            if (WorkFields.PlannedChanges.Rules.RulesToCreate.Count == 0)
            {
                return;
            }
            sqlBuilder.AddPrintStatement(options, string.Format("Creating rules"));
            foreach (Rule rule in WorkFields.PlannedChanges.Rules.RulesToCreate)
            {
                sqlBuilder.AddErrorHandling(options);
                WorkFields.WorkResult.Messages.Add(new Message("RulesCreate", rule, "Create rule {0}", rule.FullyQualifiedName));
                rule.GetSQL(sqlBuilder, options);
                sqlBuilder.AddErrorHandling(options);
                m_ProgressTracker.Increment();
            }
            m_Canceler.ThrowIfCancelled();
        }

        /// <summary>
        /// Removes schema binding from functions and views in the target, in dependency order. It
        /// also edits the shared plans so the source versions are altered back later in the
        /// section. Here database is the source database.
        /// </summary>
        private void BuildSchemaBindingsUnbind(ISqlSectionBuilder sqlBuilder, Options options, IDatabaseObjects database, IDatabase targetDatabase)
        {
            // Sorts the shared SchemaBindingsToUnbind list itself, so the new order persists for
            // any later reader of that list.
            WorkFields.PlannedChanges.SchemaBindingsToUnbind.SortByDependency(targetDatabase.Dependencies, true);
            foreach (SchemaBinding schemaBinding in WorkFields.PlannedChanges.SchemaBindingsToUnbind)
            {
                sqlBuilder.AddErrorHandling(options);
                // Bound objects that are not functions are treated as views by the cast in the
                // else branch.
                Function function = schemaBinding.BoundObject as Function;
                if (function != null)
                {
                    sqlBuilder.AddPrintStatement(options, string.Format("Removing schema binding from {0}", function.FullyQualifiedName));
                    WorkFields.WorkResult.Messages.Add(new Message("SchemaBindingRemoveFromFunction", function, "Remove schema binding from function {0}", function.FullyQualifiedName));
                    // TryGetValue leaves functionTarget null when the function has no entry, so
                    // encrypted becomes false in that case.
                    Function functionTarget;
                    m_WorkFields.PlannedChanges.Functions.FunctionTargets.TryGetValue(function, out functionTarget);
                    bool encrypted = functionTarget != null && functionTarget.Encrypted;
                    // The ALTER uses the function's SQL with schema binding removed by
                    // SqlScriptAdjuster, keeping the Encrypted setting from its FunctionTargets
                    // entry.
                    sqlBuilder.AddBatch(new AlterFunctionStatement(function, encrypted, options, SqlScriptAdjuster.RemoveSchemabinding(function)));
                    // When the source has a function with the same name, its source version is
                    // queued for alteration, which later re-emits its definition. AddIfNotExists
                    // avoids duplicates when it is already queued.
                    if (database.Functions.Contains(function))
                    {
                        WorkFields.PlannedChanges.Functions.FunctionsToAlter.AddIfNotExists(database.Functions[function.FullyQualifiedName]);
                    }
                }
                else
                {
                    // The view's schema-binding-free SQL is wrapped by
                    // ExistenceChecker.AddAlterTestIfNeeded.
                    View view = (View)schemaBinding.BoundObject;
                    WorkFields.WorkResult.Messages.Add(new Message("SchemaBindingRemoveFromView", view, "Remove schema binding from view {0}", view.FullyQualifiedName));
                    sqlBuilder.AddPrintStatement(options, string.Format("Removing schema binding from {0}", view.FullyQualifiedName));
                    sqlBuilder.AddBatch(new ArbitrarySqlStatement(ExistenceChecker.AddAlterTestIfNeeded(view, SqlScriptAdjuster.RemoveSchemabinding(view), options), BatchType.DataDefinition, view.ObjectType, null));
                    // Only views that also exist in the source get follow-up plans; a view absent
                    // from the source is just altered here.
                    if (database.Views.Contains(view))
                    {
                        View databaseView = database.Views[view.FullyQualifiedName];
                        // A view already planned for creation is not also queued for alteration.
                        if (!WorkFields.PlannedChanges.Views.ViewsToCreate.Contains(databaseView))
                        {
                            WorkFields.PlannedChanges.Views.ViewsToAlter.AddIfNotExists(databaseView);
                        }
                        // Each index of the source view is passed to IndexWarningsCalculator with
                        // the shared warnings list and planned indexes, which either plans it or
                        // records a warning.
                        foreach (Index index in databaseView.Indexes)
                        {
                            new IndexWarningsCalculator(WorkFields.WorkResult.Warnings, WorkFields.PlannedChanges.Indexes).TryAddOrWarnAboutIndex(index, targetDatabase, options);
                        }
                        // Extended properties at level 2 or higher on the target view are removed
                        // from the drop list, and the source view's properties at those levels are
                        // queued for creation. This runs before the extended-property drops and
                        // creates are emitted.
                        foreach (ExtendedProperty extendedProperty in view.ExtendedProperties)
                        {
                            if (extendedProperty.Level >= 2)
                            {
                                WorkFields.PlannedChanges.ExtendedProperties.PropertiesToDrop.Remove(extendedProperty);
                            }
                        }
                        foreach (ExtendedProperty extendedProperty2 in databaseView.ExtendedProperties)
                        {
                            if (extendedProperty2.Level >= 2)
                            {
                                WorkFields.PlannedChanges.ExtendedProperties.PropertiesToCreate.AddIfNotExists(extendedProperty2);
                            }
                        }
                    }
                }
                // Error handling, progress and cancellation follow each unbound object.
                sqlBuilder.AddErrorHandling(options);
                m_ProgressTracker.Increment();
                m_Canceler.ThrowIfCancelled();
            }
        }

        /// <summary>
        /// Drops each planned synonym with DROP SYNONYM text wrapped by
        /// ExistenceChecker.AddDropTestIfNeeded. There is no per-synonym error handling, and
        /// cancellation is checked once after the loop.
        /// </summary>
        private void BuildSynonymsDrop(ISqlSectionBuilder sqlBuilder, Options options)
        {
            if (WorkFields.PlannedChanges.Synonyms.SynonymsToDrop.Count == 0)
            {
                return;
            }
            sqlBuilder.AddPrintStatement(options, string.Format("Dropping synonyms"));
            foreach (Synonym synonym in WorkFields.PlannedChanges.Synonyms.SynonymsToDrop)
            {
                WorkFields.WorkResult.Messages.Add(new Message("SynonymsDrop", synonym, "Drop synonym {0}", synonym.FullyQualifiedName));
                sqlBuilder.AddBatch(new ArbitrarySqlStatement(ExistenceChecker.AddDropTestIfNeeded(synonym, "DROP SYNONYM " + synonym.FullyQualifiedName, options), BatchType.DataDefinition, synonym.ObjectType, null));
                m_ProgressTracker.Increment();
            }
            m_Canceler.ThrowIfCancelled();
        }
    }
}

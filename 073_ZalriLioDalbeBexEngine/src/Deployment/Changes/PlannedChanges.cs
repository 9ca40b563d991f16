/*
 * Gathers every planned change for turning a source database into a target into one object. It has
 * one changes holder per object kind, plus collections of fields, field bindings and schema
 * bindings that need separate handling. The constructor creates every member empty from a single
 * caseSensitive flag, and the planning code then fills them through the getters. Three lookups map
 * a source table or view to its target through Tables.TableTargets and Views.ViewTargets. They
 * differ in how they treat a missing mapping or an object that is neither a table nor a view.
 */
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.Security.SecurityPolicies;
using SecurityPolicy = ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.Security.SecurityPolicies.SecurityPolicy;

namespace ZalriLio.DalbeBex.Engine.Deployment.Changes
{
    /// <summary>
    /// Represents the planned changes required to alter a source database into a target database.
    /// </summary>
    internal sealed class PlannedChanges
    {
        /// <summary>
        /// Table fields from which functions and computed UDTs are to be stripped. Like the other
        /// name-keyed collections, it is created with the plan's case-sensitivity flag.
        /// </summary>
        public TableFields FieldsToStripFunctionsAndComputedUDTsFrom
        {
            get;
            private set;
        }

        /// <summary>
        /// Field bindings whose UDTs are to be removed. This is a separate instance from
        /// UDTsToRebindToFields, so adding a binding to one list leaves the other unchanged.
        /// </summary>
        public FieldBindings UDTsToRemoveFromFields
        {
            get;
            private set;
        }

        /// <summary>
        /// Field bindings whose UDTs are to be bound again.
        /// </summary>
        public FieldBindings UDTsToRebindToFields
        {
            get;
            private set;
        }

        /// <summary>
        /// The property name matches the AsymmetricKeysChanges holder. Code in this class that
        /// refers to the AsymmetricKeys collection type therefore sees this property first.
        /// </summary>
        public AsymmetricKeysChanges AsymmetricKeys
        {
            get;
            private set;
        }

        public CertificatesChanges Certificates
        {
            get;
            private set;
        }

        public ChangeTrackingsChanges ChangeTrackings
        {
            get;
            private set;
        }

        public CheckConstraintsChanges CheckConstraints
        {
            get;
            private set;
        }

        public ClrAssembliesChanges ClrAssemblies
        {
            get;
            private set;
        }

        public ContractsChanges Contracts
        {
            get;
            private set;
        }

        public DRIDefaultsChanges DriDefaults
        {
            get;
            private set;
        }

        public DatabaseFulltextChanges DatabaseFulltext
        {
            get;
            private set;
        }

        public DdlTriggersChanges DdlTriggers
        {
            get;
            private set;
        }

        public DefaultsChanges Defaults
        {
            get;
            private set;
        }

        public DmlTriggersChanges DmlTriggers
        {
            get;
            private set;
        }

        public EventNotificationsChanges EventNotifications
        {
            get;
            private set;
        }

        public ExtendedPropertiesChanges ExtendedProperties
        {
            get;
            private set;
        }

        public ForeignKeysChanges ForeignKeys
        {
            get;
            private set;
        }

        public FulltextChanges Fulltext
        {
            get;
            private set;
        }

        public FunctionsChanges Functions
        {
            get;
            private set;
        }

        public IndexesChanges Indexes
        {
            get;
            private set;
        }

        public MessageTypesChanges MessageTypes
        {
            get;
            private set;
        }

        public PartitionFunctionsChanges PartitionFunctions
        {
            get;
            private set;
        }

        public PartitionSchemesChanges PartitionSchemes
        {
            get;
            private set;
        }

        /// <summary>
        /// Permission changes are held apart from the user and role holders and are built without
        /// the case-sensitivity flag.
        /// </summary>
        public PermissionsChanges Permissions
        {
            get;
            private set;
        }

        public QueuesChanges Queues
        {
            get;
            private set;
        }

        public RolesChanges Roles
        {
            get;
            private set;
        }

        public RoutesChanges Routes
        {
            get;
            private set;
        }

        public RulesChanges Rules
        {
            get;
            private set;
        }

        /// <summary>
        /// Schema bindings that the plan marks to be unbound. It is created with the
        /// case-sensitivity flag in the constructor.
        /// </summary>
        public SchemaBindings SchemaBindingsToUnbind
        {
            get;
            private set;
        }

        public SchemaObjectAuthorizationsChanges SchemaObjectAuthorizations
        {
            get;
            private set;
        }

        public SchemasChanges Schemas
        {
            get;
            private set;
        }

        public SearchPropertyListsChanges SearchPropertyLists
        {
            get;
            private set;
        }

        public SecurityPolicyChanges SecurityPolicies
        {
            get;
            private set;
        }

        public SequencesChanges Sequences
        {
            get;
            private set;
        }

        public ServiceBindingsChanges ServiceBindings
        {
            get;
            private set;
        }

        public ServicesChanges Services
        {
            get;
            private set;
        }

        public StoplistsChanges Stoplists
        {
            get;
            private set;
        }

        public StoredProceduresChanges StoredProcedures
        {
            get;
            private set;
        }

        public SymmetricKeysChanges SymmetricKeys
        {
            get;
            private set;
        }

        public SynonymsChanges Synonyms
        {
            get;
            private set;
        }

        public TablesChanges Tables
        {
            get;
            private set;
        }

        public TypesChanges Types
        {
            get;
            private set;
        }

        public UsersChanges Users
        {
            get;
            private set;
        }

        public ViewsChanges Views
        {
            get;
            private set;
        }

        public XmlSchemaCollectionsChanges XmlSchemaCollections
        {
            get;
            private set;
        }

        /// <summary>
        /// Every property gets a fresh, empty instance here, so a new plan never shares state with
        /// another one. The caseSensitive flag is passed to the four standalone collections and to
        /// all holders except four.
        /// </summary>
        public PlannedChanges(bool caseSensitive)
        {
            FieldsToStripFunctionsAndComputedUDTsFrom = new TableFields(caseSensitive);
            SchemaBindingsToUnbind = new SchemaBindings(caseSensitive);
            UDTsToRebindToFields = new FieldBindings(caseSensitive);
            UDTsToRemoveFromFields = new FieldBindings(caseSensitive);
            AsymmetricKeys = new AsymmetricKeysChanges(caseSensitive);
            Certificates = new CertificatesChanges(caseSensitive);
            // ChangeTrackingsChanges is one of four holders built without caseSensitive. The
            // others are DatabaseFulltextChanges, PermissionsChanges and
            // SchemaObjectAuthorizationsChanges.
            ChangeTrackings = new ChangeTrackingsChanges();
            CheckConstraints = new CheckConstraintsChanges(caseSensitive);
            ClrAssemblies = new ClrAssembliesChanges(caseSensitive);
            Contracts = new ContractsChanges(caseSensitive);
            DatabaseFulltext = new DatabaseFulltextChanges();
            DdlTriggers = new DdlTriggersChanges(caseSensitive);
            Defaults = new DefaultsChanges(caseSensitive);
            DmlTriggers = new DmlTriggersChanges(caseSensitive);
            DriDefaults = new DRIDefaultsChanges(caseSensitive);
            EventNotifications = new EventNotificationsChanges(caseSensitive);
            ExtendedProperties = new ExtendedPropertiesChanges(caseSensitive);
            ForeignKeys = new ForeignKeysChanges(caseSensitive);
            Fulltext = new FulltextChanges(caseSensitive);
            Functions = new FunctionsChanges(caseSensitive);
            Indexes = new IndexesChanges(caseSensitive);
            MessageTypes = new MessageTypesChanges(caseSensitive);
            PartitionFunctions = new PartitionFunctionsChanges(caseSensitive);
            PartitionSchemes = new PartitionSchemesChanges(caseSensitive);
            Permissions = new PermissionsChanges();
            Queues = new QueuesChanges(caseSensitive);
            Roles = new RolesChanges(caseSensitive);
            Routes = new RoutesChanges(caseSensitive);
            Rules = new RulesChanges(caseSensitive);
            SchemaObjectAuthorizations = new SchemaObjectAuthorizationsChanges();
            Schemas = new SchemasChanges(caseSensitive);
            SearchPropertyLists = new SearchPropertyListsChanges(caseSensitive);
            SecurityPolicies = new SecurityPolicyChanges(caseSensitive);
            Sequences = new SequencesChanges(caseSensitive);
            ServiceBindings = new ServiceBindingsChanges(caseSensitive);
            Services = new ServicesChanges(caseSensitive);
            Stoplists = new StoplistsChanges(caseSensitive);
            StoredProcedures = new StoredProceduresChanges(caseSensitive);
            SymmetricKeys = new SymmetricKeysChanges(caseSensitive);
            Synonyms = new SynonymsChanges(caseSensitive);
            Tables = new TablesChanges(caseSensitive);
            Types = new TypesChanges(caseSensitive);
            Users = new UsersChanges(caseSensitive);
            Views = new ViewsChanges(caseSensitive);
            XmlSchemaCollections = new XmlSchemaCollectionsChanges(caseSensitive);
        }

        /// <summary>
        /// Strict lookup. A Table is looked up in Tables.TableTargets; anything else is cast to
        /// View and looked up in Views.ViewTargets. The argument must therefore be a table or view
        /// that already has a mapping. Otherwise the cast throws InvalidCastException, or the
        /// indexer throws KeyNotFoundException (ArgumentNullException for null). Example: for
        /// source view V mapped to W, the call returns W.
        /// </summary>
        public ViewTableSuperClass VtscTarget(ViewTableSuperClass sourceVtsc)
        {
            var table = sourceVtsc as Table;
            return table != null ? Tables.TableTargets[table] : Views.ViewTargets[(View) sourceVtsc];
        }

        /// <summary>
        /// Same dispatch as VtscTarget, but returns false instead of throwing when no mapping
        /// exists. In that case targetVtsc is null, because TryGetValue sets the typed local to its
        /// default. A source that is neither a table nor a view still fails at the View cast.
        /// </summary>
        public bool VtscTargetTryGetValue(ViewTableSuperClass sourceVtsc, out ViewTableSuperClass targetVtsc)
        {
            var table = sourceVtsc as Table;
            bool result;
            if(table != null)
            {
                Table targetTable;
                result = Tables.TableTargets.TryGetValue(table, out targetTable);
                // A typed local is needed because an out argument must match the dictionary's
                // value type exactly. It is then widened to ViewTableSuperClass.
                targetVtsc = targetTable;
            }
            else
            {
                View targetView;
                result = Views.ViewTargets.TryGetValue((View) sourceVtsc, out targetView);
                targetVtsc = targetView;
            }
            return result;
        }
    }

    public static class PlannedChangesExtensions
    {
        /// <summary>
        /// Lenient lookup for any IDatabaseObject. It checks View first, then Table. It returns
        /// null for null, for any other object kind, or when no mapping exists, so a caller cannot
        /// tell "not mapped" from "not a view or table". Example: passing a stored procedure
        /// returns null without any dictionary lookup.
        /// </summary>
        internal static ViewTableSuperClass GetCorrespondingViewOrTable(this PlannedChanges plannedChanges, IDatabaseObject databaseObject)
        {
            View sourceView = databaseObject as View;
            if (sourceView != null)
            {
                View targetView;
                // The result of TryGetValue is ignored. On a miss, targetView stays null and that
                // null is returned.
                plannedChanges.Views.ViewTargets.TryGetValue(sourceView, out targetView);
                return targetView;
            }

            Table sourceTable = databaseObject as Table;
            if (sourceTable != null)
            {
                Table targetTable;
                // As with views, a table with no entry leaves targetTable null.
                plannedChanges.Tables.TableTargets.TryGetValue(sourceTable, out targetTable);
                return targetTable;
            }

            return null;
        }
    }
}

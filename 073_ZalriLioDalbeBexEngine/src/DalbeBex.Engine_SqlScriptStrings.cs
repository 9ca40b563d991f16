using System;
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine.Attributes;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>This is a collection of resource strings</summary>
    [DoNotDocument("This is a collection of resource strings")]
    internal static class SqlScriptStrings
    {
        /// <summary>Value: "Creating message types"</summary>
        public const string MessageTypesCreates = "Creating message types";
        /// <summary>Value: "Dropping message types"</summary>
        public const string MessageTypesDrops = "Dropping message types";
        /// <summary>Value: "Altering message types"</summary>
        public const string MessageTypesAlters = "Altering message types";
        /// <summary>Value: "Create message type {0}"</summary>
        public const string MessageTypesCreate = "Create message type {0}";
        /// <summary>Value: "Drop message type {0}"</summary>
        public const string MessageTypesDrop = "Drop message type {0}";
        /// <summary>Value: "Alter message type {0}"</summary>
        public const string MessageTypesAlter = "Alter message type {0}";
        /// <summary>Value: "Creating contracts"</summary>
        public const string ContractsCreates = "Creating contracts";
        /// <summary>Value: "Dropping contracts"</summary>
        public const string ContractsDrops = "Dropping contracts";
        /// <summary>Value: "Altering contracts"</summary>
        public const string ContractsAlters = "Altering contracts";
        /// <summary>Value: "Create contract {0}"</summary>
        public const string ContractsCreate = "Create contract {0}";
        /// <summary>Value: "Drop contract {0}"</summary>
        public const string ContractsDrop = "Drop contract {0}";
        /// <summary>Value: "Alter contract {0}"</summary>
        public const string ContractsAlter = "Alter contract {0}";
        /// <summary>Value: "Creating queues"</summary>
        public const string QueuesCreates = "Creating queues";
        /// <summary>Value: "Dropping queues"</summary>
        public const string QueuesDrops = "Dropping queues";
        /// <summary>Value: "Altering queues"</summary>
        public const string QueuesAlters = "Altering queues";
        /// <summary>Value: "Create queue {0}"</summary>
        public const string QueuesCreate = "Create queue {0}";
        /// <summary>Value: "Drop queue {0}"</summary>
        public const string QueuesDrop = "Drop queue {0}";
        /// <summary>Value: "Alter queue {0}"</summary>
        public const string QueuesAlter = "Alter queue {0}";
        /// <summary>Value: "Creating event notifications"</summary>
        public const string EventNotificationsCreates = "Creating event notifications";
        /// <summary>Value: "Dropping event notifications"</summary>
        public const string EventNotificationsDrops = "Dropping event notifications";
        /// <summary>Value: "Altering event notifications"</summary>
        public const string EventNotificationsAlters = "Altering event notifications";
        /// <summary>Value: "Create event notification {0}"</summary>
        public const string EventNotificationsCreate = "Create event notification {0}";
        /// <summary>Value: "Create event notification {0} on queue {1}"</summary>
        public const string EventNotificationsCreateOnQueue = "Create event notification {0} on queue {1}";
        /// <summary>Value: "Drop event notification {0}"</summary>
        public const string EventNotificationsDrop = "Drop event notification {0}";
        /// <summary>Value: "Alter event notification {0}"</summary>
        public const string EventNotificationsAlter = "Alter event notification {0}";
        /// <summary>Value: "Creating routes"</summary>
        public const string RoutesCreates = "Creating routes";
        /// <summary>Value: "Dropping routes"</summary>
        public const string RoutesDrops = "Dropping routes";
        /// <summary>Value: "Altering routes"</summary>
        public const string RoutesAlters = "Altering routes";
        /// <summary>Value: "Create route {0}"</summary>
        public const string RoutesCreate = "Create route {0}";
        /// <summary>Value: "Drop route {0}"</summary>
        public const string RoutesDrop = "Drop route {0}";
        /// <summary>Value: "Alter route {0}"</summary>
        public const string RoutesAlter = "Alter route {0}";
        /// <summary>Value: "Creating services"</summary>
        public const string ServicesCreates = "Creating services";
        /// <summary>Value: "Dropping services"</summary>
        public const string ServicesDrops = "Dropping services";
        /// <summary>Value: "Altering services"</summary>
        public const string ServicesAlters = "Altering services";
        /// <summary>Value: "Create service {0}"</summary>
        public const string ServicesCreate = "Create service {0}";
        /// <summary>Value: "Drop service {0}"</summary>
        public const string ServicesDrop = "Drop service {0}";
        /// <summary>Value: "Alter service {0}"</summary>
        public const string ServicesAlter = "Alter service {0}";
        /// <summary>Value: "Creating service bindings"</summary>
        public const string ServiceBindingsCreates = "Creating service bindings";
        /// <summary>Value: "Dropping service bindings"</summary>
        public const string ServiceBindingsDrops = "Dropping service bindings";
        /// <summary>Value: "Altering service bindings"</summary>
        public const string ServiceBindingsAlters = "Altering service bindings";
        /// <summary>Value: "Create service binding {0}"</summary>
        public const string ServiceBindingsCreate = "Create service binding {0}";
        /// <summary>Value: "Drop service binding {0}"</summary>
        public const string ServiceBindingsDrop = "Drop service binding {0}";
        /// <summary>Value: "Alter service binding {0}"</summary>
        public const string ServiceBindingsAlter = "Alter service binding {0}";
        /// <summary>Value: "Creating CLR assemblies"</summary>
        public const string ClrAssemblysCreates = "Creating CLR assemblies";
        /// <summary>Value: "Dropping CLR assemblies"</summary>
        public const string ClrAssemblysDrops = "Dropping CLR assemblies";
        /// <summary>Value: "Altering CLR assemblies"</summary>
        public const string ClrAssemblysAlters = "Altering CLR assemblies";
        /// <summary>Value: "Create CLR assembly {0}"</summary>
        public const string ClrAssemblysCreate = "Create CLR assembly {0}";
        /// <summary>Value: "Drop CLR assembly {0}"</summary>
        public const string ClrAssemblysDrop = "Drop CLR assembly {0}";
        /// <summary>Value: "Alter CLR assembly {0}"</summary>
        public const string ClrAssemblysAlter = "Alter CLR assembly {0}";
        /// <summary>Value: "Creating synonyms"</summary>
        public const string SynonymsCreates = "Creating synonyms";
        /// <summary>Value: "Dropping synonyms"</summary>
        public const string SynonymsDrops = "Dropping synonyms";
        /// <summary>Value: "Create synonym {0}"</summary>
        public const string SynonymsCreate = "Create synonym {0}";
        /// <summary>Value: "Drop synonym {0}"</summary>
        public const string SynonymsDrop = "Drop synonym {0}";
        /// <summary>Value: "Alter synonym {0}"</summary>
        public const string SynonymsAlter = "Alter synonym {0}";
        /// <summary>Value: "Creating XML schema collections"</summary>
        public const string XMLSchemaCollectionsCreates = "Creating XML schema collections";
        /// <summary>Value: "Dropping XML schema collections"</summary>
        public const string XMLSchemaCollectionsDrops = "Dropping XML schema collections";
        /// <summary>Value: "Altering XML schema collections"</summary>
        public const string XMLSchemaCollectionsAlters = "Altering XML schema collections";
        /// <summary>Value: "Create XML schema collection {0}"</summary>
        public const string XMLSchemaCollectionsCreate = "Create XML schema collection {0}";
        /// <summary>Value: "Drop XML schema collection {0}"</summary>
        public const string XMLSchemaCollectionsDrop = "Drop XML schema collection {0}";
        /// <summary>Value: "Alter XML schema collection {0}"</summary>
        public const string XMLSchemaCollectionsAlter = "Alter XML schema collection {0}";
        /// <summary>Value: "Unbind XML schema collection {0} from column {1} in table {2}"</summary>
        public const string XMLSchemaCollectionsUnbindField = "Unbind XML schema collection {0} from column {1} in table {2}";
        /// <summary>Value: "Bind XML schema collection {0} to column {1} in table {2}"</summary>
        public const string XMLSchemaCollectionsRebindField = "Bind XML schema collection {0} to column {1} in table {2}";
        /// <summary>Value: "Dropping roles"</summary>
        public const string RolesDrops = "Dropping roles";
        /// <summary>Value: "Alter role {0}"</summary>
        public const string RolesAlter = "Alter role {0}";
        /// <summary>Value: "Create role {0}"</summary>
        public const string RolesCreate = "Create role {0}";
        /// <summary>Value: "Alter members of role {0}"</summary>
        public const string RolesMemberAlter = "Alter members of role {0}";
        /// <summary>Value: "Altering members of role {0}"</summary>
        public const string RolesMemberAltering = "Altering members of role {0}";
        /// <summary>Value: "Drop role {0}"</summary>
        public const string RolesDrop = "Drop role {0}";
        /// <summary>Value: "Creating role {0}"</summary>
        public const string RolesCreating = "Creating role {0}";
        /// <summary>Value: "Dropping users"</summary>
        public const string UsersDrops = "Dropping users";
        /// <summary>Value: "Create user {0}"</summary>
        public const string UsersCreate = "Create user {0}";
        /// <summary>Value: "Alter user {0}"</summary>
        public const string UsersAlter = "Alter user {0}";
        /// <summary>Value: "Drop user {0}"</summary>
        public const string UsersDrop = "Drop user {0}";
        /// <summary>Value: "Dropping schemas"</summary>
        public const string SchemataDrops = "Dropping schemas";
        /// <summary>Value: "Creating schemas"</summary>
        public const string SchemataCreates = "Creating schemas";
        /// <summary>Value: "Altering schemas"</summary>
        public const string SchemataAlters = "Altering schemas";
        /// <summary>Value: "Dropping schema {0}"</summary>
        public const string SchemaDrop = "Dropping schema {0}";
        /// <summary>Value: "Create schema {0}"</summary>
        public const string SchemaCreate = "Create schema {0}";
        /// <summary>Value: "Alter schema {0}"</summary>
        public const string SchemaAlter = "Alter schema {0}";
        /// <summary>Value: "Creating partition functions"</summary>
        public const string PartitionFunctionsCreates = "Creating partition functions";
        /// <summary>Value: "Dropping partition functions"</summary>
        public const string PartitionFunctionsDrops = "Dropping partition functions";
        /// <summary>Value: "Altering partition functions"</summary>
        public const string PartitionFunctionsAlters = "Altering partition functions";
        /// <summary>Value: "Create partition function {0}"</summary>
        public const string PartitionFunctionsCreate = "Create partition function {0}";
        /// <summary>Value: "Drop partition function {0}"</summary>
        public const string PartitionFunctionsDrop = "Drop partition function {0}";
        /// <summary>Value: "Alter partition function {0}"</summary>
        public const string PartitionFunctionsAlter = "Alter partition function {0}";
        /// <summary>Value: "Creating partition schemes"</summary>
        public const string PartitionSchemesCreates = "Creating partition schemes";
        /// <summary>Value: "Dropping partition schemes"</summary>
        public const string PartitionSchemesDrops = "Dropping partition schemes";
        /// <summary>Value: "Create partition scheme {0}"</summary>
        public const string PartitionSchemesCreate = "Create partition scheme {0}";
        /// <summary>Value: "Drop partition scheme {0}"</summary>
        public const string PartitionSchemesDrop = "Drop partition scheme {0}";
        /// <summary>Value: "Alter partition scheme {0}"</summary>
        public const string PartitionSchemesAlter = "Alter partition scheme {0}";
        /// <summary>Value: "Altering ROWGUIDCOL on table {0}"</summary>
        public const string TableAlterRowguid = "Altering ROWGUIDCOL on table {0}";
        /// <summary>Value: "Creating DDL triggers"</summary>
        public const string DdlTriggersCreates = "Creating DDL triggers";
        /// <summary>Value: "Disabling DDL triggers"</summary>
        public const string DdlTriggersDisabling = "Disabling DDL triggers";
        /// <summary>Value: "Re-enabling DDL triggers"</summary>
        public const string DdlTriggersReenabling = "Re-enabling DDL triggers";
        /// <summary>Value: "Disable DDL triggers"</summary>
        public const string DdlTriggersDisable = "Disable DDL triggers";
        /// <summary>Value: "Re-enable DDL triggers"</summary>
        public const string DdlTriggersReenable = "Re-enable DDL triggers";
        /// <summary>Value: "Dropping DDL triggers"</summary>
        public const string DdlTriggersDrops = "Dropping DDL triggers";
        /// <summary>Value: "Altering DDL triggers"</summary>
        public const string DdlTriggersAlters = "Altering DDL triggers";
        /// <summary>Value: "Create DDL trigger {0}"</summary>
        public const string DdlTriggersCreate = "Create DDL trigger {0}";
        /// <summary>Value: "Drop DDL trigger {0}"</summary>
        public const string DdlTriggersDrop = "Drop DDL trigger {0}";
        /// <summary>Value: "Alter DDL trigger {0}"</summary>
        public const string DdlTriggersAlter = "Alter DDL trigger {0}";
        /// <summary>Value: "Creating certificates"</summary>
        public const string CertificatesCreates = "Creating certificates";
        /// <summary>Value: "Dropping certificates"</summary>
        public const string CertificatesDrops = "Dropping certificates";
        /// <summary>Value: "Altering certificates"</summary>
        public const string CertificatesAlters = "Altering certificates";
        /// <summary>Value: "Create certificate {0}"</summary>
        public const string CertificatesCreate = "Create certificate {0}";
        /// <summary>Value: "Drop certificate {0}"</summary>
        public const string CertificatesDrop = "Drop certificate {0}";
        /// <summary>Value: "Alter certificate {0}"</summary>
        public const string CertificatesAlter = "Alter certificate {0}";
        /// <summary>Value: "Creating symmetric keys"</summary>
        public const string SymmetricKeysCreates = "Creating symmetric keys";
        /// <summary>Value: "Dropping symmetric keys"</summary>
        public const string SymmetricKeysDrops = "Dropping symmetric keys";
        /// <summary>Value: "Altering symmetric keys"</summary>
        public const string SymmetricKeysAlters = "Altering symmetric keys";
        /// <summary>Value: "Create symmetric key {0}"</summary>
        public const string SymmetricKeysCreate = "Create symmetric key {0}";
        /// <summary>Value: "Drop symmetric key {0}"</summary>
        public const string SymmetricKeysDrop = "Drop symmetric key {0}";
        /// <summary>Value: "Alter symmetric key {0}"</summary>
        public const string SymmetricKeysAlter = "Alter symmetric key {0}";
        /// <summary>Value: "Creating asymmetric keys"</summary>
        public const string AsymmetricKeysCreates = "Creating asymmetric keys";
        /// <summary>Value: "Dropping asymmetric keys"</summary>
        public const string AsymmetricKeysDrops = "Dropping asymmetric keys";
        /// <summary>Value: "Altering asymmetric keys"</summary>
        public const string AsymmetricKeysAlters = "Altering asymmetric keys";
        /// <summary>Value: "Create asymmetric key {0}"</summary>
        public const string AsymmetricKeysCreate = "Create asymmetric key {0}";
        /// <summary>Value: "Drop asymmetric key {0}"</summary>
        public const string AsymmetricKeysDrop = "Drop asymmetric key {0}";
        /// <summary>Value: "Alter asymmetric key {0}"</summary>
        public const string AsymmetricKeysAlter = "Alter asymmetric key {0}";
        /// <summary>Value: "Adding constraints to {0}"</summary>
        public const string ConstraintsAdding = "Adding constraints to {0}";
        /// <summary>Value: "Add constraint [{0}] to {1}"</summary>
        public const string ConstraintsAdd = "Add constraint [{0}] to {1}";
        /// <summary>Value: "Disabling constraints on {0}"</summary>
        public const string ConstraintsDisabling = "Disabling constraints on {0}";
        /// <summary>Value: "Enabling constraints on {0}"</summary>
        public const string ConstraintsEnabling = "Enabling constraints on {0}";
        /// <summary>Value: "Dropping constraints from {0}"</summary>
        public const string ConstraintsDropping = "Dropping constraints from {0}";
        /// <summary>Value: "Disable check constraint [{0}] on {1}"</summary>
        public const string CheckConstraintsDisable = "Disable check constraint [{0}] on {1}";
        /// <summary>Value: "Drop check constraint [{0}] from table {1}"</summary>
        public const string CheckConstraintsDrop = "Drop check constraint [{0}] from table {1}";
        /// <summary>Value: "Add unique constraint [{0}] to {1}"</summary>
        public const string UniqueConstraintsAdd = "Add unique constraint [{0}] to {1}";
        /// <summary>Value: "Drop unique constraint [{0}] from table {1}"</summary>
        public const string UniqueConstraintsDrop = "Drop unique constraint [{0}] from table {1}";
        /// <summary>Value: "Dropping foreign keys from {0}"</summary>
        public const string ForeignKeysDrops = "Dropping foreign keys from {0}";
        /// <summary>Value: "Adding foreign keys to {0}"</summary>
        public const string ForeignKeysAdding = "Adding foreign keys to {0}";
        /// <summary>Value: "Add foreign key to {0}"</summary>
        public const string ForeignKeysAdd = "Add foreign key to {0}";
        /// <summary>Value: "Drop foreign key [{0}] from table {1}"</summary>
        public const string ForeignKeysDrop = "Drop foreign key [{0}] from table {1}";
        /// <summary>Value: "Disable foreign key [{0}] on table {1}"</summary>
        public const string ForeignKeysDisable = "Disable foreign key [{0}] on table {1}";
        /// <summary>Value: "Reenable foreign key [{0}] on table {1}"</summary>
        public const string ForeignKeysReenable = "Reenable foreign key [{0}] on table {1}";
        /// <summary>Value: "Creating primary key [{0}] on {1}"</summary>
        public const string PrimaryKeysCreating = "Creating primary key [{0}] on {1}";
        /// <summary>Value: "Create primary key [{0}] on {1}"</summary>
        public const string PrimaryKeysCreate = "Create primary key [{0}] on {1}";
        /// <summary>Value: "Drop primary key [{0}] from table {1}"</summary>
        public const string PrimaryKeysDrop = "Drop primary key [{0}] from table {1}";
        /// <summary>Value: "Creating full text catalogs"</summary>
        public const string FullTextCatalogsCreates = "Creating full text catalogs";
        /// <summary>Value: "Altering full text catalog {0}"</summary>
        public const string FullTextCatalogsAltering = "Altering full text catalog {0}";
        /// <summary>Value: "Alter full text catalog {0}"</summary>
        public const string FullTextCatalogsAlter = "Alter full text catalog {0}";
        /// <summary>Value: "Dropping full text catalog {0}"</summary>
        public const string FullTextCatalogsDroppings = "Dropping full text catalog {0}";
        /// <summary>Value: "Drop full text catalog {0}"</summary>
        public const string FullTextCatalogsDrops = "Drop full text catalog {0}";
        /// <summary>Value: "Adding full text indexing to tables"</summary>
        public const string FullTextCatalogsAddingToTables = "Adding full text indexing to tables";
        /// <summary>Value: "Adding full text indexing to columns"</summary>
        public const string FullTextIndexingAddingToColumns = "Adding full text indexing to columns";
        /// <summary>Value: "Enable full text indexing"</summary>
        public const string FullTextIndexingEnable = "Enable full text indexing";
        /// <summary>Value: "Adding full text indexing"</summary>
        public const string FullTextIndexingAdd = "Adding full text indexing";
        /// <summary>Value: "Create full text catalog {0}"</summary>
        public const string FullTextCatalogsCreate = "Create full text catalog {0}";
        /// <summary>Value: "Add full text indexing to table {0}"</summary>
        public const string FullTextCatalogsAddingToTable = "Add full text indexing to table {0}";
        /// <summary>Value: "Add full text indexing to column [{0}] on {1}"</summary>
        public const string FullTextIndexingAddingToColumn = "Add full text indexing to column [{0}] on {1}";
        /// <summary>Value: "Dropping full text indexing from column [{0}] on {1}"</summary>
        public const string FullTextIndexingDroppingFromColumn = "Dropping full text indexing from column [{0}] on {1}";
        /// <summary>Value: "Drop full text indexing from column [{0}] on {1}"</summary>
        public const string FullTextIndexingDropFromColumn = "Drop full text indexing from column [{0}] on {1}";
        /// <summary>Value: "Dropping full text indexing from {0}"</summary>
        public const string FullTextIndexingDroppingFromTable = "Dropping full text indexing from {0}";
        /// <summary>Value: "Drop full text indexing from {0}"</summary>
        public const string FullTextIndexingDropFromTable = "Drop full text indexing from {0}";
        /// <summary>Value: "Disabling full text indexing"</summary>
        public const string FullTextCatalogsDisablingIndexing = "Disabling full text indexing";
        /// <summary>Value: "Disable full text indexing"</summary>
        public const string FullTextCatalogsDisableIndexing = "Disable full text indexing";
        /// <summary>Value: "Creating extended properties"</summary>
        public const string ExtendedPropertiesCreates = "Creating extended properties";
        /// <summary>Value: "Altering extended properties"</summary>
        public const string ExtendedPropertiesAlters = "Altering extended properties";
        /// <summary>Value: "Dropping extended properties"</summary>
        public const string ExtendedPropertiesDrops = "Dropping extended properties";
        /// <summary>Value: "Add database level extended property {0} on {1}"</summary>
        public const string ExtendedPropertiesDBLevelCreate = "Add database level extended property {0} on {1}";
        /// <summary>Value: "Add level {0} extended property {1} on {2}"</summary>
        public const string ExtendedPropertiesNLevelCreate = "Add level {0} extended property {1} on {2}";
        /// <summary>Value: "Alter database level extended property {0} on {1}"</summary>
        public const string ExtendedPropertiesDBLevelAlter = "Alter database level extended property {0} on {1}";
        /// <summary>Value: "Alter level {0} extended property {1} on {2}"</summary>
        public const string ExtendedPropertiesNLevelAlter = "Alter level {0} extended property {1} on {2}";
        /// <summary>Value: "Drop database extended property {0} on {1}"</summary>
        public const string ExtendedPropertiesDBLevelDrop = "Drop database extended property {0} on {1}";
        /// <summary>Value: "Drop level {0} extended property {1} on {2}"</summary>
        public const string ExtendedPropertiesNLevelDrop = "Drop level {0} extended property {1} on {2}";
        /// <summary>Value: "Creating rules"</summary>
        public const string RulesCreates = "Creating rules";
        /// <summary>Value: "Create rule {0}"</summary>
        public const string RulesCreate = "Create rule {0}";
        /// <summary>Value: "Dropping rules"</summary>
        public const string RulesDrops = "Dropping rules";
        /// <summary>Value: "Drop rule {0}"</summary>
        public const string RulesDrop = "Drop rule {0}";
        /// <summary>Value: "Alter rule {0}"</summary>
        public const string RulesAlter = "Alter rule {0}";
        /// <summary>Value: "Altering rule {0}"</summary>
        public const string RulesAlters = "Altering rule {0}";
        /// <summary>Value: "Binding rules to columns"</summary>
        public const string RulesToColumnBindings = "Binding rules to columns";
        /// <summary>Value: "Unbinding rules from columns"</summary>
        public const string RulesToColumnUnbindings = "Unbinding rules from columns";
        /// <summary>Value: "Binding rules to types"</summary>
        public const string RulesToTypeBindings = "Binding rules to types";
        /// <summary>Value: "Unbinding rules from types"</summary>
        public const string RulesToTypeUnbindings = "Unbinding rules from types";
        /// <summary>Value: "Bind rule {0} to column [{1}] on table {2}"</summary>
        public const string RulesToColumnBinding = "Bind rule {0} to column [{1}] on table {2}";
        /// <summary>Value: "Unbind rule from column [{0}] on table {1}"</summary>
        public const string RulesToColumnUnbinding = "Unbind rule from column [{0}] on table {1}";
        /// <summary>Value: "Bind rule {0} to type [{1}]"</summary>
        public const string RulesToTypeBinding = "Bind rule {0} to type [{1}]";
        /// <summary>Value: "Unbind rule from type [{0}]"</summary>
        public const string RulesToTypeUnbinding = "Unbind rule from type [{0}]";
        /// <summary>Value: "Creating defaults"</summary>
        public const string DefaultsCreates = "Creating defaults";
        /// <summary>Value: "Dropping defaults"</summary>
        public const string DefaultsDrops = "Dropping defaults";
        /// <summary>Value: "Create default {0}"</summary>
        public const string DefaultsCreate = "Create default {0}";
        /// <summary>Value: "Drop default {0}"</summary>
        public const string DefaultsDrop = "Drop default {0}";
        /// <summary>Value: "Alter default {0}"</summary>
        public const string DefaultsAlter = "Alter default {0}";
        /// <summary>Value: "Binding defaults to columns"</summary>
        public const string DefaultsToColumnBindings = "Binding defaults to columns";
        /// <summary>Value: "Binding defaults to types"</summary>
        public const string DefaultsToTypeBindings = "Binding defaults to types";
        /// <summary>Value: "Unbinding defaults from columns"</summary>
        public const string DefaultsToColumnUnbindings = "Unbinding defaults from columns";
        /// <summary>Value: "Unbinding defaults from types"</summary>
        public const string DefaultsToTypeUnbindings = "Unbinding defaults from types";
        /// <summary>Value: "Bind default {0} to column [{1}] on table {2}"</summary>
        public const string DefaultsToColumnBind = "Bind default {0} to column [{1}] on table {2}";
        /// <summary>Value: "Bind default {0} to type [{1}]"</summary>
        public const string DefaultsToTypeBinding = "Bind default {0} to type [{1}]";
        /// <summary>Value: "Unbind default from column [{0}] on table {1}"</summary>
        public const string DefaultsToColumnUnbinding = "Unbind default from column [{0}] on table {1}";
        /// <summary>Value: "Unbind default from type [{0}]"</summary>
        public const string DefaultsToTypeUnbinding = "Unbind default from type [{0}]";
        /// <summary>Value: "Drop default {0} from column [{1}] on table {2}"</summary>
        public const string DefaultsColumnDrop = "Drop default {0} from column [{1}] on table {2}";
        /// <summary>Value: "Removing schema binding from {0}"</summary>
        public const string SchemaBindingRemoving = "Removing schema binding from {0}";
        /// <summary>Value: "Remove schema binding from function {0}"</summary>
        public const string SchemaBindingRemoveFromFunction = "Remove schema binding from function {0}";
        /// <summary>Value: "Remove schema binding from view {0}"</summary>
        public const string SchemaBindingRemoveFromView = "Remove schema binding from view {0}";
        /// <summary>Value: "Creating types"</summary>
        public const string TypesCreates = "Creating types";
        /// <summary>Value: "Dropping types"</summary>
        public const string TypesDrops = "Dropping types";
        /// <summary>Value: "Unbinding types from columns"</summary>
        public const string TypesFromColumnsUnbindings = "Unbinding types from columns";
        /// <summary>Value: "Rebinding types to columns"</summary>
        public const string TypesToColumnsRebindings = "Rebinding types to columns";
        /// <summary>Value: "Create type {0}"</summary>
        public const string TypesCreate = "Create type {0}";
        /// <summary>Value: "Drop type {0}"</summary>
        public const string TypesDrop = "Drop type {0}";
        /// <summary>Value: "Alter type {0}"</summary>
        public const string TypesAlter = "Alter type {0}";
        /// <summary>Value: "Drop ROWGUIDCOL from table {0}"</summary>
        public const string RowGuidDropFromTable = "Drop ROWGUIDCOL from table {0}";
        /// <summary>Value: "Add ROWGUIDCOL to table {0}"</summary>
        public const string RowGuidAddToTable = "Add ROWGUIDCOL to table {0}";
        /// <summary>Value: "Creating {0}"</summary>
        public const string Creating = "Creating {0}";
        /// <summary>Value: "Altering {0}"</summary>
        public const string Altering = "Altering {0}";
        /// <summary>Value: "Altering {0} (this may be covered by an earlier temporal table alter)"</summary>
        public const string AlteringHistory = "Altering {0} (this may be covered by an earlier temporal table alter)";
        /// <summary>Value: "Dropping {0}"</summary>
        public const string Dropping = "Dropping {0}";
        /// <summary>Value: "Refreshing {0}"</summary>
        public const string Refreshing = "Refreshing {0}";
        /// <summary>Value: "Rebuilding {0}"</summary>
        public const string Rebuilding = "Rebuilding {0}";
        /// <summary>Value: "Create table {0}"</summary>
        public const string TableCreate = "Create table {0}";
        /// <summary>Value: "Rename table {0}"</summary>
        public const string TableRename = "Rename table {0}";
        /// <summary>Value: "Drop table {0}"</summary>
        public const string TableDrop = "Drop table {0}";
        /// <summary>Value: "Alter table {0}"</summary>
        public const string TableAlter = "Alter table {0}";
        /// <summary>Value: "Rebuild table {0}"</summary>
        public const string TableRebuild = "Rebuild table {0}";
        /// <summary>Value: "Rebuild table (Unbind CLR types) {0}"</summary>
        public const string TableRebuildWithUnbinds = "Rebuild table (Unbind CLR types) {0}";
        /// <summary>Value: "Create view {0}"</summary>
        public const string ViewCreate = "Create view {0}";
        /// <summary>Value: "Drop view {0}"</summary>
        public const string ViewDrop = "Drop view {0}";
        /// <summary>Value: "Alter view {0}"</summary>
        public const string ViewAlter = "Alter view {0}";
        /// <summary>Value: "Refresh view {0}"</summary>
        public const string ViewRefresh = "Refresh view {0}";
        /// <summary>Value: "Create function {0}"</summary>
        public const string FunctionCreate = "Create function {0}";
        /// <summary>Value: "Drop function {0}"</summary>
        public const string FunctionDrop = "Drop function {0}";
        /// <summary>Value: "Alter function {0}"</summary>
        public const string FunctionAlter = "Alter function {0}";
        /// <summary>Value: "Drop aggregate {0}"</summary>
        public const string AggregateDrop = "Drop aggregate {0}";
        /// <summary>Value: "Create procedure {0}"</summary>
        public const string ProcedureCreate = "Create procedure {0}";
        /// <summary>Value: "Alter procedure {0}"</summary>
        public const string ProcedureAlter = "Alter procedure {0}";
        /// <summary>Value: "Drop procedure {0}"</summary>
        public const string ProcedureDrop = "Drop procedure {0}";
        /// <summary>Value: "Dropping computed columns"</summary>
        public const string ComputedColumnsDrops = "Dropping computed columns";
        /// <summary>Value: "Drop computed column {0}.[{1}]"</summary>
        public const string ComputedColumnsDrop = "Drop computed column {0}.[{1}]";
        /// <summary>Value: "Dropping FILESTREAM columns"</summary>
        public const string FilestreamColumnDrops = "Dropping FILESTREAM columns";
        /// <summary>Value: "Drop FILESTREAM column {0}.[{1}]"</summary>
        public const string FilestreamColumnDrop = "Drop FILESTREAM column {0}.[{1}]";
        /// <summary>Value: "Dropping trigger {0} from {1}"</summary>
        public const string TriggerDropping = "Dropping trigger {0} from {1}";
        /// <summary>Value: "Drop trigger {0} from {1}"</summary>
        public const string TriggerDrop = "Drop trigger {0} from {1}";
        /// <summary>Value: "Creating trigger {0} on {1}"</summary>
        public const string TriggerCreating = "Creating trigger {0} on {1}";
        /// <summary>Value: "Create trigger {0} on {1}"</summary>
        public const string TriggerCreate = "Create trigger {0} on {1}";
        /// <summary>Value: "Altering trigger {0} on {1}"</summary>
        public const string TriggerAltering = "Altering trigger {0} on {1}";
        /// <summary>Value: "Alter trigger {0} on {1}"</summary>
        public const string TriggerAlter = "Alter trigger {0} on {1}";
        /// <summary>Value: "Altering trigger order for {0} on {1}"</summary>
        public const string TriggerOrderAltering = "Altering trigger order for {0} on {1}";
        /// <summary>Value: "Alter trigger order for {0} on {1}"</summary>
        public const string TriggerOrderAlter = "Alter trigger order for {0} on {1}";
        /// <summary>Value: "Dropping statistics [{0}] from {1}"</summary>
        public const string StatisticsDropping = "Dropping statistics [{0}] from {1}";
        /// <summary>Value: "Drop statistics [{0}] from {1}"</summary>
        public const string StatisticsDrop = "Drop statistics [{0}] from {1}";
        /// <summary>Value: "Creating statistics [{0}] on {1}"</summary>
        public const string StatisticsCreating = "Creating statistics [{0}] on {1}";
        /// <summary>Value: "Create statistics [{0}] on {1}"</summary>
        public const string StatisticsCreate = "Create statistics [{0}] on {1}";
        /// <summary>Value: "Dropping index [{0}] from {1}"</summary>
        public const string IndexesDropping = "Dropping index [{0}] from {1}";
        /// <summary>Value: "Drop index [{0}] from {1}"</summary>
        public const string IndexesDrop = "Drop index [{0}] from {1}";
        /// <summary>Value: "Creating index [{0}] on {1}"</summary>
        public const string IndexesCreating = "Creating index [{0}] on {1}";
        /// <summary>Value: "Create index [{0}] on {1}"</summary>
        public const string IndexesCreate = "Create index [{0}] on {1}";
        /// <summary>Value: "Dropping XML index [{0}] from {1}"</summary>
        public const string XmlIndexesDropping = "Dropping XML index [{0}] from {1}";
        /// <summary>Value: "Drop XML index [{0}] from {1}"</summary>
        public const string XmlIndexesDrop = "Drop XML index [{0}] from {1}";
        /// <summary>Value: "Altering database level permissions on {0}"</summary>
        public const string DatabaseLevelPermissionAltering = "Altering database level permissions on {0}";
        /// <summary>Value: "Alter database level permissions on {0}"</summary>
        public const string DatabaseLevelPermissionAlter = "Alter database level permissions on {0}";
        /// <summary>Value: "Alter permissions on {0}"</summary>
        public const string PermissionAlter = "Alter permissions on {0}";
        /// <summary>Value: "Restore permissions on {0}"</summary>
        public const string PermissionsRestore = "Restore permissions on {0}";
        /// <summary>Value: "Unbind user defined type [{0}] from column [{1}] on table {2}"</summary>
        public const string UDTsUnbind = "Unbind user defined type [{0}] from column [{1}] on table {2}";
        /// <summary>Value: "Rebind user defined type [{0}] to column [{1}] on table {2}"</summary>
        public const string UDTsRebind = "Rebind user defined type [{0}] to column [{1}] on table {2}";
        /// <summary>Value: "Calculating work to do"</summary>
        public const string CalculatingWork = "Calculating work to do";
        /// <summary>Value: "Generating SQL"</summary>
        public const string GeneratingSQL = "Generating SQL";
        /// <summary>Value: "Certificate {0}"</summary>
        public const string Certificate = "Certificate {0}";
        /// <summary>Value: "Subject: "</summary>
        public const string CertificateSubject = "Subject: ";
        /// <summary>Value: "Thumbprint: "</summary>
        public const string CertificateThumbprint = "Thumbprint: ";
        /// <summary>Value: "Start date: "</summary>
        public const string CertificateStartDate = "Start date: ";
        /// <summary>Value: "Expiry date: "</summary>
        public const string CertificateExpiryDate = "Expiry date: ";
        /// <summary>Value: "Issuer: "</summary>
        public const string CertificateIssuer = "Issuer: ";
        /// <summary>Value: "Private key encryption: "</summary>
        public const string CertificatePrivateKeyEncryption = "Private key encryption: ";
        /// <summary>Value: "Active for dialog: "</summary>
        public const string CertificateActiveForDialog = "Active for dialog: ";
        /// <summary>Value: "ON"</summary>
        public const string CertificateON = "ON";
        /// <summary>Value: "OFF"</summary>
        public const string CertificateOFF = "OFF";
        /// <summary>Value: "This certificate cannot be synchronized."</summary>
        public const string CertificateCannotSync = "This certificate cannot be synchronized.";
        /// <summary>Value: "No private key"</summary>
        public const string CertificateKEncNA = "No private key";
        /// <summary>Value: "Encrypted by password"</summary>
        public const string CertificateKEncPW = "Encrypted by password";
        /// <summary>Value: "Encrypted by master key"</summary>
        public const string CertificateKEncMK = "Encrypted by master key";
        /// <summary>Value: "Encrypted by service master key"</summary>
        public const string CertificateKEncSK = "Encrypted by service master key";
        /// <summary>Value: "Asymmetric key {0}"</summary>
        public const string AsymmetricKey = "Asymmetric key {0}";
        /// <summary>Value: "Thumbprint: "</summary>
        public const string AsymmetricKeyThumbprint = "Thumbprint: ";
        /// <summary>Value: "Private key encryption type: "</summary>
        public const string AsymmetricKeyKeyEncType = "Private key encryption type: ";
        /// <summary>Value: "Key encryption algorithm: "</summary>
        public const string AsymmetricKeyKeyEncAlg = "Key encryption algorithm: ";
        /// <summary>Value: "Key length: "</summary>
        public const string AsymmetricKeyKelLen = "Key length: ";
        /// <summary>Value: "This asymmetric key cannot be synchronized."</summary>
        public const string AsymmetricKeyCannotSync = "This asymmetric key cannot be synchronized.";
        /// <summary>Value: "Authorization: "</summary>
        public const string CertsAndKeysAuthorization = "Authorization: ";
        /// <summary>Value: "Symmetric key {0}"</summary>
        public const string SymmetricKey = "Symmetric key {0}";
        /// <summary>Value: "Key GUID: "</summary>
        public const string SymmetricKeyKeyGuid = "Key GUID: ";
        /// <summary>Value: "Key length: "</summary>
        public const string SymmetricKeyLength = "Key length: ";
        /// <summary>Value: "Key algorithm: "</summary>
        public const string SymmetricKeyAlgorithm = "Key algorithm: ";
        /// <summary>Value: "Creation date: "</summary>
        public const string SymmetricKeyCreateDate = "Creation date: ";
        /// <summary>Value: "Modification date: "</summary>
        public const string SymmetricKeyModificationDate = "Modification date: ";
        /// <summary>Value: "This symmetric key cannot be synchronized."</summary>
        public const string SymmetricKeyCannotSync = "This symmetric key cannot be synchronized.";
        /// <summary>Value: "Alter full text stoplist {0}"</summary>
        public const string FullTextStoplistsAlter = "Alter full text stoplist {0}";
        /// <summary>Value: "Altering full text stoplist {0}"</summary>
        public const string FullTextStoplistsAltering = "Altering full text stoplist {0}";
        /// <summary>Value: "Create full text stoplist {0}"</summary>
        public const string FullTextStoplistsCreate = "Create full text stoplist {0}";
        /// <summary>Value: "Creating full text stoplists"</summary>
        public const string FullTextStoplistsCreates = "Creating full text stoplists";
        /// <summary>Value: "Drop full text stoplist {0}"</summary>
        public const string FullTextStoplistsDrop = "Drop full text stoplist {0}";
        /// <summary>Value: "Dropping full text stoplist {0}"</summary>
        public const string FullTextStoplistsDropping = "Dropping full text stoplist {0}";
        /// <summary>Value: "Drop spatial index [{0}] from {1}"</summary>
        public const string SpatialIndexesDrop = "Drop spatial index [{0}] from {1}";
        /// <summary>Value: "Dropping spatial index [{0}] from {1}"</summary>
        public const string SpatialIndexesDropping = "Dropping spatial index [{0}] from {1}";
        /// <summary>Value: "Alter full text indexing on {0}"</summary>
        public const string FullTextIndexesAlter = "Alter full text indexing on {0}";
        /// <summary>Value: "Altering full text indexing on {0}"</summary>
        public const string FullTextIndexesAltering = "Altering full text indexing on {0}";
        /// <summary>Value: "Alter authorization on {0}"</summary>
        public const string SchemaAuthAlter = "Alter authorization on {0}";
        /// <summary>Value: "Altering schema object authorizations"</summary>
        public const string SchemaAuthAlters = "Altering schema object authorizations";
        /// <summary>Value: "Enable change tracking on table {0}"</summary>
        public const string TableChangeTrackingEnable = "Enable change tracking on table {0}";
        /// <summary>Value: "Enabling table change tracking"</summary>
        public const string TableChangeTrackingEnables = "Enabling table change tracking";
        /// <summary>Value: "Disable change tracking on table {0}"</summary>
        public const string TableChangeTrackingDisable = "Disable change tracking on table {0}";
        /// <summary>Value: "Disabling table change tracking"</summary>
        public const string TableChangeTrackingDisables = "Disabling table change tracking";
        /// <summary>Value: "Alter change tracking on table {0}"</summary>
        public const string TableChangeTrackingAlter = "Alter change tracking on table {0}";
        /// <summary>Value: " a database with the schema represented by"</summary>
        public const string ScriptHeaderFolderDatabaseFakedOut = " a database with the schema represented by";
        /// <summary>Value: ". The scripts folder will not be modified."</summary>
        public const string ScriptHeaderScriptsFolderNotModified = ". The scripts folder will not be modified.";
        /// <summary>Value: "Altering permissions on {0}"</summary>
        public const string PermissionsAlter = "Altering permissions on {0}";
        /// <summary>Value: "If using source control you can delete deprecated XML File {0} from the repository"</summary>
        public const string OldXmlFileDelete = "If using source control you can delete deprecated XML File {0} from the repository";
        /// <summary>Value: "If using source control please add new XML file {0} to the repository"</summary>
        public const string NewXmlFileCreate = "If using source control please add new XML file {0} to the repository";
        /// <summary>Value: "Custom script {0}"</summary>
        public const string CustomScript = "Custom script {0}";
        /// <summary>Value: "/*\r\n{0} of custom script {1} migrating from version {2} to version {3}\r\n*/"</summary>
        public const string CustomScriptHeader = "/*\r\n{0} of custom script {1} migrating from version {2} to version {3}\r\n*/";
        /// <summary>Value: "/*\r\n{0} of ZalriLio SQL Source Control versioning database-level extended properties.\r\n*/"</summary>
        public const string ExtendedPropertiesHeader = "/*\r\n{0} of ZalriLio SQL Source Control versioning database-level extended properties.\r\n*/";
        /// <summary>Value: "/*\r\nRun this script on{4}:\r\n\r\n        {0}    -  This database will be modified{5}\r\n\r\nto synchronize it with{6}:\r\n\r\n        {1}\r\n\r\nYou are recommended to back up your database before running this script\r\n\r\nScript created by {2} from ZalriLio Software Ltd at {3}\r\n\r\n*/"</summary>
        public const string ScriptHeader = "/*\r\nRun this script on{4}:\r\n\r\n        {0}    -  This database will be modified{5}\r\n\r\nto synchronize it with{6}:\r\n\r\n        {1}\r\n\r\nYou are recommended to back up your database before running this script\r\n\r\nScript created by {2} from ZalriLio Software Ltd at {3}\r\n\r\n*/";
        /// <summary>Value: "Alter sequence {0}"</summary>
        public const string SequenceAlter = "Alter sequence {0}";
        /// <summary>Value: "Altering sequences"</summary>
        public const string SequenceAlters = "Altering sequences";
        /// <summary>Value: "Create sequence {0}"</summary>
        public const string SequenceCreate = "Create sequence {0}";
        /// <summary>Value: "Creating sequences"</summary>
        public const string SequenceCreates = "Creating sequences";
        /// <summary>Value: "Drop sequence {0}"</summary>
        public const string SequenceDrop = "Drop sequence {0}";
        /// <summary>Value: "Dropping sequences"</summary>
        public const string SequenceDrops = "Dropping sequences";
        /// <summary>Value: "Alter search property list {0}"</summary>
        public const string SearchPropertyListAlter = "Alter search property list {0}";
        /// <summary>Value: "Altering search property lists"</summary>
        public const string SearchPropertyListAlters = "Altering search property lists";
        /// <summary>Value: "Create search property list {0}"</summary>
        public const string SearchPropertyListCreate = "Create search property list {0}";
        /// <summary>Value: "Creating search property lists"</summary>
        public const string SearchPropertyListCreates = "Creating search property lists";
        /// <summary>Value: "Drop search property list {0}"</summary>
        public const string SearchPropertyListDrop = "Drop search property list {0}";
        /// <summary>Value: "Dropping search property lists"</summary>
        public const string SearchPropertyListDrops = "Dropping search property lists";
        /// <summary>Value: "Setting lock escalation on table {0}"</summary>
        public const string TableLockEscalationSet = "Setting lock escalation on table {0}";
        /// <summary>Value: "Adding selective XML indexes"</summary>
        public const string SelectiveXmlIndexAdd = "Adding selective XML indexes";
        /// <summary>Value: "Enable selective XML indexes"</summary>
        public const string SelectiveXmlIndexEnable = "Enable selective XML indexes";
        /// <summary>Value: "Creating security policies"</summary>
        public const string SecurityPolicyCreates = "Creating security policies";
        /// <summary>Value: "Creating security policy {0}"</summary>
        public const string SecurityPolicyCreate = "Creating security policy {0}";
        /// <summary>Value: "Dropping security policies"</summary>
        public const string SecurityPolicyDrops = "Dropping security policies";
        /// <summary>Value: "Dropping security policy {0}"</summary>
        public const string SecurityPolicyDrop = "Dropping security policy {0}";
        /// <summary>Value: "Altering security policies"</summary>
        public const string SecurityPolicyAlters = "Altering security policies";
        /// <summary>Value: "Altering security policy {0}"</summary>
        public const string SecurityPolicyAlter = "Altering security policy {0}";
        /// <summary>Value: "Encrypted by Other Encryption (e.g. Hardware Crypto Device)"</summary>
        public const string CertificateKEncUnk = "Encrypted by Other Encryption (e.g. Hardware Crypto Device)";

        #region LookupFromString
        /// <summary>
        /// Maps each constant's member name to its text so that callers holding only a key string
        /// can reach the same texts as callers using the constants directly. It is assigned once,
        /// in the static constructor, and never replaced afterwards. Keys are compared with the
        /// default string comparer of Dictionary, which is ordinal and case-sensitive. So
        /// "TableDrop" is found but "tabledrop" is not.
        /// </summary>
        private static readonly ReadOnlyDictionary<string, string> s_KeyLookup;

        /// <summary>
        /// The runtime runs this constructor once, before the first use of any non-const static
        /// member. That means the first call to GetString or the first read of s_KeyLookup. The
        /// runtime guarantees that only one thread runs it. Reading a const field does not trigger
        /// it, because the compiler copies const values into the calling code. Code that only uses
        /// the constants never pays for building the table. Rebuilding the assembly alone does not
        /// change the text seen by other assemblies that read these constants; they keep the copied
        /// value until they are rebuilt too.
        /// </summary>
        static SqlScriptStrings() // Create a static dictionary
        {
            // The collection initializer adds each pair with Dictionary.Add, which throws if the
            // same key appears twice. An exception here surfaces as a TypeInitializationException,
            // and every later use of the class fails the same way for the life of the process.
            // Every new constant needs a matching entry here, keyed by its exact member name.
            // Without one, GetString returns null for that name even though the constant exists.
            // Entries use the constants rather than repeating the literal text, so the looked-up
            // value always matches the constant. Some texts appear under more than one key, for
            // example "Thumbprint: " and "Key length: ". That is allowed, because only keys must
            // be unique.
            s_KeyLookup = new ReadOnlyDictionary<string, string>(new Dictionary<string, string> {
                {"MessageTypesCreates", MessageTypesCreates},
                {"MessageTypesDrops", MessageTypesDrops},
                {"MessageTypesAlters", MessageTypesAlters},
                {"MessageTypesCreate", MessageTypesCreate},
                {"MessageTypesDrop", MessageTypesDrop},
                {"MessageTypesAlter", MessageTypesAlter},
                {"ContractsCreates", ContractsCreates},
                {"ContractsDrops", ContractsDrops},
                {"ContractsAlters", ContractsAlters},
                {"ContractsCreate", ContractsCreate},
                {"ContractsDrop", ContractsDrop},
                {"ContractsAlter", ContractsAlter},
                {"QueuesCreates", QueuesCreates},
                {"QueuesDrops", QueuesDrops},
                {"QueuesAlters", QueuesAlters},
                {"QueuesCreate", QueuesCreate},
                {"QueuesDrop", QueuesDrop},
                {"QueuesAlter", QueuesAlter},
                {"EventNotificationsCreates", EventNotificationsCreates},
                {"EventNotificationsDrops", EventNotificationsDrops},
                {"EventNotificationsAlters", EventNotificationsAlters},
                {"EventNotificationsCreate", EventNotificationsCreate},
                {"EventNotificationsCreateOnQueue", EventNotificationsCreateOnQueue},
                {"EventNotificationsDrop", EventNotificationsDrop},
                {"EventNotificationsAlter", EventNotificationsAlter},
                {"RoutesCreates", RoutesCreates},
                {"RoutesDrops", RoutesDrops},
                {"RoutesAlters", RoutesAlters},
                {"RoutesCreate", RoutesCreate},
                {"RoutesDrop", RoutesDrop},
                {"RoutesAlter", RoutesAlter},
                {"ServicesCreates", ServicesCreates},
                {"ServicesDrops", ServicesDrops},
                {"ServicesAlters", ServicesAlters},
                {"ServicesCreate", ServicesCreate},
                {"ServicesDrop", ServicesDrop},
                {"ServicesAlter", ServicesAlter},
                {"ServiceBindingsCreates", ServiceBindingsCreates},
                {"ServiceBindingsDrops", ServiceBindingsDrops},
                {"ServiceBindingsAlters", ServiceBindingsAlters},
                {"ServiceBindingsCreate", ServiceBindingsCreate},
                {"ServiceBindingsDrop", ServiceBindingsDrop},
                {"ServiceBindingsAlter", ServiceBindingsAlter},
                {"ClrAssemblysCreates", ClrAssemblysCreates},
                {"ClrAssemblysDrops", ClrAssemblysDrops},
                {"ClrAssemblysAlters", ClrAssemblysAlters},
                {"ClrAssemblysCreate", ClrAssemblysCreate},
                {"ClrAssemblysDrop", ClrAssemblysDrop},
                {"ClrAssemblysAlter", ClrAssemblysAlter},
                {"SynonymsCreates", SynonymsCreates},
                {"SynonymsDrops", SynonymsDrops},
                {"SynonymsCreate", SynonymsCreate},
                {"SynonymsDrop", SynonymsDrop},
                {"SynonymsAlter", SynonymsAlter},
                {"XMLSchemaCollectionsCreates", XMLSchemaCollectionsCreates},
                {"XMLSchemaCollectionsDrops", XMLSchemaCollectionsDrops},
                {"XMLSchemaCollectionsAlters", XMLSchemaCollectionsAlters},
                {"XMLSchemaCollectionsCreate", XMLSchemaCollectionsCreate},
                {"XMLSchemaCollectionsDrop", XMLSchemaCollectionsDrop},
                {"XMLSchemaCollectionsAlter", XMLSchemaCollectionsAlter},
                {"XMLSchemaCollectionsUnbindField", XMLSchemaCollectionsUnbindField},
                {"XMLSchemaCollectionsRebindField", XMLSchemaCollectionsRebindField},
                {"RolesDrops", RolesDrops},
                {"RolesAlter", RolesAlter},
                {"RolesCreate", RolesCreate},
                {"RolesMemberAlter", RolesMemberAlter},
                {"RolesMemberAltering", RolesMemberAltering},
                {"RolesDrop", RolesDrop},
                {"RolesCreating", RolesCreating},
                {"UsersDrops", UsersDrops},
                {"UsersCreate", UsersCreate},
                {"UsersAlter", UsersAlter},
                {"UsersDrop", UsersDrop},
                {"SchemataDrops", SchemataDrops},
                {"SchemataCreates", SchemataCreates},
                {"SchemataAlters", SchemataAlters},
                {"SchemaDrop", SchemaDrop},
                {"SchemaCreate", SchemaCreate},
                {"SchemaAlter", SchemaAlter},
                {"PartitionFunctionsCreates", PartitionFunctionsCreates},
                {"PartitionFunctionsDrops", PartitionFunctionsDrops},
                {"PartitionFunctionsAlters", PartitionFunctionsAlters},
                {"PartitionFunctionsCreate", PartitionFunctionsCreate},
                {"PartitionFunctionsDrop", PartitionFunctionsDrop},
                {"PartitionFunctionsAlter", PartitionFunctionsAlter},
                {"PartitionSchemesCreates", PartitionSchemesCreates},
                {"PartitionSchemesDrops", PartitionSchemesDrops},
                {"PartitionSchemesCreate", PartitionSchemesCreate},
                {"PartitionSchemesDrop", PartitionSchemesDrop},
                {"PartitionSchemesAlter", PartitionSchemesAlter},
                {"TableAlterRowguid", TableAlterRowguid},
                {"DdlTriggersCreates", DdlTriggersCreates},
                {"DdlTriggersDisabling", DdlTriggersDisabling},
                {"DdlTriggersReenabling", DdlTriggersReenabling},
                {"DdlTriggersDisable", DdlTriggersDisable},
                {"DdlTriggersReenable", DdlTriggersReenable},
                {"DdlTriggersDrops", DdlTriggersDrops},
                {"DdlTriggersAlters", DdlTriggersAlters},
                {"DdlTriggersCreate", DdlTriggersCreate},
                {"DdlTriggersDrop", DdlTriggersDrop},
                {"DdlTriggersAlter", DdlTriggersAlter},
                {"CertificatesCreates", CertificatesCreates},
                {"CertificatesDrops", CertificatesDrops},
                {"CertificatesAlters", CertificatesAlters},
                {"CertificatesCreate", CertificatesCreate},
                {"CertificatesDrop", CertificatesDrop},
                {"CertificatesAlter", CertificatesAlter},
                {"SymmetricKeysCreates", SymmetricKeysCreates},
                {"SymmetricKeysDrops", SymmetricKeysDrops},
                {"SymmetricKeysAlters", SymmetricKeysAlters},
                {"SymmetricKeysCreate", SymmetricKeysCreate},
                {"SymmetricKeysDrop", SymmetricKeysDrop},
                {"SymmetricKeysAlter", SymmetricKeysAlter},
                {"AsymmetricKeysCreates", AsymmetricKeysCreates},
                {"AsymmetricKeysDrops", AsymmetricKeysDrops},
                {"AsymmetricKeysAlters", AsymmetricKeysAlters},
                {"AsymmetricKeysCreate", AsymmetricKeysCreate},
                {"AsymmetricKeysDrop", AsymmetricKeysDrop},
                {"AsymmetricKeysAlter", AsymmetricKeysAlter},
                {"ConstraintsAdding", ConstraintsAdding},
                {"ConstraintsAdd", ConstraintsAdd},
                {"ConstraintsDisabling", ConstraintsDisabling},
                {"ConstraintsEnabling", ConstraintsEnabling},
                {"ConstraintsDropping", ConstraintsDropping},
                {"CheckConstraintsDisable", CheckConstraintsDisable},
                {"CheckConstraintsDrop", CheckConstraintsDrop},
                {"UniqueConstraintsAdd", UniqueConstraintsAdd},
                {"UniqueConstraintsDrop", UniqueConstraintsDrop},
                {"ForeignKeysDrops", ForeignKeysDrops},
                {"ForeignKeysAdding", ForeignKeysAdding},
                {"ForeignKeysAdd", ForeignKeysAdd},
                {"ForeignKeysDrop", ForeignKeysDrop},
                {"ForeignKeysDisable", ForeignKeysDisable},
                {"ForeignKeysReenable", ForeignKeysReenable},
                {"PrimaryKeysCreating", PrimaryKeysCreating},
                {"PrimaryKeysCreate", PrimaryKeysCreate},
                {"PrimaryKeysDrop", PrimaryKeysDrop},
                {"FullTextCatalogsCreates", FullTextCatalogsCreates},
                {"FullTextCatalogsAltering", FullTextCatalogsAltering},
                {"FullTextCatalogsAlter", FullTextCatalogsAlter},
                {"FullTextCatalogsDroppings", FullTextCatalogsDroppings},
                {"FullTextCatalogsDrops", FullTextCatalogsDrops},
                {"FullTextCatalogsAddingToTables", FullTextCatalogsAddingToTables},
                {"FullTextIndexingAddingToColumns", FullTextIndexingAddingToColumns},
                {"FullTextIndexingEnable", FullTextIndexingEnable},
                {"FullTextIndexingAdd", FullTextIndexingAdd},
                {"FullTextCatalogsCreate", FullTextCatalogsCreate},
                {"FullTextCatalogsAddingToTable", FullTextCatalogsAddingToTable},
                {"FullTextIndexingAddingToColumn", FullTextIndexingAddingToColumn},
                {"FullTextIndexingDroppingFromColumn", FullTextIndexingDroppingFromColumn},
                {"FullTextIndexingDropFromColumn", FullTextIndexingDropFromColumn},
                {"FullTextIndexingDroppingFromTable", FullTextIndexingDroppingFromTable},
                {"FullTextIndexingDropFromTable", FullTextIndexingDropFromTable},
                {"FullTextCatalogsDisablingIndexing", FullTextCatalogsDisablingIndexing},
                {"FullTextCatalogsDisableIndexing", FullTextCatalogsDisableIndexing},
                {"ExtendedPropertiesCreates", ExtendedPropertiesCreates},
                {"ExtendedPropertiesAlters", ExtendedPropertiesAlters},
                {"ExtendedPropertiesDrops", ExtendedPropertiesDrops},
                {"ExtendedPropertiesDBLevelCreate", ExtendedPropertiesDBLevelCreate},
                {"ExtendedPropertiesNLevelCreate", ExtendedPropertiesNLevelCreate},
                {"ExtendedPropertiesDBLevelAlter", ExtendedPropertiesDBLevelAlter},
                {"ExtendedPropertiesNLevelAlter", ExtendedPropertiesNLevelAlter},
                {"ExtendedPropertiesDBLevelDrop", ExtendedPropertiesDBLevelDrop},
                {"ExtendedPropertiesNLevelDrop", ExtendedPropertiesNLevelDrop},
                {"RulesCreates", RulesCreates},
                {"RulesCreate", RulesCreate},
                {"RulesDrops", RulesDrops},
                {"RulesDrop", RulesDrop},
                {"RulesAlter", RulesAlter},
                {"RulesAlters", RulesAlters},
                {"RulesToColumnBindings", RulesToColumnBindings},
                {"RulesToColumnUnbindings", RulesToColumnUnbindings},
                {"RulesToTypeBindings", RulesToTypeBindings},
                {"RulesToTypeUnbindings", RulesToTypeUnbindings},
                {"RulesToColumnBinding", RulesToColumnBinding},
                {"RulesToColumnUnbinding", RulesToColumnUnbinding},
                {"RulesToTypeBinding", RulesToTypeBinding},
                {"RulesToTypeUnbinding", RulesToTypeUnbinding},
                {"DefaultsCreates", DefaultsCreates},
                {"DefaultsDrops", DefaultsDrops},
                {"DefaultsCreate", DefaultsCreate},
                {"DefaultsDrop", DefaultsDrop},
                {"DefaultsAlter", DefaultsAlter},
                {"DefaultsToColumnBindings", DefaultsToColumnBindings},
                {"DefaultsToTypeBindings", DefaultsToTypeBindings},
                {"DefaultsToColumnUnbindings", DefaultsToColumnUnbindings},
                {"DefaultsToTypeUnbindings", DefaultsToTypeUnbindings},
                {"DefaultsToColumnBind", DefaultsToColumnBind},
                {"DefaultsToTypeBinding", DefaultsToTypeBinding},
                {"DefaultsToColumnUnbinding", DefaultsToColumnUnbinding},
                {"DefaultsToTypeUnbinding", DefaultsToTypeUnbinding},
                {"DefaultsColumnDrop", DefaultsColumnDrop},
                {"SchemaBindingRemoving", SchemaBindingRemoving},
                {"SchemaBindingRemoveFromFunction", SchemaBindingRemoveFromFunction},
                {"SchemaBindingRemoveFromView", SchemaBindingRemoveFromView},
                {"TypesCreates", TypesCreates},
                {"TypesDrops", TypesDrops},
                {"TypesFromColumnsUnbindings", TypesFromColumnsUnbindings},
                {"TypesToColumnsRebindings", TypesToColumnsRebindings},
                {"TypesCreate", TypesCreate},
                {"TypesDrop", TypesDrop},
                {"TypesAlter", TypesAlter},
                {"RowGuidDropFromTable", RowGuidDropFromTable},
                {"RowGuidAddToTable", RowGuidAddToTable},
                {"Creating", Creating},
                {"Altering", Altering},
                {"AlteringHistory", AlteringHistory},
                {"Dropping", Dropping},
                {"Refreshing", Refreshing},
                {"Rebuilding", Rebuilding},
                {"TableCreate", TableCreate},
                {"TableRename", TableRename},
                {"TableDrop", TableDrop},
                {"TableAlter", TableAlter},
                {"TableRebuild", TableRebuild},
                {"TableRebuildWithUnbinds", TableRebuildWithUnbinds},
                {"ViewCreate", ViewCreate},
                {"ViewDrop", ViewDrop},
                {"ViewAlter", ViewAlter},
                {"ViewRefresh", ViewRefresh},
                {"FunctionCreate", FunctionCreate},
                {"FunctionDrop", FunctionDrop},
                {"FunctionAlter", FunctionAlter},
                {"AggregateDrop", AggregateDrop},
                {"ProcedureCreate", ProcedureCreate},
                {"ProcedureAlter", ProcedureAlter},
                {"ProcedureDrop", ProcedureDrop},
                {"ComputedColumnsDrops", ComputedColumnsDrops},
                {"ComputedColumnsDrop", ComputedColumnsDrop},
                {"FilestreamColumnDrops", FilestreamColumnDrops},
                {"FilestreamColumnDrop", FilestreamColumnDrop},
                {"TriggerDropping", TriggerDropping},
                {"TriggerDrop", TriggerDrop},
                {"TriggerCreating", TriggerCreating},
                {"TriggerCreate", TriggerCreate},
                {"TriggerAltering", TriggerAltering},
                {"TriggerAlter", TriggerAlter},
                {"TriggerOrderAltering", TriggerOrderAltering},
                {"TriggerOrderAlter", TriggerOrderAlter},
                {"StatisticsDropping", StatisticsDropping},
                {"StatisticsDrop", StatisticsDrop},
                {"StatisticsCreating", StatisticsCreating},
                {"StatisticsCreate", StatisticsCreate},
                {"IndexesDropping", IndexesDropping},
                {"IndexesDrop", IndexesDrop},
                {"IndexesCreating", IndexesCreating},
                {"IndexesCreate", IndexesCreate},
                {"XmlIndexesDropping", XmlIndexesDropping},
                {"XmlIndexesDrop", XmlIndexesDrop},
                {"DatabaseLevelPermissionAltering", DatabaseLevelPermissionAltering},
                {"DatabaseLevelPermissionAlter", DatabaseLevelPermissionAlter},
                {"PermissionAlter", PermissionAlter},
                {"PermissionsRestore", PermissionsRestore},
                {"UDTsUnbind", UDTsUnbind},
                {"UDTsRebind", UDTsRebind},
                {"CalculatingWork", CalculatingWork},
                {"GeneratingSQL", GeneratingSQL},
                {"Certificate", Certificate},
                {"CertificateSubject", CertificateSubject},
                {"CertificateThumbprint", CertificateThumbprint},
                {"CertificateStartDate", CertificateStartDate},
                {"CertificateExpiryDate", CertificateExpiryDate},
                {"CertificateIssuer", CertificateIssuer},
                {"CertificatePrivateKeyEncryption", CertificatePrivateKeyEncryption},
                {"CertificateActiveForDialog", CertificateActiveForDialog},
                {"CertificateON", CertificateON},
                {"CertificateOFF", CertificateOFF},
                {"CertificateCannotSync", CertificateCannotSync},
                {"CertificateKEncNA", CertificateKEncNA},
                {"CertificateKEncPW", CertificateKEncPW},
                {"CertificateKEncMK", CertificateKEncMK},
                {"CertificateKEncSK", CertificateKEncSK},
                {"AsymmetricKey", AsymmetricKey},
                {"AsymmetricKeyThumbprint", AsymmetricKeyThumbprint},
                {"AsymmetricKeyKeyEncType", AsymmetricKeyKeyEncType},
                {"AsymmetricKeyKeyEncAlg", AsymmetricKeyKeyEncAlg},
                {"AsymmetricKeyKelLen", AsymmetricKeyKelLen},
                {"AsymmetricKeyCannotSync", AsymmetricKeyCannotSync},
                {"CertsAndKeysAuthorization", CertsAndKeysAuthorization},
                {"SymmetricKey", SymmetricKey},
                {"SymmetricKeyKeyGuid", SymmetricKeyKeyGuid},
                {"SymmetricKeyLength", SymmetricKeyLength},
                {"SymmetricKeyAlgorithm", SymmetricKeyAlgorithm},
                {"SymmetricKeyCreateDate", SymmetricKeyCreateDate},
                {"SymmetricKeyModificationDate", SymmetricKeyModificationDate},
                {"SymmetricKeyCannotSync", SymmetricKeyCannotSync},
                {"FullTextStoplistsAlter", FullTextStoplistsAlter},
                {"FullTextStoplistsAltering", FullTextStoplistsAltering},
                {"FullTextStoplistsCreate", FullTextStoplistsCreate},
                {"FullTextStoplistsCreates", FullTextStoplistsCreates},
                {"FullTextStoplistsDrop", FullTextStoplistsDrop},
                {"FullTextStoplistsDropping", FullTextStoplistsDropping},
                {"SpatialIndexesDrop", SpatialIndexesDrop},
                {"SpatialIndexesDropping", SpatialIndexesDropping},
                {"FullTextIndexesAlter", FullTextIndexesAlter},
                {"FullTextIndexesAltering", FullTextIndexesAltering},
                {"SchemaAuthAlter", SchemaAuthAlter},
                {"SchemaAuthAlters", SchemaAuthAlters},
                {"TableChangeTrackingEnable", TableChangeTrackingEnable},
                {"TableChangeTrackingEnables", TableChangeTrackingEnables},
                {"TableChangeTrackingDisable", TableChangeTrackingDisable},
                {"TableChangeTrackingDisables", TableChangeTrackingDisables},
                {"TableChangeTrackingAlter", TableChangeTrackingAlter},
                {"ScriptHeaderFolderDatabaseFakedOut", ScriptHeaderFolderDatabaseFakedOut},
                {"ScriptHeaderScriptsFolderNotModified", ScriptHeaderScriptsFolderNotModified},
                {"PermissionsAlter", PermissionsAlter},
                {"OldXmlFileDelete", OldXmlFileDelete},
                {"NewXmlFileCreate", NewXmlFileCreate},
                {"CustomScript", CustomScript},
                {"CustomScriptHeader", CustomScriptHeader},
                {"ExtendedPropertiesHeader", ExtendedPropertiesHeader},
                {"ScriptHeader", ScriptHeader},
                {"SequenceAlter", SequenceAlter},
                {"SequenceAlters", SequenceAlters},
                {"SequenceCreate", SequenceCreate},
                {"SequenceCreates", SequenceCreates},
                {"SequenceDrop", SequenceDrop},
                {"SequenceDrops", SequenceDrops},
                {"SearchPropertyListAlter", SearchPropertyListAlter},
                {"SearchPropertyListAlters", SearchPropertyListAlters},
                {"SearchPropertyListCreate", SearchPropertyListCreate},
                {"SearchPropertyListCreates", SearchPropertyListCreates},
                {"SearchPropertyListDrop", SearchPropertyListDrop},
                {"SearchPropertyListDrops", SearchPropertyListDrops},
                {"TableLockEscalationSet", TableLockEscalationSet},
                {"SelectiveXmlIndexAdd", SelectiveXmlIndexAdd},
                {"SelectiveXmlIndexEnable", SelectiveXmlIndexEnable},
                {"SecurityPolicyCreates", SecurityPolicyCreates},
                {"SecurityPolicyCreate", SecurityPolicyCreate},
                {"SecurityPolicyDrops", SecurityPolicyDrops},
                {"SecurityPolicyDrop", SecurityPolicyDrop},
                {"SecurityPolicyAlters", SecurityPolicyAlters},
                {"SecurityPolicyAlter", SecurityPolicyAlter},
                {"CertificateKEncUnk", CertificateKEncUnk},
            });
        }

        /// <summary>
        /// Returns the text stored under the given member name, or null when no entry has that
        /// name. Callers must check for null before formatting or displaying the result. Many texts
        /// contain placeholders such as {0} and {1} that the caller fills with string.Format. For
        /// example, GetString("TableDrop") gives "Drop table {0}", and formatting that with
        /// "[dbo].[T]" gives "Drop table [dbo].[T]". A null key throws NullReferenceException at
        /// the Replace call rather than returning null.
        /// </summary>
        public static string GetString(string key)
        {
            // Spaces in the key are turned into underscores before the lookup, so "Table Drop" is
            // looked up as "Table_Drop". None of the keys in the table contains an underscore or a
            // space, so a key changed by this step finds no entry and the method returns null.
            // Only a key spelled exactly like a member name, with matching case, finds its text.
            key = key.Replace(" ", "_");
            // The key is checked first so that a missing key yields null instead of the
            // KeyNotFoundException the indexer would throw. The table is filled only in the static
            // constructor and not changed afterwards here, so the entry cannot disappear between
            // the check and the read.
            if (s_KeyLookup.ContainsKey(key))
                return s_KeyLookup[key];
            // Reached for any key with no entry, including an empty string. The result is null,
            // not an empty string, so callers can tell a missing key from a real text.
            return null;
        }

        #endregion
    }
}

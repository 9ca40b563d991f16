/*
 * Builds the static tables that StructureParser, an antlr.LLkParser subclass, reads while it
 * parses. First comes the tokenNames_ array, whose index is a token type number. Then come 298
 * BitSet fields, tokenSet_0_ to tokenSet_297_, each filled from the long array of the mk_tokenSet
 * method with the same number. Last come two case-insensitive string sets, s_BuiltInDatatypes and
 * s_FunctionNames. All of this work sits in the static constructor, so the runtime completes it
 * before any member of the class is first used. Nothing here reads parser input or instance state,
 * and one copy of each table serves every instance.
 */
using antlr;
using antlr.collections;
using antlr.collections.impl;
using System;

namespace ZalriLio.DalbeBex.ASTParser
{
	internal partial class StructureParser : antlr.LLkParser, IStructureParser
	{
		/// <summary>
		/// The runtime runs this constructor at most once, and any other thread that reaches the
		/// type waits until it has finished, so the tables need no locking while they are filled.
		/// If any statement here throws, the type stays uninitialized and every later use of
		/// StructureParser raises TypeInitializationException. A failure in a single mk_tokenSet
		/// method therefore disables the whole parser, not just one rule. A static constructor
		/// cannot reach instance fields, which shows that every field assigned below is static.
		/// </summary>
		static StructureParser()
		{
			// Each entry's position is its token type number, following the antlr convention.
			// Entry 1, EOF, is the end-of-input type, entry 3 is NULL_TREE_LOOKAHEAD, and entries
			// 0 and 2 carry only their number. The double quotes are part of each string, so the
			// entry for select reads "select", quotes included, wherever it is shown. Lookup is by
			// index, so inserting, dropping or reordering one entry shifts every later name onto
			// the wrong type. The array must therefore change in step with the token type
			// numbering.
			tokenNames_ = new string[] {
				"\"<0>\"",
				"\"EOF\"",
				"\"<2>\"",
				"\"NULL_TREE_LOOKAHEAD\"",
				"\"LexerError\"",
				"\"Something\"",
				"\"Options\"",
				"\"Generic\"",
				"\"IdentifierList\"",
				"\"ExpressionList\"",
				"\"VariableList\"",
				"\"Keyword\"",
				"\"GoBlock\"",
				"\"Statement\"",
				"\"SelectStatement\"",
				"\"SelectUnion\"",
				"\"UnionAll\"",
				"\"SelectAll\"",
				"\"SelectDistinct\"",
				"\"Everything\"",
				"\"Assignment\"",
				"\"CompoundAssignment\"",
				"\"AliasExpression\"",
				"\"AliasTable\"",
				"\"AliasValues\"",
				"\"OpenDataSourceParameters\"",
				"\"TopPart\"",
				"\"ListPart\"",
				"\"IntoPart\"",
				"\"FromPart\"",
				"\"WherePart\"",
				"\"GroupPart\"",
				"\"HavingPart\"",
				"\"TopWith\"",
				"\"WindowPart\"",
				"\"WindowDefinitionList\"",
				"\"SingleWindowDefinition\"",
				"\"OrderPart\"",
				"\"OffsetPart\"",
				"\"ComputePart\"",
				"\"ForPart\"",
				"\"OptionPart\"",
				"\"ComputeBy\"",
				"\"ComputeFunctions\"",
				"\"ComputeExpressions\"",
				"\"ForWhat\"",
				"\"ForOptions\"",
				"\"ForOptionParameter\"",
				"\"WithCheckOption\"",
				"\"TableSample\"",
				"\"TableSampleSystem\"",
				"\"Sampling\"",
				"\"TableHints\"",
				"\"TableHintList\"",
				"\"TableHintOrParameterList\"",
				"\"SubqueryTable\"",
				"\"IndexHint\"",
				"\"IndexList\"",
				"\"TableObject\"",
				"\"TableFunction\"",
				"\"TableObjectOrFunction\"",
				"\"TableVariable\"",
				"\"TableVarDot\"",
				"\"TableContainsOrFree\"",
				"\"TableOpenXML\"",
				"\"TableOpenJSON\"",
				"\"TableSubquery\"",
				"\"TableValues\"",
				"\"CrossJoin\"",
				"\"CrossApply\"",
				"\"OuterApply\"",
				"\"InnerJoin\"",
				"\"LeftOuterJoin\"",
				"\"RightOuterJoin\"",
				"\"FullOuterJoin\"",
				"\"PivotJoin\"",
				"\"UnpivotJoin\"",
				"\"RowsetOpenQuery\"",
				"\"RowsetOpenRowset\"",
				"\"RowsetParameters\"",
				"\"RowsetProvider\"",
				"\"RowsetOption\"",
				"\"SemanticSearchFunction\"",
				"\"PivotIn\"",
				"\"PivotInToken\"",
				"\"PivotForToken\"",
				"\"GroupBy\"",
				"\"GroupByWith\"",
				"\"GrandTotal\"",
				"\"OrderBy\"",
				"\"OptimizeFor\"",
				"\"OptimizeForWhat\"",
				"\"UsePlan\"",
				"\"TableHint\"",
				"\"LexerOptions\"",
				"\"LexQuotedIdentifiers\"",
				"\"LexNoQuotedIdentifiers\"",
				"\"LexAnsiNulls\"",
				"\"LexNoAnsiNulls\"",
				"\"Expression\"",
				"\"SearchCondition\"",
				"\"Subquery\"",
				"\"BetweenValues\"",
				"\"IsNull\"",
				"\"IsNotNull\"",
				"\"IsDistinctFrom\"",
				"\"IsNotDistinctFrom\"",
				"\"NotLike\"",
				"\"NotBetween\"",
				"\"NotIn\"",
				"\"SomeSet\"",
				"\"AllSet\"",
				"\"AnySet\"",
				"\"LessThanOrEqual\"",
				"\"GreaterThanOrEqual\"",
				"\"NotEquals\"",
				"\"EqualsPercentPercent\"",
				"\"Match\"",
				"\"MatchAnd\"",
				"\"MatchComponent\"",
				"\"MatchLink\"",
				"\"MatchLinkLeft\"",
				"\"MatchLinkRight\"",
				"\"LessThanSet\"",
				"\"LessThanOrEqualSet\"",
				"\"GreaterThanOrEqualSet\"",
				"\"GreaterThanSet\"",
				"\"NotEqualsSet\"",
				"\"EqualsSet\"",
				"\"UnaryPlus\"",
				"\"UnaryMinus\"",
				"\"IdentityFunction\"",
				"\"AtTimeZone\"",
				"\"Function\"",
				"\"Parameters\"",
				"\"CastFunction\"",
				"\"ConvertFunction\"",
				"\"NextValueForFunction\"",
				"\"ParseFunction\"",
				"\"IifFunction\"",
				"\"PercentileFunction\"",
				"\"ApproxPercentileFunction\"",
				"\"StringAggFunction\"",
				"\"TrimFunctionSimple\"",
				"\"TrimFunctionExtended\"",
				"\"TrimFunctionWithDirection\"",
				"\"FirstOrLastValueFunction\"",
				"\"LagOrLeadFunction\"",
				"\"CaseFunctionSimple\"",
				"\"CaseFunctionSearched\"",
				"\"CaseInputExpression\"",
				"\"CaseWhens\"",
				"\"CaseWhenPartSearch\"",
				"\"CaseWhenPartSimple\"",
				"\"CaseElsePart\"",
				"\"CaseThen\"",
				"\"CaseEnd\"",
				"\"Modulo\"",
				"\"Column\"",
				"\"Constant\"",
				"\"ColumnList\"",
				"\"OverClause\"",
				"\"ClrFunctionOrderClause\"",
				"\"PartitionBy\"",
				"\"WithinGroup\"",
				"\"ClrFunctionOrder\"",
				"\"RemoteObjectName\"",
				"\"NoStoreObjectName\"",
				"\"ObjectName\"",
				"\"ColumnName\"",
				"\"NoStoreColumnName\"",
				"\"ProviderName\"",
				"\"InitString\"",
				"\"ClrMethod\"",
				"\"DataType\"",
				"\"DataTypeName\"",
				"\"DataTypeParameters\"",
				"\"DataTypeNamedParameter\"",
				"\"ColumnSet\"",
				"\"CursorVarying\"",
				"\"CollateAs\"",
				"\"AlterProcedureStatement\"",
				"\"CreateProcedureStatement\"",
				"\"ProcedureName\"",
				"\"ProcedureGroup\"",
				"\"ProcedureParameterList\"",
				"\"ProcedureExternalName\"",
				"\"ProcedureStatements\"",
				"\"ForReplication\"",
				"\"NotForReplication\"",
				"\"ExternalName\"",
				"\"ProcedureParameter\"",
				"\"ProcParamName\"",
				"\"ProcParamDataType\"",
				"\"ProcParamDefaultValue\"",
				"\"CreateFunctionStatement\"",
				"\"AlterFunctionStatement\"",
				"\"FunctionName\"",
				"\"FunctionReturns\"",
				"\"FunctionReturnsTable\"",
				"\"FunctionTableVariable\"",
				"\"FunctionTableProperties\"",
				"\"FunctionOrderClause\"",
				"\"FunctionReturnSelect\"",
				"\"CalledOnNull\"",
				"\"ReturnsNullOnNull\"",
				"\"CreateTableStatement\"",
				"\"AlterTableStatement\"",
				"\"TableName\"",
				"\"TablePropertyList\"",
				"\"ColumnDefinition\"",
				"\"ColumnExpression\"",
				"\"ColumnArguments\"",
				"\"WithValues\"",
				"\"TableConstraint\"",
				"\"ColumnConstraint\"",
				"\"EdgeConstraint\"",
				"\"ConstraintWith\"",
				"\"InlineIndex\"",
				"\"OnPartition\"",
				"\"OnFilegroup\"",
				"\"OnDefault\"",
				"\"OnNothing\"",
				"\"ConstraintName\"",
				"\"PrimaryKey\"",
				"\"ForeignKey\"",
				"\"CheckConstraint\"",
				"\"Persisted\"",
				"\"OrderedColumn\"",
				"\"OrderedColumnList\"",
				"\"EdgeConstraintConnectionList\"",
				"\"NotNull\"",
				"\"OnDelete\"",
				"\"OnUpdate\"",
				"\"NoAction\"",
				"\"SetNull\"",
				"\"SetDefault\"",
				"\"UnknownDeleteUpdateAction\"",
				"\"PartitionScheme\"",
				"\"PartitionColumn\"",
				"\"IdentityColumn\"",
				"\"IdentityParameters\"",
				"\"DataMaskingFunction\"",
				"\"DataMaskingFunctionCall\"",
				"\"DataMaskingAdd\"",
				"\"DataMaskingDrop\"",
				"\"DataMaskingAlter\"",
				"\"DeclareStatement\"",
				"\"DeclareCursorStatement\"",
				"\"DeclareVariable\"",
				"\"DeclareVariableName\"",
				"\"DeclareAsType\"",
				"\"DeclareAsTable\"",
				"\"DeclareAsCursor\"",
				"\"DeclareCursorFor\"",
				"\"FetchInto\"",
				"\"SetVariableStatement\"",
				"\"SetSessionStatement\"",
				"\"SetClrFunction\"",
				"\"IfStatement\"",
				"\"IfSucceedsPart\"",
				"\"IfElsePart\"",
				"\"WhileStatement\"",
				"\"ExecuteProcedureStatement\"",
				"\"ExecuteAssignTo\"",
				"\"ExecuteProcedureName\"",
				"\"ExecuteProcedureGroup\"",
				"\"ExecuteProcedureVariable\"",
				"\"ExecuteProcedureParameterList\"",
				"\"ExecuteProcedureParameter\"",
				"\"ExecuteParamName\"",
				"\"ExecuteParamValue\"",
				"\"ExecuteString\"",
				"\"ExecuteStringString\"",
				"\"AlterTableAdd\"",
				"\"AlterTableDrop\"",
				"\"AlterTableAlterColumn\"",
				"\"AlterTableConstraint\"",
				"\"AlterTableSwitch\"",
				"\"AlterTableTrigger\"",
				"\"AlterTableFiletableNamespace\"",
				"\"AlterTableSet\"",
				"\"AlterTableOrIndexRebuild\"",
				"\"AlterTableOrIndexRebuildPartition\"",
				"\"AlterColumnCollation\"",
				"\"AlterColumnNull\"",
				"\"AlterColumnAdd\"",
				"\"AlterColumnDrop\"",
				"\"AlterTableRemoteDataArchive\"",
				"\"WithCheck\"",
				"\"WithNoCheck\"",
				"\"AlterTableDropConstraint\"",
				"\"AlterTableDropColumn\"",
				"\"PartitionSource\"",
				"\"PartitionTarget\"",
				"\"AlterIndexDisable\"",
				"\"AlterIndexReorganize\"",
				"\"AlterIndexSet\"",
				"\"AlterIndexAbort\"",
				"\"AlterIndexPause\"",
				"\"AlterIndexResume\"",
				"\"CreateExternalTableStatement\"",
				"\"SchemaStatement\"",
				"\"CreateSequenceStatement\"",
				"\"AlterSequenceStatement\"",
				"\"AsType\"",
				"\"StartWith\"",
				"\"IncrementBy\"",
				"\"MinValue\"",
				"\"NoMinValue\"",
				"\"MaxValue\"",
				"\"NoMaxValue\"",
				"\"Cycle\"",
				"\"NoCycle\"",
				"\"Cache\"",
				"\"NoCache\"",
				"\"CreateMiscStatement\"",
				"\"AlterMiscStatement\"",
				"\"CreateTriggerStatement\"",
				"\"AlterTriggerStatement\"",
				"\"TriggerName\"",
				"\"TriggerOnWhat\"",
				"\"TriggerWhen\"",
				"\"TriggerEvents\"",
				"\"TriggerStatements\"",
				"\"TriggerExternalName\"",
				"\"OnAllServer\"",
				"\"OnDatabase\"",
				"\"CreateViewStatement\"",
				"\"AlterViewStatement\"",
				"\"ViewName\"",
				"\"ViewColumns\"",
				"\"ViewAttributes\"",
				"\"ViewSelect\"",
				"\"CreateRuleStatement\"",
				"\"RuleName\"",
				"\"RuleCondition\"",
				"\"CreateDefaultStatement\"",
				"\"DefaultName\"",
				"\"DefaultExpression\"",
				"\"CreateUserStatement\"",
				"\"AlterUserStatement\"",
				"\"CreateUserName\"",
				"\"CreateUserFrom\"",
				"\"CreateUserDefaultSchema\"",
				"\"FromLogin\"",
				"\"FromCertificate\"",
				"\"FromAsymmetricKey\"",
				"\"FromExternalProvider\"",
				"\"WithoutLogin\"",
				"\"AlterAuthorizationStatement\"",
				"\"AuthEntityType\"",
				"\"AuthEntityName\"",
				"\"AuthPrincipal\"",
				"\"SchemaOwner\"",
				"\"XmlSchemaCollection\"",
				"\"SearchPropertyList\"",
				"\"CreateRoleStatement\"",
				"\"AlterRoleStatement\"",
				"\"AlterRoleAddMemberStatement\"",
				"\"CreateServerRoleStatement\"",
				"\"RoleName\"",
				"\"RoleAuthorization\"",
				"\"CreateSchemaStatement\"",
				"\"AlterSchemaStatement\"",
				"\"SchemaName\"",
				"\"SchemaAuthorization\"",
				"\"SchemaStatements\"",
				"\"CreateAssemblyStatement\"",
				"\"AlterAssemblyStatement\"",
				"\"AssemblyName\"",
				"\"AssemblyAuthorization\"",
				"\"AssemblyFrom\"",
				"\"AssemblyDropFile\"",
				"\"AssemblyAddFile\"",
				"\"AssemblyFile\"",
				"\"CreateIndexStatement\"",
				"\"AlterIndexStatement\"",
				"\"IndexType\"",
				"\"IndexName\"",
				"\"IndexOn\"",
				"\"IndexIncluding\"",
				"\"IndexWhere\"",
				"\"CreateSpatialIndexStatement\"",
				"\"SpatialIndexUsing\"",
				"\"CreateTypeStatement\"",
				"\"TypeName\"",
				"\"TypeFrom\"",
				"\"TypeExternalName\"",
				"\"TypeTable\"",
				"\"CreateExternalDataSourceStatement\"",
				"\"CreateXmlSchemaCollectionStatement\"",
				"\"AlterXmlSchemaCollectionStatement\"",
				"\"XmlSchemaName\"",
				"\"XmlSchema\"",
				"\"CreateExternalFileFormatStatement\"",
				"\"ExternalFileFormatType\"",
				"\"CreateStatisticsStatement\"",
				"\"StatisticsName\"",
				"\"StatisticsTable\"",
				"\"StatisticsColumns\"",
				"\"StatisticsWhere\"",
				"\"CreatePartitionFunctionStatement\"",
				"\"AlterPartitionFunctionStatement\"",
				"\"PartitionName\"",
				"\"PartitionDataType\"",
				"\"PartitionRange\"",
				"\"PartitionValues\"",
				"\"PartitionAlterType\"",
				"\"PartitionAlterBoundary\"",
				"\"PartitionMerge\"",
				"\"PartitionSplit\"",
				"\"PartitionSomething\"",
				"\"CreatePartitionSchemeStatement\"",
				"\"AlterPartitionSchemeStatement\"",
				"\"PartitionSchemeName\"",
				"\"PartitionSchemeFilegroups\"",
				"\"CreateSynonymStatement\"",
				"\"SynonymName\"",
				"\"SynonymObject\"",
				"\"CreateEventNotificationStatement\"",
				"\"EventNotName\"",
				"\"EventOnWhat\"",
				"\"EventTypes\"",
				"\"EventBroker\"",
				"\"EventOnServer\"",
				"\"EventOnDatabase\"",
				"\"EventOnQueue\"",
				"\"WithFanIn\"",
				"\"CreateMessageTypeStatement\"",
				"\"MessageTypeName\"",
				"\"MessageTypeAuth\"",
				"\"MessageTypeValidation\"",
				"\"WithSchemaCollection\"",
				"\"CreateContractStatement\"",
				"\"ContractName\"",
				"\"ContractAuth\"",
				"\"ContractMessages\"",
				"\"ContractSentBy\"",
				"\"CreateQueueStatement\"",
				"\"QueueName\"",
				"\"QueueFilegroup\"",
				"\"QueueActivation\"",
				"\"CreateRouteStatement\"",
				"\"RouteName\"",
				"\"RouteAuth\"",
				"\"CreateRemoteServiceBindingStatement\"",
				"\"ServiceBindingName\"",
				"\"ServiceBindingAuth\"",
				"\"ServiceBindingService\"",
				"\"CreateLoginStatement\"",
				"\"LoginName\"",
				"\"LoginWith\"",
				"\"LoginFrom\"",
				"\"CreateXmlIndexStatement\"",
				"\"CreatePrimaryXmlIndexStatement\"",
				"\"CreateSelectiveXmlIndexStatement\"",
				"\"XmlIndexName\"",
				"\"XmlIndexObject\"",
				"\"XmlIndexUsing\"",
				"\"SelectiveXmlIndexNamespace\"",
				"\"SelectiveXmlIndexNamespaceList\"",
				"\"SelectiveXmlIndexPath\"",
				"\"SelectiveXmlIndexPathList\"",
				"\"SelectiveXmlIndexPathIsSingleton\"",
				"\"SelectiveXmlIndexPathIsXquery\"",
				"\"SelectiveXmlIndexPathIsSql\"",
				"\"SelectiveXmlIndexPathSqlType\"",
				"\"SelectiveXmlIndexPathXqueryTypeDescription\"",
				"\"SelectiveXmlIndexPathXqueryMaxLength\"",
				"\"SelectiveXmlIndexPathXqueryIsNode\"",
				"\"CreateSymmetricKeyStatement\"",
				"\"CreateAsymmetricKeyStatement\"",
				"\"KeyName\"",
				"\"KeyAuth\"",
				"\"KeyFrom\"",
				"\"KeyEncryption\"",
				"\"ExecutableFile\"",
				"\"CreateApplicationRoleStatement\"",
				"\"CreateAggregateStatement\"",
				"\"AggregateName\"",
				"\"AggregateReturnType\"",
				"\"AggregateExternalName\"",
				"\"CreateFulltextCatalogStatement\"",
				"\"FulltextCatalogName\"",
				"\"FulltextCatalogFilegroup\"",
				"\"FulltextCatalogPath\"",
				"\"FulltextCatalogAuth\"",
				"\"AsDefault\"",
				"\"CreateFulltextIndexStatement\"",
				"\"AlterFulltextIndexStatement\"",
				"\"FulltextIndexTable\"",
				"\"FulltextIndexColumns\"",
				"\"FulltextIndexKeyIndex\"",
				"\"FulltextIndexCatalog\"",
				"\"FulltextIndexSearchPropertyList\"",
				"\"FulltextIndexColumn\"",
				"\"FulltextIndexAlterColumn\"",
				"\"TypeColumn\"",
				"\"FulltextIndexSetChangeTracking\"",
				"\"FulltextIndexSetStoplist\"",
				"\"FulltextIndexSetSearchPropertyList\"",
				"\"WithNoPopulation\"",
				"\"CreateFulltextStoplistStatement\"",
				"\"AlterFulltextStoplistStatement\"",
				"\"FulltextStoplistFrom\"",
				"\"FulltextStoplistFromSys\"",
				"\"FulltextStoplistAuth\"",
				"\"CreateSearchPropertyListStatement\"",
				"\"AlterSearchPropertyListStatement\"",
				"\"CreateServiceStatement\"",
				"\"ServiceName\"",
				"\"ServiceAuth\"",
				"\"ServiceQueue\"",
				"\"ServiceContracts\"",
				"\"AddDropEventSession\"",
				"\"AddDropEventTarget\"",
				"\"EventSessionOptions\"",
				"\"EventPredicate\"",
				"\"EventSessionAction\"",
				"\"EventSessionActionList\"",
				"\"EventSpecifier\"",
				"\"EventSessionOptionsList\"",
				"\"EventSessionOption\"",
				"\"SetEventOptionsList\"",
				"\"SetEventOption\"",
				"\"CreateSecurityPolicyStatement\"",
				"\"AlterSecurityPolicyStatement\"",
				"\"AddFilterPredicateClause\"",
				"\"AddBlockPredicateClause\"",
				"\"WithStateClause\"",
				"\"CreateCertificateStatement\"",
				"\"CertificateName\"",
				"\"CertificateAuth\"",
				"\"CertificateFrom\"",
				"\"CertificateGenerate\"",
				"\"CertificateActive\"",
				"\"DecryptionByPassword\"",
				"\"EncryptionByPassword\"",
				"\"DataCompression\"",
				"\"CompressionOnPartitions\"",
				"\"CompressionPartitionList\"",
				"\"CompressionPartitionRange\"",
				"\"DataCompressionOption\"",
				"\"FileTableOption\"",
				"\"SystemVersioningOption\"",
				"\"CreateResourcePoolStatement\"",
				"\"AlterResourcePoolStatement\"",
				"\"CreateWorkloadGroupStatement\"",
				"\"AlterWorkloadGroupStatement\"",
				"\"WorkloadGroupUsing\"",
				"\"WithXmlNamespaces\"",
				"\"WithCteStatement\"",
				"\"WithCteList\"",
				"\"WithCte\"",
				"\"WithQuery\"",
				"\"WithAlias\"",
				"\"InsertStatement\"",
				"\"InsertTop\"",
				"\"InsertInto\"",
				"\"InsertColumns\"",
				"\"InsertDefaultValues\"",
				"\"InsertValues\"",
				"\"InsertValueList\"",
				"\"InsertExec\"",
				"\"InsertSelect\"",
				"\"UpdateStatement\"",
				"\"UpdateSet\"",
				"\"UpdateSetCompound\"",
				"\"UpdateSetList\"",
				"\"UpdateCurrentOf\"",
				"\"UpdateTable\"",
				"\"UpdateTextStatement\"",
				"\"UpdateTextColumnInfo\"",
				"\"UpdateTextArguments\"",
				"\"UpdateTextInsertDeleteOffset\"",
				"\"UpdateTextInsertData\"",
				"\"UpdateTextTableSource\"",
				"\"UpdateStatisticsStatement\"",
				"\"UpdateStatList\"",
				"\"UpdateOption\"",
				"\"DeleteStatement\"",
				"\"DeleteCurrentOf\"",
				"\"DeleteTable\"",
				"\"MergeStatement\"",
				"\"MergeTables\"",
				"\"MergeTarget\"",
				"\"MergeSource\"",
				"\"MergeAction\"",
				"\"MergeActionList\"",
				"\"WhenMatched\"",
				"\"WhenNotMatchedByTarget\"",
				"\"WhenNotMatchedBySource\"",
				"\"MergeOption\"",
				"\"OutputClause\"",
				"\"OutputClauseList\"",
				"\"OutputInto\"",
				"\"AlterTableChangeTracking\"",
				"\"ChangeTableChanges\"",
				"\"ChangeTableVersion\"",
				"\"ChangeTableColumnList\"",
				"\"ChangeTableValueList\"",
				"\"WithChangeTrackingContextStatement\"",
				"\"Error\"",
				"\"Partial\"",
				"\"Skipped\"",
				"\"ErrorStatement\"",
				"\"ErrorExpression\"",
				"\"ErrorSearchCondition\"",
				"\"LabelStatement\"",
				"\"TryCatchStatement\"",
				"\"TryBlock\"",
				"\"EndTry\"",
				"\"CatchBlock\"",
				"\"EndCatch\"",
				"\"GrantStatement\"",
				"\"RevokeStatement\"",
				"\"DenyStatement\"",
				"\"GrantPermissions\"",
				"\"GrantOnWhat\"",
				"\"GrantTo\"",
				"\"GrantAs\"",
				"\"Permission\"",
				"\"PermissionList\"",
				"\"PermissionGroup\"",
				"\"DatabaseAudit\"",
				"\"DatabaseDdlTrigger\"",
				"\"DatabaseEventNotification\"",
				"\"EventNotification\"",
				"\"MessageType\"",
				"\"RemoteServiceBinding\"",
				"\"ApplicationRole\"",
				"\"SymmetricKey\"",
				"\"AsymmetricKey\"",
				"\"FulltextCatalog\"",
				"\"LinkedServer\"",
				"\"ServerState\"",
				"\"DatabaseState\"",
				"\"ChangeTracking\"",
				"\"AvailabilityGroup\"",
				"\"ServerRole\"",
				"\"ColumnEncryptionKeyDefinition\"",
				"\"ColumnMasterKeyDefinition\"",
				"\"AllPrivileges\"",
				"\"WithGrantOption\"",
				"\"GrantOptionFor\"",
				"\"PerAdministerBulkOperations\"",
				"\"PerAlter\"",
				"\"PerAlterAny\"",
				"\"PerAuthenticate\"",
				"\"PerAuthenticateServer\"",
				"\"PerBackup\"",
				"\"PerBackupDatabase\"",
				"\"PerBackupLog\"",
				"\"PerBeginTransaction\"",
				"\"PerCheckpoint\"",
				"\"PerCommitTransaction\"",
				"\"PerConnect\"",
				"\"PerConnectReplication\"",
				"\"PerConnectSql\"",
				"\"PerControl\"",
				"\"PerControlServer\"",
				"\"PerCreateDatabase\"",
				"\"PerCreateDatabaseDdlEventNotification\"",
				"\"PerCreateDefault\"",
				"\"PerCreateFunction\"",
				"\"PerCreateIndex\"",
				"\"PerCreateProcedure\"",
				"\"PerCreateRule\"",
				"\"PerCreateSchema\"",
				"\"PerCreateTable\"",
				"\"PerCreateTrigger\"",
				"\"PerCreateView\"",
				"\"PerCreateSynonym\"",
				"\"PerCreateDdlEventNotification\"",
				"\"PerCreateTraceEventNotification\"",
				"\"PerCreateMessageType\"",
				"\"PerCreateContract\"",
				"\"PerCreateQueue\"",
				"\"PerCreateService\"",
				"\"PerCreateRoute\"",
				"\"PerCreateCertificate\"",
				"\"PerCreateRemoteServiceBinding\"",
				"\"PerCreateAssembly\"",
				"\"PerCreateXmlSchemaCollection\"",
				"\"PerCreateEndpoint\"",
				"\"PerCreateAsymmetricKey\"",
				"\"PerCreateSymmetricKey\"",
				"\"PerCreateRole\"",
				"\"PerCreateServerRole\"",
				"\"PerCreateType\"",
				"\"PerCreateAggregate\"",
				"\"PerCreateFulltextCatalog\"",
				"\"PerCreateSequence\"",
				"\"PerCreateAnyDatabase\"",
				"\"PerCreateAvailabilityGroup\"",
				"\"PerDbcc\"",
				"\"PerDelete\"",
				"\"PerDeny\"",
				"\"PerDrop\"",
				"\"PerDumpDatabase\"",
				"\"PerDumpTransaction\"",
				"\"PerExecute\"",
				"\"PerExternalAccessAssembly\"",
				"\"PerGrant\"",
				"\"PerImpersonate\"",
				"\"PerInsert\"",
				"\"PerPrint\"",
				"\"PerRaiserror\"",
				"\"PerReadtext\"",
				"\"PerReceive\"",
				"\"PerReferences\"",
				"\"PerRestore\"",
				"\"PerRevoke\"",
				"\"PerRollbackTransaction\"",
				"\"PerSaveTransaction\"",
				"\"PerSelect\"",
				"\"PerSend\"",
				"\"PerSet\"",
				"\"PerShowplan\"",
				"\"PerShutdown\"",
				"\"PerSubscribeQueryNotifications\"",
				"\"PerTakeOwnership\"",
				"\"PerTruncateTable\"",
				"\"PerUnmask\"",
				"\"PerUnsafeAssembly\"",
				"\"PerUpdate\"",
				"\"PerUpdateStatistics\"",
				"\"PerUpdateText\"",
				"\"PerView\"",
				"\"PerViewAny\"",
				"\"PerWriteText\"",
				"\"PermissionRemoteServiceBinding\"",
				"\"PermissionApplicationRole\"",
				"\"PermissionFullTextCatalog\"",
				"\"PermissionMessageType\"",
				"\"PermissionDatabase\"",
				"\"PermissionSchema\"",
				"\"PermissionXmlSchemaCollection\"",
				"\"PermissionAsymmetricKey\"",
				"\"PermissionSymmetricKey\"",
				"\"PermissionUser\"",
				"\"PermissionDatabaseScopedCredential\"",
				"\"TemporalTableColumnBounds\"",
				"\"SystemVersioning\"",
				"\"GenerateAlwaysAsRow\"",
				"\"AddSensitivityClassification\"",
				"\"JsonObjectFunction\"",
				"\"JsonParameterExpressionList\"",
				"\"JsonNullClause\"",
				"\"GO\"",
				"\"SEMICOLON\"",
				"\"procedure\"",
				"\"proc\"",
				"\"Integer\"",
				"\"with\"",
				"\"for\"",
				"\"replication\"",
				"\"as\"",
				"\"external\"",
				"\"name\"",
				"\"COMMA\"",
				"\"exec\"",
				"\"execute\"",
				"\"function\"",
				"\"returns\"",
				"\"return\"",
				"\"LPAREN\"",
				"\"RPAREN\"",
				"\"table\"",
				"\"Variable\"",
				"\"begin\"",
				"\"atomic\"",
				"\"end\"",
				"\"encryption\"",
				"\"schemabinding\"",
				"\"native_compilation\"",
				"\"inline\"",
				"\"EQUALS\"",
				"\"on\"",
				"\"off\"",
				"\"null\"",
				"\"called\"",
				"\"default\"",
				"\"rule\"",
				"\"cursor\"",
				"\"varying\"",
				"\"not\"",
				"\"ODBCFunction\"",
				"\"COLON\"",
				"\"receive\"",
				"\"create\"",
				"\"or\"",
				"\"alter\"",
				"\"xml\"",
				"\"primary\"",
				"\"partition\"",
				"\"fulltext\"",
				"\"collate\"",
				"\"database\"",
				"\"containment\"",
				"\"none\"",
				"\"partial\"",
				"\"of\"",
				"\"key\"",
				"\"algorithm\"",
				"\"by\"",
				"\"server\"",
				"\"certificate\"",
				"\"filestream\"",
				"\"memory_optimized_data\"",
				"\"unique\"",
				"\"clustered\"",
				"\"nonclustered\"",
				"\"columnstore\"",
				"\"index\"",
				"\"include\"",
				"\"where\"",
				"\"data_compression\"",
				"\"online\"",
				"\"wait_at_low_priority\"",
				"\"fillfactor\"",
				"\"max_duration\"",
				"\"abort_after_wait\"",
				"\"spatial\"",
				"\"using\"",
				"\"row\"",
				"\"page\"",
				"\"schema\"",
				"\"authorization\"",
				"\"statistics\"",
				"\"fullscan\"",
				"\"sample\"",
				"\"percent\"",
				"\"rows\"",
				"\"stats_stream\"",
				"\"HexLiteral\"",
				"\"norecompute\"",
				"\"incremental\"",
				"\"location\"",
				"\"data_source\"",
				"\"file_format\"",
				"\"schema_name\"",
				"\"object_name\"",
				"\"distribution\"",
				"\"reject_type\"",
				"\"percentage\"",
				"\"value\"",
				"\"reject_value\"",
				"\"reject_sample_value\"",
				"\"replicated\"",
				"\"round_robin\"",
				"\"sharded\"",
				"\"filetable\"",
				"\"edge\"",
				"\"node\"",
				"\"search\"",
				"\"property\"",
				"\"list\"",
				"\"from\"",
				"\"add\"",
				"\"drop\"",
				"\"property_set_guid\"",
				"\"property_int_id\"",
				"\"property_description\"",
				"\"sequence\"",
				"\"start\"",
				"\"restart\"",
				"\"security\"",
				"\"policy\"",
				"\"state\"",
				"\"filter\"",
				"\"predicate\"",
				"\"block\"",
				"\"after\"",
				"\"insert\"",
				"\"update\"",
				"\"before\"",
				"\"delete\"",
				"\"increment\"",
				"\"minvalue\"",
				"\"no\"",
				"\"maxvalue\"",
				"\"cycle\"",
				"\"cache\"",
				"\"system_versioning\"",
				"\"filetable_directory\"",
				"\"filetable_collate_filename\"",
				"\"filetable_primary_key_constraint_name\"",
				"\"filetable_streamid_unique_constraint_name\"",
				"\"filetable_fullpath_unique_constraint_name\"",
				"\"columnstore_archive\"",
				"\"partitions\"",
				"\"memory_optimized\"",
				"\"durability\"",
				"\"schema_only\"",
				"\"schema_and_data\"",
				"\"remote_data_archive\"",
				"\"migration_state\"",
				"\"outbound\"",
				"\"paused\"",
				"\"to\"",
				"\"constraint\"",
				"\"connection\"",
				"\"period\"",
				"\"system_time\"",
				"\"trigger\"",
				"\"all\"",
				"\"if\"",
				"\"and\"",
				"\"view\"",
				"\"check\"",
				"\"option\"",
				"\"synonym\"",
				"\"event\"",
				"\"notification\"",
				"\"queue\"",
				"\"fan_in\"",
				"\"service\"",
				"\"message\"",
				"\"type\"",
				"\"validation\"",
				"\"empty\"",
				"\"well_formed_xml\"",
				"\"valid_xml\"",
				"\"collection\"",
				"\"contract\"",
				"\"sent\"",
				"\"initiator\"",
				"\"target\"",
				"\"any\"",
				"\"status\"",
				"\"retention\"",
				"\"activation\"",
				"\"poison_message_handling\"",
				"\"procedure_name\"",
				"\"max_queue_readers\"",
				"\"self\"",
				"\"owner\"",
				"\"availability\"",
				"\"group\"",
				"\"replica\"",
				"\"listener\"",
				"\"column\"",
				"\"master\"",
				"\"key_store_provider_name\"",
				"\"key_path\"",
				"\"values\"",
				"\"column_master_key\"",
				"\"encrypted_value\"",
				"\"join\"",
				"\"failover\"",
				"\"offline\"",
				"\"remove\"",
				"\"set\"",
				"\"force_failover_allow_data_loss\"",
				"\"modify\"",
				"\"dhcp\"",
				"\"ip\"",
				"\"port\"",
				"\"automated_backup_preference\"",
				"\"secondary_only\"",
				"\"secondary\"",
				"\"failure_condition_level\"",
				"\"health_check_timeout\"",
				"\"db_failover\"",
				"\"dtc_support\"",
				"\"per_db\"",
				"\"endpoint_url\"",
				"\"availability_mode\"",
				"\"failover_mode\"",
				"\"backup_priority\"",
				"\"primary_role\"",
				"\"secondary_role\"",
				"\"session_timeout\"",
				"\"allow_connections\"",
				"\"read_only\"",
				"\"read_only_routing_url\"",
				"\"read_write\"",
				"\"read_only_routing_list\"",
				"\"synchronous_commit\"",
				"\"asynchronous_commit\"",
				"\"automatic\"",
				"\"manual\"",
				"\"route\"",
				"\"executable\"",
				"\"file\"",
				"\"private\"",
				"\"assembly\"",
				"\"password\"",
				"\"active\"",
				"\"begin_dialog\"",
				"\"decryption\"",
				"\"resource\"",
				"\"pool\"",
				"\"workload\"",
				"\"remote\"",
				"\"binding\"",
				"\"user\"",
				"\"anonymous\"",
				"\"range\"",
				"\"left\"",
				"\"right\"",
				"\"credential\"",
				"\"identity\"",
				"\"secret\"",
				"\"login\"",
				"\"windows\"",
				"\"asymmetric\"",
				"\"provider\"",
				"\"without\"",
				"\"default_schema\"",
				"\"allow_encrypted_value_modifications\"",
				"\"selective\"",
				"\"xmlnamespaces\"",
				"\"xquery\"",
				"\"maxlength\"",
				"\"sql\"",
				"\"singleton\"",
				"\"endpoint\"",
				"\"http\"",
				"\"tcp\"",
				"\"soap\"",
				"\"tsql\"",
				"\"service_broker\"",
				"\"database_mirroring\"",
				"\"Real\"",
				"\"webmethod\"",
				"\"DOT\"",
				"\"application\"",
				"\"role\"",
				"\"session\"",
				"\"symmetric\"",
				"\"scheme\"",
				"\"data\"",
				"\"source\"",
				"\"connection_options\"",
				"\"pushdown\"",
				"\"hadoop\"",
				"\"blob_storage\"",
				"\"rdbms\"",
				"\"shard_map_manager\"",
				"\"resource_manager_location\"",
				"\"shard_map_name\"",
				"\"database_name\"",
				"\"aggregate\"",
				"\"catalog\"",
				"\"in\"",
				"\"filegroup\"",
				"\"stoplist\"",
				"\"system\"",
				"\"change_tracking\"",
				"\"auto\"",
				"\"population\"",
				"\"language\"",
				"\"statistical_semantics\"",
				"\"continue\"",
				"\"break\"",
				"\"lineno\"",
				"\"enable\"",
				"\"disable\"",
				"\"checkpoint\"",
				"\"revert\"",
				"\"change_tracking_context\"",
				"\"format\"",
				"\"format_type\"",
				"\"parquet\"",
				"\"orc\"",
				"\"rcfile\"",
				"\"delimitedtext\"",
				"\"json\"",
				"\"delta\"",
				"\"serde_method\"",
				"\"format_options\"",
				"\"field_terminator\"",
				"\"string_delimiter\"",
				"\"first_row\"",
				"\"date_format\"",
				"\"use_type_default\"",
				"\"true\"",
				"\"false\"",
				"\"encoding\"",
				"\"affinity\"",
				"\"cpu\"",
				"\"numanode\"",
				"\"counter\"",
				"\"signature\"",
				"\"top\"",
				"\"into\"",
				"\"get\"",
				"\"conversation\"",
				"\"send\"",
				"\"MINUS\"",
				"\"kill\"",
				"\"query\"",
				"\"error\"",
				"\"description\"",
				"\"cleanup\"",
				"\"restore\"",
				"\"log\"",
				"\"tran\"",
				"\"transaction\"",
				"\"force\"",
				"\"backup\"",
				"\"mirror\"",
				"\"aes_128\"",
				"\"aes_192\"",
				"\"aes_256\"",
				"\"triple_des_3key\"",
				"\"no_encryption\"",
				"\"load\"",
				"\"dump\"",
				"\"reconfigure\"",
				"\"setuser\"",
				"\"waitfor\"",
				"\"timeout\"",
				"\"save\"",
				"\"rollback\"",
				"\"work\"",
				"\"commit\"",
				"\"delayed_durability\"",
				"\"dbcc\"",
				"\"readtext\"",
				"\"holdlock\"",
				"\"writetext\"",
				"\"bulk\"",
				"\"order\"",
				"\"asc\"",
				"\"desc\"",
				"\"truncate\"",
				"\"raiserror\"",
				"\"grant\"",
				"\"COLCOL\"",
				"\"public\"",
				"\"administer\"",
				"\"operations\"",
				"\"privileges\"",
				"\"ddl\"",
				"\"audit\"",
				"\"scoped\"",
				"\"configuration\"",
				"\"linked\"",
				"\"dataspace\"",
				"\"mask\"",
				"\"job\"",
				"\"library\"",
				"\"stream\"",
				"\"script\"",
				"\"sensitivity\"",
				"\"classification\"",
				"\"ledger\"",
				"\"resources\"",
				"\"settings\"",
				"\"trace\"",
				"\"authenticate\"",
				"\"connect\"",
				"\"control\"",
				"\"deny\"",
				"\"access\"",
				"\"impersonate\"",
				"\"ownership\"",
				"\"chaining\"",
				"\"print\"",
				"\"references\"",
				"\"revoke\"",
				"\"select\"",
				"\"securables\"",
				"\"showplan\"",
				"\"shutdown\"",
				"\"subscribe\"",
				"\"notifications\"",
				"\"take\"",
				"\"unsafe\"",
				"\"unmask\"",
				"\"updatetext\"",
				"\"definition\"",
				"\"cryptographically\"",
				"\"secured\"",
				"\"performance\"",
				"\"change\"",
				"\"tracking\"",
				"\"content\"",
				"\"cascade\"",
				"\"exists\"",
				"\"member\"",
				"\"rebuild\"",
				"\"pause\"",
				"\"abort\"",
				"\"resume\"",
				"\"reorganize\"",
				"\"minutes\"",
				"\"blockers\"",
				"\"object\"",
				"\"full\"",
				"\"stop\"",
				"\"process\"",
				"\"diagnostics\"",
				"\"cluster\"",
				"\"hadr\"",
				"\"context\"",
				"\"local\"",
				"\"buffer\"",
				"\"extension\"",
				"\"filename\"",
				"\"size\"",
				"\"path\"",
				"\"max_size\"",
				"\"mb\"",
				"\"max_files\"",
				"\"kb\"",
				"\"gb\"",
				"\"regenerate\"",
				"\"merge\"",
				"\"current\"",
				"\"clear\"",
				"\"procedure_cache\"",
				"\"identity_cache\"",
				"\"maxdop\"",
				"\"parameter_sniffing\"",
				"\"legacy_cardinality_estimation\"",
				"\"query_optimizer_hotfixes\"",
				"\"seconds\"",
				"\"disabled\"",
				"\"allowed\"",
				"\"forced\"",
				"\"non_transacted_access\"",
				"\"directory_name\"",
				"\"governor\"",
				"\"reset\"",
				"\"switch\"",
				"\"filetable_namespace\"",
				"\"nocheck\"",
				"\"sparse\"",
				"\"masked\"",
				"\"rowguidcol\"",
				"\"hidden\"",
				"\"off_without_data_recovery\"",
				"\"history_retention_period\"",
				"\"infinite\"",
				"\"history_table\"",
				"\"data_consistency_check\"",
				"\"filter_predicate\"",
				"\"action\"",
				"\"union\"",
				"\"except\"",
				"\"intersect\"",
				"\"distinct\"",
				"\"window\"",
				"\"STAR\"",
				"\"pivot\"",
				"\"identitycol\"",
				"\"LOCKRES\"",
				"\"PHYSLOC\"",
				"\"json_object\"",
				"\"absent\"",
				"\"match\"",
				"\"is\"",
				"\"like\"",
				"\"between\"",
				"\"escape\"",
				"\"contains\"",
				"\"freetext\"",
				"\"LESSTHAN\"",
				"\"RIGHTARROW\"",
				"\"some\"",
				"\"BANG\"",
				"\"GREATERTHAN\"",
				"\"LOJ\"",
				"\"ROJ\"",
				"\"PLUS\"",
				"\"DIVIDE\"",
				"\"AMPERSAND\"",
				"\"VERTICALLINE\"",
				"\"CIRCUMFLEX\"",
				"\"TILDE\"",
				"\"at\"",
				"\"time\"",
				"\"zone\"",
				"\"parse\"",
				"\"try_parse\"",
				"\"next\"",
				"\"trim\"",
				"\"first_value\"",
				"\"last_value\"",
				"\"lag\"",
				"\"lead\"",
				"\"iif\"",
				"\"percentile_disc\"",
				"\"percentile_cont\"",
				"\"approx_percentile_disc\"",
				"\"approx_percentile_cont\"",
				"\"string_agg\"",
				"\"over\"",
				"\"unbounded\"",
				"\"preceding\"",
				"\"following\"",
				"\"nullif\"",
				"\"case\"",
				"\"else\"",
				"\"when\"",
				"\"then\"",
				"\"cast\"",
				"\"try_cast\"",
				"\"coalesce\"",
				"\"convert\"",
				"\"try_convert\"",
				"\"leading\"",
				"\"trailing\"",
				"\"both\"",
				"\"national\"",
				"\"double\"",
				"\"precision\"",
				"\"current_timestamp\"",
				"\"current_user\"",
				"\"session_user\"",
				"\"system_user\"",
				"\"within\"",
				"\"ignore\"",
				"\"nulls\"",
				"\"respect\"",
				"\"Money\"",
				"\"opendatasource\"",
				"\"Identifier\"",
				"\"always\"",
				"\"apply\"",
				"\"caller\"",
				"\"catch\"",
				"\"changes\"",
				"\"column_encryption_key\"",
				"\"column_set\"",
				"\"contained\"",
				"\"datefirst\"",
				"\"dateformat\"",
				"\"deterministic\"",
				"\"dialog\"",
				"\"disk\"",
				"\"encrypted\"",
				"\"encryption_type\"",
				"\"fastfirstrow\"",
				"\"first\"",
				"\"forceseek\"",
				"\"forcescan\"",
				"\"generated\"",
				"\"hash\"",
				"\"hint\"",
				"\"ignore_constraints\"",
				"\"ignore_triggers\"",
				"\"information_type\"",
				"\"information_type_id\"",
				"\"keepdefaults\"",
				"\"keepidentity\"",
				"\"label\"",
				"\"label_id\"",
				"\"lifetime\"",
				"\"max\"",
				"\"max_grant_percent\"",
				"\"min_grant_percent\"",
				"\"model\"",
				"\"nolock\"",
				"\"noexpand\"",
				"\"nowait\"",
				"\"offset\"",
				"\"only\"",
				"\"openjson\"",
				"\"out\"",
				"\"output\"",
				"\"paglock\"",
				"\"parameters\"",
				"\"predict\"",
				"\"randomized\"",
				"\"readcommitted\"",
				"\"readcommittedlock\"",
				"\"readpast\"",
				"\"readuncommitted\"",
				"\"recompile\"",
				"\"related_conversation\"",
				"\"related_conversation_group\"",
				"\"repeatableread\"",
				"\"RESAMPLE\"",
				"\"result\"",
				"\"rowlock\"",
				"\"serializable\"",
				"\"sets\"",
				"\"snapshot\"",
				"\"tablesample\"",
				"\"tablock\"",
				"\"tablockx\"",
				"\"throw\"",
				"\"timer\"",
				"\"try\"",
				"\"tsequal\"",
				"\"undefined\"",
				"\"unknown\"",
				"\"updlock\"",
				"\"version\"",
				"\"views\"",
				"\"xlock\"",
				"\"ASCIIStringLiteral\"",
				"\"UnicodeStringLiteral\"",
				"\"cross\"",
				"\"outer\"",
				"\"inner\"",
				"\"unpivot\"",
				"\"openxml\"",
				"\"containstable\"",
				"\"freetexttable\"",
				"\"having\"",
				"\"fetch\"",
				"\"compute\"",
				"\"browse\"",
				"\"plan\"",
				"\"use\"",
				"\"declare\"",
				"\"foreign\"",
				"\"read\"",
				"\"offsets\"",
				"\"identity_insert\"",
				"\"rowcount\"",
				"\"textsize\"",
				"\"open\"",
				"\"close\"",
				"\"deallocate\"",
				"\"while\"",
				"\"goto\"",
				"\"openquery\"",
				"\"openrowset\"",
				"\"semantickeyphrasetable\"",
				"\"semanticsimilaritytable\"",
				"\"semanticsimilaritydetailstable\"",
				"\"distributed\"",
				"\"current_date\"",
				"\"current_time\"",
				"\"errlvl\"",
				"\"exit\"",
				"\"restrict\"",
				"\"Digit\"",
				"\"FirstLetter\"",
				"\"Letter\"",
				"\"MoneySign\"",
				"\"NEWLINE\"",
				"\"WS\"",
				"\"Number\"",
				"\"Exponent\"",
				"\"EscapedIdentifier\"",
				"\"ODBCStringLiteral\"",
				"\"SL_COMMENT\"",
				"\"ML_COMMENT\""
			};
			// Each field wraps the long array returned by the mk_tokenSet method with the same
			// number. An antlr BitSet keeps token type t in word t >> 6 at bit t & 63. So type 70
			// is bit 6 of word 1, and type 63 is bit 63 of word 0. A membership test for a type
			// beyond the last word gives false rather than an index error. Building every set here
			// means the cost is paid once, before the first parse, and never during one.
			tokenSet_0_ = new BitSet(mk_tokenSet_0_());
			// The number in a field name and the number of the method that fills it must match.
			// Every field has the same type, so pairing tokenSet_1_ with the array of another
			// number would still compile. The mistake would surface only at parse time, wherever
			// that set is consulted.
			tokenSet_1_ = new BitSet(mk_tokenSet_1_());
			tokenSet_2_ = new BitSet(mk_tokenSet_2_());
			tokenSet_3_ = new BitSet(mk_tokenSet_3_());
			tokenSet_4_ = new BitSet(mk_tokenSet_4_());
			tokenSet_5_ = new BitSet(mk_tokenSet_5_());
			tokenSet_6_ = new BitSet(mk_tokenSet_6_());
			tokenSet_7_ = new BitSet(mk_tokenSet_7_());
			tokenSet_8_ = new BitSet(mk_tokenSet_8_());
			tokenSet_9_ = new BitSet(mk_tokenSet_9_());
			tokenSet_10_ = new BitSet(mk_tokenSet_10_());
			tokenSet_11_ = new BitSet(mk_tokenSet_11_());
			tokenSet_12_ = new BitSet(mk_tokenSet_12_());
			tokenSet_13_ = new BitSet(mk_tokenSet_13_());
			tokenSet_14_ = new BitSet(mk_tokenSet_14_());
			tokenSet_15_ = new BitSet(mk_tokenSet_15_());
			tokenSet_16_ = new BitSet(mk_tokenSet_16_());
			tokenSet_17_ = new BitSet(mk_tokenSet_17_());
			tokenSet_18_ = new BitSet(mk_tokenSet_18_());
			tokenSet_19_ = new BitSet(mk_tokenSet_19_());
			tokenSet_20_ = new BitSet(mk_tokenSet_20_());
			tokenSet_21_ = new BitSet(mk_tokenSet_21_());
			tokenSet_22_ = new BitSet(mk_tokenSet_22_());
			tokenSet_23_ = new BitSet(mk_tokenSet_23_());
			tokenSet_24_ = new BitSet(mk_tokenSet_24_());
			tokenSet_25_ = new BitSet(mk_tokenSet_25_());
			tokenSet_26_ = new BitSet(mk_tokenSet_26_());
			tokenSet_27_ = new BitSet(mk_tokenSet_27_());
			tokenSet_28_ = new BitSet(mk_tokenSet_28_());
			tokenSet_29_ = new BitSet(mk_tokenSet_29_());
			tokenSet_30_ = new BitSet(mk_tokenSet_30_());
			tokenSet_31_ = new BitSet(mk_tokenSet_31_());
			tokenSet_32_ = new BitSet(mk_tokenSet_32_());
			tokenSet_33_ = new BitSet(mk_tokenSet_33_());
			tokenSet_34_ = new BitSet(mk_tokenSet_34_());
			tokenSet_35_ = new BitSet(mk_tokenSet_35_());
			tokenSet_36_ = new BitSet(mk_tokenSet_36_());
			tokenSet_37_ = new BitSet(mk_tokenSet_37_());
			tokenSet_38_ = new BitSet(mk_tokenSet_38_());
			tokenSet_39_ = new BitSet(mk_tokenSet_39_());
			tokenSet_40_ = new BitSet(mk_tokenSet_40_());
			tokenSet_41_ = new BitSet(mk_tokenSet_41_());
			tokenSet_42_ = new BitSet(mk_tokenSet_42_());
			tokenSet_43_ = new BitSet(mk_tokenSet_43_());
			tokenSet_44_ = new BitSet(mk_tokenSet_44_());
			tokenSet_45_ = new BitSet(mk_tokenSet_45_());
			tokenSet_46_ = new BitSet(mk_tokenSet_46_());
			tokenSet_47_ = new BitSet(mk_tokenSet_47_());
			tokenSet_48_ = new BitSet(mk_tokenSet_48_());
			tokenSet_49_ = new BitSet(mk_tokenSet_49_());
			tokenSet_50_ = new BitSet(mk_tokenSet_50_());
			tokenSet_51_ = new BitSet(mk_tokenSet_51_());
			tokenSet_52_ = new BitSet(mk_tokenSet_52_());
			tokenSet_53_ = new BitSet(mk_tokenSet_53_());
			tokenSet_54_ = new BitSet(mk_tokenSet_54_());
			tokenSet_55_ = new BitSet(mk_tokenSet_55_());
			tokenSet_56_ = new BitSet(mk_tokenSet_56_());
			tokenSet_57_ = new BitSet(mk_tokenSet_57_());
			tokenSet_58_ = new BitSet(mk_tokenSet_58_());
			tokenSet_59_ = new BitSet(mk_tokenSet_59_());
			tokenSet_60_ = new BitSet(mk_tokenSet_60_());
			tokenSet_61_ = new BitSet(mk_tokenSet_61_());
			tokenSet_62_ = new BitSet(mk_tokenSet_62_());
			tokenSet_63_ = new BitSet(mk_tokenSet_63_());
			tokenSet_64_ = new BitSet(mk_tokenSet_64_());
			tokenSet_65_ = new BitSet(mk_tokenSet_65_());
			tokenSet_66_ = new BitSet(mk_tokenSet_66_());
			tokenSet_67_ = new BitSet(mk_tokenSet_67_());
			tokenSet_68_ = new BitSet(mk_tokenSet_68_());
			tokenSet_69_ = new BitSet(mk_tokenSet_69_());
			tokenSet_70_ = new BitSet(mk_tokenSet_70_());
			tokenSet_71_ = new BitSet(mk_tokenSet_71_());
			tokenSet_72_ = new BitSet(mk_tokenSet_72_());
			tokenSet_73_ = new BitSet(mk_tokenSet_73_());
			tokenSet_74_ = new BitSet(mk_tokenSet_74_());
			tokenSet_75_ = new BitSet(mk_tokenSet_75_());
			tokenSet_76_ = new BitSet(mk_tokenSet_76_());
			tokenSet_77_ = new BitSet(mk_tokenSet_77_());
			tokenSet_78_ = new BitSet(mk_tokenSet_78_());
			tokenSet_79_ = new BitSet(mk_tokenSet_79_());
			tokenSet_80_ = new BitSet(mk_tokenSet_80_());
			tokenSet_81_ = new BitSet(mk_tokenSet_81_());
			tokenSet_82_ = new BitSet(mk_tokenSet_82_());
			tokenSet_83_ = new BitSet(mk_tokenSet_83_());
			tokenSet_84_ = new BitSet(mk_tokenSet_84_());
			tokenSet_85_ = new BitSet(mk_tokenSet_85_());
			tokenSet_86_ = new BitSet(mk_tokenSet_86_());
			tokenSet_87_ = new BitSet(mk_tokenSet_87_());
			tokenSet_88_ = new BitSet(mk_tokenSet_88_());
			tokenSet_89_ = new BitSet(mk_tokenSet_89_());
			tokenSet_90_ = new BitSet(mk_tokenSet_90_());
			tokenSet_91_ = new BitSet(mk_tokenSet_91_());
			tokenSet_92_ = new BitSet(mk_tokenSet_92_());
			tokenSet_93_ = new BitSet(mk_tokenSet_93_());
			tokenSet_94_ = new BitSet(mk_tokenSet_94_());
			tokenSet_95_ = new BitSet(mk_tokenSet_95_());
			tokenSet_96_ = new BitSet(mk_tokenSet_96_());
			tokenSet_97_ = new BitSet(mk_tokenSet_97_());
			tokenSet_98_ = new BitSet(mk_tokenSet_98_());
			tokenSet_99_ = new BitSet(mk_tokenSet_99_());
			// The run is numbered from 0 with no gaps, one assignment per field. A field's number
			// is only its position in this run and says nothing about which tokens it holds; that
			// is decided entirely by the array its method returns.
			tokenSet_100_ = new BitSet(mk_tokenSet_100_());
			tokenSet_101_ = new BitSet(mk_tokenSet_101_());
			tokenSet_102_ = new BitSet(mk_tokenSet_102_());
			tokenSet_103_ = new BitSet(mk_tokenSet_103_());
			tokenSet_104_ = new BitSet(mk_tokenSet_104_());
			tokenSet_105_ = new BitSet(mk_tokenSet_105_());
			tokenSet_106_ = new BitSet(mk_tokenSet_106_());
			tokenSet_107_ = new BitSet(mk_tokenSet_107_());
			tokenSet_108_ = new BitSet(mk_tokenSet_108_());
			tokenSet_109_ = new BitSet(mk_tokenSet_109_());
			tokenSet_110_ = new BitSet(mk_tokenSet_110_());
			tokenSet_111_ = new BitSet(mk_tokenSet_111_());
			tokenSet_112_ = new BitSet(mk_tokenSet_112_());
			tokenSet_113_ = new BitSet(mk_tokenSet_113_());
			tokenSet_114_ = new BitSet(mk_tokenSet_114_());
			tokenSet_115_ = new BitSet(mk_tokenSet_115_());
			tokenSet_116_ = new BitSet(mk_tokenSet_116_());
			tokenSet_117_ = new BitSet(mk_tokenSet_117_());
			tokenSet_118_ = new BitSet(mk_tokenSet_118_());
			tokenSet_119_ = new BitSet(mk_tokenSet_119_());
			tokenSet_120_ = new BitSet(mk_tokenSet_120_());
			tokenSet_121_ = new BitSet(mk_tokenSet_121_());
			tokenSet_122_ = new BitSet(mk_tokenSet_122_());
			tokenSet_123_ = new BitSet(mk_tokenSet_123_());
			tokenSet_124_ = new BitSet(mk_tokenSet_124_());
			tokenSet_125_ = new BitSet(mk_tokenSet_125_());
			tokenSet_126_ = new BitSet(mk_tokenSet_126_());
			tokenSet_127_ = new BitSet(mk_tokenSet_127_());
			tokenSet_128_ = new BitSet(mk_tokenSet_128_());
			tokenSet_129_ = new BitSet(mk_tokenSet_129_());
			tokenSet_130_ = new BitSet(mk_tokenSet_130_());
			tokenSet_131_ = new BitSet(mk_tokenSet_131_());
			tokenSet_132_ = new BitSet(mk_tokenSet_132_());
			tokenSet_133_ = new BitSet(mk_tokenSet_133_());
			tokenSet_134_ = new BitSet(mk_tokenSet_134_());
			tokenSet_135_ = new BitSet(mk_tokenSet_135_());
			tokenSet_136_ = new BitSet(mk_tokenSet_136_());
			tokenSet_137_ = new BitSet(mk_tokenSet_137_());
			tokenSet_138_ = new BitSet(mk_tokenSet_138_());
			tokenSet_139_ = new BitSet(mk_tokenSet_139_());
			tokenSet_140_ = new BitSet(mk_tokenSet_140_());
			tokenSet_141_ = new BitSet(mk_tokenSet_141_());
			tokenSet_142_ = new BitSet(mk_tokenSet_142_());
			tokenSet_143_ = new BitSet(mk_tokenSet_143_());
			tokenSet_144_ = new BitSet(mk_tokenSet_144_());
			tokenSet_145_ = new BitSet(mk_tokenSet_145_());
			tokenSet_146_ = new BitSet(mk_tokenSet_146_());
			tokenSet_147_ = new BitSet(mk_tokenSet_147_());
			tokenSet_148_ = new BitSet(mk_tokenSet_148_());
			tokenSet_149_ = new BitSet(mk_tokenSet_149_());
			// Each BitSet is created with new, so every field refers to its own object even when
			// two methods return equal contents. Comparing two of these fields by reference
			// therefore says nothing about whether their members agree.
			tokenSet_150_ = new BitSet(mk_tokenSet_150_());
			tokenSet_151_ = new BitSet(mk_tokenSet_151_());
			tokenSet_152_ = new BitSet(mk_tokenSet_152_());
			tokenSet_153_ = new BitSet(mk_tokenSet_153_());
			tokenSet_154_ = new BitSet(mk_tokenSet_154_());
			tokenSet_155_ = new BitSet(mk_tokenSet_155_());
			tokenSet_156_ = new BitSet(mk_tokenSet_156_());
			tokenSet_157_ = new BitSet(mk_tokenSet_157_());
			tokenSet_158_ = new BitSet(mk_tokenSet_158_());
			tokenSet_159_ = new BitSet(mk_tokenSet_159_());
			tokenSet_160_ = new BitSet(mk_tokenSet_160_());
			tokenSet_161_ = new BitSet(mk_tokenSet_161_());
			tokenSet_162_ = new BitSet(mk_tokenSet_162_());
			tokenSet_163_ = new BitSet(mk_tokenSet_163_());
			tokenSet_164_ = new BitSet(mk_tokenSet_164_());
			tokenSet_165_ = new BitSet(mk_tokenSet_165_());
			tokenSet_166_ = new BitSet(mk_tokenSet_166_());
			tokenSet_167_ = new BitSet(mk_tokenSet_167_());
			tokenSet_168_ = new BitSet(mk_tokenSet_168_());
			tokenSet_169_ = new BitSet(mk_tokenSet_169_());
			tokenSet_170_ = new BitSet(mk_tokenSet_170_());
			tokenSet_171_ = new BitSet(mk_tokenSet_171_());
			tokenSet_172_ = new BitSet(mk_tokenSet_172_());
			tokenSet_173_ = new BitSet(mk_tokenSet_173_());
			tokenSet_174_ = new BitSet(mk_tokenSet_174_());
			tokenSet_175_ = new BitSet(mk_tokenSet_175_());
			tokenSet_176_ = new BitSet(mk_tokenSet_176_());
			tokenSet_177_ = new BitSet(mk_tokenSet_177_());
			tokenSet_178_ = new BitSet(mk_tokenSet_178_());
			tokenSet_179_ = new BitSet(mk_tokenSet_179_());
			tokenSet_180_ = new BitSet(mk_tokenSet_180_());
			tokenSet_181_ = new BitSet(mk_tokenSet_181_());
			tokenSet_182_ = new BitSet(mk_tokenSet_182_());
			tokenSet_183_ = new BitSet(mk_tokenSet_183_());
			tokenSet_184_ = new BitSet(mk_tokenSet_184_());
			tokenSet_185_ = new BitSet(mk_tokenSet_185_());
			tokenSet_186_ = new BitSet(mk_tokenSet_186_());
			tokenSet_187_ = new BitSet(mk_tokenSet_187_());
			tokenSet_188_ = new BitSet(mk_tokenSet_188_());
			tokenSet_189_ = new BitSet(mk_tokenSet_189_());
			tokenSet_190_ = new BitSet(mk_tokenSet_190_());
			tokenSet_191_ = new BitSet(mk_tokenSet_191_());
			tokenSet_192_ = new BitSet(mk_tokenSet_192_());
			tokenSet_193_ = new BitSet(mk_tokenSet_193_());
			tokenSet_194_ = new BitSet(mk_tokenSet_194_());
			tokenSet_195_ = new BitSet(mk_tokenSet_195_());
			tokenSet_196_ = new BitSet(mk_tokenSet_196_());
			tokenSet_197_ = new BitSet(mk_tokenSet_197_());
			tokenSet_198_ = new BitSet(mk_tokenSet_198_());
			tokenSet_199_ = new BitSet(mk_tokenSet_199_());
			// These fields are shared by every instance. A call that changed one of them, for
			// example adding a token type to tokenSet_200_, would be seen by every parser in the
			// process, not only by the one making the call.
			tokenSet_200_ = new BitSet(mk_tokenSet_200_());
			tokenSet_201_ = new BitSet(mk_tokenSet_201_());
			tokenSet_202_ = new BitSet(mk_tokenSet_202_());
			tokenSet_203_ = new BitSet(mk_tokenSet_203_());
			tokenSet_204_ = new BitSet(mk_tokenSet_204_());
			tokenSet_205_ = new BitSet(mk_tokenSet_205_());
			tokenSet_206_ = new BitSet(mk_tokenSet_206_());
			tokenSet_207_ = new BitSet(mk_tokenSet_207_());
			tokenSet_208_ = new BitSet(mk_tokenSet_208_());
			tokenSet_209_ = new BitSet(mk_tokenSet_209_());
			tokenSet_210_ = new BitSet(mk_tokenSet_210_());
			tokenSet_211_ = new BitSet(mk_tokenSet_211_());
			tokenSet_212_ = new BitSet(mk_tokenSet_212_());
			tokenSet_213_ = new BitSet(mk_tokenSet_213_());
			tokenSet_214_ = new BitSet(mk_tokenSet_214_());
			tokenSet_215_ = new BitSet(mk_tokenSet_215_());
			tokenSet_216_ = new BitSet(mk_tokenSet_216_());
			tokenSet_217_ = new BitSet(mk_tokenSet_217_());
			tokenSet_218_ = new BitSet(mk_tokenSet_218_());
			tokenSet_219_ = new BitSet(mk_tokenSet_219_());
			tokenSet_220_ = new BitSet(mk_tokenSet_220_());
			tokenSet_221_ = new BitSet(mk_tokenSet_221_());
			tokenSet_222_ = new BitSet(mk_tokenSet_222_());
			tokenSet_223_ = new BitSet(mk_tokenSet_223_());
			tokenSet_224_ = new BitSet(mk_tokenSet_224_());
			tokenSet_225_ = new BitSet(mk_tokenSet_225_());
			tokenSet_226_ = new BitSet(mk_tokenSet_226_());
			tokenSet_227_ = new BitSet(mk_tokenSet_227_());
			tokenSet_228_ = new BitSet(mk_tokenSet_228_());
			tokenSet_229_ = new BitSet(mk_tokenSet_229_());
			tokenSet_230_ = new BitSet(mk_tokenSet_230_());
			tokenSet_231_ = new BitSet(mk_tokenSet_231_());
			tokenSet_232_ = new BitSet(mk_tokenSet_232_());
			tokenSet_233_ = new BitSet(mk_tokenSet_233_());
			tokenSet_234_ = new BitSet(mk_tokenSet_234_());
			tokenSet_235_ = new BitSet(mk_tokenSet_235_());
			tokenSet_236_ = new BitSet(mk_tokenSet_236_());
			tokenSet_237_ = new BitSet(mk_tokenSet_237_());
			tokenSet_238_ = new BitSet(mk_tokenSet_238_());
			tokenSet_239_ = new BitSet(mk_tokenSet_239_());
			tokenSet_240_ = new BitSet(mk_tokenSet_240_());
			tokenSet_241_ = new BitSet(mk_tokenSet_241_());
			tokenSet_242_ = new BitSet(mk_tokenSet_242_());
			tokenSet_243_ = new BitSet(mk_tokenSet_243_());
			tokenSet_244_ = new BitSet(mk_tokenSet_244_());
			tokenSet_245_ = new BitSet(mk_tokenSet_245_());
			tokenSet_246_ = new BitSet(mk_tokenSet_246_());
			tokenSet_247_ = new BitSet(mk_tokenSet_247_());
			tokenSet_248_ = new BitSet(mk_tokenSet_248_());
			tokenSet_249_ = new BitSet(mk_tokenSet_249_());
			tokenSet_250_ = new BitSet(mk_tokenSet_250_());
			tokenSet_251_ = new BitSet(mk_tokenSet_251_());
			tokenSet_252_ = new BitSet(mk_tokenSet_252_());
			tokenSet_253_ = new BitSet(mk_tokenSet_253_());
			tokenSet_254_ = new BitSet(mk_tokenSet_254_());
			tokenSet_255_ = new BitSet(mk_tokenSet_255_());
			tokenSet_256_ = new BitSet(mk_tokenSet_256_());
			tokenSet_257_ = new BitSet(mk_tokenSet_257_());
			tokenSet_258_ = new BitSet(mk_tokenSet_258_());
			tokenSet_259_ = new BitSet(mk_tokenSet_259_());
			tokenSet_260_ = new BitSet(mk_tokenSet_260_());
			tokenSet_261_ = new BitSet(mk_tokenSet_261_());
			tokenSet_262_ = new BitSet(mk_tokenSet_262_());
			tokenSet_263_ = new BitSet(mk_tokenSet_263_());
			tokenSet_264_ = new BitSet(mk_tokenSet_264_());
			tokenSet_265_ = new BitSet(mk_tokenSet_265_());
			tokenSet_266_ = new BitSet(mk_tokenSet_266_());
			tokenSet_267_ = new BitSet(mk_tokenSet_267_());
			tokenSet_268_ = new BitSet(mk_tokenSet_268_());
			tokenSet_269_ = new BitSet(mk_tokenSet_269_());
			tokenSet_270_ = new BitSet(mk_tokenSet_270_());
			tokenSet_271_ = new BitSet(mk_tokenSet_271_());
			tokenSet_272_ = new BitSet(mk_tokenSet_272_());
			tokenSet_273_ = new BitSet(mk_tokenSet_273_());
			tokenSet_274_ = new BitSet(mk_tokenSet_274_());
			tokenSet_275_ = new BitSet(mk_tokenSet_275_());
			tokenSet_276_ = new BitSet(mk_tokenSet_276_());
			tokenSet_277_ = new BitSet(mk_tokenSet_277_());
			tokenSet_278_ = new BitSet(mk_tokenSet_278_());
			tokenSet_279_ = new BitSet(mk_tokenSet_279_());
			tokenSet_280_ = new BitSet(mk_tokenSet_280_());
			tokenSet_281_ = new BitSet(mk_tokenSet_281_());
			tokenSet_282_ = new BitSet(mk_tokenSet_282_());
			tokenSet_283_ = new BitSet(mk_tokenSet_283_());
			tokenSet_284_ = new BitSet(mk_tokenSet_284_());
			tokenSet_285_ = new BitSet(mk_tokenSet_285_());
			tokenSet_286_ = new BitSet(mk_tokenSet_286_());
			tokenSet_287_ = new BitSet(mk_tokenSet_287_());
			tokenSet_288_ = new BitSet(mk_tokenSet_288_());
			tokenSet_289_ = new BitSet(mk_tokenSet_289_());
			tokenSet_290_ = new BitSet(mk_tokenSet_290_());
			tokenSet_291_ = new BitSet(mk_tokenSet_291_());
			tokenSet_292_ = new BitSet(mk_tokenSet_292_());
			tokenSet_293_ = new BitSet(mk_tokenSet_293_());
			tokenSet_294_ = new BitSet(mk_tokenSet_294_());
			tokenSet_295_ = new BitSet(mk_tokenSet_295_());
			tokenSet_296_ = new BitSet(mk_tokenSet_296_());
			// tokenSet_297_ ends the run. Any further numbered set field needs its own assignment
			// here. A static reference field that no statement assigns stays null, and a
			// membership test on it throws NullReferenceException at parse time.
			tokenSet_297_ = new BitSet(mk_tokenSet_297_());
			// The built-in type names are matched without regard to case, because T-SQL accepts
			// int, INT and Int alike. The comparer is ordinal and ignores case, so the outcome of
			// a lookup does not depend on the culture of the thread doing the lookup. Only
			// bare type names are stored, with no length, precision or scale.
			s_BuiltInDatatypes = new System.Collections.Generic.HashSet<string>
				(System.StringComparer.OrdinalIgnoreCase);
			// Add returns false and changes nothing when the comparer already finds the name.
			// Adding "bigint" after "BIGINT" would still leave a single entry. The upper-case
			// spelling used throughout is only a convention and has no effect on which lookups
			// succeed.
			s_BuiltInDatatypes.Add("BIGINT");
			s_BuiltInDatatypes.Add("BINARY");
			s_BuiltInDatatypes.Add("BIT");
			// CHAR and CHARACTER each need an entry. T-SQL accepts both spellings for the same
			// type, but the set knows nothing of synonyms and compares whole strings. So
			// "character" is found through its own entry, and "chara" finds nothing.
			s_BuiltInDatatypes.Add("CHAR");
			s_BuiltInDatatypes.Add("CHARACTER");
			// VARCHAR and NVARCHAR are distinct strings, so "nvarchar" never reaches VARCHAR by
			// losing its first letter. CHAR, NCHAR, VARCHAR and NVARCHAR each stand as a full
			// entry of their own.
			s_BuiltInDatatypes.Add("VARCHAR");
			s_BuiltInDatatypes.Add("NCHAR");
			s_BuiltInDatatypes.Add("NVARCHAR");
			s_BuiltInDatatypes.Add("DATETIME");
			s_BuiltInDatatypes.Add("SMALLDATETIME");
			// DEC is the short T-SQL spelling of DECIMAL, and NUMERIC further down names a type of
			// the same kind. Each spelling is added separately: removing DEC would make "dec"
			// unknown to this set even with DECIMAL still present.
			s_BuiltInDatatypes.Add("DEC");
			s_BuiltInDatatypes.Add("DECIMAL");
			s_BuiltInDatatypes.Add("FLOAT");
			s_BuiltInDatatypes.Add("REAL");
			s_BuiltInDatatypes.Add("IMAGE");
			// INT sits beside INTEGER, and TINYINT, SMALLINT and BIGINT are each separate.
			// "smallint" is matched only by SMALLINT, because a hash lookup never finds INT inside
			// a longer name.
			s_BuiltInDatatypes.Add("INT");
			s_BuiltInDatatypes.Add("INTEGER");
			// MONEY and SMALLMONEY are type names here. tokenNames_ also has an entry "Money", but
			// that is a separate table which this set neither reads nor changes.
			s_BuiltInDatatypes.Add("MONEY");
			s_BuiltInDatatypes.Add("SMALLMONEY");
			s_BuiltInDatatypes.Add("NTEXT");
			s_BuiltInDatatypes.Add("TEXT");
			s_BuiltInDatatypes.Add("SMALLINT");
			// TIMESTAMP and ROWVERSION both name the row version type in T-SQL, and each is listed
			// so that either spelling is recognised. TIME, added near the end, does not match
			// "timestamp", and TIMESTAMP does not match "time", since only equal strings match.
			s_BuiltInDatatypes.Add("TIMESTAMP");
			s_BuiltInDatatypes.Add("ROWVERSION");
			s_BuiltInDatatypes.Add("TINYINT");
			s_BuiltInDatatypes.Add("VARBINARY");
			s_BuiltInDatatypes.Add("UNIQUEIDENTIFIER");
			s_BuiltInDatatypes.Add("NUMERIC");
			// The underscore is part of the stored name. "sql_variant" and "SQL_Variant" match,
			// while "sqlvariant" does not, because the comparer folds letter case only and leaves
			// every other character as it is.
			s_BuiltInDatatypes.Add("SQL_VARIANT");
			// XML is a type name here and is also the lowercase entry "xml" of tokenNames_.
			// Membership in this set is decided by string comparison alone, so a Contains check
			// gives the same answer whatever token the text came from.
			s_BuiltInDatatypes.Add("XML");
			// DATE, TIME, DATETIME2 and DATETIMEOFFSET close the list. "date" finds DATE only, and
			// "datetime2" finds DATETIME2 only. DATETIME, added earlier, matches neither, since
			// the set compares the full text and never a prefix.
			s_BuiltInDatatypes.Add("DATE");
			s_BuiltInDatatypes.Add("TIME");
			s_BuiltInDatatypes.Add("DATETIME2");
			// Any type name not added in this run, such as an alias type created in a database,
			// makes a Contains check on this set return false, whatever its case. Recognising
			// another name means adding another Add call here.
			s_BuiltInDatatypes.Add("DATETIMEOFFSET");
			// This set uses the same ordinal, case-insensitive comparer as the type
			// names, independent of the culture of the calling thread. It is a separate
			// set from s_BuiltInDatatypes, so a name may appear in both. CHAR and NCHAR are listed
			// as types above and as functions here.
			s_FunctionNames = new System.Collections.Generic.HashSet<string>
				(System.StringComparer.OrdinalIgnoreCase);
			s_FunctionNames.Add("");
			// COLUMNS_UPDATED comes before the date and time names that run from CURRENT_TIMESTAMP
			// to YEAR. The grouping serves only the reader: a hash set keeps no order, and neither
			// membership nor lookup cost depends on where a name is added.
			s_FunctionNames.Add("COLUMNS_UPDATED");
			// CURRENT_TIMESTAMP is also the lowercase entry "current_timestamp" of tokenNames_.
			// The same holds for current_user, session_user and system_user, whose names are added
			// further down. Being a token name and being in this set are separate facts in this
			// constructor, and editing one list leaves the other as it was.
			s_FunctionNames.Add("CURRENT_TIMESTAMP");
			s_FunctionNames.Add("CURRENT_TIMEZONE");
			s_FunctionNames.Add("CURRENT_TIMEZONE_ID");
			s_FunctionNames.Add("DATEADD");
			s_FunctionNames.Add("DATEDIFF");
			s_FunctionNames.Add("DATENAME");
			s_FunctionNames.Add("DATEPART");
			s_FunctionNames.Add("DATE_BUCKET");
			s_FunctionNames.Add("DAY");
			// Entries are bare names without a schema or parentheses. "getdate" and "GetDate" both
			// match GETDATE, while "GETDATE()" and "dbo.GETDATE" do not. Such text must be reduced
			// to the name before a lookup.
			s_FunctionNames.Add("GETDATE");
			s_FunctionNames.Add("GETUTCDATE");
			s_FunctionNames.Add("MONTH");
			s_FunctionNames.Add("SWITCHOFFSET");
			s_FunctionNames.Add("SYSDATETIME");
			s_FunctionNames.Add("SYSDATETIMEOFFSET");
			s_FunctionNames.Add("SYSUTCDATETIME");
			s_FunctionNames.Add("TODATETIMEOFFSET");
			s_FunctionNames.Add("YEAR");
			// APP_NAME through CURSOR_STATUS are system functions. Some, such as SESSION_USER, are
			// written in T-SQL without parentheses, yet the set treats them like any other name.
			// Whether a call takes an argument list is not recorded here.
			s_FunctionNames.Add("APP_NAME");
			s_FunctionNames.Add("COLLATIONPROPERTY");
			s_FunctionNames.Add("CURRENT_TRANSACTION_ID");
			s_FunctionNames.Add("DATALENGTH");
			// The ERROR_ functions are added one by one because matching is by whole string. A
			// name that merely begins with ERROR_ and is not among these six is not found.
			s_FunctionNames.Add("ERROR_LINE");
			s_FunctionNames.Add("ERROR_MESSAGE");
			s_FunctionNames.Add("ERROR_NUMBER");
			s_FunctionNames.Add("ERROR_PROCEDURE");
			s_FunctionNames.Add("ERROR_SEVERITY");
			s_FunctionNames.Add("ERROR_STATE");
			// FN_ names are stored without the sys schema. "fn_helpcollations" matches and
			// "sys.fn_helpcollations" does not, so a qualified name must be split into its parts
			// before it can match here.
			s_FunctionNames.Add("FN_HELPCOLLATIONS");
			s_FunctionNames.Add("FN_SERVERSHAREDDRIVES");
			s_FunctionNames.Add("FN_VIRTUALFILESTATS");
			s_FunctionNames.Add("FORMATMESSAGE");
			s_FunctionNames.Add("GETANSINULL");
			s_FunctionNames.Add("HOST_ID");
			s_FunctionNames.Add("HOST_NAME");
			// IDENT_CURRENT, IDENT_INCR and IDENT_SEED are separate from IDENTITY just below; a
			// shared prefix plays no part in matching.
			s_FunctionNames.Add("IDENT_CURRENT");
			s_FunctionNames.Add("IDENT_INCR");
			s_FunctionNames.Add("IDENT_SEED");
			// IDENTITY is in this set and also appears in tokenNames_ as "identity", next to
			// entries such as IdentityFunction and IdentityColumn. This set records only that the
			// string is a known function name, not which of those forms the text takes.
			s_FunctionNames.Add("IDENTITY");
			s_FunctionNames.Add("ISDATE");
			// ISNULL here and the IsNull entry of tokenNames_ differ only in case, but they sit in
			// different tables. Nothing in this constructor links them, and "IsNull" written in
			// any case finds this entry through the comparer.
			s_FunctionNames.Add("ISNULL");
			s_FunctionNames.Add("ISNUMERIC");
			// NEWID is here, and NEWSEQUENTIALID is the last entry of the whole list. Their
			// distance apart in the Add calls has no effect, and "newsequentialid" never matches
			// NEWID.
			s_FunctionNames.Add("NEWID");
			s_FunctionNames.Add("NULLIF");
			s_FunctionNames.Add("PARSENAME");
			s_FunctionNames.Add("ORIGINAL_LOGIN");
			// ROWCOUNT_BIG is an entry, while "rowcount" appears in tokenNames_ but not here. A
			// lookup of "rowcount" in this set gives false, and "rowcount_big" gives true.
			s_FunctionNames.Add("ROWCOUNT_BIG");
			s_FunctionNames.Add("SCOPE_IDENTITY");
			s_FunctionNames.Add("SERVERPROPERTY");
			s_FunctionNames.Add("SESSIONPROPERTY");
			s_FunctionNames.Add("SESSION_USER");
			s_FunctionNames.Add("STATS_DATE");
			s_FunctionNames.Add("XACT_STATE");
			s_FunctionNames.Add("CURSOR_STATUS");
			// ABS through TAN are the mathematical functions. LOG and LOG10 each need an entry,
			// because "log10" is found only through LOG10 and never as LOG followed by extra text.
			s_FunctionNames.Add("ABS");
			s_FunctionNames.Add("ACOS");
			s_FunctionNames.Add("ASIN");
			s_FunctionNames.Add("ATAN");
			s_FunctionNames.Add("ATN2");
			s_FunctionNames.Add("CEILING");
			s_FunctionNames.Add("COS");
			s_FunctionNames.Add("COT");
			s_FunctionNames.Add("DEGREES");
			s_FunctionNames.Add("EXP");
			s_FunctionNames.Add("FLOOR");
			s_FunctionNames.Add("LOG");
			s_FunctionNames.Add("LOG10");
			s_FunctionNames.Add("PI");
			s_FunctionNames.Add("POWER");
			s_FunctionNames.Add("RADIANS");
			s_FunctionNames.Add("RAND");
			s_FunctionNames.Add("ROUND");
			s_FunctionNames.Add("SIGN");
			s_FunctionNames.Add("SIN");
			s_FunctionNames.Add("SQRT");
			s_FunctionNames.Add("SQUARE");
			s_FunctionNames.Add("TAN");
			// ASSEMBLYPROPERTY through TYPEPROPERTY are metadata functions. Some pairs differ only
			// by a suffix: DATABASEPROPERTY and DATABASEPROPERTYEX, FILE_ID and FILE_IDEX,
			// FILEPROPERTY and FILEPROPERTYEX, OBJECTPROPERTY and OBJECTPROPERTYEX. Each spelling
			// has its own entry.
			s_FunctionNames.Add("ASSEMBLYPROPERTY");
			s_FunctionNames.Add("COL_LENGTH");
			s_FunctionNames.Add("COL_NAME");
			s_FunctionNames.Add("COLUMNPROPERTY");
			s_FunctionNames.Add("DATABASEPROPERTY");
			s_FunctionNames.Add("DATABASEPROPERTYEX");
			s_FunctionNames.Add("DB_ID");
			s_FunctionNames.Add("DB_NAME");
			s_FunctionNames.Add("FILE_ID");
			s_FunctionNames.Add("FILE_IDEX");
			s_FunctionNames.Add("FILE_NAME");
			s_FunctionNames.Add("FILEGROUP_ID");
			s_FunctionNames.Add("FILEGROUP_NAME");
			s_FunctionNames.Add("FILEGROUPPROPERTY");
			s_FunctionNames.Add("FILEPROPERTY");
			s_FunctionNames.Add("FILEPROPERTYEX");
			s_FunctionNames.Add("FN_LISTEXTENDEDPROPERTY");
			s_FunctionNames.Add("FULLTEXTCATALOGPROPERTY");
			s_FunctionNames.Add("FULLTEXTSERVICEPROPERTY");
			s_FunctionNames.Add("INDEX_COL");
			s_FunctionNames.Add("INDEXKEY_PROPERTY");
			s_FunctionNames.Add("INDEXPROPERTY");
			s_FunctionNames.Add("OBJECT_ID");
			s_FunctionNames.Add("OBJECT_NAME");
			s_FunctionNames.Add("OBJECTPROPERTY");
			s_FunctionNames.Add("OBJECTPROPERTYEX");
			s_FunctionNames.Add("SQL_VARIANT_PROPERTY");
			s_FunctionNames.Add("TYPE_ID");
			s_FunctionNames.Add("TYPE_NAME");
			s_FunctionNames.Add("TYPEPROPERTY");
			// CHOOSE, GREATEST and LEAST are plain entries. IIF and COALESCE are not added to this
			// set; in tokenNames_ they appear as "iif" and "coalesce", with IifFunction among the
			// capitalised names there. A lookup of "iif" in this set therefore returns false.
			s_FunctionNames.Add("CHOOSE");
			s_FunctionNames.Add("GREATEST");
			s_FunctionNames.Add("LEAST");
			// CURRENT_USER through USER_NAME are the security functions. SUSER_ID, SUSER_SID,
			// SUSER_SNAME and SUSER_NAME differ by one or two letters, and each resolves only to
			// itself; "suser_sname" never falls back to SUSER_NAME.
			s_FunctionNames.Add("CURRENT_USER");
			s_FunctionNames.Add("FN_BUILTIN_PERMISSIONS");
			s_FunctionNames.Add("FN_TRACE_GETEVENTINFO");
			s_FunctionNames.Add("FN_TRACE_GETFILTERINFO");
			s_FunctionNames.Add("FN_TRACE_GETINFO");
			s_FunctionNames.Add("FN_TRACE_GETTABLE");
			s_FunctionNames.Add("HAS_DBACCESS");
			s_FunctionNames.Add("IS_MEMBER");
			s_FunctionNames.Add("IS_SRVROLEMEMBER");
			s_FunctionNames.Add("LOGINPROPERTY");
			s_FunctionNames.Add("PERMISSIONS");
			s_FunctionNames.Add("SCHEMA_ID");
			s_FunctionNames.Add("SCHEMA_NAME");
			// SETUSER is added as a function name and also appears as "setuser" in tokenNames_.
			// This set does not distinguish a word used as a statement keyword from one used as a
			// call; it answers only whether the string is listed.
			s_FunctionNames.Add("SETUSER");
			s_FunctionNames.Add("SUSER_ID");
			s_FunctionNames.Add("SUSER_SID");
			s_FunctionNames.Add("SUSER_SNAME");
			s_FunctionNames.Add("SYSTEM_USER");
			s_FunctionNames.Add("SUSER_NAME");
			s_FunctionNames.Add("USER_ID");
			s_FunctionNames.Add("USER_NAME");
			// HASHBYTES stands alone between the security and string groups. Like every other name
			// it is found by hash, so its place among the Add calls could change without effect.
			s_FunctionNames.Add("HASHBYTES");
			// ASCII through UPPER are the string functions. LEFT and RIGHT also appear as "left"
			// and "right" in tokenNames_, where names such as LeftOuterJoin use the same words for
			// joins. A Contains check here matches the bare string, whatever role it plays.
			s_FunctionNames.Add("ASCII");
			s_FunctionNames.Add("CHAR");
			s_FunctionNames.Add("CHARINDEX");
			s_FunctionNames.Add("DIFFERENCE");
			s_FunctionNames.Add("LEFT");
			s_FunctionNames.Add("LEN");
			s_FunctionNames.Add("LOWER");
			// LTRIM and RTRIM are listed, but TRIM is not. tokenNames_ has "trim" together with
			// TrimFunctionSimple, TrimFunctionExtended and TrimFunctionWithDirection, so a lookup
			// of "trim" in this set returns false.
			s_FunctionNames.Add("LTRIM");
			s_FunctionNames.Add("NCHAR");
			s_FunctionNames.Add("PATINDEX");
			s_FunctionNames.Add("QUOTENAME");
			s_FunctionNames.Add("REPLACE");
			s_FunctionNames.Add("REPLICATE");
			s_FunctionNames.Add("REVERSE");
			s_FunctionNames.Add("RIGHT");
			s_FunctionNames.Add("RTRIM");
			s_FunctionNames.Add("SOUNDEX");
			s_FunctionNames.Add("SPACE");
			s_FunctionNames.Add("STR");
			s_FunctionNames.Add("STUFF");
			s_FunctionNames.Add("SUBSTRING");
			s_FunctionNames.Add("TRANSLATE");
			s_FunctionNames.Add("UNICODE");
			s_FunctionNames.Add("UPPER");
			// JSON_OBJECT is both an entry here and "json_object" in tokenNames_, next to
			// JsonObjectFunction. JSON_PATH_EXISTS and JSON_ARRAY have no counterpart among the
			// token names.
			s_FunctionNames.Add("JSON_PATH_EXISTS");
			s_FunctionNames.Add("JSON_OBJECT");
			s_FunctionNames.Add("JSON_ARRAY");
			s_FunctionNames.Add("TEXTPTR");
			s_FunctionNames.Add("TEXTVALID");
			// AVG through VARP are the aggregate functions. COUNT and COUNT_BIG, STDEV and STDEVP,
			// and VAR and VARP each form a pair in which one name extends the other, so each
			// spelling is an entry of its own.
			s_FunctionNames.Add("AVG");
			s_FunctionNames.Add("BINARY_CHECKSUM");
			s_FunctionNames.Add("CHECKSUM");
			s_FunctionNames.Add("CHECKSUM_AGG");
			s_FunctionNames.Add("COUNT");
			s_FunctionNames.Add("COUNT_BIG");
			s_FunctionNames.Add("GROUPING");
			s_FunctionNames.Add("MAX");
			s_FunctionNames.Add("MIN");
			s_FunctionNames.Add("SUM");
			s_FunctionNames.Add("STDEV");
			s_FunctionNames.Add("STDEVP");
			s_FunctionNames.Add("VAR");
			s_FunctionNames.Add("VARP");
			// CRYPT_GEN_RANDOM through VERIFYSIGNEDBYASYMKEY are cryptographic functions.
			// ENCRYPTBYKEY is present, and any encryption function name not added in this run gets
			// false from a Contains check, whatever its case.
			s_FunctionNames.Add("CRYPT_GEN_RANDOM");
			s_FunctionNames.Add("DECRYPTBYASYMKEY");
			s_FunctionNames.Add("DECRYPTBYKEYAUTOASYMKEY");
			s_FunctionNames.Add("ENCRYPTBYASYMKEY");
			s_FunctionNames.Add("ENCRYPTBYKEY");
			s_FunctionNames.Add("IS_OBJECTSIGNED");
			s_FunctionNames.Add("KEY_GUID");
			s_FunctionNames.Add("HAS_PERMS_BY_NAME");
			s_FunctionNames.Add("VERIFYSIGNEDBYASYMKEY");
			// NEWSEQUENTIALID is the last name added, and the constructor ends after it. A HashSet
			// allows any number of concurrent readers while nothing writes, so parser instances on
			// different threads can look names up at the same time. An Add made later, while
			// another thread reads, would lose that guarantee.
			s_FunctionNames.Add("NEWSEQUENTIALID");
		}
	}
}

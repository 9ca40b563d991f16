/*
 * Sends each node of a parsed T-SQL tree to the rule provider that adds formatting rules for that
 * kind of node. TopLevelVisitor derives from the ScriptDom TSqlFragmentVisitor. When a tree
 * accepts it, the library calls the Visit overloads that match each node. Each override checks the
 * shared cancellation token, builds a fresh provider around the shared rule collector and layout
 * options, and passes the node to that provider's ProvideFor. By default the library also calls
 * Visit for each base type of a node before the node's own type, and only then walks the node's
 * children. So one node can reach several providers in base-to-derived order, and a parent's
 * providers run before any of its children's. All rules go into the single IRuleCollector given to
 * the constructor, and the visitor keeps no other state.
 */
using System.Threading;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders.Visitors
{
	/// <summary>
	/// The class holds no per-node state, so one instance can walk a whole tree. Which overloads
	/// run is decided by the library's ExplicitVisit dispatch on each node's runtime type, not by
	/// overload resolution here. Supporting a new node type means adding one more override of the
	/// same three-line form.
	/// </summary>
	internal class TopLevelVisitor : TSqlFragmentVisitor
	{
		/// <summary>
		/// Receives every rule the providers produce, because the same instance is passed to each
		/// provider. Rules from all nodes of one walk therefore accumulate here. If the walk is
		/// cancelled partway, the rules already added remain.
		/// </summary>
		private readonly IRuleCollector m_Rules;
		/// <summary>
		/// Checked at the start of every override. Once cancellation is requested, the next Visit
		/// call throws OperationCanceledException. That exception unwinds out of the library's
		/// traversal and ends the whole walk, not just the current node. A provider that is already
		/// running is not interrupted by this check.
		/// </summary>
		private readonly CancellationToken m_CancellationToken;
		/// <summary>
		/// Passed unchanged to every provider. The visitor never reads it itself, so all layout
		/// decisions are made inside the providers.
		/// </summary>
		private readonly LayoutOptions m_Options;

		/// <summary>
		/// Stores the three values without checking for null. A null collector or options object is
		/// noticed, if at all, only by the first provider that uses it. A default CancellationToken
		/// never signals, so with one the walk cannot be stopped this way.
		/// </summary>
		public TopLevelVisitor(IRuleCollector rules, CancellationToken cancellationToken, LayoutOptions options)
		{
			m_Rules = rules;
			m_CancellationToken = cancellationToken;
			m_Options = options;
		}

		/// <summary>
		/// Every override has this shape: check the token, create a new provider from the shared
		/// collector and options, and call ProvideFor with the node typed as the parameter
		/// declares. C# then picks the ProvideFor overload that matches that static type. Because a
		/// new provider is created per call, anything it keeps in instance fields does not carry
		/// over to the next node.
		/// </summary>
		public override void Visit(AddSignatureStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new AddSignatureRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// No base.Visit call is needed, because the library's Visit overloads are empty hooks.
		/// Child traversal is driven by the library's ExplicitVisit after this method returns, so
		/// this node's children are still walked whatever the provider does.
		/// </summary>
		public override void Visit(AlterAuthorizationStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new AlterAuthorizationRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// This overload and the next share one provider, covering the action inside an ALTER
		/// AVAILABILITY GROUP and the statement itself. The statement is visited before its
		/// children, so its ProvideFor call comes before the call for the action it holds.
		/// </summary>
		public override void Visit(AlterAvailabilityGroupAction fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new AlterAvailabilityGroupRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(AlterAvailabilityGroupStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new AlterAvailabilityGroupRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// The six overloads from here down to RemoteDataArchiveDatabaseOption send individual
		/// database options to AlterDatabaseOptionRuleProvider. These option nodes sit inside an
		/// ALTER DATABASE SET statement, so AlterDatabaseRuleProvider sees the statement first, and
		/// this provider then sees each option as the walk reaches it.
		/// </summary>
		public override void Visit(AutoCreateStatisticsDatabaseOption fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new AlterDatabaseOptionRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(ChangeTrackingDatabaseOption fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new AlterDatabaseOptionRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// The detail nodes of a change-tracking option are reached after their parent
		/// ChangeTrackingDatabaseOption. One change-tracking clause therefore calls this provider
		/// once for the option and once more for each detail it lists.
		/// </summary>
		public override void Visit(ChangeTrackingOptionDetail fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new AlterDatabaseOptionRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(FileStreamDatabaseOption fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new AlterDatabaseOptionRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}


		public override void Visit(QueryStoreDatabaseOption fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new AlterDatabaseOptionRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(RemoteDataArchiveDatabaseOption fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new AlterDatabaseOptionRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}


		/// <summary>
		/// The seven overloads down to AlterDatabaseStatement all use AlterDatabaseRuleProvider.
		/// The specific ALTER DATABASE node types derive from AlterDatabaseStatement, and the
		/// library visits base types first. For example, an ALTER DATABASE ... ADD FILEGROUP node
		/// calls this provider twice: first through Visit(AlterDatabaseStatement), then through
		/// this overload.
		/// </summary>
		public override void Visit(AlterDatabaseAddFileGroupStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new AlterDatabaseRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(AlterDatabaseAddFileStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new AlterDatabaseRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(AlterDatabaseModifyFileStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new AlterDatabaseRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(AlterDatabaseModifyNameStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new AlterDatabaseRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}
		/// <summary>
		/// The scoped-configuration SET statement goes to the same provider as the other ALTER
		/// DATABASE forms.
		/// </summary>
		public override void Visit(AlterDatabaseScopedConfigurationSetStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new AlterDatabaseRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(AlterDatabaseSetStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new AlterDatabaseRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// Reached for an AlterDatabaseStatement node. Through the library's base-type calls it is
		/// also reached for every derived ALTER DATABASE node, just before that node's own overload
		/// above runs.
		/// </summary>
		public override void Visit(AlterDatabaseStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new AlterDatabaseRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// Each single-type route like this one is preceded for the same node by
		/// Visit(TSqlFragment), so FragmentRuleProvider has already been handed this node.
		/// </summary>
		public override void Visit(AlterExternalDataSourceStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new AlterExternalDataSourceRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(AlterFullTextCatalogStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new AlterFullTextCatalogRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// The seven full-text index overloads down to SimpleAlterFullTextIndexAction share
		/// AlterFullTextIndexRuleProvider. They cover the ALTER FULLTEXT INDEX statement and each
		/// kind of action it can carry. The statement's call runs first, then the action's call
		/// when the walk descends into it.
		/// </summary>
		public override void Visit(AddAlterFullTextIndexAction fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new AlterFullTextIndexRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(AlterColumnAlterFullTextIndexAction fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new AlterFullTextIndexRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(AlterFullTextIndexStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new AlterFullTextIndexRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(DropAlterFullTextIndexAction fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new AlterFullTextIndexRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(SetSearchPropertyListAlterFullTextIndexAction fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new AlterFullTextIndexRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(SetStopListAlterFullTextIndexAction fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new AlterFullTextIndexRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(SimpleAlterFullTextIndexAction fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new AlterFullTextIndexRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// The resource governor statement has a provider of its own. No other overload here routes
		/// to it.
		/// </summary>
		public override void Visit(AlterResourceGovernorStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new AlterResourceGovernorRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(AlterSchemaStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new AlterSchemaRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// The six server-configuration overloads down to AlterServerConfigurationStatement share
		/// one provider. The buffer pool extension container option is nested inside the
		/// set-buffer-pool statement, so it reaches the provider after that statement does.
		/// </summary>
		public override void Visit(AlterServerConfigurationBufferPoolExtensionContainerOption fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new AlterServerConfigurationRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(AlterServerConfigurationSetBufferPoolExtensionStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new AlterServerConfigurationRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(AlterServerConfigurationSetDiagnosticsLogStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new AlterServerConfigurationRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(AlterServerConfigurationSetFailoverClusterPropertyStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new AlterServerConfigurationRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(AlterServerConfigurationSetHadrClusterStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new AlterServerConfigurationRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(AlterServerConfigurationStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new AlterServerConfigurationRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// The eight overloads down to AlterTableStatement use AlterTableRuleProvider. Each ALTER
		/// TABLE ...Statement type here derives from AlterTableStatement, so such a node reaches
		/// this provider twice, base first. AlterTableDropTableElement is an element inside the
		/// drop statement and is reached after it, once per dropped element.
		/// </summary>
		public override void Visit(AlterTableAddTableElementStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new AlterTableRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(AlterTableAlterColumnStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new AlterTableRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(AlterTableChangeTrackingModificationStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new AlterTableRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(AlterTableDropTableElement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new AlterTableRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(AlterTableDropTableElementStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new AlterTableRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(AlterTableRebuildStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new AlterTableRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(AlterTableSetStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new AlterTableRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// Runs for every ALTER TABLE statement node through the library's base-type call, before
		/// the node's own overload above.
		/// </summary>
		public override void Visit(AlterTableStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new AlterTableRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// BACKUP CERTIFICATE has its own provider, separate from both the master-key and the
		/// database backup providers below.
		/// </summary>
		public override void Visit(BackupCertificateStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new BackupCertificateRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// The five master-key overloads share one provider. The four concrete statements derive
		/// from BackupRestoreMasterKeyStatementBase, so each of them makes two calls: the first
		/// through the base overload and the second through its own.
		/// </summary>
		public override void Visit(BackupMasterKeyStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new BackupRestoreMasterKeyRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(BackupRestoreMasterKeyStatementBase fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new BackupRestoreMasterKeyRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(BackupServiceMasterKeyStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new BackupRestoreMasterKeyRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(RestoreMasterKeyStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new BackupRestoreMasterKeyRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(RestoreServiceMasterKeyStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new BackupRestoreMasterKeyRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// BackupOption nodes are children of the backup statements. For example, a BACKUP DATABASE
		/// with three options runs BackupRuleProvider four times: once for the statement, then once
		/// for each option as the walk reaches it.
		/// </summary>
		public override void Visit(BackupDatabaseStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new BackupRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(BackupOption fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new BackupRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(BackupTransactionLogStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new BackupRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// Batches are children of the script, so each batch gets its BatchRuleProvider call before
		/// any statement inside it is visited.
		/// </summary>
		public override void Visit(TSqlBatch fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new BatchRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// BeginEndAtomicBlockStatement derives from BeginEndBlockStatement. An atomic block is
		/// therefore first handed to BeginEndRuleProvider through the overload further down, and
		/// only then to BeginEndAtomicRuleProvider here. Both providers see the same node.
		/// </summary>
		public override void Visit(BeginEndAtomicBlockStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new BeginEndAtomicRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// Arithmetic BinaryExpression and BooleanComparisonExpression are separate node types that
		/// share one provider. A comparison such as a = b gets no call from this overload; it
		/// arrives only through its own overload below.
		/// </summary>
		public override void Visit(BinaryExpression fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new BinaryExpressionRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(BooleanComparisonExpression fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new BinaryExpressionRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// Handles a set operator joining two queries. Each operand query is a child and is visited
		/// after this call, so the operator's provider runs before either side's.
		/// </summary>
		public override void Visit(BinaryQueryExpression fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new BinaryQueryExpressionRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// The BlockRuleProviders namespace is not among the usings, so this provider and the
		/// TRY/CATCH provider are named in full. The other providers resolve from the enclosing
		/// namespaces or the imports.
		/// </summary>
		public override void Visit(BeginEndBlockStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new Format.Engine.Formatting.RuleProviders.BlockRuleProviders.BeginEndRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// The TRY and CATCH statement lists are children of this node, so every statement inside
		/// them reaches its own provider after this one.
		/// </summary>
		public override void Visit(TryCatchStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new Format.Engine.Formatting.RuleProviders.BlockRuleProviders.TryCatchRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// Four boolean forms share BooleanExpressionRuleProvider. Nested operators are nested
		/// nodes. In a OR b AND c, the outer OR node is handed over before the inner AND node,
		/// because the walk is parent-first.
		/// </summary>
		public override void Visit(BooleanBinaryExpression fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new BooleanExpressionRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(BooleanParenthesisExpression fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new BooleanExpressionRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(BooleanTernaryExpression fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new BooleanExpressionRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(ExistsPredicate fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new BooleanExpressionRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// IS NULL tests have their own provider, separate from the other boolean forms above.
		/// </summary>
		public override void Visit(BooleanIsNullExpression fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new BooleanIsNullExpressionRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// OrderBulkInsertOption derives from BulkInsertOption, so an ORDER option is handed to
		/// BulkInsertRuleProvider twice: through this overload, then through its own. The BULK
		/// INSERT statement itself comes before any of its options.
		/// </summary>
		public override void Visit(BulkInsertOption fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new BulkInsertRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(BulkInsertStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new BulkInsertRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(OrderBulkInsertOption fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new BulkInsertRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// Both CASE forms use one provider. Their WHEN clauses are child nodes with no overload
		/// here, so they reach only FragmentRuleProvider.
		/// </summary>
		public override void Visit(SearchedCaseExpression fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CaseRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(SimpleCaseExpression fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CaseRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// CAST goes to its own provider, while CONVERT goes to FunctionCallRuleProvider further
		/// down.
		/// </summary>
		public override void Visit(CastCall fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CastRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// Each column definition is a separate call, made after the provider for the enclosing
		/// table statement has run.
		/// </summary>
		public override void Visit(ColumnDefinition fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new ColumnDefinitionRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// The column-encryption definition and its parameters share a provider. Each parameter is
		/// a child and is handed over after the definition.
		/// </summary>
		public override void Visit(ColumnEncryptionDefinition fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new ColumnEncryptionDefinitionRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(ColumnEncryptionDefinitionParameter fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new ColumnEncryptionDefinitionRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// The nine clause overloads down to WhereClause share CommonClauseRuleProvider. A SELECT
		/// with FROM, WHERE, GROUP BY and ORDER BY makes four separate calls, each with a new
		/// provider instance. Each ExpressionWithSortOrder adds one more call, so ORDER BY a, b
		/// adds two.
		/// </summary>
		public override void Visit(ExpressionWithSortOrder fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CommonClauseRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// FOR XML and other FOR clause types derive from ForClause, so they reach this provider
		/// through the base-type call.
		/// </summary>
		public override void Visit(ForClause fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CommonClauseRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(FromClause fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CommonClauseRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(GroupByClause fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CommonClauseRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(HavingClause fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CommonClauseRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(OrderByClause fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CommonClauseRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// OutputClause and OutputIntoClause are distinct node types, and each reaches the provider
		/// once for its own node.
		/// </summary>
		public override void Visit(OutputClause fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CommonClauseRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(OutputIntoClause fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CommonClauseRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(WhereClause fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CommonClauseRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// The six constraint overloads down to UniqueConstraintDefinition use
		/// ConstraintRuleProvider. Check, default, foreign-key and unique constraints derive from
		/// ConstraintDefinition, so each is handed over twice: first through
		/// Visit(ConstraintDefinition), then through its own overload.
		/// </summary>
		public override void Visit(CheckConstraintDefinition fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new ConstraintRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// Also reached for constraint types with no overload of their own, such as a NULL or NOT
		/// NULL constraint, which therefore reaches the provider just once.
		/// </summary>
		public override void Visit(ConstraintDefinition fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new ConstraintRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(DefaultConstraintDefinition fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new ConstraintRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// This drop option is not a constraint definition, so it reaches ConstraintRuleProvider
		/// once, from inside an ALTER TABLE ... DROP CONSTRAINT.
		/// </summary>
		public override void Visit(DropClusteredConstraintStateOption fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new ConstraintRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(ForeignKeyConstraintDefinition fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new ConstraintRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(UniqueConstraintDefinition fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new ConstraintRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// ApplicationRoleStatement is the common base of the CREATE and ALTER forms, so both reach
		/// the provider through this one overload.
		/// </summary>
		public override void Visit(ApplicationRoleStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterApplicationRoleRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// The three assembly overloads share one provider. AssemblyOption nodes are children of
		/// the ALTER ASSEMBLY statement and follow its call.
		/// </summary>
		public override void Visit(AlterAssemblyStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterAssemblyRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(AssemblyOption fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterAssemblyRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(CreateAssemblyStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterAssemblyRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}


		/// <summary>
		/// ALTER and CREATE ASYMMETRIC KEY each have their own overload, both using the same
		/// provider.
		/// </summary>
		public override void Visit(AlterAsymmetricKeyStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterAsymmetricKeyRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(CreateAsymmetricKeyStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterAsymmetricKeyRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// AuditSpecificationStatement is the base of the server and database audit-specification
		/// statements, so both reach the provider through the overload below. Each
		/// AuditSpecificationPart inside then gets its own call, after the statement's, even though
		/// this overload is declared first.
		/// </summary>
		public override void Visit(AuditSpecificationPart fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterAuditSpecificationRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(AuditSpecificationStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterAuditSpecificationRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// BrokerPriorityStatement is the base of CREATE and ALTER BROKER PRIORITY. Each parameter
		/// is a child and adds one more call after the statement's.
		/// </summary>
		public override void Visit(BrokerPriorityParameter fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterBrokerPriorityRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(BrokerPriorityStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterBrokerPriorityRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// The three certificate overloads share one provider. A FileEncryptionSource nested inside
		/// a certificate statement is handed over after the statement.
		/// </summary>
		public override void Visit(AlterCertificateStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterCertificateRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(CreateCertificateStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterCertificateRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(FileEncryptionSource fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterCertificateRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// The four column-encryption-key overloads share one provider. A CREATE with two key
		/// values, each holding two parameters, makes 1 + 2 + 4 = 7 calls: the statement, then each
		/// value, then each value's parameters, each with a fresh provider instance.
		/// </summary>
		public override void Visit(AlterColumnEncryptionKeyStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterColumnEncryptionKeyRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(ColumnEncryptionKeyValue fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterColumnEncryptionKeyRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(ColumnEncryptionKeyValueParameter fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterColumnEncryptionKeyRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(CreateColumnEncryptionKeyStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterColumnEncryptionKeyRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// The CREATE and ALTER CREDENTIAL statements share a provider.
		/// </summary>
		public override void Visit(AlterCredentialStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterCredentialRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(CreateCredentialStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterCredentialRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// The CREATE and ALTER CRYPTOGRAPHIC PROVIDER statements share a provider.
		/// </summary>
		public override void Visit(AlterCryptographicProviderStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterCryptographicProviderRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(CreateCryptographicProviderStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterCryptographicProviderRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// The CREATE and ALTER DATABASE ENCRYPTION KEY statements derive from
		/// DatabaseEncryptionKeyStatement. Each such node therefore makes two calls to this
		/// provider, base first.
		/// </summary>
		public override void Visit(AlterDatabaseEncryptionKeyStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterDatabaseEncryptionKeyRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(CreateDatabaseEncryptionKeyStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterDatabaseEncryptionKeyRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(DatabaseEncryptionKeyStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterDatabaseEncryptionKeyRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// AlterCreateEndpointStatementBase is the base of the CREATE and ALTER ENDPOINT
		/// statements, so both reach this overload. Protocol and payload options are children and
		/// are visited after it.
		/// </summary>
		public override void Visit(AlterCreateEndpointStatementBase fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterEndpointRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(EndpointProtocolOption fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterEndpointRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(PayloadOption fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterEndpointRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// The six event-session overloads share one provider. AlterEventSessionStatement derives
		/// from EventSessionStatement, so an ALTER goes through the provider twice, base first. A
		/// CREATE has no overload of its own and reaches it once through the base. Events, targets
		/// and session options add one call each.
		/// </summary>
		public override void Visit(AlterEventSessionStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterEventSessionRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(EventDeclaration fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterEventSessionRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(EventDeclarationSetParameter fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterEventSessionRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(EventSessionStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterEventSessionRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(SessionOption fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterEventSessionRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(TargetDeclaration fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterEventSessionRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// The CREATE and ALTER FULLTEXT STOPLIST statements share a provider.
		/// </summary>
		public override void Visit(AlterFullTextStopListStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterFullTextStoplistRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(CreateFullTextStopListStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterFullTextStoplistRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// The five function overloads share one provider, and CREATE AGGREGATE is routed here too.
		/// SelectFunctionReturnType is the RETURNS part of an inline table-valued function and is
		/// reached after the statement. A table-variable return type goes to
		/// CreateTableRuleProvider instead, through TableValuedFunctionReturnType below.
		/// </summary>
		public override void Visit(AlterFunctionStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterFunctionRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(CreateAggregateStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterFunctionRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(CreateFunctionStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterFunctionRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(CreateOrAlterFunctionStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterFunctionRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(SelectFunctionReturnType fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterFunctionRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// The five index overloads share one provider. An IndexDefinition is an inline index
		/// inside a table definition, so its call comes after the table statement's provider has
		/// run.
		/// </summary>
		public override void Visit(AlterIndexStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterIndexRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(CreateColumnStoreIndexStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterIndexRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(CreateIndexStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterIndexRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(CreateXmlIndexStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterIndexRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(IndexDefinition fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterIndexRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// The six login overloads share one provider. The password and Windows login sources are
		/// children of CREATE LOGIN and are handed over after it.
		/// </summary>
		public override void Visit(AlterLoginAddDropCredentialStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterLoginRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(AlterLoginOptionsStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterLoginRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(AlterLoginStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterLoginRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(CreateLoginStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterLoginRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(PasswordCreateLoginSource fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterLoginRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(WindowsCreateLoginSource fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterLoginRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// ALTER SERVICE MASTER KEY and the MasterKeyStatement family share a provider. OPEN MASTER
		/// KEY goes to CreateColumnMasterKeyRuleProvider further down instead.
		/// </summary>
		public override void Visit(AlterServiceMasterKeyStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterMasterKeyRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(MasterKeyStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterMasterKeyRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// CreateMessageTypeStatement derives from MessageTypeStatementBase, so a CREATE MESSAGE
		/// TYPE node calls this provider twice, the base overload first.
		/// </summary>
		public override void Visit(CreateMessageTypeStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterMessageTypeRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(MessageTypeStatementBase fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterMessageTypeRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// The CREATE and ALTER PARTITION FUNCTION statements share a provider.
		/// </summary>
		public override void Visit(AlterPartitionFunctionStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterPartitionFunctionRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(CreatePartitionFunctionStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterPartitionFunctionRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// The CREATE and ALTER PARTITION SCHEME statements share a provider.
		/// </summary>
		public override void Visit(AlterPartitionSchemeStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterPartitionSchemeRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(CreatePartitionSchemeStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterPartitionSchemeRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// The three procedure overloads share one provider. The CREATE, ALTER and CREATE OR ALTER
		/// forms each reach it through their own overload.
		/// </summary>
		public override void Visit(AlterProcedureStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterProcedureRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(CreateOrAlterProcedureStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterProcedureRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(CreateProcedureStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterProcedureRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// The queue statements share a provider with their options. Each QueueOption is a child
		/// and adds one call after the statement.
		/// </summary>
		public override void Visit(AlterQueueStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterQueueRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(CreateQueueStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterQueueRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(QueueOption fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterQueueRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// CreateRemoteServiceBindingStatement derives from RemoteServiceBindingStatementBase, so
		/// it reaches this provider twice. Each RemoteServiceBindingOption inside adds one more
		/// call.
		/// </summary>
		public override void Visit(CreateRemoteServiceBindingStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterRemoteServiceRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(RemoteServiceBindingOption fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterRemoteServiceRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(RemoteServiceBindingStatementBase fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterRemoteServiceRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// ResourcePoolStatement is the base of the resource pool statements, which reach the
		/// provider through it. Each ResourcePoolParameter adds one call.
		/// </summary>
		public override void Visit(ResourcePoolParameter fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterResourcePoolRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(ResourcePoolStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterResourcePoolRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// The CREATE and ALTER ROLE statements share a provider.
		/// </summary>
		public override void Visit(AlterRoleStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterRoleRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(CreateRoleStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterRoleRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// The route statements and each RouteOption inside them share a provider. The statement's
		/// call comes first.
		/// </summary>
		public override void Visit(AlterRouteStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterRouteRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(CreateRouteStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterRouteRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(RouteOption fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterRouteRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// The search property list statements share a provider. An ADD action inside ALTER SEARCH
		/// PROPERTY LIST reaches it after the statement.
		/// </summary>
		public override void Visit(AddSearchPropertyListAction fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterSearchPropertyListRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(AlterSearchPropertyListStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterSearchPropertyListRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(CreateSearchPropertyListStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterSearchPropertyListRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// The three security-policy overloads share one provider. Each predicate action and option
		/// is a child and is handed over after the statement.
		/// </summary>
		public override void Visit(SecurityPolicyOption fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterSecurityPolicyRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(SecurityPolicyStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterSecurityPolicyRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(SecurityPredicateAction fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterSecurityPolicyRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// DataTypeSequenceOption is one of the options of a sequence statement. SequenceStatement
		/// is the base those statements reach through, before their options are visited.
		/// </summary>
		public override void Visit(DataTypeSequenceOption fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterSequenceRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(SequenceStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterSequenceRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// The four server-audit overloads share one provider. Audit options, including target
		/// options, are children of the statement and come after it.
		/// </summary>
		public override void Visit(AlterServerAuditStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterServerAuditRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(AuditOption fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterServerAuditRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(AuditTargetOption fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterServerAuditRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(CreateServerAuditStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterServerAuditRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// The CREATE and ALTER SERVER ROLE statements share a provider.
		/// </summary>
		public override void Visit(AlterServerRoleStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterServerRoleRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(CreateServerRoleStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterServerRoleRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// The CREATE and ALTER SERVICE statements share a provider.
		/// </summary>
		public override void Visit(AlterServiceStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterServiceRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(CreateServiceStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterServiceRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// The six symmetric-key overloads share one provider. The CREATE and ALTER statements
		/// derive from SymmetricKeyStatement, so they make two calls, base first. KeyOption and
		/// CryptoMechanism nodes inside make one call each. OPEN SYMMETRIC KEY is a separate
		/// statement routed to the same provider.
		/// </summary>
		public override void Visit(AlterSymmetricKeyStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterSymmetricKeyRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(CreateSymmetricKeyStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterSymmetricKeyRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(CryptoMechanism fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterSymmetricKeyRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(KeyOption fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterSymmetricKeyRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(OpenSymmetricKeyStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterSymmetricKeyRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(SymmetricKeyStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterSymmetricKeyRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// TriggerStatementBody is the common base of the trigger statements. Only the base has an
		/// overload here, so each trigger statement reaches the provider once.
		/// </summary>
		public override void Visit(TriggerStatementBody fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterTriggerRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// The CREATE and ALTER USER statements share a provider.
		/// </summary>
		public override void Visit(AlterUserStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterUserRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(CreateUserStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterUserRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// The three view forms each have their own overload into one provider.
		/// </summary>
		public override void Visit(AlterViewStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterViewRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(CreateOrAlterViewStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterViewRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(CreateViewStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterViewRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// WorkloadGroupStatement is the base the workload group statements reach through. Each
		/// WorkloadGroupParameter adds one call.
		/// </summary>
		public override void Visit(WorkloadGroupParameter fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterWorkloadGroupRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(WorkloadGroupStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterWorkloadGroupRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// The CREATE and ALTER XML SCHEMA COLLECTION statements share a provider.
		/// </summary>
		public override void Visit(AlterXmlSchemaCollectionStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterXmlSchemaCollectionRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(CreateXmlSchemaCollectionStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterXmlSchemaCollectionRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// The five availability-group overloads share one provider. Each replica and each of its
		/// options gets a call. Primary and secondary role options derive from
		/// AvailabilityReplicaOption, so they are handed over twice.
		/// </summary>
		public override void Visit(AvailabilityReplica fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAvailabilityGroupRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(AvailabilityReplicaOption fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAvailabilityGroupRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(CreateAvailabilityGroupStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAvailabilityGroupRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(PrimaryRoleReplicaOption fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAvailabilityGroupRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(SecondaryRoleReplicaOption fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAvailabilityGroupRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// The column master key statement, its parameters, and OPEN MASTER KEY share this
		/// provider.
		/// </summary>
		public override void Visit(ColumnMasterKeyParameter fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateColumnMasterKeyRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(CreateColumnMasterKeyStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateColumnMasterKeyRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(OpenMasterKeyStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateColumnMasterKeyRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(CreateContractStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateContractRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// FileDeclarationOption nodes are nested in the file list of CREATE DATABASE. Each one
		/// reaches this provider after the statement's own call.
		/// </summary>
		public override void Visit(CreateDatabaseStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateDatabaseRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(FileDeclarationOption fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateDatabaseRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(CreateFullTextCatalogStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateFullTextCatalogRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// The filegroup-and-catalog part of CREATE FULLTEXT INDEX is a child node, handed to the
		/// same provider after the statement.
		/// </summary>
		public override void Visit(CreateFullTextIndexStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateFullTextIndexRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(FullTextCatalogAndFileGroup fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateFullTextIndexRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(CreateRuleStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateRuleRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(CreateSchemaStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateSchemaRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// The five spatial-index overloads share one provider. Bounding-box and grid parameters
		/// are nested in their spatial index options, so each option's call precedes the calls for
		/// its parameters.
		/// </summary>
		public override void Visit(BoundingBoxParameter fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterSpatialIndexRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(BoundingBoxSpatialIndexOption fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterSpatialIndexRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(CreateSpatialIndexStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterSpatialIndexRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(GridParameter fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterSpatialIndexRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(GridsSpatialIndexOption fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateAlterSpatialIndexRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(CreateSynonymStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateSynonymRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// The four overloads down to TableValuedFunctionReturnType share CreateTableRuleProvider.
		/// Table-type creation, system-versioning options and the table-variable return type of a
		/// function go through the same provider as CREATE TABLE.
		/// </summary>
		public override void Visit(CreateTableStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateTableRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(CreateTypeTableStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateTableRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(SystemVersioningTableOption fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateTableRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(TableValuedFunctionReturnType fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateTableRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// ResampleStatisticsOption derives from StatisticsOption, so a RESAMPLE option is handed
		/// to this provider twice. CREATE and UPDATE STATISTICS statements each precede their
		/// options.
		/// </summary>
		public override void Visit(CreateStatisticsStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateUpdateStatisticsRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(ResampleStatisticsOption fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateUpdateStatisticsRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(StatisticsOption fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateUpdateStatisticsRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(UpdateStatisticsStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CreateUpdateStatisticsRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}


		/// <summary>
		/// Each CTE in a WITH list is its own call. The call comes after the providers for the
		/// enclosing statement and its WITH clause.
		/// </summary>
		public override void Visit(CommonTableExpression fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CteRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// The CursorDefinition inside DECLARE CURSOR goes to SetStatementRuleProvider further
		/// down, so a DECLARE CURSOR reaches this provider for the statement and then that one for
		/// its definition.
		/// </summary>
		public override void Visit(DeclareCursorStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CursorRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(UpdateForClause fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new CursorRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// Only built-in SQL types and xml types are routed here. Other data type references reach
		/// only FragmentRuleProvider.
		/// </summary>
		public override void Visit(SqlDataTypeReference fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new DataTypeRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(XmlDataTypeReference fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new DataTypeRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(DeclareVariableElement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new DeclareRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(DeclareVariableStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new DeclareRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// DECLARE of a table variable has its own provider. Its column definitions are children
		/// and also reach ColumnDefinitionRuleProvider.
		/// </summary>
		public override void Visit(DeclareTableVariableStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new DeclareTableVariableRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(DeleteSpecification fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new DeleteRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(DenyStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new DenyRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// Both derived-table types derive from TableReferenceWithAliasAndColumns, which in turn
		/// derives from TableReferenceWithAlias. Both bases have overloads near the end, so a
		/// derived table is handed to TableReferenceRuleProvider twice before
		/// DerivedTableRuleProvider sees it.
		/// </summary>
		public override void Visit(InlineDerivedTable fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new DerivedTableRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(QueryDerivedTable fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new DerivedTableRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// The eight DROP overloads share one provider. A DROP INDEX statement is handed over
		/// first, then each DropIndexClause it contains.
		/// </summary>
		public override void Visit(DropAssemblyStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new DropStatementRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(DropDatabaseStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new DropStatementRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(DropEventNotificationStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new DropStatementRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(DropIndexClause fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new DropStatementRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(DropIndexStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new DropStatementRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(DropObjectsStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new DropStatementRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(DropSignatureStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new DropStatementRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(DropTriggerStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new DropStatementRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(ExecutableStringList fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new ExecRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(ExecuteAsStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new ExecRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(ExecuteContext fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new ExecRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(ExecuteInsertSource fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new ExecRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// ResultSetsExecuteOption derives from ExecuteOption, so a WITH RESULT SETS option reaches
		/// this provider twice, base first.
		/// </summary>
		public override void Visit(ExecuteOption fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new ExecRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(ExecuteParameter fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new ExecRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(ExecuteSpecification fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new ExecRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(ExecuteStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new ExecRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(InlineResultSetDefinition fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new ExecRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(ResultColumnDefinition fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new ExecRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(ResultSetsExecuteOption fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new ExecRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// FETCH statements go to their own provider.
		/// </summary>
		public override void Visit(FetchCursorStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new FetchRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// TSqlFragment is the root of every ScriptDom node type, and base types are visited first.
		/// So every node in the tree passes through this overload before any other, including nodes
		/// with no other overload here. FragmentRuleProvider is called before any more specific
		/// provider for the same node.
		/// </summary>
		public override void Visit(TSqlFragment fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new FragmentRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// OnOffFullTextCatalogOption derives from FullTextCatalogOption, so an on/off catalog
		/// option is handed over twice, base first.
		/// </summary>
		public override void Visit(FullTextCatalogOption fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new FullTextCatalogOptionRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(OnOffFullTextCatalogOption fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new FullTextCatalogOptionRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// This reference derives from TableReferenceWithAlias, so TableReferenceRuleProvider sees
		/// the node before this provider does.
		/// </summary>
		public override void Visit(FullTextTableReference fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new FullTextTableReferenceRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// The four routes to FunctionCallRuleProvider are CONVERT, ordinary calls, RAISERROR and
		/// table-valued functions in FROM. Each call's argument expressions are children and reach
		/// their own providers afterwards.
		/// </summary>
		public override void Visit(ConvertCall fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new FunctionCallRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(FunctionCall fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new FunctionCallRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(RaiseErrorStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new FunctionCallRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// This type derives from TableReferenceWithAliasAndColumns, so it gets both
		/// table-reference calls before this one.
		/// </summary>
		public override void Visit(SchemaObjectFunctionTableReference fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new FunctionCallRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// GRANT has its own provider, as do DENY and REVOKE.
		/// </summary>
		public override void Visit(GrantStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new GrantRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(IdentityOptions fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new IdentityOptionsRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// The THEN and ELSE statements are children of the IF node, so every statement inside them
		/// is handled after this call.
		/// </summary>
		public override void Visit(IfStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new IfStatementRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(IIfCall fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new IifCallRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// The four index-option overloads share one provider. OnlineIndexOption and
		/// OnlineIndexLowPriorityLockWaitOption derive from IndexOption, so each is handed over
		/// twice. Low-priority lock wait options found inside them follow as separate calls.
		/// </summary>
		public override void Visit(IndexOption fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new IndexOptionRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(LowPriorityLockWaitOption fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new IndexOptionRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(OnlineIndexLowPriorityLockWaitOption fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new IndexOptionRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(OnlineIndexOption fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new IndexOptionRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// The tested expression and the value list or subquery of an IN are children, so their
		/// providers run after this call.
		/// </summary>
		public override void Visit(InPredicate fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new InPredicateRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// Only the specification is routed here. The enclosing INSERT statement reaches
		/// StatementWithCtesAndXmlNamespacesRuleProvider instead.
		/// </summary>
		public override void Visit(InsertSpecification fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new InsertStatementRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// Joins nest left to right. In A JOIN B JOIN C, the outer join that adds C is handed over
		/// before the inner join of A and B, because the walk is parent-first.
		/// </summary>
		public override void Visit(QualifiedJoin fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new JoinRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(UnqualifiedJoin fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new JoinRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(LikePredicate fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new LikePredicateRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// MergeSpecification is handed over first. Its INSERT and UPDATE actions inside the WHEN
		/// clauses each follow as separate calls.
		/// </summary>
		public override void Visit(InsertMergeAction fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new MergeRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(MergeSpecification fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new MergeRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(UpdateMergeAction fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new MergeRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// Every multipart object name in the tree reaches this provider. A name such as dbo.t in a
		/// FROM clause is handled after its enclosing table reference.
		/// </summary>
		public override void Visit(SchemaObjectName fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new ObjectNameRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}


		public override void Visit(AdHocDataSource fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new OpenDataSourceRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// SchemaDeclarationItem is each column of an OPENJSON WITH clause. Each one follows the
		/// table reference's call.
		/// </summary>
		public override void Visit(OpenJsonTableReference fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new OpenJsonRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(SchemaDeclarationItem fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new OpenJsonRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(OpenQueryTableReference fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new OpenQueryRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// The BULK rowset and the ordinary OPENROWSET share one provider.
		/// </summary>
		public override void Visit(BulkOpenRowset fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new OpenRowSetRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(OpenRowsetTableReference fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new OpenRowSetRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(OpenXmlTableReference fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new OpenXmlRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}


		/// <summary>
		/// The five hint overloads share OptimizerHintRuleProvider. OptimizeFor, table-hint and USE
		/// HINT list hints derive from OptimizerHint, so each is handed over twice. IndexTableHint
		/// is a table hint, not an optimizer hint, yet it is routed to the same provider.
		/// </summary>
		public override void Visit(IndexTableHint fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new OptimizerHintRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(OptimizeForOptimizerHint fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new OptimizerHintRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(OptimizerHint fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new OptimizerHintRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(TableHintsOptimizerHint fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new OptimizerHintRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(UseHintList fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new OptimizerHintRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// An OVER clause's ORDER BY is an OrderByClause child. Its items therefore also reach
		/// CommonClauseRuleProvider, after this provider has run.
		/// </summary>
		public override void Visit(OverClause fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new OverClauseRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}




		public override void Visit(ParenthesisExpression fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new ParenthesisExpressionRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(PivotedTableReference fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new PivotRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// The four principal-option overloads share one provider. Other principal option types
		/// with no overload here reach only FragmentRuleProvider.
		/// </summary>
		public override void Visit(IdentifierPrincipalOption fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new PrincipalOptionsRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(LiteralPrincipalOption fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new PrincipalOptionsRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(OnOffPrincipalOption fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new PrincipalOptionsRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(PasswordAlterPrincipalOption fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new PrincipalOptionsRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}


		/// <summary>
		/// A parenthesized query is handed over before the query inside it, which is a child.
		/// </summary>
		public override void Visit(QueryParenthesisExpression fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new QueryParenthesisExpressionRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(ReceiveStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new ReceiveRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// The five restore overloads share one provider. MoveRestoreOption derives from
		/// RestoreOption, so it is handed over twice. DeviceInfo and file-info nodes are also
		/// children of BACKUP statements, so they reach this provider from there too.
		/// </summary>
		public override void Visit(BackupRestoreFileInfo fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new RestoreRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(DeviceInfo fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new RestoreRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(MoveRestoreOption fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new RestoreRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(RestoreOption fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new RestoreRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(RestoreStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new RestoreRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(ReturnStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new ReturnStatementRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(RevertStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new RevertRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(RevokeStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new RevokeRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// A QuerySpecification is the body of a SELECT and also of subqueries. Each one reaches
		/// this provider, so nested queries make separate calls.
		/// </summary>
		public override void Visit(QuerySpecification fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new SelectStatementRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// The scalar subquery's own QuerySpecification is a child, so a scalar subquery makes two
		/// calls to this provider.
		/// </summary>
		public override void Visit(ScalarSubquery fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new SelectStatementRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(SelectSetVariable fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new SelectStatementRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}


		/// <summary>
		/// SelectStatement derives from StatementWithCtesAndXmlNamespaces. A plain SELECT therefore
		/// runs FragmentRuleProvider, then StatementWithCtesAndXmlNamespacesRuleProvider, then this
		/// provider. Its QuerySpecification then comes next as a child and reaches this provider
		/// again.
		/// </summary>
		public override void Visit(SelectStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new SelectStatementRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// The five Service Broker statements share one provider, each reaching it through its own
		/// overload.
		/// </summary>
		public override void Visit(BeginConversationTimerStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new ServiceBrokerRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(BeginDialogStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new ServiceBrokerRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(EndConversationStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new ServiceBrokerRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(GetConversationGroupStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new ServiceBrokerRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(SendStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new ServiceBrokerRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(CursorDefinition fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new SetStatementRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(SetVariableStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new SetStatementRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// SETUSER has its own provider.
		/// </summary>
		public override void Visit(SetUserStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new SetUserRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// Statements that can carry a WITH prefix, such as SELECT, derive from this type. They
		/// reach this provider before their own overload, if they have one. The WITH clause itself
		/// is a child handled through the next overload.
		/// </summary>
		public override void Visit(StatementWithCtesAndXmlNamespaces fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new StatementWithCtesAndXmlNamespacesRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(WithCtesAndXmlNamespaces fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new StatementWithCtesAndXmlNamespacesRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// NamedTableReference derives from TableReferenceWithAlias. FROM dbo.t AS x therefore
		/// calls TableReferenceRuleProvider twice, base first, and then ObjectNameRuleProvider for
		/// dbo.t as a child.
		/// </summary>
		public override void Visit(NamedTableReference fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new TableReferenceRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// Reached through the base-type call by every table source that derives from
		/// TableReferenceWithAlias, before that source's own overload.
		/// </summary>
		public override void Visit(TableReferenceWithAlias fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new TableReferenceRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// Reached by derived tables and by function, bulk-rowset and other column-aliased sources,
		/// between the TableReferenceWithAlias call and their own overload.
		/// </summary>
		public override void Visit(TableReferenceWithAliasAndColumns fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new TableReferenceRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}


		/// <summary>
		/// Only COMMIT statements are routed to TransactionRuleProvider in this class.
		/// </summary>
		public override void Visit(CommitTransactionStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new TransactionRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(TruncateTableStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new TruncateTableRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// UpdateSpecification runs first. Each column = value assignment in its SET list then
		/// makes one call.
		/// </summary>
		public override void Visit(AssignmentSetClause fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new UpdateStatementRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(UpdateSpecification fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new UpdateStatementRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// ValuesInsertSource precedes its rows. VALUES (1, 2), (3, 4) makes three calls: one for
		/// the source and one for each RowValue.
		/// </summary>
		public override void Visit(RowValue fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new ValuesRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(ValuesInsertSource fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new ValuesRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		public override void Visit(WaitForStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new WaitForRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// The loop body is a child of the WHILE node, so its statements are handled after this
		/// call.
		/// </summary>
		public override void Visit(WhileStatement fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new WhileRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}

		/// <summary>
		/// FOR XML reaches CommonClauseRuleProvider through the ForClause base first. FOR XML PATH,
		/// ROOT then adds two calls here, one for each option.
		/// </summary>
		public override void Visit(XmlForClauseOption fragment)
		{
			m_CancellationToken.ThrowIfCancellationRequested();
			var provider = new XmlForClauseOptionRuleProvider(m_Rules, m_Options);
			provider.ProvideFor(fragment);
		}
	}
}

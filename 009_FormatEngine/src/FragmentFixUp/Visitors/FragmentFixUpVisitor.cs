/*
 * Walks a parsed T-SQL tree and, for each node of a handled type, hands it to the fix-up class for
 * that type. Several related node types share one fix-up class, and every call makes a fresh
 * instance, so no state passes between nodes. The library's traversal calls a node's Visit before
 * visiting its children, so a statement is handled before its options, and it also calls Visit for
 * each handled base type, so one node can receive two fix-ups. Every handler checks the
 * cancellation token before doing anything else.
 */
using Microsoft.SqlServer.TransactSql.ScriptDom;
using System.Threading;

namespace Format.Engine.FragmentFixUp.Visitors
{
    public class FragmentFixUpVisitor : TSqlFragmentVisitor
    {
        /// <summary>
        /// Held for the whole walk and checked at every handled node; CancellationToken.None never
        /// cancels.
        /// </summary>
        private readonly CancellationToken m_CancellationToken;

        /// <summary>
        /// The token is the only state the visitor keeps between nodes.
        /// </summary>
        public FragmentFixUpVisitor(CancellationToken cancellationToken)
        {
            m_CancellationToken = cancellationToken;
        }

        /// <summary>
        /// Runs for both CREATE ENDPOINT and ALTER ENDPOINT statements, which share this base
        /// class, and before their protocol options, since children are visited after the parent.
        /// </summary>
        public override void Visit(AlterCreateEndpointStatementBase fragment)
        {
            // Checked before the fix-up, so a cancelled walk ends with an
            // OperationCanceledException before this node is touched, part-way through the tree.
            m_CancellationToken.ThrowIfCancellationRequested();
            new AlterCreateEndpointStatementBaseFixUp().FixUp(fragment);
        }

        /// <summary>
        /// Shares the endpoint fix-up class; a new instance here means nothing from the statement's
        /// call carries over.
        /// </summary>
        public override void Visit(EndpointProtocolOption fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new AlterCreateEndpointStatementBaseFixUp().FixUp(fragment);
        }

        public override void Visit(AlterServerConfigurationBufferPoolExtensionOption fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new AlterServerConfigurationBufferPoolExtensionOptionFixUp().FixUp(fragment);
        }

        /// <summary>
        /// The dropped element inside an ALTER TABLE DROP gets its own fix-up class, while its
        /// owning statement goes to the shared ALTER TABLE fix-up and is visited first.
        /// </summary>
        public override void Visit(AlterTableDropTableElement fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new AlterTableDropTableElementFixUp().FixUp(fragment);
        }
        
        /// <summary>
        /// Add, alter-column and drop statements all go to AlterTableFragmentFixUp, each passing
        /// its own node type.
        /// </summary>
        public override void Visit(AlterTableAddTableElementStatement fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new AlterTableFragmentFixUp().FixUp(fragment);
        }

        public override void Visit(AlterTableAlterColumnStatement fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new AlterTableFragmentFixUp().FixUp(fragment);
        }

        public override void Visit(AlterTableDropTableElementStatement fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new AlterTableFragmentFixUp().FixUp(fragment);
        }

        public override void Visit(ApplicationRoleOption fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new ApplicationRoleOptionFixUp().FixUp(fragment);
        }

        public override void Visit(AtomicBlockOption fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new AtomicBlockOptionFixUp().FixUp(fragment);
        }

        public override void Visit(AvailabilityReplicaOption fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new AvailabilityReplicaOptionFixUp().FixUp(fragment);
        }

        /// <summary>
        /// The four backup and restore node types share BackupRestoreFragmentsFixUp; a statement's
        /// options, files and devices are each handled as separate nodes.
        /// </summary>
        public override void Visit(BackupOption fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new BackupRestoreFragmentsFixUp().FixUp(fragment);
        }

        public override void Visit(BackupRestoreFileInfo fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new BackupRestoreFragmentsFixUp().FixUp(fragment);
        }

        public override void Visit(DeviceInfo fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new BackupRestoreFragmentsFixUp().FixUp(fragment);
        }

        public override void Visit(RestoreOption fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new BackupRestoreFragmentsFixUp().FixUp(fragment);
        }

        /// <summary>
        /// In a AND b OR c, each BooleanBinaryExpression node is visited on its own, the outer OR
        /// node before the inner AND.
        /// </summary>
        public override void Visit(BooleanBinaryExpression fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new BooleanExpressionFixUp().FixUp(fragment);
        }

        /// <summary>
        /// Parameters are children of the broker priority statement, so the statement's fix-up runs
        /// before theirs even though this method comes first here.
        /// </summary>
        public override void Visit(BrokerPriorityParameter fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new BrokerPriorityFragmentsFixUp().FixUp(fragment);
        }

        public override void Visit(BrokerPriorityStatement fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new BrokerPriorityFragmentsFixUp().FixUp(fragment);
        }

        public override void Visit(CertificateOption fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new CertificateFragmentFixUp().FixUp(fragment);
        }

        /// <summary>
        /// A file encryption source shares the certificate fix-up class with certificate options.
        /// </summary>
        public override void Visit(FileEncryptionSource fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new CertificateFragmentFixUp().FixUp(fragment);
        }

        /// <summary>
        /// Definitions and their parameters share one fix-up class; a definition is visited before
        /// its parameters.
        /// </summary>
        public override void Visit(ColumnEncryptionDefinition fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new ColumnEncryptionDefinitionFragmentsFixUp().FixUp(fragment);
        }

        public override void Visit(ColumnEncryptionDefinitionParameter fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new ColumnEncryptionDefinitionFragmentsFixUp().FixUp(fragment);
        }

        public override void Visit(ColumnMasterKeyParameter fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new ColumnMasterKeyParameterFixUp().FixUp(fragment);
        }

        public override void Visit(CryptoMechanism fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new CryptoMechanismFixUp().FixUp(fragment);
        }

        public override void Visit(AlterDatabaseScopedConfigurationSetStatement fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new DatabaseOptionFixUp().FixUp(fragment);
        }

        public override void Visit(DatabaseOption fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new DatabaseOptionFixUp().FixUp(fragment);
        }

        /// <summary>
        /// A remote data archive option is also a DatabaseOption, so the handler above runs for it
        /// first, base type before derived, and this one then runs DatabaseOptionFixUp a second
        /// time on the same node.
        /// </summary>
        public override void Visit(RemoteDataArchiveDatabaseOption fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new DatabaseOptionFixUp().FixUp(fragment);
        }

        public override void Visit(DialogOption fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new DialogOptionFixUp().FixUp(fragment);
        }

        public override void Visit(DropClusteredConstraintStateOption fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new DropClusteredConstraintStateOptionFixUp().FixUp(fragment);
        }

        public override void Visit(EndConversationStatement fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new EndConversationStatementFixUp().FixUp(fragment);
        }

        /// <summary>
        /// Listed before the session statement but run after it, since event and target
        /// declarations are children of that statement.
        /// </summary>
        public override void Visit(EventDeclaration fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new EventSessionFixUp().FixUp(fragment);
        }

        public override void Visit(EventSessionStatement fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new EventSessionFixUp().FixUp(fragment);
        }

        public override void Visit(TargetDeclaration fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new EventSessionFixUp().FixUp(fragment);
        }

        public override void Visit(ExecuteContext fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new ExecuteContextFixUp().FixUp(fragment);
        }

        public override void Visit(ExistsPredicate fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new ExistsPredicateFixUp().FixUp(fragment);
        }

        public override void Visit(ExternalDataSourceOption fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new ExternalDataSourceOptionFixUp().FixUp(fragment);
        }

        public override void Visit(FileDeclaration fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new FileDeclarationFixUp().FixUp(fragment);
        }

        public override void Visit(FileDeclarationOption fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new FileDeclarationOptionFixUp().FixUp(fragment);
        }

        public override void Visit(FileGroupDefinition fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new FileGroupDefinitionFixUp().FixUp(fragment);
        }

        public override void Visit(AddAlterFullTextIndexAction fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new FullTextFragmentFixUp().FixUp(fragment);
        }

        public override void Visit(FullTextCatalogOption fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new FullTextFragmentFixUp().FixUp(fragment);
        }

        public override void Visit(FullTextIndexOption fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new FullTextFragmentFixUp().FixUp(fragment);
        }

        public override void Visit(SetSearchPropertyListAlterFullTextIndexAction fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new FullTextFragmentFixUp().FixUp(fragment);
        }

        /// <summary>
        /// IndexOption is a base class, so this runs for every kind of index option node, once per
        /// node.
        /// </summary>
        public override void Visit(IndexOption fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new IndexOptionFixUp().FixUp(fragment);
        }

        public override void Visit(OptimizeForOptimizerHint fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new OptimizerHintFixUp().FixUp(fragment);
        }

        /// <summary>
        /// SELECT, INSERT, UPDATE, DELETE and MERGE statements derive from this class, so each
        /// passes through OptimizerHintFixUp before the hints in its OPTION clause, such as
        /// OPTIMIZE FOR, are visited.
        /// </summary>
        public override void Visit(StatementWithCtesAndXmlNamespaces fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new OptimizerHintFixUp().FixUp(fragment);
        }

        public override void Visit(PrincipalOption fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new PrincipalOptionFixUp().FixUp(fragment);
        }

        public override void Visit(QueueOption fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new QueueOptionFixUp().FixUp(fragment);
        }

        public override void Visit(RemoteServiceBindingOption fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new RemoteServiceBindingOptionFixUp().FixUp(fragment);
        }

        public override void Visit(ResourcePoolParameter fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new ResourcePoolParameterFixUp().FixUp(fragment);
        }

        public override void Visit(ResultSetDefinition fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new ResultsSetFragmentsFixUp().FixUp(fragment);
        }

        /// <summary>
        /// The RESULT SETS option owns its result set definitions, so this runs before the
        /// definition handler above reaches them.
        /// </summary>
        public override void Visit(ResultSetsExecuteOption fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new ResultsSetFragmentsFixUp().FixUp(fragment);
        }

        public override void Visit(SecurityPolicyOption fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new SecurityPolicyFragmentsFixUp().FixUp(fragment);
        }

        /// <summary>
        /// The policy statement is visited before its options and predicate actions, which are its
        /// children.
        /// </summary>
        public override void Visit(SecurityPolicyStatement fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new SecurityPolicyFragmentsFixUp().FixUp(fragment);
        }

        public override void Visit(SecurityPredicateAction fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new SecurityPolicyFragmentsFixUp().FixUp(fragment);
        }

        public override void Visit(SelectFunctionReturnType fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new SelectFunctionReturnTypeFixUp().FixUp(fragment);
        }

        /// <summary>
        /// Bounding box parameters are children of a bounding box option, so the spatial option
        /// handler reaches that option first.
        /// </summary>
        public override void Visit(BoundingBoxParameter fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new SpatialFragmentsFixUp().FixUp(fragment);
        }

        public override void Visit(GridsSpatialIndexOption fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new SpatialFragmentsFixUp().FixUp(fragment);
        }

        /// <summary>
        /// Runs for each spatial index option, including grids options, which therefore get
        /// SpatialFragmentsFixUp from both handlers, this base-type one first.
        /// </summary>
        public override void Visit(SpatialIndexOption fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new SpatialFragmentsFixUp().FixUp(fragment);
        }

        /// <summary>
        /// StatisticsOption is a base class, so each of its option classes is routed here.
        /// </summary>
        public override void Visit(StatisticsOption fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new StatisticsOptionFixUp().FixUp(fragment);
        }

        /// <summary>
        /// In CREATE TABLE the period definition sits inside the table definition, so the
        /// statement's table option fix-up below has already run when this is reached.
        /// </summary>
        public override void Visit(SystemTimePeriodDefinition fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new SystemTimePeriodDefinitionFixUp().FixUp(fragment);
        }

        /// <summary>
        /// Table options get no visit of their own; they are fixed from these three owning
        /// statements, because TableOptionFixUp walks the option list in order, each search bounded
        /// by the option before it.
        /// </summary>
        public override void Visit(AlterTableSetStatement fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new TableOptionFixUp().FixUp(fragment);
        }

        public override void Visit(CreateTableStatement fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new TableOptionFixUp().FixUp(fragment);
        }

        public override void Visit(CreateTypeTableStatement fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new TableOptionFixUp().FixUp(fragment);
        }

        /// <summary>
        /// A trigger body is visited for each CREATE, ALTER or CREATE OR ALTER TRIGGER statement,
        /// which share this base class.
        /// </summary>
        public override void Visit(TriggerStatementBody fragment)
        {
            m_CancellationToken.ThrowIfCancellationRequested();
            new TriggerStatementBodyFixUp().FixUp(fragment);
        }
    }
}

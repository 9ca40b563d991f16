using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.Shared.SQL.Server;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.Registration.QueryResult;
using ZalriLio.DalbeBex.Engine.Registration.QueryResult.XmlIndexes.Selective;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromSql
{
    /// <summary>
    /// The catalog of a live database: each member runs the catalog query that the server's
    /// release has (<see cref="IDMVQueryTextProvider"/>, chosen from the build number) on one
    /// connection and reads its rows. A query a release does not have gives no rows.
    /// </summary>
    internal sealed class LiveDMVModel : IDmvModel, IDisposable, IEncryptedTextReader
    {
        private const string c_VersionSql = @"SELECT CONVERT(nvarchar(128), SERVERPROPERTY('ProductVersion')) AS ProductVersion,
CONVERT(int, SERVERPROPERTY('EngineEdition')) AS EngineEdition,
d.compatibility_level AS CompatibilityLevel,
rs.database_guid AS DatabaseGuid
FROM sys.databases d
LEFT JOIN sys.database_recovery_status rs ON rs.database_id = d.database_id
WHERE d.database_id = DB_ID()";

        private const string c_LoginsSql = "SELECT sid, name FROM sys.sql_logins";

        private readonly LiveConnectionInstructions m_ConnectionDetails;
        private readonly ICancellationStatus m_Status;
        private readonly Lazy<IDbConnection> m_Connection;
        private readonly Lazy<SqlVersion> m_VersionInformation;
        private readonly Lazy<IDMVQueryTextProvider> m_QueryTextProvider;
        private Guid m_DatabaseGuid = Guid.Empty;

        internal LiveDMVModel(LiveConnectionInstructions connectionDetails, ICancellationStatus status)
        {
            m_ConnectionDetails = connectionDetails;
            m_Status = status;
            m_Connection = new Lazy<IDbConnection>(() => Open(connectionDetails.DatabaseName));
            m_VersionInformation = new Lazy<SqlVersion>(ReadVersionInformation);
            m_QueryTextProvider = new Lazy<IDMVQueryTextProvider>(() => new CompatibilityChecker(VersionInformation, false).DmvQueryTextProvider);
        }

        public DatabaseSource DatabaseSource => DatabaseSource.LiveDatabase;

        public SqlVersion VersionInformation => m_VersionInformation.Value;

        /// <summary>
        /// sys.sql_expression_dependencies came with SQL Server 2008.
        /// </summary>
        public bool CanReadExpressionDependencies => VersionInformation.IsAzure || VersionInformation.Build.Major >= 10;

        /// <summary>
        /// The database's guid, read with the version.
        /// </summary>
        public Guid EncryptionGuid => VersionInformation != null ? m_DatabaseGuid : Guid.Empty;

        /// <summary>
        /// Encrypted definitions are not read from a live server.
        /// </summary>
        bool IEncryptedTextReader.CanDecrypt => false;

        byte[] IEncryptedTextReader.GetEncryptedText(IResultSet resultSet, int objectID)
        {
            return null;
        }

        private IDMVQueryTextProvider Queries => m_QueryTextProvider.Value;

        private IDbConnection Open(string databaseName)
        {
            var connection = m_ConnectionDetails.ConnectToDatabase(databaseName);
            if (connection.State != ConnectionState.Open)
                connection.Open();
            return connection;
        }

        private SqlVersion ReadVersionInformation()
        {
            using (var command = m_Connection.Value.CreateCommand())
            {
                command.CommandText = c_VersionSql;
                using (var reader = command.ExecuteReader())
                {
                    if (!reader.Read())
                        return WellKnownSqlVersions.Unknown;
                    var edition = (EngineEdition)Convert.ToInt32(reader["EngineEdition"]);
                    if (reader["DatabaseGuid"] is Guid)
                        m_DatabaseGuid = (Guid)reader["DatabaseGuid"];
                    return new SqlVersion(edition == EngineEdition.AzureSQLDatabase || edition == EngineEdition.SQLDataWarehouse,
                        new Version((string)reader["ProductVersion"]), Convert.ToInt32(reader["CompatibilityLevel"]),
                        edition == EngineEdition.SQLDataWarehouse);
                }
            }
        }

        /// <summary>
        /// The rows of one query; no query text (the release has no such catalog) gives none.
        /// The result set closes the reader and the command when it is read.
        /// </summary>
        private DatabaseHelperResultSet Run(string sql)
        {
            if (m_Status.Cancel)
                throw new OperationCanceledException();
            if (string.IsNullOrEmpty(sql))
                return DatabaseHelperResultSetEmpty.NewInstance();
            var command = m_Connection.Value.CreateCommand();
            command.CommandText = sql;
            command.CommandTimeout = 0;
            return DatabaseHelperResultSetDataReader.NewInstance(command, command.ExecuteReader());
        }

        public IEnumerable<AssemblyQueryResult> Assemblies() => AssemblyQueryResult.CreateFrom(m_Status, Run(Queries.GetSqlAssembliesScript()));

        public IEnumerable<AssemblyDependencyQueryResult> AssemblyDependencies() => AssemblyDependencyQueryResult.CreateFrom(m_Status, Run(Queries.GetSqlAssemblyDependencies()));

        public IEnumerable<AssemblyFileQueryResult> AssemblyFiles() => AssemblyFileQueryResult.CreateFrom(m_Status, Run(Queries.GetSqlAssemblyFilesScript()));

        public IEnumerable<AsymmetricKeyQueryResult> AsymmetricKey() => AsymmetricKeyQueryResult.CreateFrom(m_Status, Run(Queries.GetSqlAsymmetricKeyScript()));

        public string CaseCheck() => CollationResult.CreateFrom(m_Status, Run(Queries.GetSqlCaseCheckScript()));

        public IEnumerable<FullTextCatalogQueryResult> Catalog() => FullTextCatalogQueryResult.CreateFrom(m_Status, Run(Queries.GetSqlCatalogScript()));

        public IEnumerable<CertificateQueryResult> Certificate() => CertificateQueryResult.CreateFrom(m_Status, Run(Queries.GetSqlCertificateScript()));

        public IEnumerable<CommentQueryResult> Comment(bool decryptObjects) => CommentQueryResult.CreateFrom(m_Status, Run(Queries.GetSqlCommentScript()), this, decryptObjects);

        public IEnumerable<CommentQueryResult> CommentForDataCompare(bool decryptObjects) => CommentQueryResult.CreateFrom(m_Status, Run(Queries.GetSqlCommentScriptForDataCompare()), this, decryptObjects);

        public IEnumerable<ConstraintQueryResult> Constraint() => ConstraintQueryResult.CreateFrom(m_Status, Run(Queries.GetSqlConstraintScript()));

        public IEnumerable<ContractMessageQueryResult> ContractMessage() => ContractMessageQueryResult.CreateFrom(m_Status, Run(Queries.GetSqlContractMessageScript()));

        public IEnumerable<ContractQueryResult> Contract() => ContractQueryResult.CreateFrom(m_Status, Run(Queries.GetSqlContractScript()));

        public long Count() => CountResult.CreateFrom(m_Status, Run(Queries.GetSqlCountScript()));

        public IEnumerable<DdlTriggerQueryResult> DdlTrigger() => DdlTriggerQueryResult.CreateFrom(m_Status, Run(Queries.GetSqlDdlTriggerScript()));

        public IEnumerable<DefaultQueryResult> Default() => DefaultQueryResult.CreateFrom(m_Status, Run(Queries.GetSqlDefaultScript()));

        public IEnumerable<ExpressionDependencyQueryResult> Dependency() => ExpressionDependencyQueryResult.CreateFrom(m_Status, Run(CanReadExpressionDependencies ? Queries.GetSqlDependenciesScript() : null));

        public IEnumerable<EventNotificationQueryResult> EventNotification() => EventNotificationQueryResult.CreateFrom(m_Status, Run(Queries.GetSqlEventNotificationScript()));

        /// <summary>
        /// The query text already follows the server's release, so the version given is not
        /// needed here.
        /// </summary>
        public IEnumerable<ExtendedPropertyQueryResult> ExtendedProperty(SQLVersion serverMajorVersion) => ExtendedPropertyQueryResult.CreateFrom(m_Status, Run(Queries.GetSqlExtendedPropertyScript()));

        public IEnumerable<FieldQueryResult> Field() => FieldQueryResult.CreateFrom(m_Status, Run(Queries.GetSqlFieldScript()));

        public IEnumerable<FileTableSystemDefinedObjectQueryResult> FileTableSystemDefinedObjects() => FileTableSystemDefinedObjectQueryResult.CreateFrom(m_Status, Run(Queries.GetSqlFileTableSystemDefinedObjectsScript()));

        public IEnumerable<FunctionQueryResult> Function() => FunctionQueryResult.CreateFrom(m_Status, Run(Queries.GetSqlFunctionScript()));

        public IEnumerable<ObjectNameQueryResult> ID() => ObjectNameQueryResult.CreateFrom(m_Status, Run(Queries.GetSqlIDScript()));

        public IEnumerable<IndexQueryResult> Index() => IndexQueryResult.CreateFrom(m_Status, Run(Queries.GetSqlIndexScript()));

        public IEnumerable<ForeignKeyQueryResult> ExecuteSqlKey() => ForeignKeyQueryResult.CreateFrom(m_Status, Run(Queries.GetSqlKeyScript()));

        public IEnumerable<RoleMemberQueryResult> Member() => RoleMemberQueryResult.CreateFrom(m_Status, Run(Queries.GetSqlMemberScript()));

        public IEnumerable<MessageTypeQueryResult> MessageType() => MessageTypeQueryResult.CreateFrom(m_Status, Run(Queries.GetSqlMessageTypeScript()));

        public IEnumerable<ParameterQueryResult> Parameter() => ParameterQueryResult.CreateFrom(m_Status, Run(Queries.GetSqlParameterScript()));

        public IEnumerable<PartitionFunctionQueryResult> PartitionFunction() => PartitionFunctionQueryResult.CreateFrom(m_Status, Run(Queries.GetSqlPartitionFunctionScript()));

        public IEnumerable<PartitionParameterQueryResult> PartitionParameter() => PartitionParameterQueryResult.CreateFrom(m_Status, Run(Queries.GetSqlPartitionParameterScript()));

        public IEnumerable<PartitionRangeValueSqlResult> PartitionRangeValue() => PartitionRangeValueSqlResult.CreateFrom(m_Status, Run(Queries.GetSqlPartitionRangeValueScript()));

        public IEnumerable<SqlPartitionSchemeResult> PartitionScheme() => SqlPartitionSchemeResult.CreateFrom(m_Status, Run(Queries.GetSqlPartitionSchemeScript()));

        public IEnumerable<SqlPermissionResult> Permission() => SqlPermissionResult.CreateFrom(m_Status, Run(Queries.GetSqlPermissionScript()));

        public IEnumerable<SqlProcedureResult> Procedure() => SqlProcedureResult.CreateFrom(m_Status, Run(Queries.GetSqlProcedureScript()));

        public IEnumerable<SqlQueueResult> Queue() => SqlQueueResult.CreateFrom(m_Status, Run(Queries.GetSqlQueueScript()));

        public IEnumerable<SqlRemoteServiceBindingResult> RemoteServiceBinding() => SqlRemoteServiceBindingResult.CreateFrom(m_Status, Run(Queries.GetSqlRemoteServiceBindingScript()));

        public IEnumerable<SqlRoleResult> Role() => SqlRoleResult.CreateFrom(m_Status, Run(Queries.GetSqlRoleScript()));

        public IEnumerable<SqlRouteResult> Route() => SqlRouteResult.CreateFrom(m_Status, Run(Queries.GetSqlRouteScript()));

        public IEnumerable<SqlRuleResult> Rule() => SqlRuleResult.CreateFrom(m_Status, Run(Queries.GetSqlRuleScript()));

        public IEnumerable<SqlSchemasResult> Schema() => SqlSchemasResult.CreateFrom(m_Status, Run(Queries.GetSqlSchemasScript()));

        public IEnumerable<SqlSequencesResult> Sequence() => SqlSequencesResult.CreateFrom(m_Status, Run(Queries.GetSqlSequenceScript()));

        public IEnumerable<SqlSearchPropertyListResult> SearchPropertyList() => SqlSearchPropertyListResult.CreateFrom(m_Status, Run(Queries.GetSqlSearchPropertyListScript()));

        public IEnumerable<SecurityPolicyQueryResult> SecurityPolicy() => SecurityPolicyQueryResult.CreateFrom(m_Status, Run(Queries.GetSqlSecurityPoliciesScript()));

        public IEnumerable<SqlServiceContractResult> ServiceContract() => SqlServiceContractResult.CreateFrom(m_Status, Run(Queries.GetSqlServiceContractScript()));

        public IEnumerable<SqlServiceResult> Service() => SqlServiceResult.CreateFrom(m_Status, Run(Queries.GetSqlServiceScript()));

        public SqlSettingResult Setting() => SqlSettingResult.CreateFrom(m_Status, Run(Queries.GetSqlSettingScript()));

        public IEnumerable<SqlStatisticsResult> Statistic() => SqlStatisticsResult.CreateFrom(m_Status, Run(Queries.GetSqlStatisticsScript()));

        public IEnumerable<SqlStoplistResult> Stoplist() => SqlStoplistResult.CreateFrom(m_Status, Run(Queries.GetSqlStoplistScript()));

        public IEnumerable<SqlStopwordResult> Stopword() => SqlStopwordResult.CreateFrom(m_Status, Run(Queries.GetSqlStopwordScript()));

        public IEnumerable<SqlSymmetricKeyResult> SymmetricKey() => SqlSymmetricKeyResult.CreateFrom(m_Status, Run(Queries.GetSqlSymmetricKeyScript()));

        public IEnumerable<SqlSynonymResult> Synonym() => SqlSynonymResult.CreateFrom(m_Status, Run(Queries.GetSqlSynonymScript()));

        public IEnumerable<SqlTableResult> Table() => SqlTableResult.CreateFrom(m_Status, Run(Queries.GetSqlTablesScript()));

        public IEnumerable<SqlTableUdtResult> TableUdt() => SqlTableUdtResult.CreateFrom(m_Status, Run(Queries.GetSqlTableUdtScript()));

        public IEnumerable<SqlTriggerResult> Trigger() => SqlTriggerResult.CreateFrom(m_Status, Run(Queries.GetSqlTriggerScript()));

        public IEnumerable<UdtDependencyResult> UdtDependency() => UdtDependencyResult.CreateFrom(m_Status, Run(Queries.GetSqlUdtDependencyScript()));

        public IEnumerable<SqlUdtResult> Udt() => SqlUdtResult.CreateFrom(m_Status, Run(Queries.GetSqlUDTScript()));

        /// <summary>
        /// An Azure database cannot join its users to the server's logins, so the login names
        /// are read from master and matched by sid.
        /// </summary>
        public IEnumerable<SqlUserResult> User()
        {
            if (!VersionInformation.IsAzure)
                return SqlUserResult.CreateFrom(m_Status, Run(Queries.GetSqlUserScript()));
            using (var master = Open("master"))
            using (var loginsCommand = master.CreateCommand())
            {
                loginsCommand.CommandText = c_LoginsSql;
                var command = m_Connection.Value.CreateCommand();
                command.CommandText = Queries.GetSqlUserScript();
                return SqlUserResult.CreateFrom(m_Status, new AzureLoginsDatabaseHelperResultSetDataReader(command, command.ExecuteReader(), loginsCommand.ExecuteReader()));
            }
        }

        public IEnumerable<SqlViewColumnWithDetailsResult> ViewColumn() => SqlViewColumnWithDetailsResult.CreateFrom(m_Status, Run(Queries.GetSqlViewColumnScript()));

        public IEnumerable<SqlViewColumnWithDetailsResult> ViewColumnWithDetails() => SqlViewColumnWithDetailsResult.CreateFrom(m_Status, Run(Queries.GetSqlViewColumnScriptWithDetails()));

        public IEnumerable<SqlViewResult> View() => SqlViewResult.CreateFrom(m_Status, Run(Queries.GetSqlViewScript()));

        public IEnumerable<XmlCollectionDependencyResult> XmlCollectionDependencies() => XmlCollectionDependencyResult.CreateFrom(m_Status, Run(Queries.GetSqlXmlCollectionDependenciesScript()));

        public IEnumerable<XmlCollectionResult> XmlCollection() => XmlCollectionResult.CreateFrom(m_Status, Run(Queries.GetSqlXmlCollectionScript()));

        public IEnumerable<SelectiveXmlIndexPathsQueryResult> SelectiveXmlIndexPaths => SelectiveXmlIndexPathsQueryResult.CreateFrom(m_Status, Run(Queries.GetSqlSelectiveXmlIndexPaths()));

        public IEnumerable<SelectiveXmlIndexNamespacesQueryResult> SelectiveXmlIndexNamespaces => SelectiveXmlIndexNamespacesQueryResult.CreateFrom(m_Status, Run(Queries.GetSqlSelectiveXmlIndexNamespaces()));

        public SqlFeatureUsageResult SqlFeatureUsage() => SqlFeatureUsageResult.CreateFrom(m_Status, Run(Queries.GetSqlFeatureUsageScript()));

        public void Dispose()
        {
            if (m_Connection.IsValueCreated)
                m_Connection.Value.Dispose();
        }
    }
}

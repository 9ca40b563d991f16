using System;
using System.Collections.Generic;
using ZalriLio.Shared.SQL.Server;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.Registration.QueryResult;
using ZalriLio.DalbeBex.Engine.Registration.QueryResult.XmlIndexes.Selective;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// The catalog of one database, read query by query (one member per catalog view query); a
    /// live server and a backup each give one.
    /// </summary>
    public interface IDmvModel
    {
        DatabaseSource DatabaseSource { get; }
        SqlVersion VersionInformation { get; }
        bool CanReadExpressionDependencies { get; }
        Guid EncryptionGuid { get; }
        IEnumerable<AssemblyQueryResult> Assemblies();
        IEnumerable<AssemblyDependencyQueryResult> AssemblyDependencies();
        IEnumerable<AssemblyFileQueryResult> AssemblyFiles();
        IEnumerable<AsymmetricKeyQueryResult> AsymmetricKey();
        string CaseCheck();
        IEnumerable<FullTextCatalogQueryResult> Catalog();
        IEnumerable<CertificateQueryResult> Certificate();
        IEnumerable<CommentQueryResult> Comment(bool decryptObjects);
        IEnumerable<CommentQueryResult> CommentForDataCompare(bool decryptObjects);
        IEnumerable<ConstraintQueryResult> Constraint();
        IEnumerable<ContractMessageQueryResult> ContractMessage();
        IEnumerable<ContractQueryResult> Contract();
        long Count();
        IEnumerable<DdlTriggerQueryResult> DdlTrigger();
        IEnumerable<DefaultQueryResult> Default();
        IEnumerable<ExpressionDependencyQueryResult> Dependency();
        IEnumerable<EventNotificationQueryResult> EventNotification();
        IEnumerable<ExtendedPropertyQueryResult> ExtendedProperty(SQLVersion serverMajorVersion);
        IEnumerable<FieldQueryResult> Field();
        IEnumerable<FileTableSystemDefinedObjectQueryResult> FileTableSystemDefinedObjects();
        IEnumerable<FunctionQueryResult> Function();
        IEnumerable<ObjectNameQueryResult> ID();
        IEnumerable<IndexQueryResult> Index();
        IEnumerable<ForeignKeyQueryResult> ExecuteSqlKey();
        IEnumerable<RoleMemberQueryResult> Member();
        IEnumerable<MessageTypeQueryResult> MessageType();
        IEnumerable<ParameterQueryResult> Parameter();
        IEnumerable<PartitionFunctionQueryResult> PartitionFunction();
        IEnumerable<PartitionParameterQueryResult> PartitionParameter();
        IEnumerable<PartitionRangeValueSqlResult> PartitionRangeValue();
        IEnumerable<SqlPartitionSchemeResult> PartitionScheme();
        IEnumerable<SqlPermissionResult> Permission();
        IEnumerable<SqlProcedureResult> Procedure();
        IEnumerable<SqlQueueResult> Queue();
        IEnumerable<SqlRemoteServiceBindingResult> RemoteServiceBinding();
        IEnumerable<SqlRoleResult> Role();
        IEnumerable<SqlRouteResult> Route();
        IEnumerable<SqlRuleResult> Rule();
        IEnumerable<SqlSchemasResult> Schema();
        IEnumerable<SqlSequencesResult> Sequence();
        IEnumerable<SqlSearchPropertyListResult> SearchPropertyList();
        IEnumerable<SecurityPolicyQueryResult> SecurityPolicy();
        IEnumerable<SqlServiceContractResult> ServiceContract();
        IEnumerable<SqlServiceResult> Service();
        SqlSettingResult Setting();
        IEnumerable<SqlStatisticsResult> Statistic();
        IEnumerable<SqlStoplistResult> Stoplist();
        IEnumerable<SqlStopwordResult> Stopword();
        IEnumerable<SqlSymmetricKeyResult> SymmetricKey();
        IEnumerable<SqlSynonymResult> Synonym();
        IEnumerable<SqlTableResult> Table();
        IEnumerable<SqlTableUdtResult> TableUdt();
        IEnumerable<SqlTriggerResult> Trigger();
        IEnumerable<UdtDependencyResult> UdtDependency();
        IEnumerable<SqlUdtResult> Udt();
        IEnumerable<SqlUserResult> User();
        IEnumerable<SqlViewColumnWithDetailsResult> ViewColumn();
        IEnumerable<SqlViewColumnWithDetailsResult> ViewColumnWithDetails();
        IEnumerable<SqlViewResult> View();
        IEnumerable<XmlCollectionDependencyResult> XmlCollectionDependencies();
        IEnumerable<XmlCollectionResult> XmlCollection();
        IEnumerable<SelectiveXmlIndexPathsQueryResult> SelectiveXmlIndexPaths { get; }
        IEnumerable<SelectiveXmlIndexNamespacesQueryResult> SelectiveXmlIndexNamespaces { get; }
        SqlFeatureUsageResult SqlFeatureUsage();
    }
}

/*
 * Supplies the SQL text for each catalog query used to read a live database, with one method per
 * kind of object, from fields, indexes and keys through users, assemblies, Service Broker items
 * and partitions to security policies and feature usage. Callers get only the text; running it is
 * left to them.
 */
namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromSql
{
    internal interface IDMVQueryTextProvider
    {
        /// <summary>
        /// Five methods take an optional since time that defaults to null: the field, index, view
        /// column, procedure and comment scripts. These are the same kinds of object that
        /// IDmvCaches holds and that IIncrementalRegistrationQueryTextProvider gives id scripts
        /// for.
        /// </summary>
        string GetSqlFieldScript(System.DateTime? since = default(System.DateTime?));
        string GetSqlIndexScript(System.DateTime? since = default(System.DateTime?));
        string GetSqlStatisticsScript();
        string GetSqlKeyScript();
        string GetSqlConstraintScript();
        string GetSqlTriggerScript();
        string GetSqlDdlTriggerScript();
        string GetSqlFunctionScript();
        string GetSqlPermissionScript();
        string GetSqlDefaultScript();
        string GetSqlRuleScript();
        string GetSqlUserScript();
        string GetSqlRoleScript();
        string GetSqlMemberScript();
        string GetSqlUDTScript();
        string GetSqlTableUdtScript();
        string GetSqlViewScript();
        string GetSqlViewColumnScript(System.DateTime? since = default(System.DateTime?));
        string GetSqlViewColumnScriptWithDetails();
        string GetSqlProcedureScript(System.DateTime? since = default(System.DateTime?));
        string GetSqlIDScript();
        string GetSqlRemoteServiceBindingScript();
        string GetSqlExtendedPropertyScript();
        string GetSqlSettingScript();
        string GetSqlTablesScript();
        string GetSqlUdtDependencyScript();
        string GetSqlCatalogScript();
        string GetSqlStoplistScript();
        string GetSqlStopwordScript();
        string GetSqlAssembliesScript();
        string GetSqlAssemblyDependencies();
        string GetSqlSchemasScript();
        string GetSqlAssemblyFilesScript();
        string GetSqlSynonymScript();
        string GetSqlXmlCollectionScript();
        string GetSqlXmlCollectionDependenciesScript();
        string GetSqlMessageTypeScript();
        string GetSqlContractScript();
        string GetSqlContractMessageScript();
        string GetSqlQueueScript();
        string GetSqlCertificateScript();
        string GetSqlSymmetricKeyScript();
        string GetSqlAsymmetricKeyScript();
        string GetSqlServiceScript();
        string GetSqlServiceContractScript();
        string GetSqlRouteScript();
        string GetSqlParameterScript();
        string GetSqlEventNotificationScript();
        string GetSqlPartitionSchemeScript();
        string GetSqlPartitionFunctionScript();
        string GetSqlPartitionParameterScript();
        string GetSqlPartitionRangeValueScript();
        string GetSqlCommentScript(System.DateTime? since = default(System.DateTime?));
        /// <summary>
        /// The separate comment query for data compare takes no since value, unlike
        /// GetSqlCommentScript.
        /// </summary>
        string GetSqlCommentScriptForDataCompare();
        string GetSqlDependenciesScript();
        string GetSqlCaseCheckScript();
        string GetSqlCountScript();
        string GetSqlSequenceScript();
        string GetSqlFileTableSystemDefinedObjectsScript();
        string GetSqlSearchPropertyListScript();
        string GetSqlSelectiveXmlIndexPaths();
        string GetSqlSelectiveXmlIndexNamespaces();
        string GetSqlSecurityPoliciesScript();
        string GetSqlFeatureUsageScript();
    }
}

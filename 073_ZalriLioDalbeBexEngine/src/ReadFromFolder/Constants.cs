using T = ZalriLio.DalbeBex.ASTParser.StructureParserTokenTypes;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder
{
    /// <summary>
    /// The node types ReadScriptAnalysis switches on, by the names it uses, mapped onto the token
    /// types of the tree's T-SQL parser (StructureParserTokenTypes). A kind this parser does not
    /// produce as a node of its own (it makes one CreateIndexStatement for every CREATE INDEX form,
    /// and has no node for DROP INDEX/VIEW, DROP ALL, empty or AT EXIT statements) gets a negative
    /// value that no node has, so its case is never taken.
    /// </summary>
    internal static class Constants
    {
        public const int BATCH_NODE = T.GoBlock;
        public const int STATEMENT_NODE = T.Statement;
        public const int SET_SESSION_OPTION = T.SetSessionStatement;
        public const int EMPTY_STATEMENT = -1;
        public const int DECLARE_VARIABLE_NODE = T.DeclareStatement;
        public const int SELECT_STATEMENT = T.SelectStatement;
        public const int SET_STATEMENT = T.SetVariableStatement;
        public const int EXEC_STATEMENT = T.ExecuteProcedureStatement;
        public const int CAST_NODE = T.CastFunction;
        public const int CONVERT_NODE = T.ConvertFunction;
        public const int IF_STATEMENT = T.IfStatement;
        public const int USE_STATEMENT = T.USE;
        public const int DROP_ALL_STATEMENT = -2;
        public const int DROP_INDEX_STATEMENT = -3;
        public const int DROP_VIEW_STATEMENT = -4;
        public const int DROP_STATEMENT = T.DROP;
        public const int CREATE_TABLE_STATEMENT = T.CreateTableStatement;
        public const int WHILE_STATEMENT = T.WhileStatement;
        public const int GRANT_STATEMENT = T.GrantStatement;
        public const int DENY_STATEMENT = T.DenyStatement;
        public const int REVOKE_STATEMENT = T.RevokeStatement;
        public const int AT_EXIT_STATEMENT = -5;
        public const int ALTER_TABLE_STATEMENT = T.AlterTableStatement;
        public const int CREATE_PROCEDURE_STATEMENT = T.CreateProcedureStatement;
        public const int CREATE_RULE_STATEMENT = T.CreateRuleStatement;
        public const int CREATE_FUNCTION_STATEMENT = T.CreateFunctionStatement;
        public const int CREATE_AGGREGATE_STATEMENT = T.CreateAggregateStatement;
        public const int CREATE_VIEW_STATEMENT = T.CreateViewStatement;
        public const int CREATE_DEFAULT_STATEMENT = T.CreateDefaultStatement;
        public const int CREATE_TRIGGER_NODE = T.CreateTriggerStatement;
        public const int CREATE_INDEX_STATEMENT = T.CreateIndexStatement;
        public const int CREATE_UNIQUE_INDEX_STATEMENT = -6;
        public const int CREATE_CLUSTERED_INDEX_STATEMENT = -7;
        public const int CREATE_NONCLUSTERED_INDEX_STATEMENT = -8;
        public const int CREATE_XML_INDEX_STATEMENT = T.CreateXmlIndexStatement;
        public const int CREATE_SPATIAL_INDEX_STATEMENT = T.CreateSpatialIndexStatement;
        public const int CREATE_FULLTEXTINDEX_STATEMENT = T.CreateFulltextIndexStatement;
        public const int ALTER_FULLTEXTINDEX_STATEMENT = T.AlterFulltextIndexStatement;
        public const int CREATE_STATISTICS_STATEMENT = T.CreateStatisticsStatement;
        public const int CREATE_TYPE_STATEMENT = T.CreateTypeStatement;
        public const int CREATE_ROUTE_STATEMENT = T.CreateRouteStatement;
        public const int ALTER_AUTHORIZATION_STATEMENT = T.AlterAuthorizationStatement;
        public const int CREATE_ASSEMBLY_STATEMENT = T.CreateAssemblyStatement;
        public const int ALTER_ASSEMLBY_STATEMENT = T.AlterAssemblyStatement;
        public const int CREATE_XMLSCHEMACOLLECTION_STATEMENT = T.CreateXmlSchemaCollectionStatement;
        public const int CREATE_PARTITIONFUNCTION_STATEMENT = T.CreatePartitionFunctionStatement;
        public const int CREATE_PARTITIONSCHEME_STATEMENT = T.CreatePartitionSchemeStatement;
        public const int CREATE_MESSAGETYPE_STATEMENT = T.CreateMessageTypeStatement;
        public const int CREATE_QUEUE_STATEMENT = T.CreateQueueStatement;
        public const int CREATE_SYNONYM_STATEMENT = T.CreateSynonymStatement;
        public const int CREATE_CONTRACT_STATEMENT = T.CreateContractStatement;
        public const int CREATE_SERVICE_STATEMENT = T.CreateServiceStatement;
        public const int CREATE_REMOTE_SERVICE_BINDING_STATEMENT = T.CreateRemoteServiceBindingStatement;
        public const int CREATE_SCHEMA_STATEMENT = T.CreateSchemaStatement;
        public const int CREATE_EVENT_NOTIFICATION_STATEMENT = T.CreateEventNotificationStatement;
        public const int CREATE_USER_STATEMENT = T.CreateUserStatement;
        public const int CREATE_LOGIN_STATEMENT = T.CreateLoginStatement;
        public const int CREATE_ROLE_STATEMENT = T.CreateRoleStatement;
        public const int ALTER_ROLE_ADD_MEMBER_STATEMENT = T.AlterRoleAddMemberStatement;
        public const int CREATE_APPLICATION_ROLE_STATEMENT = T.CreateApplicationRoleStatement;
        public const int CREATE_FULLTEXT_CATALOG_STATEMENT = T.CreateFulltextCatalogStatement;
        public const int CREATE_FULLTEXT_STOPLIST_STATEMENT = T.CreateFulltextStoplistStatement;
        public const int ALTER_FULLTEXT_STOPLIST_STATEMENT = T.AlterFulltextStoplistStatement;
        public const int ENABLE_STATEMENT = T.ENABLE;
        public const int DISABLE_STATEMENT = T.DISABLE;
        public const int CREATE_SEQUENCE_STATEMENT = T.CreateSequenceStatement;
        public const int CREATE_SEARCH_PROPERTY_LIST_STATEMENT = T.CreateSearchPropertyListStatement;
        public const int ALTER_SEARCH_PROPERTY_LIST_STATEMENT = T.AlterSearchPropertyListStatement;
        public const int CREATE_SECURITY_POLICY_STATEMENT = T.CreateSecurityPolicyStatement;
    }
}

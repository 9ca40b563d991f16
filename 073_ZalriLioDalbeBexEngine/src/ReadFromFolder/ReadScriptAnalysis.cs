/*
 * Walks the parsed tree of one SQL script file and turns each recognised statement into model
 * objects on the shared Database. Some statements are instead queued on the collections and
 * post-processing sink that the constructor receives. The analysis provider calls EnterNode,
 * VisitNode and ExitNode: EnterNode admits only batches and top-level statements, and VisitNode
 * hands each admitted statement to TraverseNode. TraverseNode walks that node and its later
 * siblings and dispatches on node type to one handler per statement kind. EnterNode and ExitNode
 * keep m_EndOfPreviousStatement current, and the textual-object handlers use it as the start of
 * the text they capture.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZalriLio.Shared.SQL.Server;
using ZalriLio.DalbeBex.ASTParser.Interfaces;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.ASTParser.Syntax.DataType;
using ZalriLio.DalbeBex.ASTParser.Syntax.Expressions;
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements;
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter;
using ZalriLio.DalbeBex.ASTParser.Syntax.Tables;
using ZalriLio.DalbeBex.Engine.ClrMetaData;
using ZalriLio.DalbeBex.Engine.DatabaseCollaborators;
using ZalriLio.DalbeBex.Engine.DatabaseObjects;
using ZalriLio.DalbeBex.Engine.Model;
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.Security.SecurityPolicies;
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.TablesViews;
using ZalriLio.DalbeBex.Engine.Model.ExtensionMethods;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.Registration;
using ZalriLio.DalbeBex.Engine.Registration.ModelFactory.Functions;
using ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder;
using ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder.Factories;
using ZalriLio.DalbeBex.Engine.SmartAssembly;
using ZalriLio.DalbeBex.Rewriter.Analysis;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder
{
    /// <summary>
    /// One instance serves one script file, because it holds that file's FileInfo and contents. It
    /// plugs into the provider's tree walk through the IAnalysisPerformer callbacks. The triggers
    /// list, dependency dictionary, permissions processor, logins history and post-processing sink
    /// are owned by the caller and filled in place, so objects from several files can meet in the
    /// same collections.
    /// </summary>
    public sealed class ReadScriptAnalysis : IAnalysisPerformer<Element>
    {
        /// <summary>
        /// Parser token type of the part of an IF that runs when the condition holds. The login
        /// handlers compare a statement's grandparent against it to spot a login created as the
        /// only or last statement inside an IF block, so that the whole IF can be recorded as the
        /// login's script.
        /// </summary>
        private const int IfBlockNodeType = ASTParser.StructureParserTokenTypes.IfSucceedsPart;

        private readonly FileInfo m_FileInfo;
        /// <summary>
        /// Character offset where the last batch started or the last statement or batch ended.
        /// Procedures, functions, views, rules and triggers start their captured text and
        /// ScriptSource here rather than at their own TreeStart, so the recorded span covers
        /// everything between the previous statement and this one.
        /// </summary>
        private int m_EndOfPreviousStatement;
        private readonly Database m_Database;
        private readonly IdentifierGenerator m_IdentifierGenerator;
        private readonly ScriptDatabaseInformation m_ScriptDatabaseInformation;
        private readonly IndexFilter m_IndexFilter;
        /// <summary>
        /// DML triggers are collected here rather than added to the Database directly.
        /// ENABLE/DISABLE TRIGGER statements for DML triggers search this list, so they only find
        /// triggers already added to it.
        /// </summary>
        private readonly List<Trigger> m_TriggersToPostprocess;
        private readonly PermissionsProcessor m_PermissionsProcessor;
        private readonly UserFromFolderFactory m_UserFromFolderFactory;
        /// <summary>
        /// Maps a model object to a stack of name parts taken from its SQL text. Views, functions,
        /// defaults, security policies and some triggers are added here. Dictionary.Add throws if
        /// the same object is added twice.
        /// </summary>
        private readonly Dictionary<IDatabaseObject, Stack<string[]>> m_ObjectDependenciesOnSysComments;
        private readonly FullTextFromFolderFactory m_FullTextFromFolderFactory;
        /// <summary>
        /// Comes from the constructor argument and is used for the schema name clash check and by
        /// the table factory. Most model objects are instead built with m_CaseSensitive, which is
        /// read from the Database.
        /// </summary>
        private readonly bool m_IsCaseSensitive;
        private readonly IWriteOnlyPostProcessing m_PostProcessing;
        /// <summary>
        /// Raw file text. It is used to fetch the source line of an IF statement for the parser
        /// message, and it is shared with the reader and the factories.
        /// </summary>
        private readonly LazyFileContents m_FileContents;
        private readonly bool m_CaseSensitive;
        private readonly ScriptFileReader m_ScriptFileReader;
        private readonly TableFromFolderFactory m_TableFromFolderFactory;
        /// <summary>
        /// Receives nodes that produce no model object, such as DROP, USE and CAST, and
        /// unrecognised node types.
        /// </summary>
        private readonly NodeIgnorer m_NodeIgnorer;
        /// <summary>
        /// Tracks DECLARE, SELECT and SET variable assignments as they are traversed. Its current
        /// state is later passed to the sp_addextendedproperty handling, so values given as
        /// variables can be resolved.
        /// </summary>
        private readonly VariableFromFolderFactory m_VariableFromFolderFactory;
        private readonly TextualObjectSqlSettingsFromFolderFactory m_TextualObjectSqlSettingsFromFolderFactory;
        private readonly FunctionFactory m_FunctionFactory;

        /// <summary>
        /// Stores the shared collections and builds per-file helpers. All of the helpers share this
        /// file's FileInfo, contents and post-processing sink, so each object they create points
        /// back to the same file.
        /// </summary>
        internal ReadScriptAnalysis(LazyFileContents fileContents, FileInfo fileInfo, Database database,
                                    IdentifierGenerator identifierGenerator,
                                    ScriptDatabaseInformation scriptDatabaseInformation, IndexFilter indexFilter,
                                    List<Trigger> triggersToPostprocess, PermissionsProcessor permissionsProcessor,
                                    UserFromFolderFactory userFromFolderFactory,
                                    Dictionary<IDatabaseObject, Stack<string[]>> objectDependenciesOnSysComments,
                                    IndexFromFolderFactory indexFromFolderFactory,
                                    FullTextFromFolderFactory fullTextFromFolderFactory, bool isCaseSensitive,
                                    IWriteOnlyPostProcessing postProcessing)
        {
            m_FileContents = fileContents;
            m_FileInfo = fileInfo;
            m_Database = database;
            m_IdentifierGenerator = identifierGenerator;
            m_ScriptDatabaseInformation = scriptDatabaseInformation;
            m_IndexFilter = indexFilter;
            m_TriggersToPostprocess = triggersToPostprocess;
            m_PermissionsProcessor = permissionsProcessor;
            m_UserFromFolderFactory = userFromFolderFactory;
            m_ObjectDependenciesOnSysComments = objectDependenciesOnSysComments;
            m_FullTextFromFolderFactory = fullTextFromFolderFactory;
            m_IsCaseSensitive = isCaseSensitive;
            m_PostProcessing = postProcessing;
            // Case sensitivity used for most model objects comes from the Database, not from the
            // isCaseSensitive argument stored just above.
            m_CaseSensitive = m_Database.CaseSensitive;
            // A single reader over the lazy file contents is shared with the table, trigger and
            // procedure factories, so every text slice comes from the same source.
            m_ScriptFileReader = new ScriptFileReader(fileContents);
            m_TableFromFolderFactory = new TableFromFolderFactory(database, scriptDatabaseInformation,
                                                                  identifierGenerator, m_ScriptFileReader, fileInfo,
                                                                  indexFromFolderFactory, postProcessing, fileContents, isCaseSensitive);
            m_NodeIgnorer = new NodeIgnorer(fileInfo, fileContents, postProcessing);
            m_VariableFromFolderFactory = new VariableFromFolderFactory(m_NodeIgnorer, fileInfo, database.ServerMajorVersion);
            m_TextualObjectSqlSettingsFromFolderFactory = new TextualObjectSqlSettingsFromFolderFactory(fileInfo);
            // The CompatibilityChecker is built only to obtain the system functions provider for
            // the server version. The function factory needs this provider when it resolves
            // function definitions.
            ISystemFunctionsProvider systemFunctionProvider = new CompatibilityChecker(m_Database.SqlServerVersionInfo, false).SystemFunctionsProvider;
            m_FunctionFactory = new FunctionFactory(m_CaseSensitive, m_Database.ServerMajorVersion, systemFunctionProvider);
        }

        #region IAnalysisPerformer<Element> Members

        /// <summary>
        /// Returning true admits a node for the provider's visit. Batches always qualify. A
        /// statement qualifies only when it has no parent or its parent is a batch, so statements
        /// nested inside IF, CREATE SCHEMA and similar constructs are left to TraverseNode's own
        /// descent. Every other node type returns false.
        /// </summary>
        public bool EnterNode(Element node, AnalysisProvider<Element> provider)
        {
            if (node.Type == Constants.BATCH_NODE)
            {
                // Resets the start marker to the beginning of the batch. The first statement of a
                // batch therefore captures its text from the batch start, not from the end of the
                // previous batch.
                m_EndOfPreviousStatement = node.TreeStart;
                return true;
            }
            if (node.Type == Constants.STATEMENT_NODE)
            {
                if (node.Parent == null || node.Parent.Type == Constants.BATCH_NODE)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Batch nodes are admitted by EnterNode so that they update the marker, but only statement
        /// nodes are dispatched. The boolean result of the traversal is not needed at this level.
        /// </summary>
        public void VisitNode(Element node, AnalysisProvider<Element> provider)
        {
            if (node.Type == Constants.STATEMENT_NODE)
                TraverseNode(node);
        }

        public void ExitNode(Element node, AnalysisProvider<Element> provider)
        {
            // Nodes without an end offset (TreeEnd of zero or less) leave the marker unchanged.
            // Only statements and batches advance it, so expressions and other inner nodes never
            // shift the start of the next statement's text.
            if (node.TreeEnd > 0)
                if (node.Type == Constants.STATEMENT_NODE || node.Type == Constants.BATCH_NODE)
                    m_EndOfPreviousStatement = node.TreeEnd;
        }

        /// <summary>
        /// There is nothing to clear here. The only mutable per-walk field,
        /// m_EndOfPreviousStatement, is overwritten whenever the next batch is entered.
        /// </summary>
        public void Reset() {}

        #endregion

        /// <summary>
        /// Visits the given node and each following sibling in turn, and dispatches on node type.
        /// Many statement kinds return true at once, which ends the sibling walk at that node. The
        /// result is also true when a user, role, role member, application role or fulltext catalog
        /// was handled, either directly or inside a nested batch or statement. A null node returns
        /// false.
        /// </summary>
        private bool TraverseNode(global::antlr.collections.AST node)
        {
            if (node == null)
                return false;
            // Checked once per call, including nested calls. When the Database's Cancel flag is
            // set, it throws OperationCanceledException, which is not caught below and ends the
            // whole walk.
            CheckForCancel();
            bool nodeAdded = false;
            for (Element currentNode = (Element) node; currentNode != null; currentNode = currentNode.getNextSibling())
            {
                // Only a NullReferenceException is caught, and it is caught per sibling: it is
                // logged and the walk moves on to the next sibling. Any other exception, such as
                // the assembly loading failure or cancellation, propagates to the caller.
                try
                {
                    switch (currentNode.Type)
                    {
                        default:
                            m_NodeIgnorer.IgnoreNode(currentNode);
                            break;

                        // Session SET options go to the settings factory. That same factory later
                        // derives the settings recorded for views, functions and non-CLR triggers
                        // from their script spans.
                        case Constants.SET_SESSION_OPTION:
                            m_TextualObjectSqlSettingsFromFolderFactory.AnalyseSessionNode(currentNode);
                            break;
                        case Constants.EMPTY_STATEMENT:
                            m_NodeIgnorer.IgnoreNode(currentNode);
                            break;
                        // Batch and statement wrappers are descended into through their first
                        // child. Any object added below them is folded into nodeAdded.
                        case Constants.BATCH_NODE:
                        case Constants.STATEMENT_NODE:
                            nodeAdded = AnalyseGoOrStatementNode(currentNode, nodeAdded);
                            break;
                        // DECLARE, SELECT and SET are tracked only for variable values. They never
                        // produce model objects themselves.
                        case Constants.DECLARE_VARIABLE_NODE:
                            m_VariableFromFolderFactory.ProcessNodeDeclareVariable(currentNode);
                            break;
                        case Constants.SELECT_STATEMENT:
                            m_VariableFromFolderFactory.ProcessNodeSelectVariable(currentNode);
                            break;
                        case Constants.SET_STATEMENT:
                            m_VariableFromFolderFactory.ProcessNodeSetVariable(currentNode);
                            break;
                        case Constants.EXEC_STATEMENT:
                            // An EXEC is acted on only when it is the first child of its parent,
                            // and then the sibling walk ends. An EXEC in any other position is
                            // passed to the ignorer and the walk continues.
                            if (currentNode.Parent.getFirstChild().Type == Constants.EXEC_STATEMENT)
                            {
                                ProcessNodeExecuteStatement(currentNode);
                                return true;
                            }
                            m_NodeIgnorer.IgnoreNode(currentNode);
                            break;
                        case Constants.CAST_NODE:
                        case Constants.CONVERT_NODE:
                            m_NodeIgnorer.IgnoreNode(currentNode);
                            break;
                        // An IF is handled by treating its condition as true and traversing its
                        // body. See ProcessNodeIf.
                        case Constants.IF_STATEMENT:
                            ProcessNodeIf(currentNode);
                            return true;
                        case Constants.USE_STATEMENT:
                            m_NodeIgnorer.IgnoreNode(currentNode);
                            return true;
                        case Constants.DROP_ALL_STATEMENT:
                        case Constants.DROP_INDEX_STATEMENT:
                        case Constants.DROP_VIEW_STATEMENT:
                        case Constants.DROP_STATEMENT:
                            m_NodeIgnorer.IgnoreNode(currentNode);
                            return true;
                        case Constants.CREATE_TABLE_STATEMENT:
                            ProcessNodeCreateTable(currentNode);
                            return true;
                        // A WHILE ends the sibling walk. Its body is not examined.
                        case Constants.WHILE_STATEMENT:
                            return true;
                        case Constants.GRANT_STATEMENT:
                        case Constants.DENY_STATEMENT:
                        case Constants.REVOKE_STATEMENT:
                            ProcessNodePermissionStatement(currentNode);
                            return true;
                        case Constants.AT_EXIT_STATEMENT:
                            m_NodeIgnorer.IgnoreNode(currentNode);
                            break;
                        case Constants.ALTER_TABLE_STATEMENT:
                            m_TableFromFolderFactory.ProcessNodeAlterTable(currentNode);
                            return true;
                        case Constants.CREATE_PROCEDURE_STATEMENT:
                            ProcessNodeCreateOrAlterProcedure(currentNode);
                            return true;
                        case Constants.CREATE_RULE_STATEMENT:
                            ProcessNodeCreateRule(currentNode);
                            return true;
                        case Constants.CREATE_FUNCTION_STATEMENT:
                            ProcessNodeCreateOrAlterFunction(currentNode);
                            return true;
                        case Constants.CREATE_AGGREGATE_STATEMENT:
                            ProcessNodeCreateAggregate(currentNode);
                            return true;
                        case Constants.CREATE_VIEW_STATEMENT:
                            ProcessNodeCreateOrAlterView(currentNode);
                            return true;
                        case Constants.CREATE_DEFAULT_STATEMENT:
                            ProcessNodeCreateDefault(currentNode);
                            return true;
                        case Constants.CREATE_TRIGGER_NODE:
                            ProcessNodeCreateTrigger(currentNode);
                            return true;
                        case Constants.CREATE_INDEX_STATEMENT:
                        case Constants.CREATE_UNIQUE_INDEX_STATEMENT:
                        case Constants.CREATE_XML_INDEX_STATEMENT:
                        case Constants.CREATE_SPATIAL_INDEX_STATEMENT:
                        case Constants.CREATE_CLUSTERED_INDEX_STATEMENT:
                        case Constants.CREATE_NONCLUSTERED_INDEX_STATEMENT:
                            ProcessNodeCreateIndex(currentNode);
                            return true;
                        case Constants.CREATE_FULLTEXTINDEX_STATEMENT:
                            m_FullTextFromFolderFactory.ProcessNodeCreateFulltextIndex(currentNode, m_FileInfo);
                            return true;
                        case Constants.ALTER_FULLTEXTINDEX_STATEMENT:
                            ProcessNodeAlterFulltextIndex(currentNode);
                            return true;
                        case Constants.CREATE_STATISTICS_STATEMENT:
                            ProcessNodeCreateStatistics(currentNode);
                            return true;
                        // From here, several cases use break instead of return, so siblings after
                        // these statements in the same chain are still processed.
                        case Constants.CREATE_TYPE_STATEMENT:
                            ProcessNodeCreateType(currentNode);
                            break;
                        case Constants.CREATE_ROUTE_STATEMENT:
                            ProcessNodeCreateRoute(currentNode);
                            break;
                        case Constants.ALTER_AUTHORIZATION_STATEMENT:
                            // A new factory is built for each ALTER AUTHORIZATION statement, using
                            // the script's default information, the Database and this file.
                            new AlterAuthorizationFromFolderFactory(m_ScriptDatabaseInformation, m_Database, m_FileInfo).ProcessNodeAlterAuthorization(currentNode);
                            break;
                        case Constants.CREATE_ASSEMBLY_STATEMENT:
                            ProcessNodeCreateAssembly(currentNode);
                            break;
                        case Constants.ALTER_ASSEMLBY_STATEMENT:
                            ProcessNodeAlterAssembly(currentNode);
                            break;
                        case Constants.CREATE_XMLSCHEMACOLLECTION_STATEMENT:
                            ProcessNodeCreateXmlSchemaCollection(currentNode);
                            break;
                        case Constants.CREATE_PARTITIONFUNCTION_STATEMENT:
                            ProcessNodeCreatePartitionFunction(currentNode);
                            return true;
                        case Constants.CREATE_PARTITIONSCHEME_STATEMENT:
                            ProcessNodeCreatePartitionScheme(currentNode);
                            return true;
                        case Constants.CREATE_MESSAGETYPE_STATEMENT:
                            ProcessNodeCreateMessageType(currentNode);
                            return true;
                        case Constants.CREATE_QUEUE_STATEMENT:
                            ProcessNodeCreateQueue(currentNode);
                            return true;
                        case Constants.CREATE_SYNONYM_STATEMENT:
                            ProcessNodeCreateSynonym(currentNode);
                            return true;
                        case Constants.CREATE_CONTRACT_STATEMENT:
                            ProcessNodeCreateContract(currentNode);
                            return true;
                        case Constants.CREATE_SERVICE_STATEMENT:
                            ProcessNodeCreateService(currentNode);
                            return true;
                        case Constants.CREATE_REMOTE_SERVICE_BINDING_STATEMENT:
                            ProcessNodeRemoteServiceBinding(currentNode);
                            return true;
                        case Constants.CREATE_SCHEMA_STATEMENT:
                            ProcessNodeCreateSchema(currentNode);
                            break;
                        case Constants.CREATE_EVENT_NOTIFICATION_STATEMENT:
                            ProcessNodeCreateEventNotification(currentNode);
                            break;
                        // Users, roles, role members, application roles and fulltext catalogs set
                        // nodeAdded. This flag is what a caller of TraverseNode sees when the walk
                        // does not end early.
                        case Constants.CREATE_USER_STATEMENT:
                            ProcessNodeCreateUser(currentNode);
                            nodeAdded = true;
                            break;
                        case Constants.CREATE_LOGIN_STATEMENT:
                            ProcessNodeCreateLogin(currentNode);
                            break;
                        case Constants.CREATE_ROLE_STATEMENT:
                            ProcessNodeCreateRole(currentNode);
                            nodeAdded = true;
                            break;
                        case Constants.ALTER_ROLE_ADD_MEMBER_STATEMENT:
                            AddRoleMemberToPostProcess(currentNode); 
                            nodeAdded = true;
                            break;
                        case Constants.CREATE_APPLICATION_ROLE_STATEMENT:
                            ProcessNodeCreateApplicationRole(currentNode);
                            nodeAdded = true;
                            break;
                        case Constants.CREATE_FULLTEXT_CATALOG_STATEMENT:
                            ProcessNodeCreateFulltextCatalog(currentNode);
                            nodeAdded = true;
                            break;
                        case Constants.CREATE_FULLTEXT_STOPLIST_STATEMENT:
                            ProcessNodeCreateFulltextStoplist(currentNode);
                            break;
                        case Constants.ALTER_FULLTEXT_STOPLIST_STATEMENT:
                            ProcessNodeAlterFulltextStoplist(currentNode);
                            break;
                        case Constants.ENABLE_STATEMENT:
                        case Constants.DISABLE_STATEMENT:
                            ProcessNodeEnableDisableStatement(currentNode);
                            return true;
                        case Constants.CREATE_SEQUENCE_STATEMENT:
                            ProcessNodeCreateSequence(currentNode);
                            return true;
                        case Constants.CREATE_SEARCH_PROPERTY_LIST_STATEMENT:                            
                            ProcessNodeCreateSearchPropertyList(currentNode);
                            return true;
                        case Constants.ALTER_SEARCH_PROPERTY_LIST_STATEMENT:
                            ProcessNodeAlterSearchPropertyList(currentNode);
                            return true;
                        case Constants.CREATE_SECURITY_POLICY_STATEMENT:
                            ProcessNodeCreateSecurityPolicy(currentNode);
                            return true;
                    }
                }
                catch (NullReferenceException e)
                {
                    // The exception is logged with a fixed message and is not rethrown, so one
                    // faulty statement does not stop the rest of the siblings.
                    EngineLogger.Parser.LogError(e, "Null reference in node traversing");
                }
            }
            return nodeAdded;
        }

        /// <summary>
        /// Descends into the wrapper's first child and ORs the result into the flag passed in.
        /// TraverseNode is placed on the left of the OR so that it always runs; written the other
        /// way round, short-circuiting would skip the traversal once nodeAdded was already true.
        /// </summary>
        private bool AnalyseGoOrStatementNode(Element currentNode, bool nodeAdded)
        {
            Element child = currentNode.getFirstChild();
            if (child != null)
                nodeAdded = TraverseNode(child) || nodeAdded;
            return nodeAdded;
        }

        /// <summary>
        /// Applies ENABLE or DISABLE TRIGGER to a trigger already known. Statements that apply to
        /// all triggers are ignored. Statements naming an unknown trigger change nothing, and no
        /// message is reported for them.
        /// </summary>
        private void ProcessNodeEnableDisableStatement(Element currentNode)
        {
            var statement = currentNode as EnableDisableStatement;
            if (statement == null)
                return;
            if (statement.AppliesToAll)
            {
                //Ignore vanilla 'enable all ddl triggers'/'disable triggers all on'
                m_NodeIgnorer.IgnoreNode(currentNode);
                return;
            }

            // The span is taken from the parent node, so it covers the enclosing statement rather
            // than only the ENABLE/DISABLE node.
            var endablementStatementSource = CreateScriptSource(statement.Parent);
            if (statement.TriggerType == EnableDisableTriggerType.Ddl)
            {
                // DDL triggers are looked up by name in the Database, so they must have been
                // created before this statement is traversed.
                if (m_Database.DdlTriggers.ContainsKey(statement.TriggerName.Object))
                {
                    DdlTrigger trigger = m_Database.DdlTriggers[statement.TriggerName.Object];
                    trigger.IsDisabled = statement.IsDisable;
                    trigger.EnableDisableStatementSource = endablementStatementSource;
                }
            }
            else if (statement.TriggerType == EnableDisableTriggerType.Dml)
            {
                // DML triggers are matched by trigger name and parent object name. A trigger whose
                // parent schema is null matches any schema. Otherwise the schema must equal the
                // one in the statement. The first match in list order wins.
                Trigger trigger = m_TriggersToPostprocess.Find(x => x.Name == statement.TriggerName.Object
                                                                    && x.ParentFromDeserialization.Object ==
                                                                       statement.ObjectName.Object
                                                                    && (x.ParentFromDeserialization.Schema == null || x.ParentFromDeserialization.Schema == statement.ObjectName.Schema));
                if (trigger != null)
                {
                    trigger.IsDisabled = statement.IsDisable;
                    trigger.EnableDisableStatementSource = endablementStatementSource;
                }
            }
        }

        /// <summary>
        /// Records a CREATE LOGIN in the logins history, keyed by login name. A later login with
        /// the same name replaces the earlier entry. Users created later look their login up here
        /// to link the login's script span.
        /// </summary>
        private void ProcessNodeCreateLogin(Element node)
        {
            var loginStatement = node as ASTParser.Syntax.Statements.CreateOrAlter.Login;
            if (loginStatement == null)
                return;
            Element encapsulatingElement = loginStatement;

            // If the statement's grandparent is the if-succeeds part of an IF and the statement is
            // last in its parent, the great-grandparent (the whole IF) becomes the element whose
            // span is linked to users. This applies, for example, to IF NOT EXISTS (...) CREATE
            // LOGIN x.
            if (loginStatement.Parent.Parent != null && loginStatement.Parent.Parent.Parent != null
                && loginStatement.Parent.Parent.Type == IfBlockNodeType
                && loginStatement.Parent.getNextSibling() == null)
            {
                encapsulatingElement = loginStatement.Parent.Parent.Parent;
            }

            // The last argument is true when the login's source is LoginSource.Sql9.
            m_UserFromFolderFactory.LoginsHistory[loginStatement.NewObjectNode.Object]
                = new LoginInfo(loginStatement, encapsulatingElement, m_FileInfo, loginStatement.Source == LoginSource.Sql9);
        }

        /// <summary>
        /// Hands the node, together with this file, to the fulltext factory, which keeps ALTER
        /// FULLTEXT INDEX statements to apply later.
        /// </summary>
        private void ProcessNodeAlterFulltextIndex(Element node)
        {
            var someAst = node as AlterFulltextIndex;

            m_FullTextFromFolderFactory.AddFullTextIndexAlter(someAst, m_FileInfo);
        }

        /// <summary>
        /// Applies one ALTER FULLTEXT STOPLIST change to a stoplist already in the Database. If the
        /// named stoplist is missing, nothing is changed and no script source is recorded.
        /// </summary>
        private void ProcessNodeAlterFulltextStoplist(Element node)
        {
            var fullTextStoplistAst = node as AlterFulltextStoplist;
            if (fullTextStoplistAst == null)
                return;

            FullTextStoplist fullTextStoplist = m_Database.FullTextStoplists[fullTextStoplistAst.StoplistName.Object];
            if (fullTextStoplist == null)
                return;

            // Add and Drop change a single word for one language. DropLanguage clears all words of
            // one language. DropAll clears every language. Any other alteration type changes
            // nothing, but its script source is still appended.
            switch (fullTextStoplistAst.AlterationType)
            {
                case FulltextStoplistAlterationType.Add:
                    fullTextStoplist.Stopwords.Add(GetLanguageID(fullTextStoplistAst.Language),
                                                   fullTextStoplistAst.AlterWord);
                    break;
                case FulltextStoplistAlterationType.Drop:
                    fullTextStoplist.Stopwords.Remove(GetLanguageID(fullTextStoplistAst.Language),
                                                      fullTextStoplistAst.AlterWord);
                    break;
                case FulltextStoplistAlterationType.DropLanguage:
                    fullTextStoplist.Stopwords.RemoveAll(GetLanguageID(fullTextStoplistAst.Language));
                    break;
                case FulltextStoplistAlterationType.DropAll:
                    fullTextStoplist.Stopwords.RemoveAll();
                    break;
            }
            // Each ALTER is appended to the stoplist's alter sources in traversal order,
            // separately from the CREATE's own ScriptSource.
            fullTextStoplist.AlterStoplistScriptSources.Add(CreateScriptSource(fullTextStoplistAst));
        }

        /// <summary>
        /// Converts a language constant to an LCID. A character constant is treated as a language
        /// name and converted by Utils.GetLanguageLCID. A numeric constant is used as is, so 1033
        /// gives 1033. Any other constant type gives -1. The character flag is checked first.
        /// </summary>
        private static int GetLanguageID(Constant c)
        {
            int languageID = -1;
            if ((c.ConstantType & ConstantType.Char) != 0)
            {
                languageID = Utils.GetLanguageLCID(c.StringValue);
            }
            else if ((c.ConstantType & ConstantType.Numeric) != 0)
            {
                languageID = c.IntValue;
            }
            return languageID;
        }

        /// <summary>
        /// Builds a remote service binding through a new factory for each statement. The binding's
        /// default owner is the script's default user.
        /// </summary>
        private void ProcessNodeRemoteServiceBinding(Element node)
        {
            var remoteServiceBindingAst = node as RemoteServiceBinding;
            if (remoteServiceBindingAst == null)
                return;
            var serviceBindingFromFolderFactory = new ServiceBindingFromFolderFactory(m_CaseSensitive, m_Database,
                                                                                      m_ScriptDatabaseInformation.
                                                                                          DefaultUser);
            ServiceBinding serviceBinding = serviceBindingFromFolderFactory.CreateServiceBinding(
                remoteServiceBindingAst, CreateScriptSource(node));
            m_Database.ServiceBindings.Add(serviceBinding);
        }

        /// <summary>
        /// Each service consumes a new identifier and takes the default user and owner from the
        /// script information.
        /// </summary>
        private void ProcessNodeCreateService(Element node)
        {
            var serviceAst = node as ASTParser.Syntax.Statements.CreateOrAlter.Service;
            if (serviceAst == null)
                return;

            var serviceFromFolderFactory = new ServiceFromFolderFactory(m_CaseSensitive, m_Database,
                                                                        m_ScriptDatabaseInformation.DefaultUser,
                                                                        m_IdentifierGenerator.GetNewIdentifier(),
                                                                        m_ScriptDatabaseInformation.DefaultOwner);
            m_Database.Services.Add(serviceFromFolderFactory.CreateService(serviceAst, CreateScriptSource(serviceAst)));
        }

        /// <summary>
        /// Treats every IF condition as true: only the first statement chain of the then-part is
        /// traversed, and siblings after the then-part are never visited. An IF with no condition
        /// node, no then-part or an empty then-part is skipped.
        /// </summary>
        private void ProcessNodeIf(Element currentNode)
        {
            Element expressionWrapper = currentNode.getFirstChild();
            if (expressionWrapper == null)
                return;
            Element thenNode = expressionWrapper.getNextSibling();
            // if there's no code inside the if, ignore
            if (thenNode == null || thenNode.getFirstChild() == null)
                return;

            // Fetches the raw source line that contains the IF, using its line number and start
            // offset.
            string rawCode = m_FileContents.GetLineContaining(currentNode.Line, currentNode.TreeStart);
            // Every IF except the one login-existence check form gets an IfClauseTakenAsTrue
            // parser message. StartsWith here is case-sensitive, so the same check written in
            // lowercase is reported as well.
            if (!rawCode.StartsWith("IF NOT EXISTS (SELECT * FROM master.dbo.syslogins WHERE loginname = "))
                m_PostProcessing.AddParserMessage(new ParserMessage(ParserMessageType.IfClauseTakenAsTrue, m_FileInfo,
                                                                    currentNode.Line,
                                                                    m_FileContents.GetLineContaining(currentNode.Line,
                                                                                                     currentNode.
                                                                                                         TreeStart),
                                                                    null));

            // go traverse stuff contained in this if because we assume the condition is always true
            TraverseNode(thenNode.getFirstChild());
        }

        /// <summary>
        /// Builds a fulltext catalog through a new factory for each statement and adds it to the
        /// Database.
        /// </summary>
        private void ProcessNodeCreateFulltextCatalog(Element node)
        {
            var fullTextCatalogAst = node as FulltextCatalog;
            if (fullTextCatalogAst == null)
                return;
            var fullTextCatalogFromFolderFactory = new FullTextCatalogFromFolderFactory(m_CaseSensitive, m_Database,
                                                                                        m_ScriptDatabaseInformation);
            m_Database.FullTextCatalogs.Add(fullTextCatalogFromFolderFactory.CreateFullTextCatalog(fullTextCatalogAst,
                                                                                                   CreateScriptSource(
                                                                                                       node)));
        }

        /// <summary>
        /// Creates a stoplist in one of three ways. FROM SYSTEM STOPLIST copies the system words.
        /// FROM another stoplist with no schema part copies that existing stoplist by name.
        /// Anything else starts empty. The system stopwords for the script's server version are
        /// passed in all three cases.
        /// </summary>
        private void ProcessNodeCreateFulltextStoplist(Element node)
        {
            var fullTextStoplistAst = node as FulltextStoplist;
            if (fullTextStoplistAst == null)
                return;

            FullTextStoplist fullTextStoplist;

            Version serverVersion = m_ScriptDatabaseInformation.ServerVersionNumber;
            FullTextStopwords systemStopwords = SystemStoplistProvider.GetSystemStoplist(serverVersion);

            if (fullTextStoplistAst.FromSystemStoplist)
                fullTextStoplist = new FullTextStoplist(fullTextStoplistAst.StoplistName.Object, m_CaseSensitive,
                                                        true, systemStopwords);
            else if (fullTextStoplistAst.FromStoplist != null && fullTextStoplistAst.FromStoplist.Schema == null)
                fullTextStoplist = new FullTextStoplist(fullTextStoplistAst.StoplistName.Object, m_CaseSensitive,
                                                        m_Database.FullTextStoplists[fullTextStoplistAst.FromStoplist.Object],
                                                        systemStopwords);
            else
                fullTextStoplist = new FullTextStoplist(fullTextStoplistAst.StoplistName.Object, m_CaseSensitive,
                                                        false, systemStopwords);

            fullTextStoplist.Database = m_Database;
            // When no owner is given, it falls back to the script's default user.
            if (fullTextStoplistAst.Owner != null)
                fullTextStoplist.Owner = fullTextStoplistAst.Owner;
            else
                fullTextStoplist.Owner = m_ScriptDatabaseInformation.DefaultUser; // The default owner is the database owner, which is the user.

            fullTextStoplist.ScriptSource = CreateScriptSource(node);
            m_Database.FullTextStoplists.Add(fullTextStoplist);
        }

        /// <summary>
        /// Builds an event notification. With queue scope, it is queued for post-processing
        /// together with the target queue's fully qualified name. With database scope, it is added
        /// to the Database directly. With any other scope, it is neither queued nor added, but it
        /// is still linked to its service.
        /// </summary>
        private void ProcessNodeCreateEventNotification(Element node)
        {
            var eventNotificationAst = node as ASTParser.Syntax.Statements.CreateOrAlter.EventNotification;
            if (eventNotificationAst == null)
                return;

            var eventNotification = new ZalriLio.DalbeBex.Engine.EventNotification(m_CaseSensitive)
                                        {
                                            Database = m_Database,
                                            FanIn = eventNotificationAst.WithFanIn,
                                            Name = eventNotificationAst.NewObjectNode.Object,
                                            ServiceName = eventNotificationAst.BrokerService,
                                            BrokerInstance = eventNotificationAst.BrokerInstance,
                                            ScriptSource = CreateScriptSource(node)
                                        };

            if (eventNotificationAst.Scope == NotificationScope.Queue)
            {
                //Determine target queue
                string queueSchema = eventNotificationAst.Queue.Schema;
                // A missing or empty queue schema falls back to the default owner. For example,
                // queue q with default owner dbo gives the name built by
                // BuildFullyQualifiedName("dbo", "q").
                if (string.IsNullOrEmpty(queueSchema))
                    queueSchema = m_ScriptDatabaseInformation.DefaultOwner;

                m_PostProcessing.AddQueueEventNotificationsToPostprocess(eventNotification,
                                                                  Utils.BuildFullyQualifiedName(queueSchema,
                                                                                                eventNotificationAst.Queue.Object));
            }
            else if (eventNotificationAst.Scope == NotificationScope.Database)
            {
                m_Database.EventNotifications.Add(eventNotification);
            }

            //Link the notification to its sibblings
            Service service = m_Database.Services[eventNotification.ServiceName];
            if (service != null)
            {
                service.EventNotifications.AddIfNotExists(eventNotification);
            }

            //Expand each notification type entry into a set of EventType objects
            IList<EventType> eventTypes = EventTypes.ExpandGroups(eventNotificationAst.Events);
            foreach (EventType eventNotificationEventType in eventTypes)
            {
                eventNotification.EventTypes.Add(eventNotificationEventType);
            }
        }

        /// <summary>
        /// Builds a contract. Its message list is kept in parsed form for later resolution.
        /// </summary>
        private void ProcessNodeCreateContract(Element node)
        {
            var contractAst = node as ASTParser.Syntax.Statements.CreateOrAlter.Contract;
            if (contractAst == null)
                return;

            var contract = new ZalriLio.DalbeBex.Engine.Contract(m_CaseSensitive)
                               {
                                   Database = m_Database,
                                   Name = contractAst.NewObjectNode.Object,
                               };
            // A missing owner becomes the literal "dbo", not the script's default owner.
            if (contractAst.Owner == null)
                contract.Owner = "dbo";
            else
                contract.Owner = contractAst.Owner;

            contract.ID = m_IdentifierGenerator.GetNewIdentifier();
            contract.ContractMessagesFromReadFromScripts = contractAst.Messages;
            contract.ScriptSource = CreateScriptSource(node);
            m_Database.Contracts.Add(contract);
        }

        /// <summary>
        /// DML triggers go to the pending list, where they are found by later ENABLE/DISABLE
        /// statements. DDL triggers are added to the Database directly.
        /// </summary>
        private void ProcessNodeCreateTrigger(Element node)
        {
            var triggerStatement = node as ASTParser.Syntax.Statements.CreateOrAlter.Trigger;
            if (triggerStatement == null)
                return;
            if (triggerStatement.IsDMLTrigger)
            {
                m_TriggersToPostprocess.Add(CreateDmlTrigger(node, triggerStatement));
            }
            else
            {
                m_Database.DdlTriggers.Add(CreateDdlTrigger(node, triggerStatement));
            }
        }

        /// <summary>
        /// The factory returns the trigger and two optional outputs. Each output is used only if it
        /// differs from the default KeyValuePair, which is how the factory signals "none". The
        /// capture start is the end of the previous statement.
        /// </summary>
        private DdlTrigger CreateDdlTrigger(IParserNode node, ASTParser.Syntax.Statements.CreateOrAlter.Trigger triggerStatement)
        {
            var ddlTriggerFromFolderFactory = new DdlTriggerFromFolderFactory(m_FileInfo, m_CaseSensitive, m_Database,
                                                                              m_ScriptFileReader);
            KeyValuePair<IDatabaseObject, Stack<string[]>> dependencyStack;
            KeyValuePair<int, string> commentBlob;
            DdlTrigger ddlTrigger = ddlTriggerFromFolderFactory.CreateTrigger(node, triggerStatement,
                                                                              out dependencyStack, out commentBlob,
                                                                              m_IdentifierGenerator.GetNewIdentifier(),
                                                                              m_EndOfPreviousStatement);
            // Session-option settings are derived only for triggers that are not CLR objects,
            // because only those have SQL text.
            if (!ddlTrigger.CLRObject)
                m_TextualObjectSqlSettingsFromFolderFactory.ProcessTextualObjectSqlSettings(ddlTrigger.ScriptSource);
            if (!dependencyStack.Equals(default(KeyValuePair<IDatabaseObject, Stack<string[]>>)))
                m_ObjectDependenciesOnSysComments.Add(dependencyStack.Key, dependencyStack.Value);
            if (!commentBlob.Equals(default(KeyValuePair<int, string>)))
                m_Database.Comments.StoreBlob(commentBlob.Key, commentBlob.Value);
            return ddlTrigger;
        }

        /// <summary>
        /// Mirrors CreateDdlTrigger for DML triggers: same identifier use, capture start and
        /// treatment of the optional outputs, but built by the DML factory.
        /// </summary>
        private Trigger CreateDmlTrigger(IParserNode node, ASTParser.Syntax.Statements.CreateOrAlter.Trigger triggerStatement)
        {
            var dmlTriggerFromFolderFactory = new DmlTriggerFromFolderFactory(m_Database, m_ScriptFileReader,
                                                                              m_FileInfo);
            KeyValuePair<IDatabaseObject, Stack<string[]>> dependencyStack;
            KeyValuePair<int, string> commentBlob;
            Trigger trigger = dmlTriggerFromFolderFactory.CreateTrigger(node, triggerStatement,
                                                                        out dependencyStack, out commentBlob,
                                                                        m_IdentifierGenerator.GetNewIdentifier(),
                                                                        m_EndOfPreviousStatement);

            if (!trigger.CLRObject)
                m_TextualObjectSqlSettingsFromFolderFactory.ProcessTextualObjectSqlSettings(trigger.ScriptSource);
            if (!dependencyStack.Equals(default(KeyValuePair<IDatabaseObject, Stack<string[]>>)))
                m_ObjectDependenciesOnSysComments.Add(dependencyStack.Key, dependencyStack.Value);
            if (!commentBlob.Equals(default(KeyValuePair<int, string>)))
                m_Database.Comments.StoreBlob(commentBlob.Key, commentBlob.Value);
            return trigger;
        }

        /// <summary>
        /// Builds a synonym with a new identifier and the default owner as the fallback schema.
        /// </summary>
        private void ProcessNodeCreateSynonym(Element node)
        {
            var synonymStatement = node as ASTParser.Syntax.Statements.CreateOrAlter.Synonym;
            if (synonymStatement == null)
                return;

            var synonymFromFolderFactory = new SynonymFromFolderFactory(m_CaseSensitive, m_Database,
                                                                        m_ScriptDatabaseInformation.DefaultOwner,
                                                                        m_IdentifierGenerator.GetNewIdentifier());
            m_Database.Synonyms.Add(synonymFromFolderFactory.CreateSynonym(synonymStatement,
                                                                            CreateScriptSource(synonymStatement)));
        }

        /// <summary>
        /// Builds a queue with the default owner and default filegroup as fallbacks. System queues
        /// get no script source and are not added, although an identifier has already been consumed
        /// for them.
        /// </summary>
        private void ProcessNodeCreateQueue(Element node)
        {
            var queueStatement = node as ASTParser.Syntax.Statements.CreateOrAlter.Queue;
            if (queueStatement == null)
                return;

            var queueFromFolderFactory = new QueueFromFolderFactory(m_CaseSensitive, m_Database,
                                                                    m_ScriptDatabaseInformation.DefaultOwner,
                                                                    m_IdentifierGenerator.GetNewIdentifier(),
                                                                    m_ScriptDatabaseInformation.DefaultFilegroup);
            Queue queue = queueFromFolderFactory.CreateQueue(queueStatement);
            if (!queue.IsSystemObject)
            {
                queue.ScriptSource = CreateScriptSource(node);
                m_Database.Queues.Add(queue);
            }
        }

        /// <summary>
        /// Creates a search property list. A given owner is used in its quoted string form.
        /// Otherwise the default owner is used.
        /// </summary>
        private void ProcessNodeCreateSearchPropertyList(Element node)
        {
            var splAst = node as CreateSearchPropertyList;
            if (splAst == null)
                return;

            string owner = splAst.Owner != null ? splAst.Owner.ToQuotedString() : m_ScriptDatabaseInformation.DefaultOwner;
            var spl = new SearchPropertyList(owner, splAst.NewObjectNode.Object, m_IdentifierGenerator.GetNewIdentifier(), m_CaseSensitive, m_Database)
                                             {
                                                 ScriptSource = CreateScriptSource(splAst)
                                             };
            m_Database.SearchPropertyLists.Add(spl);
        }

        /// <summary>
        /// Builds a security policy. A missing schema becomes the default owner, and a missing
        /// STATE option is taken as on. Each predicate's function arguments are kept as raw script
        /// text.
        /// </summary>
        private void ProcessNodeCreateSecurityPolicy(Element node)
        {
            var securityPolicyStatement = node as ASTParser.Syntax.Statements.CreateOrAlter.SecurityPolicy;
            if (securityPolicyStatement == null)
                return;

            string schemaName = securityPolicyStatement.NewObjectNode.Schema ?? m_ScriptDatabaseInformation.DefaultOwner;
            string policyName = securityPolicyStatement.NewObjectNode.Object;
            bool state = securityPolicyStatement.WithState ?? true;
            bool notForReplication = securityPolicyStatement.NotForReplication;

            List<SecurityPredicate> securityPredicates =
                securityPolicyStatement.SecurityPredicates.Select(x =>
                                                                  {
                                                                      string functionName = x.FunctionName;
                                                                      string functionArgs = m_ScriptFileReader.ReadFromScriptFile(x.FunctionArguments);
                                                                      string tableName = Utils.BuildFullyQualifiedName(x.TableSchema, x.TableName);
                                                                      // The parser's enum values are converted to the
                                                                      // model's enums by member name. Enum.Parse throws
                                                                      // ArgumentException if a name has no counterpart in
                                                                      // the model enum.
                                                                      var predicateType = (PredicateType) Enum.Parse(typeof (PredicateType), x.PredicateType.ToString());
                                                                      var blockOp = (BlockDmlOperation) Enum.Parse(typeof (BlockDmlOperation), x.BlockDmlOperation.ToString());
                                                                      return new SecurityPredicate(functionName, functionArgs, tableName, predicateType, blockOp);
                                                                  }).ToList();

            // The policy's Permissions object is built with no owner. It is linked to the policy
            // just after construction, because the policy does not exist yet at this point.
            var sp = new ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.Security.SecurityPolicies.SecurityPolicy(
                                                         m_Database, schemaName ?? m_ScriptDatabaseInformation.DefaultOwner,
                                                         policyName, null, state,
                                                         notForReplication,
                                                         securityPredicates,
                                                         new ExtendedProperties(m_CaseSensitive),
                                                         new Permissions((IHasPermissions) null), m_IdentifierGenerator.GetNewIdentifier());

            sp.Permissions.PatchUpAfterDeserialization(sp);
            sp.ScriptSource = CreateScriptSource(node);
            m_Database.SecurityPolicies.Add(sp);

            //Add Dependencies
            var dependencyStack = new Stack<string[]>();
            foreach (SecurityPredicate predicateExpression in securityPredicates)
            {
                AddDependenciesFromExpression(dependencyStack, predicateExpression.TableName);
                AddDependenciesFromExpression(dependencyStack, predicateExpression.FunctionName);
            }
            m_ObjectDependenciesOnSysComments.Add(sp, dependencyStack);
        }

        /// <summary>
        /// Copies the dependencies found in one expression onto a shared stack. Enumerating a Stack
        /// yields its top first, so pushing in that order reverses them. For example, a result with
        /// A on top and B beneath ends with B above A.
        /// </summary>
        private void AddDependenciesFromExpression(Stack<string[]> dependencyStack, string expression)
        {
            Stack<string[]> dependencies = DependenciesHelper.GetDependencies(expression, false, false);
            foreach (string[] strings in dependencies)
            {
                dependencyStack.Push(strings);
            }
        }

        /// <summary>
        /// Adds or drops one property on an existing search property list, which is looked up by
        /// its quoted name. A missing list is skipped silently.
        /// </summary>
        private void ProcessNodeAlterSearchPropertyList(Element node)
        {
            var splAst = node as AlterSearchPropertyList;
            if (splAst == null)
                return;

            SearchPropertyList spl = m_Database.SearchPropertyLists[splAst.NewObjectNode.ToQuotedString()];
            if (spl == null)
                return;

            // DROP removes every property whose name is exactly equal to the given name, compared
            // case-sensitively.
            if (splAst.IsDrop)
                spl.PropertyList.RemoveAll(p => p.Name == splAst.PropertyName);
            else
                spl.PropertyList.Add(new SearchProperty(
                                         splAst.PropertyName,
                                         new Guid(splAst.PropertySetGuid),
                                         Convert.ToInt32(splAst.PropertyIntId),
                                         splAst.PropertyDescription,
                                         -1));

            // The ALTER's span is appended to the list's extra sources, so the list keeps every
            // change in order.
            spl.ExtraScriptSources.Add(CreateScriptSource(node));
        }

        /// <summary>
        /// Two identifiers are consumed for every sequence: one passed as the start-value id and
        /// one as the actual-value id.
        /// </summary>
        private void ProcessNodeCreateSequence(Element node)
        {
            var sequenceAst = node as ISequenceNode;
            if (sequenceAst != null)
            {
                int idStartValue = m_IdentifierGenerator.GetNewIdentifier();
                int idActualValue = m_IdentifierGenerator.GetNewIdentifier();
                var sequenceFromFolderFactory = new SequenceFromFolderFactory(m_CaseSensitive, m_Database, idStartValue,
                                                                              m_ScriptDatabaseInformation.DefaultOwner,
                                                                              idActualValue);
                m_Database.Sequences.Add(sequenceFromFolderFactory.CreateSequence(sequenceAst,
                                                                                  CreateScriptSource(node)));
            }
        }

        /// <summary>
        /// Builds a message type. The validation kind is mapped onto the model's three settings,
        /// and a missing owner becomes the literal "dbo".
        /// </summary>
        private void ProcessNodeCreateMessageType(Element node)
        {
            var messageTypeAst = node as ASTParser.Syntax.Statements.CreateOrAlter.MessageType;
            if (messageTypeAst == null)
                return;

            var messageType = new ZalriLio.DalbeBex.Engine.MessageType(m_CaseSensitive) {Database = m_Database};

            if (messageTypeAst.Owner == null)
                messageType.Owner = "dbo";
            else
                messageType.Owner = messageTypeAst.Owner;

            messageType.Name = messageTypeAst.NewObjectNode.Object;

            switch (messageTypeAst.ValidationType)
            {
                case ValidationType.Empty:
                    messageType.Validation = MessageTypeValidation.Empty;
                    break;
                // Well-formed and valid XML both map to Xml validation. A schema collection also
                // maps to Xml, but it additionally records the collection's fully qualified name,
                // with the schema defaulting to the default owner.
                case ValidationType.WellformedXml:
                case ValidationType.ValidXml:
                    messageType.Validation = MessageTypeValidation.Xml;
                    break;
                case ValidationType.SchemaCollection:
                    string schemaOwner = string.IsNullOrEmpty(messageTypeAst.SchemaCollection.Schema) ? m_ScriptDatabaseInformation.DefaultOwner : messageTypeAst.SchemaCollection.Schema;
                    messageType.Validation = MessageTypeValidation.Xml;
                    messageType.XmlCollectionNameFromDeserialization = Utils.BuildFullyQualifiedName(schemaOwner, messageTypeAst.SchemaCollection.Object);
                    break;
                default:
                    messageType.Validation = MessageTypeValidation.None;
                    break;
            }

            // System message types are dropped, and only user types consume an identifier.
            if (!messageType.IsSystemObject)
            {
                messageType.ID = m_IdentifierGenerator.GetNewIdentifier();
                messageType.ScriptSource = CreateScriptSource(node);
                m_Database.MessageTypes.Add(messageType);
            }
        }

        /// <summary>
        /// Builds a partition scheme that refers to its function by name, qualified with no schema.
        /// </summary>
        private void ProcessNodeCreatePartitionScheme(Element node)
        {
            var partitionSchemeStatement = node as ASTParser.Syntax.Statements.CreateOrAlter.PartitionScheme;
            if (partitionSchemeStatement == null)
                return;

            var scheme = new PartitionScheme(m_CaseSensitive)
                             {
                                 Name = partitionSchemeStatement.NewObjectNode.Object,
                                 Database = m_Database,
                                 ID = m_IdentifierGenerator.GetNewIdentifier(),
                                 FunctionFromDeserialization = Utils.BuildFullyQualifiedName(null, partitionSchemeStatement.PartitionFunctionName)
                             };

            //We must add the file groups to the scheme in order - they are likely to be in the (alphabetical) scripting order
            foreach (string fileGroup in partitionSchemeStatement.Filegroups)
            {
                // Filegroups are added in statement order. The word default, in any letter case,
                // is replaced by the script's default filegroup, so (DEFAULT, fg2) becomes (the
                // default filegroup, fg2).
                scheme.FileGroups.Add(fileGroup.ToLower() == "default" ? m_ScriptDatabaseInformation.DefaultFilegroup : fileGroup);
            }

            scheme.AllPartitionsSpecified = partitionSchemeStatement.IsAll;
            scheme.ScriptSource = CreateScriptSource(node);
            m_Database.PartitionSchemes.Add(scheme);
        }

        /// <summary>
        /// Builds a partition function. Case sensitivity comes from the script database
        /// information, and the default owner is passed to the factory.
        /// </summary>
        private void ProcessNodeCreatePartitionFunction(Element node)
        {
            var partitionFunctionStatement = node as ASTParser.Syntax.Statements.CreateOrAlter.PartitionFunction;
            if (partitionFunctionStatement == null)
                return;

            var pff = new PartitionFunctionFromFolderFactory(m_ScriptDatabaseInformation.CaseSensitive,
                                                             m_IdentifierGenerator.GetNewIdentifier(), m_Database,
                                                             m_ScriptDatabaseInformation.DefaultOwner);
            m_Database.PartitionFunctions.Add(pff.CreatePartitionFunction(partitionFunctionStatement,
                                                                          CreateScriptSource(node)));
        }

        /// <summary>
        /// Builds an XML schema collection. The collection is kept only when its schema expression
        /// is a character constant with a value. Otherwise the identifier already taken is left
        /// unused and nothing is added.
        /// </summary>
        private void ProcessNodeCreateXmlSchemaCollection(Element node)
        {
            var xmlSchemaCollectionStatement = node as ASTParser.Syntax.Statements.CreateOrAlter.XmlSchemaCollection;
            if (xmlSchemaCollectionStatement == null)
                return;

            var xmlSchemaCollection = new XmlSchemaCollection(m_CaseSensitive) { Database = m_Database };

            if (xmlSchemaCollectionStatement.NewObjectNode.Schema == null)
                xmlSchemaCollection.Owner = m_ScriptDatabaseInformation.DefaultOwner;
            else
                xmlSchemaCollection.Owner = xmlSchemaCollectionStatement.NewObjectNode.Schema;
            xmlSchemaCollection.Name = xmlSchemaCollectionStatement.NewObjectNode.Object;
            xmlSchemaCollection.ID = m_IdentifierGenerator.GetNewIdentifier();
            if (xmlSchemaCollectionStatement.SchemaExpression != null && xmlSchemaCollectionStatement.SchemaExpression.Root != null)
            {
                var contentConstant = xmlSchemaCollectionStatement.SchemaExpression.Root as Constant;
                if (contentConstant != null && (contentConstant.ConstantType & ConstantType.Char) != 0 && contentConstant.StringValue != null)
                {
                    // The schema text is canonicalised and stored as a blob keyed by the
                    // collection's ID. The collection object refers to the text only through that
                    // ID.
                    string content = XmlSchemaCollection.GetCanonicalXmlString(contentConstant.StringValue);
                    m_Database.XMLSchemaData.StoreBlob(xmlSchemaCollection.ID, content);
                    xmlSchemaCollection.ScriptSource = CreateScriptSource(node);
                    m_Database.XmlSchemaCollections.Add(xmlSchemaCollection);
                }
            }
        }

        /// <summary>
        /// Looks the assembly up by name, qualified with no schema, and applies the ALTER. If the
        /// assembly is not yet known, the ALTER has no effect.
        /// </summary>
        private void ProcessNodeAlterAssembly(Element node)
        {
            var alterStatement = node as AlterAssembly;
            if (alterStatement == null)
                return;

            ClrAssembly assembly = m_Database.Assemblies[Utils.BuildFullyQualifiedName(null, alterStatement.NewObjectNode.Object)];
            AlterAssembly(assembly, alterStatement);
        }

        /// <summary>
        /// Applies an ALTER ASSEMBLY. Only an explicitly given permission set replaces the current
        /// one. Any other value leaves it unchanged.
        /// </summary>
        private void AlterAssembly(ClrAssembly assembly, AlterAssembly assemblyStatement)
        {
            if (assembly != null)
            {
                switch (assemblyStatement.PermissionSet)
                {
                    case AssemblyPermissionSet.External_Access:
                        assembly.PermissionSet = PermissionSet.EXTERNAL_ACCESS;
                        break;
                    case AssemblyPermissionSet.Safe:
                        assembly.PermissionSet = PermissionSet.SAFE;
                        break;
                    case AssemblyPermissionSet.Unsafe:
                        assembly.PermissionSet = PermissionSet.UNSAFE;
                        break;
                }

                // When the statement's visibility is Set, Visibility becomes false and the
                // statement's span is kept as the visibility source.
                if (assemblyStatement.Visbility == AssemblyVisibility.Set)
                {
                    assembly.Visibility = false;
                    assembly.ScriptSourceVisibility = CreateScriptSource(assemblyStatement);
                }

                foreach (AssemblyFile assemblyFile in assemblyStatement.FilesToAdd)
                {
                    var source = assemblyFile.Source.Root as Constant;
                    byte[] bytes = null;
                    string filename = null;
                    if (source != null)
                    {
                        // A hex literal source is matched by exact type equality and decoded into
                        // bytes. A character source is matched by flag test and treated as a path
                        // to the file.
                        if (source.ConstantType == ConstantType.Hexadecimal)
                        {
                            filename = assemblyFile.Filename;
                            bytes = source.HexLiteralToByteArray();
                        }
                        else if ((source.ConstantType & ConstantType.Char) != 0)
                        {
                            filename = string.IsNullOrEmpty(assemblyFile.Filename) ? source.StringValue : assemblyFile.Filename;
                            var assemblyFileInfo = new FileInfo(source.StringValue);
                            try
                            {
                                // The file name part of the path is first looked up in the script
                                // folder. Only if that yields no bytes is the path tried as
                                // written. Any exception from either attempt is rethrown as
                                // DalbeBexException naming the file and assembly.
                                assemblyFileInfo = new FileInfo(m_Database.ScriptFolderPath + Path.DirectorySeparatorChar + assemblyFileInfo.Name);

                                bytes = AssemblyByteGetter.GetAssemblyBytes(assemblyFileInfo);

                                if (bytes == null)
                                {
                                    assemblyFileInfo = new FileInfo(source.StringValue);
                                    bytes = AssemblyByteGetter.GetAssemblyBytes(assemblyFileInfo);
                                }
                            }
                            catch (Exception e)
                            {
                                throw new DalbeBexException(String.Format("Failed to locate the assembly file {0} for the CLR assembly {1}", assemblyFile.Filename, assemblyStatement.NewObjectNode), e);
                            }
                        }
                        
                        if (bytes != null)
                        {
                            var file = new ClrFile();
                            // The assembly ID goes into the high 32 bits, and the low bits hold
                            // the current file count plus one. For assembly 7 that already holds
                            // its first file, the new file gets (7 << 32) + 1 + 1 = 30064771074.
                            ulong blobId = ((ulong) assembly.ID << 32) + (uint) assembly.Files.Count + 1;
                            m_Database.AssemblyData.StoreBlobBytes(blobId, bytes);
                            file.BlobID = blobId;
                            file.Name = filename;
                            file.Database = m_Database;
                            file.ScriptSource = CreateScriptSource(assemblyStatement);
                            assembly.Files.Add(file);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates a CLR assembly from its binary. If no bytes can be obtained from the statement,
        /// resolved against the script folder, nothing is added.
        /// </summary>
        private void ProcessNodeCreateAssembly(Element node)
        {
            var assemblyStatement = node as ASTParser.Syntax.Statements.CreateOrAlter.Assembly;
            if (assemblyStatement == null)
                return;

            byte[] assemblyBytes = AssemblyByteGetter.GetAssemblyBytes(assemblyStatement, m_Database.ScriptFolderPath);
            if (assemblyBytes == null)
                return;

            m_Database.Assemblies.Add(CreateClrAssembly(assemblyBytes, assemblyStatement, CreateScriptSource(node)));
        }

        /// <summary>
        /// Reads the binary's metadata (MVID, referenced assemblies, strong name, name) and builds
        /// the assembly with its first file. The referenced assemblies are queued for
        /// post-processing.
        /// </summary>
        private ClrAssembly CreateClrAssembly(byte[] assemblyBytes, ASTParser.Syntax.Statements.CreateOrAlter.Assembly assemblyStatement, ScriptSource scriptSource)
        {
            var details = new AssemblyDetails(assemblyBytes, m_Database.TemporaryFileManager);
            int id = m_IdentifierGenerator.GetNewIdentifier();
            var assembly = new ClrAssembly(id, m_CaseSensitive)
                               {
                                   MvID = details.Mvid,
                                   Name = assemblyStatement.NewObjectNode.Object
                               };
            m_PostProcessing.AddClrAssemblyDependenciesToPostprocess(assembly, details.AssemblyReferences);

            var file = new ClrFile();
            // The first file's blob ID is the new ID shifted into the high 32 bits plus one. For
            // ID 7 that is 30064771073, which matches the numbering ALTER ASSEMBLY uses for files
            // it adds.
            ulong blobId = ((ulong) id << 32) + 1;
            m_Database.AssemblyData.StoreBlobBytes(blobId, assemblyBytes);
            file.BlobID = blobId;
            file.Name = assembly.Name;
            file.Database = m_Database;
            assembly.Files.Add(file);
            assembly.Database = m_Database;

            switch (assemblyStatement.PermissionSet)
            {
                case AssemblyPermissionSet.External_Access:
                    assembly.PermissionSet = PermissionSet.EXTERNAL_ACCESS;
                    break;
                case AssemblyPermissionSet.Safe:
                // Not specified, the DdlWorkaround value and any unknown value all become SAFE.
                case AssemblyPermissionSet.NotSpecified:
                case AssemblyPermissionSet.DdlWorkaround:
                    assembly.PermissionSet = PermissionSet.SAFE;
                    break;
                case AssemblyPermissionSet.Unsafe:
                    assembly.PermissionSet = PermissionSet.UNSAFE;
                    break;
                default:
                    assembly.PermissionSet = PermissionSet.SAFE;
                    break;
            }
            assembly.Visibility = true;
            assembly.StrongName = details.AssemblyStrongName.Name;
            // The CLR name is lowercased, and a missing owner becomes the literal "dbo".
            assembly.CLRName = details.Name.ToLower();
            assembly.Owner = assemblyStatement.Owner ?? "dbo";
            assembly.ScriptSource = scriptSource;
            return assembly;
        }

        /// <summary>
        /// Creates a user-defined type in one of three shapes. A base data type gives an alias
        /// type, a table definition gives a table type, and anything else is treated as a CLR type
        /// with an external name. Schema defaults to the default owner.
        /// </summary>
        private void ProcessNodeCreateType(Element node)
        {
            var typeStatement = node as CreateType;
            if (typeStatement == null)
                return;

            ASTParser.Syntax.Name nameAst = typeStatement.NewObjectNode;
            var type = new UserDefinedType(nameAst.Schema ?? m_ScriptDatabaseInformation.DefaultOwner, nameAst.Object, m_CaseSensitive);
            type.Database = m_Database;

            // Nulls are allowed unless NOT NULL is stated explicitly.
            type.AllowNulls = !(typeStatement.IsNull == Nullability.NotNull); //If type can't have nulls, AllowNulls set to false

            if (typeStatement.DataType != null)
            {
                string typeName = typeStatement.DataType.Name.Object.ToLower();

                SQLVersion databaseVersion = m_Database.ServerMajorVersion;
                // The base type name is lowercased. GetSqlType is told whether the database
                // version is SQL2008 or later, which affects which type names it recognises.
                type.SqlType = Datatype.GetSqlType(typeName, databaseVersion >= SQLVersion.SQL2008);
                type.BaseTypeName = typeName;

                // The base type's default attributes are set before the parameters are read, so
                // explicit sizes override those defaults.
                type.AddTypeSetBaseTypeDefaultAttributes();

                if (typeStatement.DataType.Parameters != null)
                {
                    // A named size parameter sets Length to -1. Decimal and numeric take precision
                    // and an optional scale, so decimal(10,2) gives Precision 10 and Scale 2.
                    // Other types take Length, so varchar(50) gives 50.
                    if (typeStatement.DataType.Parameters.IsNamed)
                        type.Length = -1;
                    else if (type.SqlType == SqlType.Decimal || type.SqlType == SqlType.Numeric)
                    {
                        type.Precision = typeStatement.DataType.Parameters.Size;
                        if (typeStatement.DataType.Parameters.HasScale)
                            type.Scale = typeStatement.DataType.Parameters.Scale;
                    }
                    else
                        type.Length = typeStatement.DataType.Parameters.Size;
                }
            }
            else if (typeStatement.Table != null)
            {
                int id = m_IdentifierGenerator.GetNewIdentifier();
                // A table type gets a backing table in the sys schema. Its name is a fixed prefix
                // followed by a newly consumed identifier, which is also its ID. Together with the
                // type's own ID, a table type uses two identifiers.
                var typeTable = new Table("sys", "RG:::TT_" + id, id, m_CaseSensitive)
                {
                    Database = m_Database,
                    IsMemoryOptimized = typeStatement.MemoryOptimized,
                    HistoryRetentionPeriod = HistoryRetentionPeriod.Infinite
                };

                type.SqlType = SqlType.Table;
                type.AllowNulls = false;

                // Columns are numbered from 1 in declaration order, and any index declared inline
                // on a column is added as it is met.
                short colCount = 1;
                foreach (ColumnDefinition col in typeStatement.Table.ColumnDefinitions)
                {
                    Field field = m_TableFromFolderFactory.ProcessColumnDefinition(col, colCount, typeTable);
                    colCount++;
                    typeTable.Fields.Add(field);

                    m_TableFromFolderFactory.AddInlineIndexForColumn(col, typeTable);
                }

                if (typeStatement.Table.TableConstraints != null)
                {
                    foreach (Constraint constraint in typeStatement.Table.TableConstraints)
                    {
                        // Only primary key, unique and check constraints are turned into table
                        // objects. Any other constraint type is skipped.
                        switch (constraint.ConstraintType)
                        {
                            case ConstraintType.PrimaryKey:
                                m_TableFromFolderFactory.CreateTableProcessPrimaryKey(constraint, typeTable, null, null);
                                break;
                            case ConstraintType.Unique:
                                m_TableFromFolderFactory.CreateTableProcessUniqueIndex(constraint, typeTable, null, null);
                                break;
                            case ConstraintType.Check:
                                m_TableFromFolderFactory.CreateTableProcessCheckConstraint(constraint, typeTable, null, false, null);
                                break;
                        }
                    }
                }
                m_TableFromFolderFactory.AddTableInlinedIndexes(typeStatement.Table.InlineIndexes, typeTable);

                typeTable.ScriptSource = CreateScriptSource(node);
                type.TypeTable = typeTable;
            }
            else
            {
                //CLR Type
                type.CLRObject = true;
                type.SqlType = SqlType.ClrType;

                // EXTERNAL NAME Asm gives assembly Asm with the type's own name as the class.
                // EXTERNAL NAME Asm.Cls gives assembly Asm and class Cls.
                if (string.IsNullOrEmpty(typeStatement.ExternalName.Schema))
                {
                    type.ClrAssemblyNameFromSerialization =
                        Utils.BuildFullyQualifiedName(null, typeStatement.ExternalName.Object);
                    type.AssemblyClass = type.Name;
                }
                else
                {
                    type.ClrAssemblyNameFromSerialization =
                        Utils.BuildFullyQualifiedName(null, typeStatement.ExternalName.Schema);
                    type.AssemblyClass = typeStatement.ExternalName.Object;
                }
            }
            type.ScriptSource = CreateScriptSource(node);
            // The type's ID is taken only now, after any table-type identifier, so a table type's
            // ID is always greater than its backing table's.
            type.ID = m_IdentifierGenerator.GetNewIdentifier();
            m_Database.UserDefinedTypes.Add(type);
        }

        /// <summary>
        /// Handles an EXEC of a recognised system procedure. The name is lowercased before
        /// matching, so SP_AddType and sp_addtype are treated the same. A null name, or a procedure
        /// not listed below, is skipped without a message.
        /// </summary>
        private void ProcessNodeExecuteStatement(Element param1)
        {
            var execStatement = param1 as ExecuteProcedureStatement;
            if (execStatement == null)
                return;
            string name = execStatement.Name.Object;
            if (name == null)
                return;
            name = name.ToLower();

            switch (name)
            {
                case "sp_addextendedproperty":
                    ExecuteStatementSPAddExtendedProperty(execStatement);
                    break;
                case "sp_bindrule":
                // Rule and default bindings, trigger order and fulltext table and column calls are
                // queued with this file for later resolution rather than applied now.
                case "sp_bindefault":
                    m_PostProcessing.AddDefaultAndRuleBindingsToPostprocess(new KeyValuePair<ExecuteProcedureStatement, FileInfo>(execStatement, m_FileInfo));
                    break;
                case "sp_addtype":
                    ExecuteStatementSPAddtype(execStatement);
                    break;
                case "sp_adduser":
                case "sp_grantdbaccess":
                    ExecuteStatementSPAddUser(execStatement);
                    break;

                case "sp_addlogin":
                case "sp_grantlogin":
                    ProcessAddOrGrantLogin(execStatement);
                    break;

                case "sp_addrolemember":
                    AddRoleMemberToPostProcess(execStatement);
                    break;
                    
                case "sp_addrole":
                    ExecuteStatementSPAddRole(execStatement);
                    break;
                case "sp_addapprole":
                    ExecuteStatementSPAddApplicationRole(execStatement);
                    break;
                case "sp_fulltext_catalog":
                    ExecuteStatementSPFulltextCatalog(execStatement);
                    break;
                case "sp_fulltext_table":
                    m_FullTextFromFolderFactory.Fulltext2KTables.Add(
                        new KeyValuePair<ExecuteProcedureStatement, FileInfo>(execStatement, m_FileInfo));
                    break;
                case "sp_fulltext_column":
                    m_FullTextFromFolderFactory.Fulltext2KColumns.Add(
                        new KeyValuePair<ExecuteProcedureStatement, FileInfo>(execStatement, m_FileInfo));
                    break;
                case "sp_settriggerorder":
                    m_PostProcessing.AddTriggerOrderToPostprocess(new KeyValuePair<ExecuteProcedureStatement, FileInfo>(execStatement, m_FileInfo));
                    break;
            }
        }

        /// <summary>
        /// Queues the ALTER ROLE ... ADD MEMBER form. Any node that is not that statement type is
        /// skipped.
        /// </summary>
        private void AddRoleMemberToPostProcess(Element statement)
        {
            var alterRoleAddMemberStatement = statement as AlterRoleAddMember;
            if (alterRoleAddMemberStatement != null)
            {
                var addRoleMemberScriptInfo = new AddRoleMemberScriptInfo(alterRoleAddMemberStatement.RoleName,
                                                                          alterRoleAddMemberStatement.NewMember,
                                                                          CreateScriptSource(
                                                                              alterRoleAddMemberStatement));
                m_PostProcessing.AddRoleMembersToPostprocess(addRoleMemberScriptInfo);
            }
        }

        private void AddRoleMemberToPostProcess(ExecuteProcedureStatement executeProcedure)
        {
            string roleName = null;
            string memberName = null;
            var i = 0;
            if (executeProcedure != null)
            {
                foreach (ExecuteProcedureParameter p in executeProcedure.Parameters)
                {
                    if (ParameterMatchesByNameOrIndex(p, i, "@rolename", 0))
                        roleName = GetParameterValue(p);
                    if (ParameterMatchesByNameOrIndex(p, i, "@membername", 1))
                        memberName = GetParameterValue(p);
                    ++i;
                }

                var addRoleMemberScriptInfo = new AddRoleMemberScriptInfo(roleName, memberName, CreateScriptSource(executeProcedure));
                m_PostProcessing.AddRoleMembersToPostprocess(addRoleMemberScriptInfo);
            }
        }

        /// <summary>
        /// Positional matching applies only to unnamed parameters. Named parameters are compared to
        /// the expected name, including its @, with an ordinal case-insensitive comparison.
        /// </summary>
        private static bool ParameterMatchesByNameOrIndex(ExecuteProcedureParameter p, int index, string expectedName,
                                                   int expectedIndex)
        {
            return p.ParameterName == null && index == expectedIndex ||
                   p.ParameterName != null &&
                   p.ParameterName.getText().Equals(expectedName, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// A character constant yields its string. Otherwise the identifier value is returned,
        /// which may be null, for example for a numeric constant.
        /// </summary>
        private static string GetParameterValue(ExecuteProcedureParameter p)
        {
            if (p.ConstantValue != null && (p.ConstantValue.ConstantType & ConstantType.Char) != 0)
                return p.ConstantValue.StringValue;
            return p.IdentifierValue;
        }

        /// <summary>
        /// Builds a catalog from sp_fulltext_catalog. The factory may return null, in which case
        /// nothing is added.
        /// </summary>
        private void ExecuteStatementSPFulltextCatalog(ExecuteProcedureStatement eps)
        {
            var spFullTextCatalogFromFolderFactory = new SpFullTextCatalogFromFolderFactory(m_CaseSensitive, m_Database);
            FullTextCatalog fulltextCatalogToAdd =
                spFullTextCatalogFromFolderFactory.CreateFullTextCatalog(eps, CreateScriptSource(eps));
            if (fulltextCatalogToAdd != null)
                m_Database.FullTextCatalogs.Add(fulltextCatalogToAdd);
        }

        private void ProcessAddOrGrantLogin(ExecuteProcedureStatement eps)
        {
            string loginName = string.Empty;
            foreach (ExecuteProcedureParameter p in eps.Parameters)
            {
                if (p.ParameterName != null && !p.ParameterName.getText().ToLower().Equals("@loginame"))
                    break;
                if (p.ConstantValue != null && (p.ConstantValue.ConstantType & ConstantType.Char) != 0)
                {
                    loginName = p.ConstantValue.StringValue;
                    if (loginName == null)
                        break;
                    loginName = loginName.Replace("[", string.Empty).Replace("]", string.Empty);
                    break;
                }
                if (p.IdentifierValue == null)
                    break;
                loginName = p.IdentifierValue;
                break;
            }

            if (!string.IsNullOrEmpty(loginName))
            {
                Element encapsulatingElement = eps;

                // Uses the same rule as CREATE LOGIN: a call that is last inside an IF's then-part
                // links the whole IF as its encapsulating element.
                if (eps.Parent.Parent != null && eps.Parent.Parent.Parent != null && eps.Parent.Parent.Type == IfBlockNodeType && eps.Parent.getNextSibling() == null)
                {
                    encapsulatingElement = eps.Parent.Parent.Parent;
                }

                // The flag is true only for sp_grantlogin. An entry under the same name replaces
                // any earlier one.
                m_UserFromFolderFactory.LoginsHistory[loginName] = new LoginInfo(eps, encapsulatingElement, m_FileInfo,
                                                                                 eps.Name.Object.ToLower() ==
                                                                                 "sp_grantlogin");
            }
        }

        /// <summary>
        /// The factory may return a role, a schema, both or neither. AddIfNotExists keeps repeated
        /// calls, including ones from other files, from adding duplicates.
        /// </summary>
        private void ExecuteStatementSPAddRole(ExecuteProcedureStatement eps)
        {
            Schema schema;
            var spAddRoleFromFolderFactory = new SpAddRoleFromFolderFactory(m_CaseSensitive, m_Database,
                                                                            m_Database.MajorVersion);
            Role newRole = spAddRoleFromFolderFactory.CreateRole(eps, out schema, CreateScriptSource(eps));
            if (newRole != null)
                m_Database.Roles.AddIfNotExists(newRole);
            if (schema != null)
                m_Database.Schemas.AddIfNotExists(schema);
        }

        [DoNotCaptureVariables]
        private void ExecuteStatementSPAddApplicationRole(ExecuteProcedureStatement eps)
        {
            Schema schema;
            var spAddApplicationRoleFromFolderFactory = new SpAddApplicationRoleFromFolderFactory(m_CaseSensitive,
                                                                                                  m_Database,
                                                                                                  m_Database.MajorVersion);
            Role newAppRole =
                spAddApplicationRoleFromFolderFactory.CreateApplicationRole(eps, out schema, CreateScriptSource(eps));
            if (newAppRole != null)
                m_Database.Roles.AddIfNotExists(newAppRole);
            if (schema != null)
                m_Database.Schemas.AddIfNotExists(schema);
        }

        /// <summary>
        /// Builds a type from sp_addtype, or gets null and adds nothing. An existing type with the
        /// same name is not replaced.
        /// </summary>
        private void ExecuteStatementSPAddtype(ExecuteProcedureStatement eps)
        {
            var userDefinedTypeFromFolderFactory = new UserDefinedTypeFromFolderFactory(m_CaseSensitive, m_Database,
                                                                                        m_Database.MajorVersion,
                                                                                        m_Database.ServerMajorVersion, m_Database.Roles);
            UserDefinedType userDefinedType = userDefinedTypeFromFolderFactory.CreateUserDefinedType(eps, CreateScriptSource(eps));
            if (userDefinedType != null)
                m_Database.UserDefinedTypes.AddIfNotExists(userDefinedType);
        }

        /// <summary>
        /// Passes the variable tracker's current declared and assigned values, so arguments
        /// supplied as variables can be resolved. This only works when the DECLARE and SET
        /// statements were traversed earlier in the same file.
        /// </summary>
        private void ExecuteStatementSPAddExtendedProperty(ExecuteProcedureStatement eps)
        {
            m_PostProcessing.AddExtendedPropertiesToPostprocess(
                new ExtendedPropertyFromFolderFactory().CreateExtendedPropertyInner(eps, m_Database.ServerMajorVersion,
                                                                                    m_VariableFromFolderFactory.
                                                                                        DeclareVariableName,
                                                                                    m_VariableFromFolderFactory.
                                                                                        DeclareVariableValue,
                                                                                    m_VariableFromFolderFactory.
                                                                                        DeclareVariableScale,
                                                                                    m_VariableFromFolderFactory.
                                                                                        DeclareVariableWidth,
                                                                                    m_VariableFromFolderFactory.
                                                                                        DeclareVariableTypeName,
                                                                                    m_VariableFromFolderFactory.
                                                                                        DeclareVariableType,
                                                                                    m_VariableFromFolderFactory.
                                                                                        DeclareVariableSource,
                                                                                    m_VariableFromFolderFactory.
                                                                                        AssignVariableSource, m_Database, CreateScriptSource(eps)));
        }

        private void ProcessNodeCreateIndex(Element node)
        {
            // Every index statement is queued with this file, even when it is not a plain Index
            // node.
            m_PostProcessing.AddIndexes(new KeyValuePair<CreateOrAlterStatement, FileInfo>(node as CreateOrAlterStatement, m_FileInfo));
            var indexAst = node as ASTParser.Syntax.Statements.CreateOrAlter.Index;
            if (indexAst != null)
            {
                // A filter clause is read from the script as raw text and recorded only when it is
                // not empty.
                string filterCondition = m_ScriptFileReader.ReadFromScriptFile(indexAst.FilterCondition);
                if (!string.IsNullOrEmpty(filterCondition))
                {
                    m_IndexFilter.AddFilterText(indexAst, filterCondition);
                }
            }
        }

        /// <summary>
        /// Mirrors ProcessNodeCreateIndex: the statistics statement is always queued, and a
        /// non-empty filter text is recorded.
        /// </summary>
        private void ProcessNodeCreateStatistics(Element node)
        {
            var statisticsAst = node as ASTParser.Syntax.Statements.CreateOrAlter.Statistics;
            m_PostProcessing.AddStatisticsToPostprocess(new KeyValuePair<ASTParser.Syntax.Statements.CreateOrAlter.Statistics, FileInfo>(statisticsAst, m_FileInfo));
            if (statisticsAst != null)
            {
                string filterCondition = m_ScriptFileReader.ReadFromScriptFile(statisticsAst.FilterCondition);
                if (!string.IsNullOrEmpty(filterCondition))
                {
                    m_IndexFilter.AddFilterText(statisticsAst, filterCondition);
                }
            }
        }

        private void ProcessNodePermissionStatement(Element node)
        {
            // Uses a direct cast, so every node kind dispatched here must be a GrantOrRevoke. A
            // permission on a securable is first applied immediately. If there is no securable, or
            // immediate processing reports failure, the statement is queued with this file
            // instead.
            var node1 = (GrantOrRevoke) node;
            if (node1.Securable == null ||
                !m_PermissionsProcessor.TryProcessObjectLevelPermission(node1, m_FileInfo, true))
                m_PermissionsProcessor.Add(new KeyValuePair<GrantOrRevoke, FileInfo>(node1, m_FileInfo));
        }

        /// <summary>
        /// Creates a default. Unlike rules and views, its text is read from the node's own start,
        /// not from the end of the previous statement.
        /// </summary>
        private void ProcessNodeCreateDefault(Element node)
        {
            var defaultStatement = node as ASTParser.Syntax.Statements.CreateOrAlter.Default;
            int endOfScript;
            string text = m_ScriptFileReader.ReadFromScriptFile(node, node.TreeStart, true, out endOfScript);
            if (defaultStatement == null || text == null) return;

            string defaultOwner;
            if (defaultStatement.NewObjectNode != null && defaultStatement.NewObjectNode.Schema != null)
            {
                defaultOwner = defaultStatement.NewObjectNode.Schema;
            }
            else
            {
                defaultOwner = m_ScriptDatabaseInformation.DefaultOwner;
            }
            var newDefault = new Default(defaultOwner,
                                                                                    defaultStatement.NewObjectNode.Object,
                                                                                    m_IdentifierGenerator.
                                                                                        GetNewIdentifier(),
                                                                                    m_ScriptDatabaseInformation.
                                                                                        CaseSensitive)
                                 {
                                     Database = m_Database
                                 };
            // The object name inside the text is rewritten to match the resolved owner and name,
            // taking quoted identifiers into account.
            text = ObjectNameUtils.FixTextualObjectName(text, newDefault.Owner, newDefault.Name, defaultStatement.QuotedIdentifiers);
            newDefault.Text = text;
            Stack<string[]> dependencies = DependenciesHelper.GetDependencies(text, false, false);
            // The top entry of the dependency stack is dropped before the stack is stored. An
            // empty stack is stored as is.
            if (dependencies.Count > 0)
                dependencies.Pop();
            m_ObjectDependenciesOnSysComments.Add(newDefault, dependencies);
            m_Database.Comments.StoreBlob(newDefault.SysobjectID, text);
            // The span ends at the node's end plus the extra length reported by the reader.
            newDefault.ScriptSource = new ScriptSource(m_FileInfo, node.TreeStart, node.TreeEnd + endOfScript);
            m_Database.Defaults.Add(newDefault);
        }

        /// <summary>
        /// Creates a rule. Its text is captured from the end of the previous statement, the name in
        /// the text is rewritten, and the span ends at the node's end plus the reader's extra
        /// length.
        /// </summary>
        private void ProcessNodeCreateRule(Element currentNode)
        {
            var createRule = currentNode as ASTParser.Syntax.Statements.CreateOrAlter.Rule;
            if (createRule == null)
                return;

            string defaultOwner;
            if (createRule.NewObjectNode != null && createRule.NewObjectNode.Schema != null)
            {
                defaultOwner = createRule.NewObjectNode.Schema;
            }
            else
            {
                defaultOwner = m_ScriptDatabaseInformation.DefaultOwner;
            }
            var newRule = new Rule(defaultOwner,
                                                                         createRule.NewObjectNode.Object,
                                                                         m_IdentifierGenerator.GetNewIdentifier(),
                                                                         m_ScriptDatabaseInformation.CaseSensitive);
            int endDelta;
            string text = m_ScriptFileReader.ReadFromScriptFile(currentNode, m_EndOfPreviousStatement, true, out endDelta);
            text = ObjectNameUtils.FixTextualObjectName(text, newRule.Owner, newRule.Name, createRule.QuotedIdentifiers);
            newRule.Text = text;
            newRule.Database = m_Database;
            newRule.ScriptSource = new ScriptSource(m_FileInfo, m_EndOfPreviousStatement, currentNode.TreeEnd + endDelta);
            m_Database.Rules.Add(newRule);
        }

        /// <summary>
        /// Builds a route. A missing owner falls back to the script's default user. Each address or
        /// name option is copied only when present. System routes are not added.
        /// </summary>
        private void ProcessNodeCreateRoute(Element currentNode)
        {
            var routeStatement = currentNode as ASTParser.Syntax.Statements.CreateOrAlter.Route;
            if (routeStatement == null)
                return;

            var route = new ZalriLio.DalbeBex.Engine.Route(m_CaseSensitive)
                            {
                                Database = m_Database,
                                Name = routeStatement.NewObjectNode.Object,
                                Owner = !string.IsNullOrEmpty(routeStatement.Owner)?routeStatement.Owner:m_ScriptDatabaseInformation.DefaultUser,//BOL states that the default value here is the current user. This should differ to the database target user


                            };

            if (routeStatement.ServiceName != null)
                route.RemoteServiceName = routeStatement.ServiceName.StringValue;
            if (routeStatement.BrokerInstance != null)
                route.BrokerInstance = routeStatement.BrokerInstance.StringValue;
            if (routeStatement.Address != null)
                route.Address = routeStatement.Address.StringValue;
            if (routeStatement.MirrorAddress != null)
                route.MirrorAddress = routeStatement.MirrorAddress.StringValue;
            route.ScriptSource = CreateScriptSource(currentNode);
            if (!route.IsSystemObject)
                m_Database.Routes.Add(route);
        }

        /// <summary>
        /// The procedure factory handles text, dependencies and comments. A true result from the
        /// factory means the procedure is not added here.
        /// </summary>
        private void ProcessNodeCreateOrAlterProcedure(Element currentNode)
        {
            var procedureStatement = currentNode as ASTParser.Syntax.Statements.CreateOrAlter.Procedure;
            if (procedureStatement == null)
                return;
            var procedureFromFolderFactory = new StoredProcedureFromFolderFactory(m_ScriptDatabaseInformation, m_Database.StoredProcedures, m_ObjectDependenciesOnSysComments, m_Database.Comments, m_FileInfo, m_ScriptFileReader, m_TextualObjectSqlSettingsFromFolderFactory, m_Database, m_IdentifierGenerator);
            StoredProcedure storedProcedure;
            if (procedureFromFolderFactory.CreateStoredProcedure(currentNode, procedureStatement, out storedProcedure, m_EndOfPreviousStatement))
                return;
            m_Database.StoredProcedures.Add(storedProcedure);
        }

        /// <summary>
        /// Builds a function and adds it to the Database. Nodes that are not function definitions
        /// are skipped.
        /// </summary>
        private void ProcessNodeCreateOrAlterFunction(Element currentNode)
        {
            var functionStatement = currentNode as ASTParser.Syntax.Statements.CreateOrAlter.Function;
            if (functionStatement == null)
                return;
            Function function = CreateFunctionInner(currentNode, functionStatement);
            m_Database.Functions.Add(function);
        }

        private Function CreateFunctionInner(Element currentNode, ASTParser.Syntax.Statements.CreateOrAlter.Function parsedObjectDef)
        {
            var func = m_FunctionFactory.CreateFunction(m_Database, parsedObjectDef, m_ScriptDatabaseInformation, m_IdentifierGenerator);
            int postfixLength = 0;
            // The function's modification time is taken from the script file's last write time.
            func.LastModified = m_FileInfo.LastWriteTime;

            // Only T-SQL functions, which have no external name, have their text captured, their
            // name rewritten, their dependencies collected with the function's quoted identifier
            // setting, and their text stored under the function's ID. For CLR functions,
            // postfixLength stays 0, so the span ends exactly at TreeEnd.
            if (parsedObjectDef.ExternalName == null)
            {
                string text = m_ScriptFileReader.ReadFromScriptFile(currentNode, m_EndOfPreviousStatement, true, out postfixLength);
                text = ObjectNameUtils.FixTextualObjectName(text, func.Owner, func.Name, func.QuotedIdentifierOn);
                Stack<string[]> dependencies = DependenciesHelper.GetDependencies(text, func.QuotedIdentifierOn, false);
                if (dependencies.Count > 0)
                    dependencies.Pop();
                
                m_ObjectDependenciesOnSysComments.Add(func, dependencies);
                m_Database.Comments.StoreBlob(func.SysobjectID, text);
            }
           
            ProcessParameters(parsedObjectDef.Parameters, func);

            if (parsedObjectDef.NewObjectType == ASTParser.Resolvers.SqlObjectType.TableFunction)
            {
                short count = 1;
                // A multi-statement table function gets its return columns numbered from 1, added
                // without duplicates. Any other table function gets an empty field list.
                if (parsedObjectDef.FunctionType == ASTParser.Syntax.Statements.CreateOrAlter.FunctionType.Table)
                {
                    foreach (ColumnDefinition def in parsedObjectDef.ReturnTableDefinition.ColumnDefinitions)
                    {
                        Field field = m_TableFromFolderFactory.ProcessColumnDefinition(def, count, func);
                        if (func.ReturnFields == null)
                            func.ReturnFields = new Fields(func.Database.CaseSensitive);
                        func.ReturnFields.AddIfNotExists(field);
                        count++;
                    }
                }
                else
                {
                    func.ReturnFields = new Fields(func.Database.CaseSensitive);
                }
            }
            else if (parsedObjectDef.ReturnType != null)
            {
                // A scalar return type is modelled as an output parameter with an empty name.
                var returnParameter = new Parameter(string.Empty, m_Database);
                DataType dataTypeAst = parsedObjectDef.ReturnType;
                var mutator = new ParameterMutator();
                mutator.ParameterSetProperties(dataTypeAst, returnParameter, m_Database.ServerMajorVersion, m_ScriptDatabaseInformation.DefaultOwner);
                returnParameter.IsOutput = true;
                func.ReturnParameter = returnParameter;
            }
            func.ScriptSource = new ScriptSource(m_FileInfo, m_EndOfPreviousStatement, currentNode.TreeEnd + postfixLength);
            if (!func.CLRObject)
                m_TextualObjectSqlSettingsFromFolderFactory.ProcessTextualObjectSqlSettings(func.ScriptSource);
            return func;
        }

        /// <summary>
        /// Adds parameters in declaration order with positions from 0. A null list adds none.
        /// </summary>
        private void ProcessParameters(ProcedureParameterList parameters, Function function)
        {
            if (parameters == null)
                return;

            int i = 0;
            foreach (ProcedureParameter parameterNode in parameters)
            {
                // Each parameter's type is set from its data type with the default owner for user
                // types, and its default value is taken from the parsed node.
                var parameter = new Parameter(parameterNode.Name.getText(), m_Database);
                DataType dataTypeAst = parameterNode.DataType;

                var mutator = new ParameterMutator();
                mutator.ParameterSetProperties(dataTypeAst, parameter, m_Database.ServerMajorVersion, m_ScriptDatabaseInformation.DefaultOwner);
                mutator.ParameterProcessDefault(parameter, parameterNode);

                function.Parameters.Add(parameter, i++);
            }
        }

        /// <summary>
        /// Builds a CLR aggregate as a function with its parameters and, when declared, an unnamed
        /// output parameter for the return type. Its span is the node's own extent.
        /// </summary>
        private void ProcessNodeCreateAggregate(Element currentNode)
        {
            var aggregate = currentNode as Aggregate;
            if (aggregate == null)
                return;
            Function function = m_FunctionFactory.CreateFunction(m_Database, aggregate, m_ScriptDatabaseInformation, m_IdentifierGenerator);
            ProcessParameters(aggregate.Parameters, function);
            //Process the return type
            if (aggregate.ReturnType != null)
            {
                var returnParameter = new Parameter(string.Empty, m_Database);
                DataType dataTypeAst = aggregate.ReturnType;
                var mutator = new ParameterMutator();
                mutator.ParameterSetProperties(dataTypeAst, returnParameter, m_Database.ServerMajorVersion, m_ScriptDatabaseInformation.DefaultOwner);
                returnParameter.IsOutput = true;
                function.ReturnParameter = returnParameter;
            }
            function.ScriptSource = CreateScriptSource(aggregate);
            m_Database.Functions.Add(function);
        }

        /// <summary>
        /// Creates a view. The text is captured from the end of the previous statement, and the
        /// view's text ID is set to its own object ID.
        /// </summary>
        private void ProcessNodeCreateOrAlterView(Element currentNode)
        {
            var declaration = currentNode as ASTParser.Syntax.Statements.CreateOrAlter.View;
            int postfixLength;
            string text = m_ScriptFileReader.ReadFromScriptFile(currentNode, m_EndOfPreviousStatement, true, out postfixLength);
            if (text == null || declaration == null) return;

            string owner;
            if (declaration.NewObjectNode != null && declaration.NewObjectNode.Schema != null)
            {
                owner = declaration.NewObjectNode.Schema;
            }
            else
            {
                owner = m_ScriptDatabaseInformation.DefaultOwner;
            }
            var viewObject = new View(owner,
                                      declaration.NewObjectNode.Object,
                                      m_IdentifierGenerator.GetNewIdentifier(),
                                      m_ScriptDatabaseInformation.CaseSensitive)
                                 {
                                     Database = m_Database,
                                     LastModified = m_FileInfo.LastWriteTime
                                 };
            viewObject.TextID = viewObject.SysobjectID;
            viewObject.QuotedIdentifierOn = declaration.QuotedIdentifiers;
            viewObject.AnsiNullsOn = declaration.AnsiNulls;
            viewObject.Encrypted = declaration.Encryption;
            viewObject.SchemaBound = declaration.SchemaBinding;

            text = ObjectNameUtils.FixTextualObjectName(text, viewObject.Owner, viewObject.Name, viewObject.QuotedIdentifierOn);
            // Dependencies are found with the view's quoted identifier setting, and the top entry
            // is dropped before the stack is stored.
            Stack<string[]> dependencies = DependenciesHelper.GetDependencies(text, viewObject.QuotedIdentifierOn, false);
            if (dependencies.Count > 0)
                dependencies.Pop();
            m_ObjectDependenciesOnSysComments.Add(viewObject, dependencies);
            m_Database.Comments.StoreBlob(viewObject.SysobjectID, text);
            viewObject.ScriptSource = new ScriptSource(m_FileInfo, m_EndOfPreviousStatement,
                                                       currentNode.TreeEnd + postfixLength);
            // Session-option settings are always derived for views, since a view is never a CLR
            // object.
            m_TextualObjectSqlSettingsFromFolderFactory.ProcessTextualObjectSqlSettings(viewObject.ScriptSource);
            m_Database.Views.Add(viewObject);
        }

        /// <summary>
        /// Handles only CREATE ROLE. A missing owner falls back to the default user, and system
        /// roles are not added.
        /// </summary>
        private void ProcessNodeCreateRole(Element currentNode)
        {
            var roleStatement = currentNode as ASTParser.Syntax.Statements.CreateOrAlter.Role;
            if (roleStatement == null || !roleStatement.IsCreate)
                return;
            var role = new ZalriLio.DalbeBex.Engine.Role(roleStatement.NewRoleName,
                                                m_CaseSensitive)
                           {
                               Database = m_Database,
                               Owner =
                                   !string.IsNullOrEmpty(roleStatement.Owner)
                                       ? roleStatement.Owner
                                       : m_ScriptDatabaseInformation.DefaultUser
                               // The default owner is the database owner, which is the user.
                           };
            role.ScriptSource = CreateScriptSource(currentNode);
            if (!role.IsSystemObject)
                m_Database.Roles.Add(role);
        }

        /// <summary>
        /// Handles only CREATE APPLICATION ROLE. The owner comes from DEFAULT_SCHEMA, otherwise
        /// from the default owner. The role is added without a system-object check.
        /// </summary>
        private void ProcessNodeCreateApplicationRole(Element currentNode)
        {
            var roleStatement = currentNode as ASTParser.Syntax.Statements.CreateOrAlter.ApplicationRole;
            if (roleStatement == null || !roleStatement.IsCreate)
                return;
            var role = new ZalriLio.DalbeBex.Engine.Role(roleStatement.NewObjectNode.Object, m_CaseSensitive)
                           {Database = m_Database, AppRole = true};
            if (roleStatement.DefaultSchema != null)
                role.Owner = roleStatement.DefaultSchema;
            else
                role.Owner = m_ScriptDatabaseInformation.DefaultOwner;
                // The default owner is the database owner, which is the user.
            role.ScriptSource = CreateScriptSource(currentNode);
            m_Database.Roles.Add(role);
        }

        /// <summary>
        /// Creates or updates a schema and then traverses any statements embedded in CREATE SCHEMA.
        /// The results of those nested traversals are not used.
        /// </summary>
        private void ProcessNodeCreateSchema(Element currentNode)
        {
            var schemaStatement = currentNode as ASTParser.Syntax.Statements.CreateOrAlter.Schema;
            if (schemaStatement == null || !schemaStatement.IsCreate) return;

            Schema schema;
            if (!m_Database.Schemas.Contains(schemaStatement.NewSchemaName))
            {
                schema = new Schema(schemaStatement.NewSchemaName, m_CaseSensitive, m_Database);

            }
            else
            {
                // An existing schema is reused rather than replaced. In case-insensitive mode, the
                // found schema and the requested name are passed to a clash check that can throw
                // DuplicateObjectNameException.
                schema = m_Database.Schemas[schemaStatement.NewSchemaName];

                if (!m_IsCaseSensitive)
                {
                    DuplicateObjectNameException.ThrowIfCaseInsensitiveClash(schema, schemaStatement.NewSchemaName);
                }
            }
            // The owner is the explicit AUTHORIZATION if given. Otherwise a system schema owns
            // itself and any other schema gets "dbo".
            if (!string.IsNullOrEmpty(schemaStatement.Owner))
            {
                schema.Owner = schemaStatement.Owner;
            }
            else if (schema.IsSystemObject) {
                schema.Owner = schema.Name;
            }
            else
            {
                schema.Owner = "dbo";
            }
            schema.ScriptSource = CreateScriptSource(currentNode);
            m_Database.Schemas.AddIfNotExists(schema);

            if (schemaStatement.Statements != null)
            {
                foreach (Element statement in schemaStatement.Statements)
                {
                    TraverseNode(statement);
                }
            }
        }

        /// <summary>
        /// sp_adduser and sp_grantdbaccess parameters are unpacked by a helper into the user, group
        /// and login names, and the user factory is asked to add the user.
        /// </summary>
        private void ExecuteStatementSPAddUser(ExecuteProcedureStatement eps)
        {
            var executeStatementParameters = eps.Parameters.Cast<ExecuteProcedureParameter>();
            string constantValue, groupName, loginNameToModify;
            new AddUserFromFolderFactory().CreateUserToAdd(executeStatementParameters, out constantValue, out groupName, out loginNameToModify);
            m_UserFromFolderFactory.AddUser(groupName, constantValue, loginNameToModify, CreateScriptSource(eps));
        }

        /// <summary>
        /// Builds a user from CREATE USER. Its type and login are chosen from how it was created,
        /// then an explicit default schema, default CONNECT permission, script span and any known
        /// login span are applied.
        /// </summary>
        private void ProcessNodeCreateUser(Element currentNode)
        {
            var userStatement = currentNode as ASTParser.Syntax.Statements.CreateOrAlter.User;
            if (userStatement == null || !userStatement.IsCreate) return;

            var user = new User(userStatement.NewUserName, m_CaseSensitive) {Database = m_Database};

            switch (userStatement.CreateFrom)
            {
                case CreateUserFrom.Asymmetric_Key:
                    user.UserType = UserType.AsymmetricKeyUser;
                    user.AsymmetricKey = userStatement.CreateFromIdentifier;
                    break;
                case CreateUserFrom.Certificate:
                    user.UserType = UserType.CertificateUser;
                    user.Certificate = userStatement.CreateFromIdentifier;
                    break;
                case CreateUserFrom.Login:
                    if (user.Name.IndexOf('\\') >= 0 ||
                        (userStatement.CreateFromIdentifier != null && userStatement.CreateFromIdentifier.IndexOf('\\') >= 0))
                    {
                        user.UserType = UserType.WindowsUser;
                    }
                    else
                    {
                        user.UserType = UserType.SqlUser;
                    }
                    user.LoginName = userStatement.CreateFromIdentifier;
                    user.DefaultSchema = m_ScriptDatabaseInformation.DefaultOwner;
                    // The default owner is the database owner, which is the user.
                    break;
                case CreateUserFrom.Imported:
                    // Because && binds tighter than ||, the user is a Windows user when its name
                    // contains a backslash, or when the logins history holds a parsed login under
                    // that name whose Windows flag is set.
                    if (m_UserFromFolderFactory.LoginsHistory.ContainsKey(user.Name) && m_UserFromFolderFactory.LoginsHistory[user.Name].LoginAst != null &&
                        m_UserFromFolderFactory.LoginsHistory[user.Name].WindowsLogin || user.Name.Contains("\\"))
                    {
                        user.UserType = UserType.WindowsUser;
                        user.LoginName = userStatement.NewUserName;
                        user.DefaultSchema = m_ScriptDatabaseInformation.DefaultOwner;
                        // The default owner is the database owner, which is the user.
                    }
                    else
                    {
                        user.UserType = UserType.SqlUser;
                        user.LoginName = userStatement.NewUserName;
                        user.DefaultSchema = m_ScriptDatabaseInformation.DefaultOwner;
                        // The default owner is the database owner, which is the user.
                    }
                    break;
                case CreateUserFrom.NullString:
                case CreateUserFrom.WithoutLogin:
                    // Without a login, a name containing a backslash still gives a Windows user
                    // whose login is the name itself. Otherwise a SQL user with no login name is
                    // created.
                    if (user.Name.Contains("\\"))
                    {
                        user.UserType = UserType.WindowsUser;
                        user.LoginName = user.Name;
                        user.DefaultSchema = m_ScriptDatabaseInformation.DefaultOwner;
                        // The default owner is the database owner, which is the user.
                    }
                    else
                    {
                        user.UserType = UserType.SqlUser;
                        user.DefaultSchema = m_ScriptDatabaseInformation.DefaultOwner;
                        // The default owner is the database owner, which is the user.
                    }
                    break;
            }

            if (!string.IsNullOrEmpty(userStatement.DefaultSchema))
                user.DefaultSchema = userStatement.DefaultSchema;
            m_UserFromFolderFactory.SetDefaultConnectPermission(user);
            user.ScriptSource = CreateScriptSource(currentNode);

            LoginInfo loginInfo;
            // The login's span is linked only if the login was recorded earlier, with file info,
            // under the user's login name. A CREATE LOGIN after the CREATE USER is not linked.
            if (!String.IsNullOrEmpty(user.LoginName) && m_UserFromFolderFactory.LoginsHistory.TryGetValue(user.LoginName, out loginInfo) &&
                loginInfo.ElementFileInfo != null)
            {
                IParserNode parser = loginInfo.LoginEncapsulatingElement;
                user.ScriptSourceCreateLogin = new ScriptSource(loginInfo.ElementFileInfo, parser.TreeStart, parser.TreeEnd);
            }

            m_Database.Users.Add(user);
        }

        /// <summary>
        /// Creates a table through the table factory. A node that is not a table, or a table
        /// without a name node, is skipped.
        /// </summary>
        private void ProcessNodeCreateTable(Element currentNode)
        {
            var tableAst = currentNode as ASTParser.Syntax.Statements.CreateOrAlter.Table;
            if (tableAst == null)
                return;

            ASTParser.Syntax.Name nameAst = tableAst.NewObjectNode;
            if (nameAst == null)
                return;
            m_Database.Tables.Add(m_TableFromFolderFactory.CreateTableInner(currentNode, nameAst, tableAst));
        }

        /// <summary>
        /// Lets a long folder read stop early. It throws as soon as the Database's Cancel flag is
        /// set.
        /// </summary>
        private void CheckForCancel()
        {
            if (m_Database != null && m_Database.Cancel)
                throw new OperationCanceledException();
        }

        /// <summary>
        /// Builds a span covering exactly the node's own start and end offsets in this file.
        /// Textual objects instead use spans that begin at m_EndOfPreviousStatement.
        /// </summary>
        private ScriptSource CreateScriptSource(IParserNode node)
        {
            return new ScriptSource(m_FileInfo, node.TreeStart, node.TreeEnd);
        }
    }
}

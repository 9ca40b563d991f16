using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.Security.Permissions;

using ZalriLio.DalbeBex.Rewriter.Refactor.Errors;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements;
using ZalriLio.DalbeBex.ASTParser.Syntax.Expressions;
using ZalriLio.DalbeBex.ASTParser.Syntax.Tables;
using ZalriLio.DalbeBex.ASTParser.Resolvers;
using ZalriLio.DalbeBex.ASTParser.Properties;

namespace ZalriLio.DalbeBex.Rewriter.Refactor
{
    using Group = ZalriLio.DalbeBex.ASTParser.StructureParserTokenTypes;
    ///<summary>
    /// Qualifies all elements that a Name element resolves as.
    ///</summary>
	///<example>
    ///This example shows how the following would be refactored:
    ///<code>
    ///select * from table
    ///</code>
    ///<code>
    ///select * from [dbo].[table]
    ///</code>
	///</example>
    public class QualifyObjectRefactoring : Refactoring
    {
        /// <summary>
        /// -1 means no selection: every node is refactored. Set only by the start/length
        /// constructor.
        /// </summary>
        private int refactorSelectionStart = -1;
        private int refactorSelectionEnd = -1;

        ///<param name="options">Options to use during refactoring.</param>
		///<exception cref="ArgumentNullException">options is null</exception>
        ///<exception cref="ArgumentException">A option is the incorrect type</exception>
        ///<summary>
        /// Constructs a new QualifyObjectRefactoring object.
        ///</summary>
        [StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey="0x00240000048000009400000006020000002400005253413100040000010001008FC10F454406BF85568F958675567383EB344EF516BEC3937AAD9239B15EDF1EB663E2501CE211AB47FB6C26554697B487E8CDA6B2D662B42146417D62AA9C74C4719BC5910DB2659584ADC4F07F0687744B038085B76CC6336A7108738CCFD0AABE44760EC94C8DFD29009FC2DEF78455CE1920A2A5696D108734386CE04AD9")]
        public QualifyObjectRefactoring(KeyValue options)   : base(options)
        {
        }

        ///<param name="options">Options to use during refactoring.</param>
		///<param name="start">Character index to start refactoring</param>
		///<param name="length">Length of characters to refactor in.</param>
		///<exception cref="ArgumentNullException">options is null</exception>
        ///<exception cref="ArgumentException">A option is the incorrect type</exception>
        ///<summary>
        /// Constructs a new QualifyObjectRefactoring object.
        ///</summary>
        [StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey="0x00240000048000009400000006020000002400005253413100040000010001008FC10F454406BF85568F958675567383EB344EF516BEC3937AAD9239B15EDF1EB663E2501CE211AB47FB6C26554697B487E8CDA6B2D662B42146417D62AA9C74C4719BC5910DB2659584ADC4F07F0687744B038085B76CC6336A7108738CCFD0AABE44760EC94C8DFD29009FC2DEF78455CE1920A2A5696D108734386CE04AD9")]
        public QualifyObjectRefactoring(KeyValue options, int start, int length)    : base(options)
        {
            refactorSelectionStart = start;
            // Holds the end as start plus length, so for start 10 and length 5 the selection
            // covers indexes 10 to 15; a node touching either end is still refactored.
            refactorSelectionEnd = refactorSelectionStart + length;
        }

		///<param name="source">Source refactoring to track the output of.</param>
		///<summary>
		/// Constructs a new QualifyObjectRefactoring object.
		///</summary>
		[StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey="0x00240000048000009400000006020000002400005253413100040000010001008FC10F454406BF85568F958675567383EB344EF516BEC3937AAD9239B15EDF1EB663E2501CE211AB47FB6C26554697B487E8CDA6B2D662B42146417D62AA9C74C4719BC5910DB2659584ADC4F07F0687744B038085B76CC6336A7108738CCFD0AABE44760EC94C8DFD29009FC2DEF78455CE1920A2A5696D108734386CE04AD9")]
		public QualifyObjectRefactoring(Refactoring source) : base (source)
		{
		}

        ///<param name="astNode">The node being entered for refactor.</param>
        ///<returns>True is refactoring should continue for this node.</returns>
        ///<summary>
        /// Called when a child node is entered for refactoring.
        ///</summary>
        protected internal override bool EnterNode(ZalriLio.DalbeBex.ASTParser.Syntax.Element astNode)
        {
            // Node ranges are only compared when a selection exists; nodes with TreeStart -1 have
            // no position and are always entered.
            if (refactorSelectionStart != -1)
            {
                if (astNode.TreeStart != -1)
                {
                    // Skips a node only when it lies wholly before or after the selection, so
                    // partly overlapping nodes are still visited.
                    if (astNode.TreeEnd < refactorSelectionStart
                        || astNode.TreeStart > refactorSelectionEnd)
                        return false;
                }
            }

            // Names are rewritten whole by RefactorNode; entering them would visit their parts
            // separately.
            if (astNode is Name)
                return false;

            if (astNode is Function)
            {
                Function f = (Function)astNode;
                // The function name is handed to a separate refactoring chained to this one, so it
                // is handled apart from the name rule above.
                ApplyToChild(new CascadeParentRefactoring(this), f.FunctionName);
            }

            // Column lists of an INSERT name target columns of the insert table and are not
            // qualified.
            if (astNode.Type == Group.ColumnList && astNode.Parent.Type == Group.InsertStatement)
                return false;

            return true;
        }

        /// <summary>
        /// Builds server.database.schema.table.column for a column reference, returning null when
        /// it cannot be resolved. alreadyReported is set when a clash error has already been added,
        /// so the caller does not retry.
        /// </summary>
        private String formName(ZalriLio.DalbeBex.ASTParser.Syntax.Name ast, ICollection<Property> additionalProperties, out bool alreadyReported)
        {
            alreadyReported = false;
            String column = ast.ColumnName;
            String table = ast.Object;
            String schema = ast.Schema;
            String database = ast.Database;
            String server = ast.Server;

            Element definition = null;

            // Only an unqualified column needs resolving to find its table or alias; a column
            // written with a table keeps that table.
            if (String.IsNullOrEmpty(table))
            {
                try
                {
                    definition = findColumn(ast, additionalProperties);

                    // Null means unresolved, including magic columns, which findColumn never
                    // resolves.
                    if (definition == null)
                        return null;

                    TableAlias a = definition as TableAlias;
                    WithCte cte = definition as WithCte;
                    // An alias or CTE supplies the name that will prefix the column; other
                    // definitions leave table empty.
                    if (a != null)
                        table = a.EffectiveAlias;
                    else if (cte != null)
                        table = cte.TableAlias;

                    // If the element has been chosen as part of magic resolution then
                    // there may be no table/alias name.
                    if (string.IsNullOrEmpty(table))
                    {
                        Element root = getRootSQLElement(ast);
                        if (root != null && root.getFirstChild() != null)
                        {
                            switch (root.getFirstChild().Type)
                            { // don't report missing column for triggers with magic tables, 
                                // they provide almost too much flexibility!
                                case Group.SelectStatement:
                                // Only these plain statement kinds report a missing column;
                                // trigger bodies and other roots return null without a report.
                                case Group.InsertStatement:
                                case Group.UpdateStatement:
                                case Group.DeleteStatement:
                                    AddProblem(new ColumnDoesNotExistError(ast.ColumnName));
                                    break;
                                default:
                                    break;
                            }
                        }
                        return null;
                    }
                }
                catch (ColumnNameClashesException e)
                {
                    // Set before reporting so the caller skips its second resolution pass for this
                    // column.
                    alreadyReported = true;
                    List<String> refs = new List<String>();
                    foreach (Element elem in e.References)
                    {
                        TableAlias a = elem as TableAlias;
                        WithCte cte = elem as WithCte;
                        // Used for a reference that is neither a named alias nor a named CTE, so
                        // each clashing source still appears in the error list.
                        String tableName = "a derived table";
                        if(a != null &&
                            a.EffectiveAlias != null)
                            tableName = a.EffectiveAlias;
                        else if(cte != null &&
                            cte.TableAlias != null)
                            tableName = cte.TableAlias;

                        refs.Add(tableName);
                    }
                    AddProblem(new ColumnNameClashesError(e.ColumnName, refs));
                    return null;
                }
            }


            // Try to resolve the schema of the table/alias
            if (String.IsNullOrEmpty(schema))
            {
                Element root = getRootSQLElement(ast);

                // Only UPDATE statements try to take the schema from what the alias points to,
                // because the target may be an alias defined in the FROM clause.
                if (root != null && root.getFirstChild() != null && root.getFirstChild().Type == Group.UpdateStatement)
                {
                    // in the following query, the alias could have been taken from somewhere else
                    // for example dbo.hin
                    // update dbo.   set col1 = 1 from dbo.hin
                    // so we attempt to resolve this alias to see if it's to a table or whatever

                    if (definition == null)
                        definition = findColumn(ast, additionalProperties);

                    TableAlias a = definition as TableAlias;
                    ZalriLio.DalbeBex.ASTParser.Syntax.Name aliasedName = (a != null) ? a.AliasedElement as ZalriLio.DalbeBex.ASTParser.Syntax.Name : null;
                    ISqlObject s = (aliasedName != null) ? aliasedName.Resolve() : null;
                    // An object with AliasedTo set is itself an alias, so its schema would not
                    // name a real table and is skipped.
                    if (s != null && s.AliasedTo == null)
                        schema = s.Schema;
                }
            }

            StringBuilder qualifiedName = new StringBuilder();

            // Every part is followed by a dot even when empty; the leading dots of missing parts
            // are stripped below. For schema dbo, table t, column c this gives "...dbo.t.c" before
            // stripping and "dbo.t.c" after.
            qualifiedName.Append(server != null ? Name.QuoteIdentifier(server, QuotingStyle.None, !DelimitIdentifiers) : "");
            qualifiedName.Append(".");

            qualifiedName.Append(database != null ? Name.QuoteIdentifier(database, QuotingStyle.None, !DelimitIdentifiers) : "");
            qualifiedName.Append(".");

            qualifiedName.Append(schema != null ? Name.QuoteIdentifier(schema, QuotingStyle.None, !DelimitIdentifiers) : "");
            qualifiedName.Append(".");

            qualifiedName.Append(table != null ? Name.QuoteIdentifier(table, QuotingStyle.None, !DelimitIdentifiers) : "");
            qualifiedName.Append(".");

            string colname = "";
            if (column != null)
            {
                /*  If the column name is an asterisk then there's no need to quote it. 
                 *  Apart from anything else it'll cause problems, because SELECT [tblA].[*] 
                 *  FROM tblA is not the same as SELECT tblA.* FROM tblA
                 */
                colname = (column == "*") ? column : Name.QuoteIdentifier(column, QuotingStyle.None, !DelimitIdentifiers);
            }
            qualifiedName.Append(colname);

            // remove any leading dots
            int i = 0;
            // Only leading dots are removed, so a missing middle part such as database between
            // server and schema keeps its empty slot, as in "srv..dbo.t.c".
            for (; i < qualifiedName.Length && qualifiedName[i] == '.'; i++)
            {
            }
            qualifiedName.Remove(0, i);

            return qualifiedName.ToString();
        }

        /// <summary>
        /// retrieves the sql statement which the given element belongs to
        /// </summary>
        /// <param name="syntaxElement">the child element</param>
        /// <returns>the parent sql statement or null</returns>
        private Element getRootSQLElement(Element syntaxElement)
        {
            // Walks up to the enclosing MultiPartStatement; returns null if none exists above the
            // element.
            while (syntaxElement != null && syntaxElement.Type != Group.Statement)
            {
                syntaxElement = (Element)syntaxElement.Parent;
            }
            return syntaxElement;
        }

        private Element findColumn(ZalriLio.DalbeBex.ASTParser.Syntax.Name ast, ICollection<Property> additionalProperties)
        {
            // Magic columns are never looked up, so callers see null just as for an unknown
            // column.
            if(ContextResolver.IsMagic((Element)ast))
                return null;

            // The final argument is passed as true on every call; the resolver may throw
            // ColumnNameClashesException, which formName catches.
            return ContextResolver.FindColumnInContext((Element)ast, ast.ColumnName, additionalProperties, true);

        }

        ///<param name="astNode">WARNING: astNode.TreeStart and astNode.TreeEnd are invalid whilst refactoring</param>
        ///<summary>
        /// Called to refactor a given node
        ///</summary>
        ///<returns>The refactored text, or null to leave the node unchanged</returns>
        protected internal override string RefactorNode(ZalriLio.DalbeBex.ASTParser.Syntax.Element astNode)
        {
            if (astNode.Type == Group.ObjectName)
            {
                ZalriLio.DalbeBex.ASTParser.Syntax.Name name = (Name)astNode;
                ISqlObject obj = name.Resolve();
                if (obj == null)
                    return null;

                // Aliases are left as written since an alias cannot be used in qualified form.
                if (obj.AliasedTo != null)
                {   /* The object had no declaration, but was aliased to something else. 
                     * There's no point qualifying the alias name, because it can not be used in a 
                     * qualified way anyway. */
                    return null;
                }

                // A missing object is reported with only the schema and object parts written, and
                // the text is left unchanged.
                if (!obj.Exists)
                {
                    StringBuilder sb = new StringBuilder();
                    if (name.Schema != null && name.Schema.Length > 0)
                    {
                        sb.Append(".");
                        sb.Append(Name.QuoteIdentifier(name.Schema, QuotingStyle.None, !DelimitIdentifiers));
                    }
                    if (name.Object != null && name.Object.Length > 0)
                    {
                        sb.Append(".");
                        sb.Append(Name.QuoteIdentifier(name.Object, QuotingStyle.None, !DelimitIdentifiers));
                    }
                    // Each appended part starts with a dot, so the first is removed; if neither
                    // part is present the warning carries an empty name.
                    if (sb.Length > 0)
                        sb.Remove(0, 1); // remove leading period

                    AddProblem(new ObjectDoesNotExistWarning(sb.ToString()));
                    return null;
                }

                // we don't qualify OPENDATASOURCE
                if (name.IsOpenDataSource)
                    return null;

                // Database and server are added only when the source text already named them, so
                // qualifying never adds new parts; schema is always written.
                string objName = obj.Object,
                    schema = obj.Schema,
                    database = (name.Database != null) ? obj.Database : null,
                    server = (name.Server != null) ? obj.Server : null;

                // When the resolved object has no name, control falls through and null is
                // returned, leaving the text unchanged.
                if (objName != null)
                {
                    return
                        ((server != null) ? Name.QuoteIdentifier(server, QuotingStyle.None, !DelimitIdentifiers) + "." : "") +
                        ((database != null) ? Name.QuoteIdentifier(database, QuotingStyle.None, !DelimitIdentifiers) + "." : "") +
                        Name.QuoteIdentifier(schema, QuotingStyle.None, !DelimitIdentifiers) + "." +
                        Name.QuoteIdentifier(objName, QuotingStyle.None, !DelimitIdentifiers);
                }
            }
            else if (astNode.Type == Group.ColumnName)
            {
                ZalriLio.DalbeBex.ASTParser.Syntax.Name name = (Name)astNode;
                // Column nodes without a column name are left untouched.
                if (name.ColumnName == null)
                    return null;
                bool alreadyReported;
                // The first pass passes false to PropertiesInGroup; only if that fails without an
                // error already reported is it retried with true.
                string refactoredText = formName(name, astNode.PropertiesInGroup(typeof(TableAliasProperty), false), out alreadyReported);

                //to preserve the deferring behaviour, if it's already reported and it got down to this 
                //point then something's really wrong, e.g. it's a reserved word. Don't defer anything.
                if (!alreadyReported && refactoredText == null)
                {
                    //the node could exist, but just be the wrong element e.g. a function result, but to 
                    //catch that case earlier would mean traversing to parent of both elements etc at every 
                    //node, which is an unnecessary performance impact (slightly)
                    refactoredText = formName(name, astNode.PropertiesInGroup(typeof(TableAliasProperty), true), out alreadyReported);
                }

                return refactoredText;
            }

            // Any other node type is left unchanged.
            return null;
        }
    }
}

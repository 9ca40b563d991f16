using System;
using System.Collections.Generic;
using System.Text;

using ZalriLio.DalbeBex.ASTParser.Resolvers;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.ASTParser.Syntax.Expressions;
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements;
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter;
using ZalriLio.DalbeBex.ASTParser.Syntax.Tables;
using ZalriLio.DalbeBex.ASTParser.Properties;
using ZalriLio.DalbeBex.Rewriter.Refactor.Errors;

namespace ZalriLio.DalbeBex.Rewriter.Refactor
{
    using Function = ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter.Function;
    /// <summary>
    /// A Refactoring which can change the name of one column in all places where it is used.
    /// </summary>
    public sealed class ColumnRenameRefactoring : Refactoring
    {
        private readonly ISqlObject m_ColumnObject;
        private readonly string m_OldColumnName;
        private readonly string m_NewColumnName;
        private readonly bool m_CaseSensitive;
        private bool m_AliasToOldName;
        private Stack<RenameState> m_RenameStateStack;
        private RenameState m_State;
        private Element m_LastTableAlias;
        private ISqlObject m_LastTableAliasObject;
        private Queue<Element> m_Tortoise = new Queue<Element>();

        /// <summary>
        /// Create a Refactoring which will rename one column
        /// </summary>
        /// <param name="options">Options controlling the behaviour of this Refactoring.</param>
        /// <param name="columnObject">The ISqlObject for the column having a different name.</param>
        /// <param name="oldColumnName">The old name of a column.</param>
        /// <param name="newColumnName">The new name of a column.</param>
        /// <param name="caseSensitive">Whether case-sensitive matching should be used.</param>
        public ColumnRenameRefactoring(KeyValue options, ISqlObject columnObject, string oldColumnName, string newColumnName, bool caseSensitive) : base(options)
        {
            m_ColumnObject = columnObject;
            m_OldColumnName = oldColumnName;
            m_NewColumnName = newColumnName;
            m_CaseSensitive = caseSensitive;
            // Without case-sensitivity the old name is stored lower-cased, and every comparison
            // below lower-cases the other side too, so matching never depends on the casing the
            // caller supplied.
            if (!caseSensitive)
                m_OldColumnName = m_OldColumnName.ToLower();
        }

        /// <summary>
        /// Internal copy constructor.
        /// </summary>
        /// <param name="copyFrom">The ColumnRenameRefactoring to copy parameters from.</param>
        public ColumnRenameRefactoring(ColumnRenameRefactoring copyFrom) : this(copyFrom.Options, copyFrom.m_ColumnObject, copyFrom.m_OldColumnName, copyFrom.m_NewColumnName, copyFrom.m_CaseSensitive)
        {
            m_AliasToOldName = copyFrom.m_AliasToOldName;
        }

        /// <summary>
        /// Whether to create an alias to the old field name when necessary.
        /// </summary>
        public bool AliasToOldName
        {
            get { return m_AliasToOldName; }
            set { m_AliasToOldName = value; }
        }

        // Some state which differs depending on the type and context of a refactoring
        private sealed class RenameState
        {
            /// <summary>
            /// If the new name clashes with anything in the current scope,
            /// then we must qualify references to the renamed column.
            /// </summary>
            public bool m_NewNameClashes;
            /// <summary>
            /// If we are creating aliases to the old names whenever we
            /// reference the old name. Typically we do this when we're
            /// making changes to a bit of code with a naming scope we don't
            /// want changed. Then our changes don't propagate (e.g. UNION).
            /// </summary>
            public bool m_AliasToOldName;

            /// <summary>
            /// Whether the columns of the current select are being exported. That
            /// is whether or not to look up table alises for columns or to compare
            /// the current column to the old column name.
            /// </summary>
            public bool m_ColumnsAreExported;

            /// <summary>
            /// The last select seen when entering nodes. Specifically, this is
            /// reset to the value when a new state is pushed onto the stack.
            /// </summary>
            public Select m_LastSelect;
        }

        /// <summary>
        /// Do initialisation required before traversing the AST.
        /// </summary>
        protected internal override void Reset()
        {
            // Each traversal begins with an empty scope stack and a root state whose aliasing flag
            // comes from the property, so one instance can be run more than once.
            m_RenameStateStack = new Stack<RenameState>();
            m_State = new RenameState();
            m_State.m_NewNameClashes = false;
            m_State.m_AliasToOldName = m_AliasToOldName;
            m_Tortoise = new Queue<Element>();
        }

        /// <summary>
        /// Expand any wildcards in the current Select statement and create the necessary aliases.
        /// </summary>
        /// <param name="restrict">If not <c>null</c>, then only columns exported by this object will be expanded.</param>
        /// <returns>Either the expanded text or <c>null</c> if no alias was needed.</returns>
        private string ExpandWildcardAndAddAlias(Name restrict)
        {
            //Store the select state, because if we call back out to someone else to rename then
            //it's probably going to stomp our nice value we set in EnterNode.
            ExpandWildcard expansionRefactoring = new ExpandWildcard(restrict, m_State.m_LastSelect, m_CaseSensitive, true);
            // The flag is cleared so that AliasOurColumn can report whether any expanded column
            // actually needed an alias.
            bool savedAliasToOldName = m_AliasToOldName;
            m_AliasToOldName = false;
            expansionRefactoring.ExpandingColumn += AliasOurColumn;

            //Do the expansion, so we get aliases in all the right places 
            string errorReason;
            ISqlObject failedExpansion;
            // The failed object's schema and name go into the warning; when it has no object name
            // it is reported as a derived object.
            if (!expansionRefactoring.PerformExpansion(out errorReason, out failedExpansion))
            {
                string searchedObject = "";
                if (failedExpansion.Object != null && failedExpansion.Object != String.Empty)
                {
                    searchedObject = "";
                    if (failedExpansion.Schema != String.Empty)
                    {
                        searchedObject = Name.QuoteIdentifier(failedExpansion.Schema, QuotingStyle.Never,
                                                              !DelimitIdentifiers) + ".";
                    }
                    searchedObject += Name.QuoteIdentifier(failedExpansion.Object, QuotingStyle.Never, !DelimitIdentifiers);
                }
                else
                    searchedObject = "a derived object";

                AddProblem(new CouldNotExpandWildcardWarning(searchedObject));
            }
            // Only use the expansion if one of our columns needed an alias
            bool columnAliased = m_AliasToOldName;
            m_AliasToOldName = savedAliasToOldName;
            if (columnAliased)
                return errorReason;

            return null;
        }

        /// <summary>
        /// Alias the current column to the name we're renaming if the passed table is the table we're modifying
        /// </summary>
        /// <param name="table">The table property the column being looked at belongs to</param>
        /// <param name="aliasedTo">The element the column was renamed to</param>
        /// <param name="column">The column name</param>
        /// <returns>An alias construct if we need to refine this expansion</returns>
        private string AliasOurColumn(TableAliasProperty table, Element aliasedTo, string column)
        {
            // The expansion callback only rewrites columns that carry the old name and come
            // through a table alias.
            string checkName = column;
            if (!m_CaseSensitive)
                checkName = checkName.ToLower();
            if (!m_OldColumnName.Equals(checkName))
                return null;

            if (!(aliasedTo is TableAlias))
                return null;

            ISqlObject checkObject = null;
            // The last alias and the object it resolves to are cached, because the expansion calls
            // back once per column, often with the same alias each time.
            if (m_LastTableAlias == aliasedTo)
                checkObject = m_LastTableAliasObject;
            else
            {
                Name otherName = ((TableAlias)aliasedTo).AliasedElement as Name;
                if (otherName != null)
                    checkObject = otherName.Resolve();
                m_LastTableAlias = aliasedTo;
                m_LastTableAliasObject = checkObject;
            }

            if (checkObject != null && checkObject.Equals(m_ColumnObject))
            {
                m_AliasToOldName = true;

                // For example, with alias "t", new name "B" and old column "A", this produces t.B
                // AS A, so the exported name stays A.
                return Name.QuoteIdentifier(table.Alias, QuotingStyle.Never, !DelimitIdentifiers) + "." +
                       Name.QuoteIdentifier(m_NewColumnName, QuotingStyle.Never, !DelimitIdentifiers) + " AS " +
                       Name.QuoteIdentifier(column, QuotingStyle.Never, !DelimitIdentifiers);
            }

            return null;
        }

        /// <summary>
        /// Does a table or alias expose a column with the specified name.
        /// </summary>
        /// <param name="columnName">Name of the column.</param>
        /// <param name="sqlObject">The SQL object to compare exported objects with.</param>
        /// <param name="whichElement">The AST object, which should either be a Table alias or
        /// an element which returns a collection of exported columns.</param>
        /// <returns><c>true</c> if whichElment is a table (alias) and provides the named column.</returns>
        private bool IsExportedColumn(string columnName, ISqlObject sqlObject, Element whichElement)
        {
            // The tortoise queue stops runaway recursion through DerivedFrom chains: if the
            // element at the front of the queue comes round again, the search stops instead of
            // looping.
            if (m_Tortoise.Count > 0 && m_Tortoise.Dequeue() == whichElement)
                return false;

            TableAlias tableAlias = whichElement as TableAlias;
            WithCte withCte = whichElement as WithCte;
            Trigger trigger = whichElement as Trigger;
            Select select = null;
            if (tableAlias == null && withCte == null)
            {
                /*
                 * Do something special... we can also have a table alias aliased to a derived
                 * table or a view defined with WITHIN SCHEMA BINDING, in these cases we really
                 * want to get at the alias as opposed to the underlying object. The aliased
                 * property will have been applied in a prior tier to other properties.
                 */
                tableAlias = whichElement.Parent as TableAlias;
            }

            if (tableAlias != null)
            {
                if (tableAlias.AliasedElement.Type == SQLType.Bracketed)
                    select = tableAlias.AliasedElement.getFirstChild() as Select;

                if (select == null)
                    return false;

                //If there are any column aliases, this change is being covered by ColumnAliasRefactoring
                if (tableAlias.GetColumnAliases().Count > 0)
                    return false;
            }
            else if (withCte != null)
                select = withCte.SelectExpression;
            else if (whichElement.Type == SQLType.Bracketed)
                select = whichElement.getFirstChild() as Select;
            else if (trigger != null)
            {
                // For a trigger the column must belong to the trigger's own table; the columns of
                // that table are checked by name.
                IResolver resolver = (IResolver)trigger.ValueForProperty(ResolverProperty.Value);
                ISqlObject triggerTable = trigger.TriggerTable.Resolve(resolver);
                if (triggerTable == null || !triggerTable.Equals(sqlObject))
                    return false;
                foreach (string column in resolver.ColumnsInObject(triggerTable))
                {
                    object name = column;
                    if (!m_CaseSensitive && name is string)
                        name = ((string)name).ToLower();
                    if (name.Equals(columnName))
                        return true;
                }
                return false;
            }

            // Any element that is not an alias, a CTE, a bracketed select or a trigger ends up
            // here with no select and is treated as an error.
            if (select == null)
                throw new InvalidOperationException("Found an alias to an unknown type of table object");

            //Get the columns exported by the select statement with any aliases. We're looking for one the user's accessing
            IDictionary<ColumnAliasProperty, Element> columnAliases = ContextResolver.GetColumnsExportedBySelect(select);
            Element aliasOrExport = null;
            foreach (ColumnAliasProperty alias in columnAliases.Keys)
            {
                object name = alias.Alias;
                if (!m_CaseSensitive && name is string)
                    name = ((string)name).ToLower();
                if (name.Equals(columnName))
                {
                    aliasOrExport = columnAliases[alias];
                    break;
                }
            }

            AliasExpression aliasExpression = aliasOrExport as AliasExpression;
            TableAlias tableAliasExport = aliasOrExport as TableAlias;
            ISqlObject definingObject = null;

            if (aliasExpression != null)
            {
                //If something else aliases this column, we definitely don't export the table alias
                if (aliasExpression.AliasedTo != null)
                    return false;

                /* We have
                 * SELECT AnyThing AS ColumnName
                 * So resolve AnyThing and use that instead
                 */
                if (aliasExpression.AliasedElement.getFirstChild() != null && aliasExpression.AliasedElement.getFirstChild().Type == SQLType.ColumnExpression)
                {
                    definingObject = ((Name)aliasExpression.AliasedElement.getFirstChild().getFirstChild()).Resolve();
                }
            }
            else if (tableAliasExport != null)
            {
                definingObject = ContextResolver.ObjectForAlias(tableAliasExport);
            }
            else
            {
                return false;
            }

            // When the defining object is derived, the lookup recurses into its source, so renames
            // propagate through chains of nested selects.
            if (definingObject != null)
            {
                if (sqlObject.Equals(definingObject))
                    return true;

                //If the defining object is a table then obviously not... but not all objects have a DerivedFrom
                if (definingObject.DerivedFrom != null)
                {
                    /* A little padding to catch recursion, not certain how to have left-to-right semantics
                     * for Enqueue/Dequeue so have to add twice
                     */
                    m_Tortoise.Enqueue(whichElement);
                    m_Tortoise.Enqueue(whichElement);
                    try
                    {
                        return IsExportedColumn(columnName, sqlObject, definingObject.DerivedFrom);
                    }
                    finally
                    {
                        m_Tortoise.Dequeue();
                    }
                }
            }
            return false;

        }

        /// <summary>
        /// Calculate the new value of the column name or indeed just the name itself
        ///</summary>
        /// <param name="columnName">The name of the column to replace.</param>
        ///<param name="thisColumn">The definition of the column.</param>
        ///<param name="mustBeQualified">True, iff the name must be qualified.</param>
        ///<param name="newName">New Name</param>
        ///<param name="quoteIdentifiers">Whether to quote (i.e. delimit) the column name.</param>
        private static string BuildNewColumnName(Name columnName, ISqlObject thisColumn, bool mustBeQualified, string newName, bool quoteIdentifiers)
        {
            // The name is rebuilt from server, database, schema and object, and only the last part
            // is replaced.
            string server = columnName.Server;
            string database = columnName.Database;
            string schema = columnName.Schema;
            string obj = columnName.Object;

            // A qualifier is needed only when the new name clashes. The column's alias is tried
            // first, then its object name; if neither is known, the rename cannot be made
            // unambiguous and an exception is thrown.
            if (obj == null && mustBeQualified)
                obj = thisColumn.AliasedTo;
            if (obj == null && mustBeQualified)
                obj = thisColumn.Object;
            if (obj == null && mustBeQualified)
                throw new InvalidOperationException("Unable to rename object: this would cause a name clash for an object which has no explicit alias that we can use");

            // A dot is always appended after each part, even an empty one, so inner gaps stay as
            // in "srv..tbl.col". For example, with only an object "t" this gives "...t.B", and the
            // leading dots are then trimmed to "t.B".
            StringBuilder columnNameVal = new StringBuilder();
            if (server != null)
                columnNameVal.Append(Name.QuoteIdentifier(server, QuotingStyle.Never, !quoteIdentifiers));
            columnNameVal.Append(".");
            if (database != null)
                columnNameVal.Append(Name.QuoteIdentifier(database, QuotingStyle.Never, !quoteIdentifiers));
            columnNameVal.Append(".");
            if (schema != null)
                columnNameVal.Append(Name.QuoteIdentifier(schema, QuotingStyle.Never, !quoteIdentifiers));
            columnNameVal.Append(".");
            if (obj != null)
                columnNameVal.Append(Name.QuoteIdentifier(obj, QuotingStyle.Never, !quoteIdentifiers));
            columnNameVal.Append(".");
            columnNameVal.Append(Name.QuoteIdentifier(newName, QuotingStyle.Never, !quoteIdentifiers));

            //Strip off any unwanted leading dots
            int index = 0;
            while (index < columnNameVal.Length && columnNameVal[index] == '.')
                ++index;
            columnNameVal.Remove(0, index);
            return columnNameVal.ToString();
        }

        /// <summary>
        /// Alter the refactoring state to respect the fact a Select statement may
        /// have hidden name bindings (e.g. SELECT Wibble FROM A UNION SELECT Wibble FROM B)
        /// </summary>
        /// <param name="astNode">The select statement being examined.</param>
        protected internal override bool EnterNode(Element astNode)
        {
            if (astNode is Select)
            {
                // Each SELECT gets its own state, pushed here and popped in ExitNode, so clash and
                // alias decisions do not leak into outer or sibling queries.
                RenameState oldInformation = m_State;
                m_RenameStateStack.Push(m_State);
                m_State = new RenameState();
                m_State.m_NewNameClashes = false;
                m_State.m_AliasToOldName = oldInformation.m_AliasToOldName;
                m_State.m_ColumnsAreExported = oldInformation.m_ColumnsAreExported;
                m_State.m_LastSelect = (Select)astNode;

                // A select with no list has no tables in scope, so nothing can clash.
                if (((Select)astNode).List == null)
                    return true;

                m_State.m_NewNameClashes = true;

                //Do we have a name clash with a column named the same as our new name
                IResolver resolver = (IResolver)astNode.ValueForProperty(ResolverProperty.Value);

                ListPart list = ((Select)astNode).List;
                ICollection<Property> tables = list.PropertiesInGroup(typeof(TableAliasProperty), false);

                // If there's a name clash, also account for the fact the new name is added too
                m_State.m_NewNameClashes = false;

                bool forceAlias = false;
                foreach (TableAliasProperty table in tables)
                {
                    if (table.Alias != null)
                    {
                        ISqlObject tableObject = resolver.ObjectForName(list, null, table.Alias, null, null);
                        if (tableObject != null && tableObject.Equals(m_ColumnObject))
                        {
                            // Clashes with the name of the column we're renaming
                            m_State.m_NewNameClashes = true;
                        }
                        //If the table provides a column we clash with and are renaming, create an alias
                        if (!m_State.m_AliasToOldName && tableObject != null && tableObject.DerivedFrom != null
                            && IsExportedColumn(m_OldColumnName, m_ColumnObject, tableObject.DerivedFrom))
                        {
                            m_State.m_NewNameClashes = true;
                            forceAlias = true;
                        }
                    }
                }

                if (m_State.m_NewNameClashes)
                {
                    // The second pass confirms a real clash: some other table in scope must
                    // already have a column named like the new name.
                    m_State.m_NewNameClashes = false;
                    string compareName = m_NewColumnName;
                    if (!m_CaseSensitive)
                        compareName = compareName.ToLower();
                    foreach (TableAliasProperty table in tables)
                    {
                        if (table.Alias != null)
                        {
                            ISqlObject tableObject = resolver.ObjectForName(list, null, table.Alias, null, null);
                            if (tableObject != null && !tableObject.Equals(m_ColumnObject))
                            {
                                ICollection<string> columns = resolver.ColumnsInObject(tableObject);
                                if (columns != null)
                                {
                                    foreach (string column in columns)
                                    {
                                        string checkName = column;
                                        if (!m_CaseSensitive)
                                            checkName = checkName.ToLower();
                                        if (checkName.Equals(compareName))
                                            m_State.m_NewNameClashes = true;
                                    }

                                }
                            }
                        }
                    }

                    // When a real clash meets a re-exported column, aliasing replaces
                    // qualification. The non-short-circuit "&" behaves the same as "&&" here
                    // because both sides are plain bools.
                    if (m_State.m_NewNameClashes & forceAlias)
                    {
                        m_State.m_AliasToOldName = true;
                        m_State.m_NewNameClashes = false;
                    }

                    //If we're an exists expression we don't care if it's ambiguous or not since we don't export any results
                    if (astNode.Parent.Type == SQLType.BracketedExpression && astNode.Parent.Parent is Exists)
                        m_State.m_AliasToOldName = false;
                }
            }
            else if (astNode is View)
            {
                View view = astNode as View;
                // On the view that owns the renamed column, the view's column aliases are
                // rewritten instead of the column references.
                if (view.NewObject.Equals(m_ColumnObject))
                {
                    //If we're renaming a column on a view, we need to account for column aliases
                    ApplyToChildren(new AliasColumnRefactoring(Options, view.SelectExpression, m_OldColumnName,
                                                               m_NewColumnName, m_CaseSensitive));
                }
                else
                {
                    // We need to create aliases within field definitions since subsequent changes can ruin naming
                    ColumnRenameRefactoring refactoring = new ColumnRenameRefactoring(this);
                    refactoring.AliasToOldName = true;
                    refactoring.Reset();
                    ApplyToChildren(refactoring);
                }
            }
            else if (astNode is Function)
            {
                /* We need to create aliases within the return value if it is a table-valued function
                 * since subsequent changes can ruin naming */
                Element returnSelect = ((Function)astNode).ReturnSelectElement;
                // Only a function whose return element is a non-empty SQL function body gets the
                // aliasing copy.
                if (returnSelect.Type == SQLType.SqlFunctionBody && returnSelect.getFirstChild() != null)
                {
                    ColumnRenameRefactoring refactoring = new ColumnRenameRefactoring(this);
                    refactoring.AliasToOldName = true;
                    refactoring.Reset();
                    ApplyToChild(refactoring, returnSelect);
                }
            }
            else if (SQLType.ColumnList == astNode.Type)
            {
                m_State.m_ColumnsAreExported = true;
            }
            else if (SQLType.Update == astNode.Type)
            {
                // An UPDATE runs in its own scope, always aliasing back to the old name; ExitNode
                // pops it just as it pops a Select scope.
                RenameState oldInformation = m_State;
                m_RenameStateStack.Push(m_State);
                m_State = new RenameState();
                m_State.m_NewNameClashes = false;
                m_State.m_AliasToOldName = true;
                m_State.m_ColumnsAreExported = oldInformation.m_ColumnsAreExported;
            }
            return true;
        }

        /// <summary>
        /// Restore refactoring state outside the scope of a SELECT
        /// </summary>
        protected internal override void ExitNode(Element astNode)
        {
            // The pops here must match the pushes in EnterNode exactly, Select and Update alike,
            // or the state stack becomes unbalanced.
            if (astNode is Select || SQLType.Update == astNode.Type)
                m_State = m_RenameStateStack.Pop();
            else if (SQLType.ColumnList == astNode.Type)
                m_State.m_ColumnsAreExported = false;
        }

        /// <summary>
        /// Renames columns
        /// </summary>
        protected internal override string RefactorNode(Element astNode)
        {
            if (astNode.Type == SQLType.ColumnName)
            {
                Name columnName = (Name)astNode;
                ISqlObject thisColumn = columnName.Resolve();
                string actualColumnName = columnName.ColumnName;
                if (!m_CaseSensitive && actualColumnName != null)
                    actualColumnName = actualColumnName.ToLower();

                //The column object may be null if it is a computed column since we cannot resolve those
                if (m_ColumnObject == null || (thisColumn != null && thisColumn.Equals(m_ColumnObject)))
                {
                    //Try to handle things where we can't resolve these as well as things we can
                    if (actualColumnName == null)
                        return null; //We don't know what to do with this

                    if (actualColumnName.Equals(m_OldColumnName))
                        return BuildNewColumnName(columnName, thisColumn, m_State.m_NewNameClashes, m_NewColumnName,
                                                  DelimitIdentifiers);
                    return null;
                }

                //If the column is exported by a subselect which we can resolve, we still need to indicate the name  change
                if (!m_State.m_AliasToOldName && thisColumn != null && m_OldColumnName.Equals(actualColumnName)
                    && thisColumn.DerivedFrom != null
                    && IsExportedColumn(m_OldColumnName, m_ColumnObject, thisColumn.DerivedFrom))
                {
                    return BuildNewColumnName(columnName, thisColumn, m_State.m_NewNameClashes, m_NewColumnName,
                                              DelimitIdentifiers);
                }

                //We may need to suffix the column if it will clash with something already existing
                if (m_State.m_NewNameClashes && columnName.Object == null && m_ColumnObject != null && thisColumn != null && !thisColumn.Equals(m_ColumnObject))
                {
                    string compareName = m_NewColumnName;
                    if (!m_CaseSensitive)
                        compareName = compareName.ToLower();

                    if (actualColumnName != null && actualColumnName.Equals(compareName))
                        return BuildNewColumnName(columnName, thisColumn, m_State.m_NewNameClashes, m_NewColumnName,
                                                  DelimitIdentifiers);
                }
            }
            else if (m_State.m_AliasToOldName && astNode.Type == SQLType.AliasExpression)
            {
                AliasExpression alias = (AliasExpression)astNode;
                // An alias expression that already carries its own alias name is left unchanged.
                if (alias.AliasedTo != null)
                    return null;

                //We've found SELECT Column AS NewName
                if (SQLType.StarOrBitAnd == alias.AliasedElement.Type)
                {
                    //SELECT * used
                    return ExpandWildcardAndAddAlias(null);
                }
                if (alias.AliasedElement.getFirstChild() == null || alias.AliasedElement.getFirstChild().Type != SQLType.ColumnExpression)
                {
                    //We have SELECT 1 + 1 AS NewName or some such and it's too hard to tell if we're renaming
                    //because the alias is needed because of the name clash, so just bail
                    return null;
                }
                Name columnName = (Name)alias.AliasedElement.getFirstChild().getFirstChild();
                if (columnName.Wildcard)
                {
                    //If it's wildcard we must expand it.
                    return ExpandWildcardAndAddAlias(columnName);
                }
                string actualColumnName = columnName.ColumnName;
                if (!m_CaseSensitive && actualColumnName != null)
                    actualColumnName = actualColumnName.ToLower();

                if (actualColumnName == null || !actualColumnName.Equals(m_OldColumnName))
                    return null; //This isn't referencing the column we're renaming

                ISqlObject thisColumn = columnName.Resolve();
                if (thisColumn == null)
                    return null;  //Can't resolve this column, so it's an eval/derived table column
                if (!thisColumn.Equals(m_ColumnObject))
                    return null; //Different column object with the same name, so no need to alias

                // For example, with old name A and new name B this gives "B AS A", or "t.B AS A"
                // when the name clashes, so outer code still sees A.
                return BuildNewColumnName(columnName, thisColumn, m_State.m_NewNameClashes, m_NewColumnName, DelimitIdentifiers) + " AS " + Name.QuoteIdentifier(columnName.ColumnName, QuotingStyle.Never, !DelimitIdentifiers);
            }

            return null;
        }

    }
}

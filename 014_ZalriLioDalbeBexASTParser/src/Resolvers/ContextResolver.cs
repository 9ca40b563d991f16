using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Threading;
using ZalriLio.DalbeBex.ASTParser.Properties;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.ASTParser.Syntax.DataType;
using ZalriLio.DalbeBex.ASTParser.Syntax.Expressions;
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements;
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter;
using ZalriLio.DalbeBex.ASTParser.Syntax.Tables;
using ZalriLio.DalbeBex.ASTParser.Syntax.Variables;

namespace ZalriLio.DalbeBex.ASTParser.Resolvers
{
    /// <summary>
    /// Resolves property in AST: context keeps properties during the parse
    /// </summary>
    public static class ContextResolver
    {
        /// <summary>
        /// This is a poor man's stack overflow detector. Views with circular UNIONs will try
        /// to resolve each other's columns infinitely otherwise, and crash espically badly on
        /// mono versions prior to 2.6.2
        /// </summary>
        private const int RecursionLimit = 40;
        private const int DictSize = 5; // can be increased if we run more stuff in parallel
        private static readonly IDictionary<int, int> s_RecursionThreads = new Dictionary<int, int>(DictSize);

        /// <summary>
        /// Counts nesting per managed thread so that parallel parses do not share a depth. The
        /// first entry stores 1. The limit is checked before incrementing, so the counter can reach
        /// RecursionLimit + 1 (41) before later calls are refused. A refused call leaves the
        /// counter unchanged, so the caller must not call ExitRecursion for it.
        /// </summary>
        private static bool EnterRecursion()
        {
            lock (s_RecursionThreads)
            {
                int threadID = Thread.CurrentThread.ManagedThreadId;
                if (!s_RecursionThreads.ContainsKey(threadID))
                {
                    s_RecursionThreads.Add(threadID, 1);
                }
                else
                {
                    if (s_RecursionThreads[threadID] > RecursionLimit)
                    {
                        ParserLogger.Parser.LogInformation("ContextResolver has recursed too many times! ");
                        return false;
                    }
                    s_RecursionThreads[threadID]++;
                }
            }
            return true;
        }

        /// <summary>
        /// Must be paired with each successful EnterRecursion on the same thread. When the depth
        /// falls back from 1, the thread's entry is removed, so the dictionary only holds threads
        /// that are currently inside a resolve.
        /// </summary>
        private static void ExitRecursion()
        {
            lock (s_RecursionThreads)
            {
                int threadID = Thread.CurrentThread.ManagedThreadId;
                if (s_RecursionThreads[threadID] == 1)
                    s_RecursionThreads.Remove(threadID);
                else
                    s_RecursionThreads[threadID]--;
            }
        }

        /// <summary>
        /// Runs the resolver's column lookup under the per-thread depth guard. This is what stops
        /// views that reference each other through UNIONs from resolving each other's columns
        /// forever.
        /// </summary>
        private static ICollection<string> GetColumnsInObject(IResolver resolver, ISqlObject obj)
        {
            ICollection<string> columns;
            if (EnterRecursion())
            {
                // ExitRecursion is called only on this path, because a refused EnterRecursion did
                // not increment the counter.
                try
                {
                    columns = resolver.ColumnsInObject(obj);
                }
                finally
                {
                    ExitRecursion();
                }
            }
            else
            {
                // Avoid null exception
                columns = new string[] {};
                // Subscribers are told which resolver and object hit the limit. The resolver is
                // also passed as the sender.
                if (RecursionLimitReached != null)
                    RecursionLimitReached(resolver, new RecursionEventArgs(resolver, obj));
            }
            return columns;
        }
        
        /// <summary>
        /// Event handler RecursionLimitReached occurs when <see cref="EnterRecursion"/> detects
        /// recursion depth over the predefined <see cref="RecursionLimit"/>. The <see cref="IResolver"/>
        /// and <see cref="SqlObject"/> that caused the event will be passed in <see cref="RecursionEventArgs"/>
        /// </summary>
        public static event EventHandler<RecursionEventArgs> RecursionLimitReached;
        
        /// <summary>
        /// Event arguments for RecursionLimitReached event.
        /// </summary>
        public class RecursionEventArgs : EventArgs 
        {
            /// <summary>
            /// ColumnsInObject was called for resolver on obj:
            /// </summary>
            /// <param name="resolver">The resolver who caused recursion</param>
            /// <param name="obj">The SqlObject the Resolver was called on</param>
            public RecursionEventArgs(IResolver resolver, ISqlObject obj)
            {
                Resolver = resolver;
                SqlObject = obj;
            }
            /// <summary>
            /// The resolver, on which the SqlObject was resolved
            /// </summary>
            public IResolver Resolver { get; }

            /// <summary>
            /// The SqlObject, which Resolver recursed on
            /// </summary>
            public ISqlObject SqlObject { get; }

        }

        /// <summary>
        /// Gets all the columns exported by a SELECT statement, in a filtered format for use by ContextResolver.
        /// Exported as column names with candidate values, as even a nameless column operand might be useful.
        /// </summary>
        /// <param name="expr">Select-Expression to fetch columns from</param>
        /// <returns>Filtered Dictionary of columns available in the SELECT-statement. Key is unique alias, value is most likely candidate</returns>
        public static Dictionary<ColumnAliasProperty, Element> GetColumnsExportedBySelect(Select expr)
        {
            // Each key carries a position taken from columnOrder, so callers can rebuild
            // SELECT-list order by sorting on Ordering. Dictionary enumeration order cannot be
            // relied on for this.
            Dictionary<ColumnAliasProperty, Element> columns = new Dictionary<ColumnAliasProperty, Element>();
            // For a UNION, only the left-most SELECT supplies the exported names. The recursion
            // follows Lhs until it reaches a SELECT that has none.
            if (expr.Lhs != null)
                return GetColumnsExportedBySelect(expr.Lhs); // We're in a union, so use LHS. Refer MySQL & PostgreSQL: the column names come from the union-lhs only.

            ListPart columnsList = expr.List;
            // This is advanced only when AddAlias inserts a new key, so the positions of the
            // exported columns run densely from 0 with no gaps.
            int columnOrder = 0; // sort order and uniqueness of columns
            IResolver resolver = null;

            foreach (AliasExpression columnName in columnsList.Aliases)
            {
                var alias = columnName.AliasedTo;
                var expression = columnName.AliasedElement as Expression;

                // A bare * expands to every table source in this SELECT list's scope, in the order
                // PropertiesInGroup returns them.
                if (columnName.AliasedElement.Type == TsqlParser.TABLE_TYPE_WILDCARD)
                {
                    // We have one of the accursed SELECT * FROM... constructions

                    // Do we already have a resolver?
                    if (resolver == null)
                        resolver = (IResolver)expr.ValueForProperty(ResolverProperty.Value);
                    
                    // The false argument limits the search to aliases on this list itself.
                    // ObjectForName passes true for its single-alias check.
                    foreach (TableAliasProperty tableAlias in columnsList.PropertiesInGroup(typeof(TableAliasProperty), false))
                    {
                        Element aliasedTo = columnsList.ValueForProperty(tableAlias) as Element;
                        TableAlias aliased = aliasedTo as TableAlias;
                        WithCte cte = aliasedTo as WithCte;
                        ISqlObject obj = null;

                        if (aliased != null)
                            obj = ObjectForAlias(aliased);
                        else if (cte != null)
                            obj = ObjectForCte(cte);

                        // obj stays null when the alias is neither a TableAlias nor a WithCte. In
                        // that case the final branch below passes null to the resolver.
                        Element op = obj!=null?obj.DerivedFrom:null;
                        if (op != null && op.Type == TsqlParser.SELECT)
                        {
                            // derived table => all the columns of op are kept
                            List<ColumnAliasProperty> names = new List<ColumnAliasProperty>(GetColumnsExportedBySelect((Select)op.getFirstChild()).Keys);
                            names.Sort(new ColumnOrderComparer());
                            foreach (ColumnAliasProperty name in names)
                                AddAlias(columns, ref columnOrder, name, aliasedTo);
                        }
                        else if (op != null && op.Type == TsqlParser.CTE)
                        {
                            // A CTE exports whatever its own SELECT exports, so its columns come
                            // in the same way as those of a derived table.
                            var columnsInCte = GetColumnsExportedBySelect(((WithCte)op).SelectExpression);
                            var columnNamesInCte = new List<ColumnAliasProperty>(columnsInCte.Keys);
                            columnNamesInCte.Sort(new ColumnOrderComparer());
                            foreach (ColumnAliasProperty name in columnNamesInCte)
                                AddAlias(columns, ref columnOrder, name, aliasedTo);
                        }

                        else
                        {
                            // We're selecting directly from a table or the like

                            // Find all the columns in this object, and add "effectively" aliased
                            foreach (string name in GetColumnsInObject(resolver, obj))
                                AddAlias(columns, ref columnOrder, name, true, aliasedTo);
                        }
                    }
                }

                // A * entry is processed above as well as here. Its AliasedElement is only handled
                // here if it is also an Expression.
                if (expression != null)
                {
                    // An explicit alias wins over the underlying expression's own name.
                    if (alias != null)
                    {
                        AddAlias(columns, ref columnOrder, alias, true, columnName);
                    }
                    else if (expression.Root is Column)
                    {
                        Column column = (Column)expression.Root;
                        if (column.ColumnName.Wildcard)
                        {
                            // We have a table.* construct: find the appropriate columns and add those instead
                            if (resolver == null)
                                resolver = (IResolver)expression.ValueForProperty(ResolverProperty.Value);

                            // Find the innermost named thing
                            Element table = null;
                            // For a two-part name such as t.*, the qualifier is looked up as a
                            // table alias. When that fails, the SELECT-list entry itself is
                            // recorded as the column's source.
                            if (column.ColumnName.Count == 2 && column.ColumnName.Object != null)
                                table = (Element)column.ValueForProperty(new TableAliasProperty(column.ColumnName.Object, true));
                            
                            // Try to resolve the object the wildcard indicates
                            if (table == null)
                                table = columnName;

                            ISqlObject op = column.ColumnName.Resolve();

                            foreach (string name in GetColumnsInObject(resolver, op))
                                AddAlias(columns, ref columnOrder, name, true, table);
                        }
                        else
                        {
                            // An unaliased plain column is exported under its own column name.
                            AddAlias(columns, ref columnOrder, column.ColumnName.ColumnName, true, columnName);
                        }
                    }
                }
            }

            return columns;
        }

        /// <summary>
        /// Copies only the name and case sensitivity from template. The ordering is reassigned from
        /// this call's running counter.
        /// </summary>
        private static void AddAlias(IDictionary<ColumnAliasProperty, Element> result, ref int order, ColumnAliasProperty template, Element aliasedTo)
        {
            AddAlias(result, ref order, template.Alias as string, template.CaseSensitive, aliasedTo);
        }

        /// <summary>
        /// If an equal key is already present, the first entry and its element are kept and order
        /// is not advanced. With repeated * expansions or duplicate names, the earliest source
        /// wins.
        /// </summary>
        private static void AddAlias(IDictionary<ColumnAliasProperty, Element> result, ref int order, string column, bool caseSensitive, Element aliasedTo)
        {
            ColumnAliasProperty namedTemplate = new ColumnAliasProperty(column, caseSensitive, order);
                if (!result.ContainsKey(namedTemplate))
                {
                    result[namedTemplate] = aliasedTo;
                    order++;
                }
        }
        /// <summary>
        /// Orders columns by the position recorded when they were added, ascending. Equal positions
        /// compare as 0.
        /// </summary>
        private sealed class ColumnOrderComparer : IComparer<ColumnAliasProperty>
        {
            public int Compare(ColumnAliasProperty x, ColumnAliasProperty y)
            {
                return x.Ordering > y.Ordering ? 1 : x.Ordering < y.Ordering ? -1 : 0;
            }
        }

        /// <summary>
        /// Finds a column of the specified name in the specified context and the sequence of TableAlias properties. Used to find a given column-node in the parse-tree.
        /// </summary>
        /// <param name="context">Context to search in</param>
        /// <param name="columnName">Name of the column to search for</param>
        /// <param name="tableAliases">Sequence of TableAlias properties to search in</param>
        /// <returns>Column node if found, otherwise null</returns>
        public static Element FindColumnInContext(Element context, string columnName, ICollection<Property> tableAliases)
        {
            return FindColumnInContext(context, columnName, tableAliases, false);
        }

        /// <summary>
        /// Finds a column of the specified name in the specified context and the sequence of TableAlias properties. Used to find a given column-node in the parse-tree.
        /// </summary>
        /// <param name="context">Context to search in</param>
        /// <param name="columnName">Name of the column to search for</param>
        /// <param name="tableAliases">Sequence of TableAlias properties to search in</param>
        /// <param name="checkForClashes">If true, function will check for ambiguous column reference, i.e. the same column name is both bound to different table names and tables may refer to the column by the same name.</param>
        /// <returns>Column node if found, otherwise null</returns>
        /// Throws a ColumnNameClashesException if there are multiple columns that match
        public static Element FindColumnInContext(Element context, string columnName, ICollection<Property> tableAliases, bool checkForClashes)
        {
            Element res = null;
            bool containsClashes = false;
            // This list exists only when checkForClashes is true. It is only written after an
            // earlier match, and that can only happen in clash-checking mode because otherwise the
            // first match returns at once.
            IList<Element> clashList = null;
            if (checkForClashes)
            {
                clashList = new List<Element>();
            }

            foreach (TableAliasProperty tblAlias in tableAliases)
            {
                Element aliasedTo = (Element)context.ValueForProperty(tblAlias);
                WithCte cte = aliasedTo as WithCte;
                TableAlias aliased = aliasedTo as TableAlias;

                if (aliased != null)
                {
                    Element node = aliased.AliasedElement;
                    ICollection<string> aliases = aliased.GetColumnAliases();

                    // An explicit column alias list, as in AS t(a, b), hides the underlying
                    // columns. These names are compared with plain ordinal equality, whatever the
                    // alias's case setting.
                    if (aliases != null && aliases.Count > 0)
                    {
                        foreach (string identifier in aliases)
                        {
                            if (identifier.Equals(columnName))
                            {
                                if (res != null)
                                {
                                    containsClashes = true;
                                    clashList.Add(res);
                                }
                                res = aliased;
                                if (!checkForClashes)
                                {
                                    return res;
                                }
                            }
                        }
                    }
                    else if (node.Type == TsqlParser.SELECT)
                    {
                        /* This is an evil subquery (not an evil subquery but a subquery of which the columns we know nothing about, and they are needed to do any resolving at all)
                         * Fortunately we can tell the columns from the AST */
                        IDictionary<ColumnAliasProperty, Element> res_columns = GetColumnsExportedBySelect((Select)node.getFirstChild());
                        // An exact key match returns the derived table immediately, even when
                        // clash checking is on. The case-insensitive scan runs only if that lookup
                        // misses.
                        ColumnAliasProperty temp = new ColumnAliasProperty(columnName, tblAlias.CaseSensitive);
                        if (res_columns.ContainsKey(temp))
                            return aliased;
                        else if (!tblAlias.CaseSensitive)
                        {
                            // Iterate over possible colums in case-insensitivity situation
                            foreach (ColumnAliasProperty caseInsensitive in res_columns.Keys)
                            {
                                if (caseInsensitive.Equals(temp))
                                {
                                    if (res != null)
                                    {
                                        containsClashes = true;
                                        clashList.Add(res);
                                    }
                                    res = aliased;
                                    if (!checkForClashes)
                                    {
                                        return res;
                                    }
                                }
                            }
                        }
                    }
                    // Columns of the aliased object are also checked, even after the alias-list or
                    // subquery branches above. The object is found from the enclosing table
                    // reference, table function, or aliased name, tried in that order.
                    TableObject parentTable = aliased.Parent as TableObject;
                    TableFunction parentFunction = aliased.Parent as TableFunction;
                    Name aliasedName = aliased.AliasedElement as Name;

                    ISqlObject obj = null;
                    var recResolver = (IResolver)context.ValueForProperty(ResolverProperty.Value);
                    if (parentTable != null)
                        obj = parentTable.TableName.Resolve(recResolver);
                    else if (parentFunction != null)
                        obj = parentFunction.Function.FunctionName.Resolve(recResolver);
                    else if (aliasedName != null)
                        obj = aliasedName.Resolve(recResolver);
                    else
                        obj = ObjectForAlias(aliased); // To get around all the disaster of resolving recursion complaints

                    if (obj != null)
                    {
                        // This lookup goes through the depth guard, because resolving a view's
                        // columns can lead back here through another view.
                        var columns = GetColumnsInObject(recResolver, obj);
                        if (columns != null)
                        {
                            // Take case modifier from the subquery TableAlias
                            var byCase = tblAlias.CaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;

                            foreach (string identifier in columns)
                            {
                                if (identifier.Equals(columnName, byCase))
                                {
                                    if (res != null)
                                    {
                                        containsClashes = true;
                                        clashList.Add(res);
                                    }
                                    res = aliased;
                                    if (!checkForClashes)
                                    {
                                        return res;
                                    }
                                }
                            }
                        }
                    }

                    continue;
                }
                else if (cte != null)
                {
                    // A CTE behaves like a derived table. An exact match returns straight away,
                    // and only case-insensitive scans take part in clash detection.
                    IDictionary<ColumnAliasProperty, Element> resColumns = GetColumnsExportedBySelect(cte.SelectExpression);
                    ColumnAliasProperty tempColumn = new ColumnAliasProperty(
                        columnName, tblAlias.CaseSensitive);
                    if (resColumns.ContainsKey(tempColumn))
                        return cte;
                    else if (!tblAlias.CaseSensitive)
                    {
                        // Iterate over possible columns in case-insensitivity situation
                        foreach (ColumnAliasProperty caseInsensitive in resColumns.Keys)
                        {
                            if (caseInsensitive.Equals(tempColumn))
                            {
                                if (res != null)
                                {
                                    containsClashes = true;
                                    clashList.Add(res);
                                }
                                res = cte;
                                if (!checkForClashes)
                                {
                                    return res;
                                }
                            }
                        }
                    }
                }
            }

            if (containsClashes)
            {
                // The last match is added too, so the exception lists every matching source, not
                // just the earlier ones.
                clashList.Add(res);
                throw new ColumnNameClashesException(columnName, clashList);
            }
            else
                return res;
        }

        /// <summary>
        /// Gets columns that the given SqlObject exports aliases for (directly or indirectly)
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static ICollection<string> ColumnsInObject(ISqlObject obj)
        {
            // If we are a trigger, recurse on the base object - therefore loading attributes out of the correct context
            var trigger = obj as TriggerObject;
            // inserted and deleted take their columns from the table the trigger is defined on.
            // That table is resolved with the resolver stored on the trigger's node and goes
            // through the depth guard.
            if (trigger != null)
            {
                obj = trigger.BaseObject;
                if (obj != null)
                {
                    var resolver = trigger.DerivedFrom.ValueForProperty(ResolverProperty.Value) as IResolver;
                    if (resolver != null)
                        return GetColumnsInObject(resolver, obj);
                }
            }

            // Objects without a source node, including a trigger whose base object is null, have
            // no known columns. In that case null is returned rather than an empty list.
            if (obj == null || obj.DerivedFrom == null)
                return null;

            // Initialise variables to avoid scoping conflicts
            TableAlias alias;
            Select op;
            WithCte cte;

            // The source node may be the TableAlias itself or a node directly beneath one.
            alias = obj.DerivedFrom as TableAlias;
            if (alias == null)
                alias = obj.DerivedFrom.Parent as TableAlias;

            if (alias != null)
            {
                ICollection<string> list = alias.GetColumnAliases();
                // A non-empty column alias list is returned as-is and takes priority over any
                // columns of the underlying source.
                if (list.Count > 0)
                    return list;

                // Resolving tables/subqueries to table variables.
                if (alias.AliasedElement is Variable)
                {
                    // TableAlias alias is aliased as a variable, so we should get the table aliases from the variable's declaration
                    VariableProperty varProp = new VariableProperty(alias.AliasedElement.getText(), true);
                    Element tableAlias = alias.ValueForProperty(varProp) as Element;
                    var varContext = tableAlias as DeclareVariable;
                    var varTableContext = tableAlias as FunctionReturnsTable;
                    if ((varContext != null) && (varContext.TableProperties != null))
                    {
                        // alias is table variable of type this.
                        return varContext.TableProperties.Columns;
                    }
                    if ((varTableContext != null) && (varTableContext.TableProperties != null))
                    {
                        // alias is table variable of type this.
                        return varTableContext.TableProperties.Columns;
                    }
                }
            }

            op = obj.DerivedFrom as Select;
            cte = obj.DerivedFrom as WithCte;

            // A SELECT-typed node wraps the Select as its first child. That child replaces any
            // direct cast from above, and a CTE's own SELECT overrides both.
            if (obj.DerivedFrom.Type == TsqlParser.SELECT)
                op = obj.DerivedFrom.getFirstChild() as Select;
            if (cte != null)
            {
                op = cte.SelectExpression;
            }

            if (op != null)
            {
                IDictionary<ColumnAliasProperty, Element> resColumns = GetColumnsExportedBySelect(op);
                List<ColumnAliasProperty> names = new List<ColumnAliasProperty>(resColumns.Keys);
                // The names are returned in SELECT-list order, rebuilt from the recorded
                // positions.
                names.Sort(new ColumnOrderComparer());
                IList<string> strings = new List<string>(resColumns.Keys.Count);
                foreach (ColumnAliasProperty name in names)
                    strings.Add(name.Alias.ToString());
                return strings;
            }

            return null;
        }

        // This method tests whether we meet the requirements for being some evil magical thingy that we need to call ObjectForName on even though fields give us lots of context information.
        // The following are true in the magicking case:
        // - Our parent part of speech is a column name
        // - This is the first child of our parent
        // - Our “ancestor” part of speech is standard function
        // - Our “ancestor” is the first child of our parent
        // - Our “ancestor's ancestor” part of speech is “ambiguous name” or “builtin scalar function”
        // - Our “ancestor's ancestor” function name is one of:
        //      - DATEADD
        //      - DATEDIFF
        //      - DATEPART
        //      - DATENAME
        public static bool IsMagic(Element context)
        {
            // The first argument of DATEADD, DATEDIFF, DATEPART and DATENAME, such as day or
            // month, is parsed as a column. It must resolve to a placeholder object rather than to
            // a table column. The checks walk from the column up through the function node and its
            // argument list to the built-in call.
            if (context.Type == TsqlParser.COLUMN
                && context.Parent.Type == TsqlParser.COLUMN_NAME
                && context.Parent.Parent.Type == TsqlParser.FUNCTION
                && context.Parent.Parent.Parent != null
                && context.Parent.Parent.Parent.Type == TsqlParser.FUNCTION_ARGS
                && context.Parent.Parent.Parent.getFirstChild() == context.Parent.Parent
                && context.Parent.Parent.Parent.Parent.Type == TsqlParser.BUILTIN_FUNCTION)
            {
                Name potentialBadFunctionName = (Name)context.Parent.Parent.Parent.Parent.getFirstChild();
                string functionName = potentialBadFunctionName.Object;
                // Only an unqualified function name counts, and the name is compared without
                // regard to case.
                if (potentialBadFunctionName.Count == 1 && functionName != null)
                {
                    if (functionName.Equals("datediff", StringComparison.OrdinalIgnoreCase)
                        || functionName.Equals("dateadd", StringComparison.OrdinalIgnoreCase)
                        || functionName.Equals("datepart", StringComparison.OrdinalIgnoreCase)
                        || functionName.Equals("datename", StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns an ISQLObject for the given query object name as used in context with the given opts unless a column name is passed.
        /// </summary>
        /// <param name="context">The context that the name was found in (otherwise we don't know what "unnamed" objects are unnamed)</param>
        /// <param name="schema">Schema qualifier (if any)</param>
        /// <param name="name">Table-Name</param>
        /// <param name="server">Server qualifier</param>
        /// <param name="database">Database qualifier</param>
        /// <returns>An ISqlObject representing the query object name given (or null if no context was provided or the objectname qualified column name)</returns>
        public static ISqlObject ObjectForName(Element context, string schema, string name, string server, string database)
        {
            if (IsMagic(context))
            {
                // Return "magic" datetime element if we think we're in that sort of function
                return new BasicSqlObject(schema ?? string.Empty, name ?? string.Empty, SqlObjectType.MagicSqlObject, false);
            }

            // A column directly under a default-creation node resolves to the object being created
            // by the enclosing statement.
            if (context.Type == TsqlParser.COLUMN && context.Parent.Type == TsqlParser.DEFAULT_CREATE)
            {
                return ((View)context.Parent.Parent).NewObject;
            }

            if (context.Type == TsqlParser.DATA_TYPE_NAME)
            {
                DataTypeName datatype = (DataTypeName) context;
                if (datatype.IsBuiltInDataType)
                {
                    return new BuiltInDataTypeObject(datatype);
                }
            }
            // If we've got no qualifiers at all, then we could be quering a tableAlias, or an unaliased column
            if (name == null && schema == null && server == null && database == null && context.Type == TsqlParser.COLUMN)
            {
                ICollection<Property> properties = context.PropertiesInGroup(typeof(TableAliasProperty), true);

                // With exactly one source in scope, which may be inherited from outer queries, an
                // unqualified column has to belong to that source.
                if (properties.Count == 1) // There is only one alias in scope, so every unaliased column must resolve to it
                {
                    // There should only be one element in our collection really as count should have been 1, 
                    // its only a collection as PropertiesInGroup is written in a general incorrect way that accounts  
                    // for all groups, not just the group of properties we are interested in.
                    IEnumerator<Property> enumerator = properties.GetEnumerator();
                    enumerator.MoveNext();
                    TableAliasProperty alias = (TableAliasProperty)enumerator.Current;
                    Element aliasedTo = context.ValueForProperty(alias) as Element;
                    TableAlias aliased = aliasedTo as TableAlias;

                    if (aliased != null)
                    {
                        return ObjectForAlias(aliased);
                    }
                    else
                    {
                        WithCte cte = aliasedTo as WithCte;

                        if (cte != null)
                        {
                            return ObjectForCte(cte);
                        }
                    }
                }
                else // We need to attempt to locate the table that this column is from
                {
                    Name fieldAsName = context as Name;
                    if (fieldAsName == null)
                        return null;
                        
                    // Find all TableAlias properties for this context
                    ICollection<Property> alias = context.PropertiesInGroup(typeof(TableAliasProperty), false);
                    Element aliasedTo = FindColumnInContext(context, fieldAsName.ColumnName, alias);

                    // If no match was found, try other possibilities for table names
                    if (aliasedTo == null)
                        aliasedTo = FindColumnInContext(context, fieldAsName.ColumnName, properties);

                    var aliased = aliasedTo as TableAlias;
                    WithCte cte = aliasedTo as WithCte;

                    if (aliased != null)
                    {
                        return ObjectForAlias(aliased);
                    }
                    if (cte != null)
                    {
                        return ObjectForCte(cte);
                    }
                }
            }

            // No schema, no name : no object to resolve!
            if (schema != null || server != null || database != null || name == null)
                return null;

            // Find the current element (unless we're already there)
            Element current = context.Parent;
            // Walks up to the nearest enclosing table alias or SELECT. This decides below whether
            // the name sits inside a table alias, where only a CTE may match.
            while (current != null && !(current is TableAlias) && !(current is Select))
                current = current.Parent;

            TableAliasProperty aliasName = new TableAliasProperty(name, true);
            Element temp = context.ValueForProperty(aliasName) as Element;
            Trigger parent = null;
            
            // if we didn't find a match for the name, check whether it's a DML
            // trigger or DDL trigger "table" name. Either "inserted"/"deleted" for
            // DML triggers, or "ddl_events" for DDL triggers.
            if (name != null && temp == null)
            {
                // The first-letter test skips the two full comparisons for most names. inserted
                // and deleted become pseudo-tables only inside a DML trigger; anywhere else they
                // fall through as ordinary names.
                if ((name[0] == 'i' || name[0] == 'I') || (name[0] == 'd' || name[0] == 'D'))
                {
                    if (name.Equals("inserted", StringComparison.OrdinalIgnoreCase) || name.Equals("deleted", StringComparison.OrdinalIgnoreCase))
                    {
                        // Find the trigger that's the parent of this element - the element could've already been a trigger, or we need to find one
                        Element triggerSearch = current ?? context.Parent;
                        while (triggerSearch != null && !(triggerSearch is Trigger))
                            triggerSearch = triggerSearch.Parent;

                        parent = triggerSearch as Trigger;
                        if (parent != null && parent.IsDMLTrigger) // Table == virtual, ergo a trigger type magic table
                            return new TriggerObject(name.Equals("inserted", StringComparison.OrdinalIgnoreCase) ? TriggerTableType.Inserted : TriggerTableType.Deleted, parent);
                        
                    }
                }
            }
            
            // Inside a table alias, only a CTE of that name is accepted. Any other match gives
            // null, which also stops a name from resolving to the alias that contains it.
            if (current is TableAlias)
            {
                WithCte cte = temp as WithCte;

                if (cte != null)
                {
                    return ObjectForCte(cte);
                }

                return null; // Something is broken in the query and we probably got recursion
            }
            if (temp != null)
            {
                TableAlias tableAlias = temp as TableAlias;
                WithCte cte = temp as WithCte;

                if (tableAlias != null)
                {
                    return ObjectForAlias(tableAlias);
                }

                if (cte != null)
                {
                    return ObjectForCte(cte);
                }

                // Alias properties are expected to hold only TableAlias or WithCte elements.
                // Anything else is treated as an internal error rather than an unresolved name.
                throw new InvalidOperationException("(BUG) ContextResolver found an unknown type of alias");
            }
            else
            {
                // We could not find the parent (and it's not a self-join), so give up
                return null;
            }
            
        }

        /// <summary>
        /// Without an alias name the underlying object is returned unwrapped. With one, it is
        /// wrapped so that it carries the alias name.
        /// </summary>
        public static ISqlObject ObjectForAlias(TableAlias alias)
        {
            ISqlObject op = ObjectForNode(alias.AliasedElement);
            
            string aliasedTo = alias.AliasedTo;
            if (aliasedTo == null)
                return op;

            return new AliasedSqlObject(op, aliasedTo);
        }

        /// <summary>
        /// A CTE is always wrapped under its own alias name. ObjectForNode gives it a derived
        /// object, because a WithCte is neither a TableAlias, a Name nor a Function.
        /// </summary>
        public static ISqlObject ObjectForCte(WithCte cte)
        {
            ISqlObject op = ObjectForNode(cte);

            return new AliasedSqlObject(op, cte.TableAlias);
        }

        /// <summary>
        /// Nested aliases are unwrapped recursively. Names and function calls resolve through their
        /// name, and anything else, such as a subquery or CTE, becomes a derived object typed from
        /// its position in the tree.
        /// </summary>
        public static ISqlObject ObjectForNode(Element node)
        {
            TableAlias alias = node as TableAlias;
            if (alias != null)
                return ObjectForAlias(alias);

            Name name = node as Name;
            if (name != null)
                return name.Resolve();

            Syntax.Expressions.Function f = node as Syntax.Expressions.Function;
            if (f != null)
                return f.FunctionName.Resolve();

            return new DerivedSqlObject(node, SuggestedTypeForNode(node));
        }

        /// <summary>
        /// Returns flag combinations where the kind cannot be told from syntax. For example, FROM x
        /// may be a table or a view. The name must have both a parent and a grandparent, otherwise
        /// the result is UnknownObject.
        /// </summary>
        public static SqlObjectType SuggestedTypeForNode(Element node)
        {
            Name name = node as Name;
            Element parent = node.Parent;
            Element parentsparent = parent != null ? parent.Parent : null;
            int parentType = parent != null ? parent.Type : -1;

            if (name != null && parent != null && parentsparent != null)
            {
                if (name.Type == TsqlParser.COLUMN)
                    return SqlObjectType.Table | SqlObjectType.View;
                if (name is DataTypeName)
                    return SqlObjectType.UserDefinedType;
                switch (parent.Type)
                {
                    case TsqlParser.TABLE:
                        // A name inside a table reference that sits under a table function may be
                        // either a table function or a table.
                        if (parentsparent.Type == TsqlParser.TABLE_FUNCTION)
                            return SqlObjectType.TableFunction | SqlObjectType.Table;
                        
                        return SqlObjectType.Table | SqlObjectType.View;
                    case TsqlParser.BUILTIN_FUNCTION:
                        if (parentsparent.Type == TsqlParser.TABLE)
                            return SqlObjectType.TableFunction;
                        else
                            return SqlObjectType.ScalarFunction;
                    case TsqlParser.PROCEDURE_CALL:
                        return SqlObjectType.StoredProcedure;
                    case TsqlParser.CREATE_OR_ALTER_TABLE:
                        return SqlObjectType.Table | SqlObjectType.View;
                    default:
                        // A name directly under one of these create-or-alter statements takes the
                        // type of the object that the statement creates.
                        CreateOrAlterStatement coa = parentsparent as CreateOrAlterStatement;
                        if (coa != null)
                        {
                            switch (parentType)
                            {
                                case TsqlParser.CREATE_OR_ALTER_FUNCTION:
                                case TsqlParser.CREATE_OR_ALTER_PROCEDURE:
                                case StructureParserTokenTypes.TriggerName:
                                case TsqlParser.CREATE_OR_ALTER_TRIGGER:
                                case TsqlParser.CREATE_OR_ALTER_VIEW:
                                case TsqlParser.CREATE_OR_ALTER_RULE:
                                    return coa.NewObjectType;
                            }
                        }
                        break;
                }
            }

            return SqlObjectType.UnknownObject;
        }
    }

    /// <summary>
    /// Stands for an unnamed source such as a subquery or CTE body. It has no qualifiers and always
    /// reports that it exists, and its columns are found from DerivedFrom.
    /// </summary>
    public sealed class DerivedSqlObject : ISqlObject, IEquatable<ISqlObject>
    {
        public DerivedSqlObject(Element derivedFrom, SqlObjectType type)
        {
            DerivedFrom = derivedFrom;
            Type = type;
        }

        public string AliasedTo
        {
            get { return null; }
        }

        public Element DerivedFrom { get; }

        public string Object
        {
            get { return string.Empty; }
        }

        public string Schema
        {
            get { return string.Empty; }
        }

        public string Database
        {
            get { return string.Empty; }
        }
        public string Server
        {
            get { return string.Empty; }
        }

        public SqlObjectType Type { get; }

        public bool CaseSensitive
        {
            // Case sensitivity is reported as true because the real setting is unknown. This means
            // case-insensitive matching is never assumed for derived sources.
            get { return true; }  // We don't actually know, So say yes
        }

        public System.Globalization.CultureInfo Culture
        {
            get { return System.Globalization.CultureInfo.InvariantCulture; }
        }

        public bool Exists
        {
            get { return true; }
        }

        public override bool Equals(object obj)
        {
            ISqlObject other = obj as ISqlObject;
            // Casting first means an object that is not an ISqlObject is never equal, while the
            // same instance is always equal.
            if (ReferenceEquals(this, other))
                return true;
            return other != null && Equals(other);
        }

        /// <summary>
        /// We don't know the qualifiers for this SQL object, which are mostly relevant in Equals. 
        /// Here we consider two DerivedSqlObjects to be equal if their name is, and that we are provided
        /// with a colname. DerivedSqlObjects never have qualifiers anyway.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public bool Equals(ISqlObject obj)
        {
            return BasicSqlObject.BasicCompare(this, obj);
        }

        public override int GetHashCode()
        {
            return BasicSqlObject.GetHashCode(this);
        }

    }
}

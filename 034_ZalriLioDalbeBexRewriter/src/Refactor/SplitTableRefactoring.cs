/*
 * Rewrites SQL so that each reference to one original table becomes a join of a left and a right
 * table, and each column is routed to the side that holds it. As the tree is walked, EnterNode
 * starts a new SplitState at every SELECT list and every INSERT, UPDATE or DELETE. It records
 * which aliases in scope resolve to the original table and what left and right aliases replace
 * them. RefactorNode reads the current state and returns replacement text: qualified columns,
 * expanded wildcards, or a parenthesised join in place of a FROM entry, with null leaving a node
 * unchanged. Reset must run first, because it creates the stack and the first state. References
 * that cannot be split are reported through AddProblem.
 */
using System;
using System.Collections.Generic;
using System.Text;

using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements;
using ZalriLio.DalbeBex.ASTParser.Syntax.Tables;
using ZalriLio.DalbeBex.ASTParser.Properties;

using ZalriLio.DalbeBex.ASTParser.Resolvers;

using ZalriLio.DalbeBex.Rewriter.Refactor.Errors;

namespace ZalriLio.DalbeBex.Rewriter.Refactor
{
    using Update = ZalriLio.DalbeBex.ASTParser.Syntax.Statements.Update;
    /// <summary>
    /// A refactoring to change a database table into two tables
    /// </summary>
    public sealed class SplitTableRefactoring : Refactoring
    {
        /// <summary>
        /// We maintain a state stack to keep track of the alias for the given table
        /// state so various elements of regarding table updates and sorting the
        /// left/right tables out.
        /// 
        /// This is declared at instance scope rather than static scope so we can
        /// multihread effectively
        /// </summary>
        private sealed class SplitState
        {
            public SplitState() 
            {
            }
            
            /// <summary>
            /// Case-normalised alias of the last table-list entry in this scope that resolves to
            /// the original table. It stands in when a column reference has no qualifier.
            /// </summary>
            public string m_DefaultAlias;

            /// <summary>
            /// Maps each case-normalised alias of the original table to the alias of its left-table
            /// replacement. The dictionary is shared with the parent state until UpdateAliasState
            /// copies it.
            /// </summary>
            public IDictionary<string, string> m_LeftAlias = new Dictionary<string, string>();

            /// <summary>
            /// The same mapping for the right table.
            /// </summary>
            public IDictionary<string, string> m_RightAlias = new Dictionary<string, string>();

            /// <summary>
            /// The SELECT whose wildcards ExpandWildcard expands for this scope.
            /// </summary>
            public Select m_LastSelect;

            /// <summary>
            /// True when an enclosing scope already imports or uses the original table, so columns
            /// here may still refer to it.
            /// </summary>
            public bool m_TableImported = false;

            /// <summary>
            /// True only when this scope's own table list contains the original table.
            /// </summary>
            public bool m_TableUsed = false;
        }

        private readonly ISqlObject m_OriginalTable;
        private readonly ISqlObject m_LeftTable;
        private readonly ISqlObject m_RightTable;

        /// <summary>
        /// All three sets hold case-normalised names (lowercased when matching is
        /// case-insensitive), so lookups must pass through CaseString first.
        /// </summary>
        private readonly HashSet<string> m_LeftColumns;
        private readonly HashSet<string> m_RightColumns;
        private readonly HashSet<string> m_SharedColumns;

        /// <summary>
        /// Starts as the very same set object as m_SharedColumns. The JoinColumns setter replaces
        /// it, and each entry becomes one equality in the ON clause.
        /// </summary>
        private HashSet<string> m_JoinColumns;

        private readonly bool m_CaseSensitive;

        /// <summary>
        /// Created by Reset. EnterNode pushes the outgoing state here before each new scope.
        /// </summary>
        private Stack<SplitState> m_StateStack;
        private SplitState m_CurrentState;

        /// <summary>
        /// Written by ExpandTable and read by ExpandColumn, so each column callback sees the result
        /// of the latest table callback.
        /// </summary>
        private bool m_RefersToOurTable = false;

        /// <summary>
        /// Cleared at the start of each ExpandWildcard and set once any column of the original
        /// table is rewritten. While it stays false, the expansion text is discarded.
        /// </summary>
        private bool m_ExpansionIsRequired = false;
        /// <summary>
        /// True when the two new object names match, compared lowercased if either name is
        /// case-insensitive. An unaliased reference then gets suffixes so its two aliases can
        /// differ.
        /// </summary>
        private readonly bool m_NamesAreTheSame;

        /// <summary>
        /// Names that differ only by case collapse into one entry when matching is
        /// case-insensitive.
        /// </summary>
        private HashSet<string> ColumnSet(IEnumerable<string> columns, params HashSet<string>[] couldClashWith)
        {
            HashSet<string> hs = new HashSet<string>();
            
            foreach (string s in columns)
            {
                string cs = CaseString(s);
                hs.Add(cs);
            }
            return hs;
        }

        /// <summary>
        /// What join type to use
        /// </summary>
        public SplitTableJoinType JoinType { get; set; } = SplitTableJoinType.LeftJoin;

        /// <summary>
        /// What suffix to add to matches to the left table
        /// </summary>
        public string LeftAliasSuffix { get; set; } = "Left";

        /// <summary>
        /// What suffix to add to matches to the right table
        /// </summary>
        public string RightAliasSuffix { get; set; } = "Right";

        public SplitTableRefactoring(KeyValue options, ISqlObject originalTable, ISqlObject leftTableName, ISqlObject rightTableName, ICollection<string> leftColumns, ICollection<string> rightColumns, ICollection<string> sharedColumns, bool caseSensitive) : base(options)
        {
            // Preconditions: at least one shared column is needed to join on, and both new tables
            // must name a concrete object. Otherwise an ArgumentException is thrown.
            if (sharedColumns.Count <= 0)
                throw new ArgumentException("No shared columns specified", nameof(sharedColumns));
            if (leftTableName.Object == null)
                throw new ArgumentException("Left table object does not specify a concrete SQL object (table split cannot use a derived object as a new table)", nameof(leftTableName));
            if (rightTableName.Object == null)
                throw new ArgumentException("Right table object does not specify a concrete SQL object (table split cannot use a derived object as a new table)", nameof(rightTableName));

            m_OriginalTable = originalTable;
            m_LeftTable = leftTableName;
            m_RightTable = rightTableName;

            // m_CaseSensitive must be set before ColumnSet runs, because ColumnSet normalises
            // through CaseString.
            m_CaseSensitive = caseSensitive;
            m_LeftColumns = ColumnSet(leftColumns);
            m_RightColumns = ColumnSet(rightColumns, m_LeftColumns);
            m_SharedColumns = ColumnSet(sharedColumns, m_LeftColumns, m_RightColumns);
            m_JoinColumns = m_SharedColumns;
            
            string lefts = leftTableName.Object;
            string rights = rightTableName.Object;

            // If either name is case-insensitive, both are lowercased with their own table's
            // culture before comparing.
            if ((!leftTableName.CaseSensitive) || (!rightTableName.CaseSensitive))
            {
                lefts = lefts.ToLower(leftTableName.Culture);
                rights = rights.ToLower(rightTableName.Culture);
            }
            m_NamesAreTheSame = lefts.Equals(rights);

            // With short names, the suffixes embed the new table names. For left Cust and right
            // Addr, an alias c becomes c_Cust and c_Addr; longer names keep the default suffixes
            // Left and Right.
            if ((leftTableName.Object.Length <= 8) && (rightTableName.Object.Length <= 8))
            {
                LeftAliasSuffix = "_" + leftTableName.Object;
                RightAliasSuffix = "_" + rightTableName.Object;
            }
        }

        /// <summary>
        /// Which side to bias shared columns to
        /// </summary>
        public SplitTableBiasType Bias { get; set; }

        /// <summary>
        /// Returns null for null input, so a missing alias stays null; otherwise it lowercases with
        /// the current culture unless matching is case-sensitive.
        /// </summary>
        private string CaseString(string value)
        {
            if (value == null)
                return null;

            if (m_CaseSensitive)
                return value;
            else
                return value.ToLower();
        }

        /// <summary>
        /// Tries the suggested name, then the name plus 1, 2 and so on, until the case-normalised
        /// candidate is not a key in usedAliases. If c_Cust and c_Cust1 are taken, the result is
        /// c_Cust2. The result is not added to usedAliases.
        /// </summary>
        private string UniqueAlias(string suggestedAlias, IDictionary<string, Element> usedAliases)
        {
            int suffix = 0;

            string candidateAlias = suggestedAlias;
            while (true)
            {
                string csAlias = CaseString(candidateAlias);
                if (!usedAliases.ContainsKey(csAlias))
                    return candidateAlias;
                ++suffix;
                candidateAlias = suggestedAlias + (suffix.ToString());
            }
        }

        /// <summary>
        /// Must run before any EnterNode or RefactorNode call; it starts a fresh stack and an empty
        /// top-level state.
        /// </summary>
        protected internal override void Reset()
        {
            m_StateStack = new Stack<SplitState>();
            m_CurrentState = new SplitState();
        }

        /// <summary>
        /// Scans one table list, marking the current state as using the original table and choosing
        /// left and right aliases for each entry that resolves to it. The other aliases in the list
        /// are collected only so the new names avoid them.
        /// </summary>
        private void UpdateAliasState(IEnumerable<Property> tables, Element listNode)
        {
            IDictionary<string, Element> usedAliases = new Dictionary<string, Element>();
            IDictionary<string, TableAlias> ourTables = new Dictionary<string, TableAlias>();
            foreach (TableAliasProperty taProp in tables)
            {
                string csAlias = CaseString(taProp.Alias);
                if (csAlias != null)
                {
                    Element tabRef = (Element)listNode.ValueForProperty(taProp);
                    TableAlias ta = tabRef as TableAlias;
                    // Dictionary.Add throws if two entries in one list share a case-normalised
                    // alias.
                    usedAliases.Add(csAlias, tabRef);
                    if (ta != null)
                        if (ta.AliasedElement is Name objRef)
                        {
                            ISqlObject sqlObj = objRef.Resolve();
                            if (sqlObj?.Equals(m_OriginalTable) == true)
                            {
                                m_CurrentState.m_TableUsed = true;
                                m_CurrentState.m_TableImported = true;
                                // If the original table appears more than once, the last entry
                                // becomes the default alias.
                                m_CurrentState.m_DefaultAlias = csAlias;
                                ourTables.Add(csAlias, ta);
                            }
                        }
                }
            }

            // When this list does not use the table, the state keeps the dictionaries it
            // inherited.
            if (!m_CurrentState.m_TableUsed)
                return;

            // Copying before writing keeps the new aliases out of the parent state, which still
            // holds the original dictionaries.
            m_CurrentState.m_LeftAlias = new Dictionary<string, string>(m_CurrentState.m_LeftAlias);
            m_CurrentState.m_RightAlias = new Dictionary<string, string>(m_CurrentState.m_RightAlias);
            foreach (KeyValuePair<string, TableAlias> pair in ourTables)
            {
                string csAlias = pair.Key;
                TableAlias ta = pair.Value;
                // The candidate is the bare new table name, unless the entry has an explicit alias
                // (alias plus suffix) or the two new names match (name plus suffix). For FROM
                // Orders o with suffix _OrdA, the left candidate is o_OrdA.
                string leftAlias = m_LeftTable.Object;
                string rightAlias = m_RightTable.Object;

                if (ta.AliasedTo != null)
                {
                    leftAlias = ta.AliasedTo + LeftAliasSuffix;
                    rightAlias = ta.AliasedTo + RightAliasSuffix;
                }
                else if (m_NamesAreTheSame)
                {
                    leftAlias = m_LeftTable.Object + LeftAliasSuffix;
                    rightAlias = m_RightTable.Object + RightAliasSuffix;
                }
                // The entry being replaced is dropped from usedAliases, so its own name can be
                // reused. It stays dropped for later entries.
                usedAliases.Remove(csAlias);
                leftAlias = UniqueAlias(leftAlias, usedAliases);
                rightAlias = UniqueAlias(rightAlias, usedAliases);
                m_CurrentState.m_LeftAlias[csAlias] = leftAlias;
                m_CurrentState.m_RightAlias[csAlias] = rightAlias;
            }
        }

        /// <summary>
        /// Opens a new alias scope for INSERT, UPDATE and DELETE statements and for each SELECT
        /// with a list. It returns false only for a FROM-table alias that is not a plain object
        /// name.
        /// </summary>
        protected internal override bool EnterNode(Element astNode)
        {
            Select select = astNode as Select;
            Insert insert = astNode as Insert;
            Update update = astNode as Update;
            Delete delete = astNode as Delete;
            
            if (null != insert || null != update || null != delete)
            {
                // The new state inherits the parent's alias maps and default alias. It counts the
                // table as imported if the parent imported or used it.
                m_StateStack.Push(m_CurrentState);
                SplitState currentState = m_CurrentState;
                m_CurrentState = new SplitState();
                m_CurrentState.m_LeftAlias = currentState.m_LeftAlias;
                m_CurrentState.m_RightAlias = currentState.m_RightAlias;
                m_CurrentState.m_DefaultAlias = currentState.m_DefaultAlias;
                m_CurrentState.m_LastSelect = select;
                m_CurrentState.m_TableImported = currentState.m_TableImported || currentState.m_TableUsed;
                ICollection<Property> tables;
                Element parentNode;
                if (null != insert)
                {
                    parentNode = insert.Columns;
                    // An INSERT without a column list returns with the new state pushed, but no
                    // aliases are added.
                    if (parentNode == null)
                        return true;
                    tables = insert.Columns.PropertiesInGroup(typeof(TableAliasProperty), false);
                }
                else if (null != delete)
                {
                    parentNode = delete.DeleteWhat;
                    tables = delete.DeleteWhat.PropertiesInGroup(typeof(TableAliasProperty), false);
                }
                else
                {
                    parentNode = update.SetList;
                    tables = update.SetList.PropertiesInGroup(typeof(TableAliasProperty), false);
                }
                UpdateAliasState(tables, parentNode);
            }

            // Same scope setup as above, with the SELECT recorded so that wildcards in it can be
            // expanded.
            if ((select != null) && (select.List != null))
            {
                m_StateStack.Push(m_CurrentState);
                SplitState currentState = m_CurrentState;
                m_CurrentState = new SplitState();
                m_CurrentState.m_LeftAlias = currentState.m_LeftAlias;
                m_CurrentState.m_RightAlias = currentState.m_RightAlias;
                m_CurrentState.m_DefaultAlias = currentState.m_DefaultAlias;
                m_CurrentState.m_LastSelect = select;
                m_CurrentState.m_TableImported = currentState.m_TableImported || currentState.m_TableUsed;

                ICollection<Property> tables = select.List.PropertiesInGroup(typeof(TableAliasProperty), false);
                UpdateAliasState(tables, select.List);
                return true;
            }
            // A FROM entry aliasing something other than an object name, such as a derived table,
            // gives false here.
            if (astNode is TableAlias && astNode.Parent is FromTable)
            {
                TableAlias ta = astNode as TableAlias;
                if (ta.AliasedElement == null || ta.AliasedElement.Type != ASTParser.StructureParserTokenTypes.ObjectName)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Joins components with dots, skipping the text of null components but not their dot, then
        /// trims only leading dots. For (null, "col"): "..col" becomes col; for ("s", "t"): ".s.t"
        /// becomes s.t.
        /// </summary>
        private string ObjectName(params string[] components)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (var comp in components)
            {
                sb.Append(".");
                if (comp != null)
                    sb.Append(Name.QuoteIdentifier(comp, QuotingStyle.Automatic, !DelimitIdentifiers));
            }
            int start = 0;
            while ((start < sb.Length) && (sb[start] == '.'))
                ++start;
            return sb.ToString(start, sb.Length - start);



        }

        /// <summary>
        /// Formats one side of the join as [schema.]object [AS alias][ WITH (hints)].
        /// </summary>
        private string TableString(Name oldName, ISqlObject oldTable, ISqlObject table, string alias, Element tableHints)
        {
            StringBuilder output = new StringBuilder();
            string schema = null;
            // The schema is written only if the original reference named one or the new table's
            // schema differs from the original's.
            if ((oldName.Schema != null) || (!oldTable.Schema.Equals(table.Schema)))
                schema = table.Schema;
            output.Append(ObjectName(schema, table.Object));
            // AS is left out when the alias equals the object name exactly, which is the case for
            // an unaliased, unsuffixed reference.
            if ((alias != null) && (!alias.Equals(table.Object)))
            {
                output.Append(" AS ");
                output.Append(Name.QuoteIdentifier(alias, QuotingStyle.Automatic, !DelimitIdentifiers));
            }
            output.Append(OutputHints(tableHints));
            return output.ToString();
        }

        private string TableForColumn(Name columnName)
        {
            string tableAlias = columnName.Object;
            string column = columnName.ColumnName;
            return TableForColumn(tableAlias, column);
        }

        /// <summary>
        /// A column defaults to the left side. It goes right when it is in the right set, and a
        /// shared column follows Bias, left only for Left. Later checks override earlier ones, and
        /// unknown columns go left. For Phone in the right set with alias o, the result is
        /// m_RightAlias["o"].
        /// </summary>
        private string TableForColumn(string tableAlias, string column)
        {
            string csColumn = CaseString(column);

            bool isLeft = true;

            if (m_LeftColumns.Contains(csColumn))
                isLeft = true;// choose left

            if (m_RightColumns.Contains(csColumn))
                isLeft = false;// choose right

            if (m_SharedColumns.Contains(csColumn))
                isLeft = (Bias == SplitTableBiasType.Left);
            
            // An unqualified column falls back to the scope's default alias.
            tableAlias = CaseString(tableAlias);
            if (tableAlias == null)
                tableAlias = CaseString(m_CurrentState.m_DefaultAlias);

            string tab;
            // The indexer throws KeyNotFoundException if the alias is not mapped in the current
            // state.
            if (isLeft)
                tab = m_CurrentState.m_LeftAlias[tableAlias];
            else
                tab = m_CurrentState.m_RightAlias[tableAlias];
            return tab;
        }

        /// <summary>
        /// Shared columns exist in both joined tables, so an unqualified reference to one would
        /// become ambiguous and must be qualified.
        /// </summary>
        private bool MustQualify(string columnName)
        {
            string csColumn = CaseString(columnName);

            return m_SharedColumns.Contains(csColumn);
        }
        
        /// <summary>
        /// Runs the wildcard expander with this class's table and column callbacks. It returns the
        /// expanded list only if some column of the original table was rewritten; otherwise it
        /// returns null and the wildcard stays as written.
        /// </summary>
        private string ExpandWildcard(Name restrict, Select select)
        {
            ExpandWildcard ew = new ExpandWildcard(restrict, select, m_CaseSensitive, DelimitIdentifiers);
            ew.ExpandingTable += ExpandTable;
            ew.ExpandingColumn += ExpandColumn;
            m_ExpansionIsRequired = false;
            string output;
            ISqlObject failedObject;
            if (!ew.PerformExpansion(out output, out failedObject))
            {
                // The warning names the failing object as [schema.]object, or as "a derived
                // object" when it has no object name.
                string text = "";
                if ((failedObject.Object != null) && (failedObject.Object != String.Empty))
                {
                    if (failedObject.Schema != String.Empty)
                        text = Name.QuoteIdentifier(failedObject.Schema, QuotingStyle.Automatic, !DelimitIdentifiers) + ".";
                    text += Name.QuoteIdentifier(failedObject.Object, QuotingStyle.Automatic, !DelimitIdentifiers);
                }
                else
                    text = "a derived object";
                AddProblem(new CouldNotExpandWildcardWarning(text));
            }
                

            if (m_ExpansionIsRequired)
                return output;
            return null;
        }

        /// <summary>
        /// For a column of the original table with a known alias, returns "sideAlias.column" and
        /// marks the expansion as needed. Returning null covers every other column.
        /// </summary>
        private string ExpandColumn(TableAliasProperty table, Element aliasedTo, string column)
        {
            if (m_RefersToOurTable && table.Alias != null)
            {
                m_ExpansionIsRequired = true;
                return ObjectName(TableForColumn(table.Alias, column), column);
            }
            return null;
        }

        /// <summary>
        /// Decides whether the table about to be expanded is the original one. It looks up its
        /// explicit alias, or else its object name, in the current left-alias map, which also holds
        /// aliases inherited from outer scopes.
        /// </summary>
        private void ExpandTable(TableAliasProperty table, Element aliasedTo)
        {
            TableAlias ta = aliasedTo as TableAlias;
            m_RefersToOurTable = false;
            if (ta != null)
            {
                string cptable = null;
                if (ta.AliasedTo != null)
                    cptable = CaseString(ta.AliasedTo);
                else if (ta.AliasedElement is Name n)
                    cptable = CaseString(n.Object);

                if (cptable != null)
                {
                    if (m_CurrentState.m_LeftAlias.ContainsKey(cptable))
                        m_RefersToOurTable = true;
                }
            }
        }

        /// <summary>
        /// Format a table hints string
        /// </summary>
        /// <param name="tableHints">Actually contains the table hints</param>
        /// <returns>A SQL fragment for the table hints</returns>
        private string OutputHints(Element tableHints)
        {
            // Returns "" unless the hint node has a child that itself has children; those
            // grandchildren are the individual hints.
            if ((tableHints == null) || (tableHints.getFirstChild() == null) || (tableHints.getFirstChild().getFirstChild() == null))
                return "";
            
            StringBuilder sb = new StringBuilder(" WITH (");
            bool started = false;
            // Hints are comma-separated and index hints are wrapped, e.g. " WITH (NOLOCK,
            // INDEX(ix1))".
            foreach (var hint in tableHints.getFirstChild().GetChildren())
            {
                if (started)
                    sb.Append(", ");
                if (hint.Type == ASTParser.StructureParserTokenTypes.IndexHint)
                {
                    sb.Append("INDEX(");
                    sb.Append(hint.getFirstChild().getText());
                    sb.Append(")");
                }
                else
                    sb.Append(hint.getText());
                started = true;
            }
            sb.Append(")");
            return sb.ToString();
        }

        /// <summary>
        /// Setting normalises case like the column sets, and it affects ON clauses built
        /// afterwards.
        /// </summary>
        public ICollection<string> JoinColumns
        {
            get => m_JoinColumns;
            set => m_JoinColumns = ColumnSet(value);
        }

        /// <summary>
        /// Returns replacement text for a node, or null to leave it unchanged. It handles column
        /// names and wildcards that resolve to the original table, bare * lists, and aliased FROM
        /// entries. Any other reference to the table only gets a warning.
        /// </summary>
        protected internal override string RefactorNode(Element astNode)
        {
            if (astNode.Type == ASTParser.StructureParserTokenTypes.ColumnName)
            {
                // Columns are rewritten only in scopes where the original table is in use or
                // inherited.
                if (m_CurrentState.m_TableImported || m_CurrentState.m_TableUsed)
                {
                    Name objRef = (Name)astNode;
                    ISqlObject sqlObj = objRef.Resolve();
                    
                    if (sqlObj?.Equals(m_OriginalTable) == true)
                    {
                        if (objRef.Wildcard)
                        {
                            // This is a non-object qualified wildcard; we can only split
                            // these down if they are not wildcards inside counts

                            if (astNode.Parent.Type == ASTParser.StructureParserTokenTypes.Parameters)
                                return null;
                            
                            // A wildcard qualified by the original table is expanded only for that
                            // table's columns.
                            return ExpandWildcard(objRef, m_CurrentState.m_LastSelect);
                        }

                        string column = objRef.ColumnName;
                        string tableAlias = null;
                        
                        // A column is qualified if it was written qualified or it is shared. With
                        // alias o, o.Phone becomes o_Addr.Phone, a shared Id becomes the Bias
                        // side's alias, and a bare left-only Name stays unqualified.
                        if ((objRef.Object != null) || MustQualify(column))
                            tableAlias = TableForColumn(objRef);
                        return ObjectName(tableAlias, column);
                    }
                }
            }
            
            // A bare * outside function parameters is expanded across the whole SELECT;
            // ExpandWildcard returns null if none of its columns belong to the original table.
            if (astNode.Type == ASTParser.StructureParserTokenTypes.Everything && (astNode.Parent.Type != ASTParser.StructureParserTokenTypes.Parameters) && !(astNode.Parent is Name))
            {
                    return ExpandWildcard(null, m_CurrentState.m_LastSelect);
                }

            // This bit of code is a little more obtuse.  The idea is that we want to rewrite
            // [OurTable] -> ([OurTable_Left] LEFT JOIN..
            //   or
            // [OurTable] AS [Table] -> ([OurTable_Left] AS [Table_Left] LEFT JOIN...
            // (or suitable alterations for schema)
            //
            // First step is to determine if the element is a from-table element

            FromTable ft = astNode as FromTable;
            // fromHints is applied to both halves of the join.
            TableAlias fromAlias = null;
            Element fromHints = null;
            if (ft != null)
            {
                fromAlias = ft.Alias;
                fromHints = ft.TableHints;
            }

            // Now see if there's an alias which is an object name
            if (fromAlias != null)
            {
                if (fromAlias.AliasedElement is Name sn)
                {
                    // So if this also resolves to our original table...
                    ISqlObject match = sn.Resolve();
                    // Only FROM entries resolving to the original table become joins; any other
                    // aliased FROM entry is left alone, via the null below.
                    if (match?.Equals(m_OriginalTable) == true)
                    {
                        // ... then we know we have to rewrite it.

                        StringBuilder sb = new StringBuilder();
                        // The alias maps are keyed by the explicit alias, or else by the original
                        // object name.
                        string aliasedTo = fromAlias.AliasedTo ?? match.Object;

                        string aliasNameLeft = m_CurrentState.m_LeftAlias[CaseString(aliasedTo)];
                        string aliasNameRight = m_CurrentState.m_RightAlias[CaseString(aliasedTo)];

                        sb.Append("(");
                        sb.Append(TableString(sn, match, m_LeftTable, aliasNameLeft, fromHints));
                        // The output looks like (OrdA AS o_OrdA LEFT OUTER JOIN OrdB AS o_OrdB ON
                        // o_OrdA.id=o_OrdB.id).
                        switch (JoinType)
                        {
                            case SplitTableJoinType.LeftJoin:
                                sb.Append(" LEFT OUTER JOIN ");
                                break;
                            case SplitTableJoinType.RightJoin:
                                sb.Append(" RIGHT OUTER JOIN ");
                                break;
                            case SplitTableJoinType.FullJoin:
                                sb.Append(" FULL OUTER JOIN ");
                                break;
                            case SplitTableJoinType.InnerJoin:
                                sb.Append(" INNER JOIN ");
                                break;
                        }
                        sb.Append(TableString(sn, match, m_RightTable, aliasNameRight, fromHints));
                        sb.Append(" ON ");
                        
                        string leftQ = Name.QuoteIdentifier(aliasNameLeft, QuotingStyle.Automatic, !DelimitIdentifiers);
                        string rightQ = Name.QuoteIdentifier(aliasNameRight, QuotingStyle.Automatic, !DelimitIdentifiers);
                        bool first = true;
                        // One equality per join column, joined by AND. The names come from the
                        // normalised set, so they are lowercased under case-insensitive matching.
                        foreach (string joinColumn in m_JoinColumns)
                        {
                            if (!first)
                                sb.Append(" AND ");
                            string joinCol = Name.QuoteIdentifier(joinColumn, QuotingStyle.Automatic, !DelimitIdentifiers);
                            sb.Append(leftQ);
                            sb.Append(".");
                            sb.Append(joinCol);
                            sb.Append("=");
                            sb.Append(rightQ);
                            sb.Append(".");
                            sb.Append(joinCol);
                            first = false;
                        }
                        sb.Append(")");
                        return sb.ToString();
                        
                    }
                }
                return null;
            }
            

            // Some of these contexts do not permit us to rewrite table splitting 
            // (NB table split will not split DELETE FROM commands; in other contexts
            // DELETE FROM will break because it cannot be doubled up with an alias)

            // We now determine if there's a bare reference in a place which will break
            // if the table name is changed.  

            if (astNode is TableAlias alias)
                if (alias.AliasedElement is Name objSchema)
                    if (objSchema.Resolve()?.Equals(m_OriginalTable) == true)
                    {
                        // Builds schema.object for the warning text, or just object when there is
                        // no schema.
                        string tableName = "";
                        if (m_OriginalTable.Schema != null)
                            tableName += "." + Name.QuoteIdentifier(m_OriginalTable.Schema, QuotingStyle.Automatic, !DelimitIdentifiers);

                        tableName += "." + Name.QuoteIdentifier(m_OriginalTable.Object, QuotingStyle.Automatic, !DelimitIdentifiers);
                        
                        // Trim off leading '.'
                        if (tableName.Length > 0)
                            tableName = tableName.Substring(1);

                        // The parent statement type decides the warning text; an unrecognised
                        // context gets the generic message.
                        switch (astNode.Parent.Type)
                        {
                            case ASTParser.StructureParserTokenTypes.UpdateStatement:
                                AddProblem(new UnsplittableTableReferenceWarning(tableName, "The table {0} is used as the target for an UPDATE statement, which cannot be automatically rewritten by this tool."));
                                break;
                            case ASTParser.StructureParserTokenTypes.DeleteStatement:
                                AddProblem(new UnsplittableTableReferenceWarning(tableName, "The table {0} is used as the target for a DELETE statement, which cannot be automatically rewritten by this tool."));
                                break;
                            case ASTParser.StructureParserTokenTypes.InsertStatement:
                                AddProblem(new UnsplittableTableReferenceWarning(tableName, "The table {0} is used as the target for an INSERT statement, which cannot be automatically rewritten by this tool."));
                                break;
                            default:
                                AddProblem(new UnsplittableTableReferenceWarning(tableName));
                                break;
                        }
                    }
                
            
            return null; // Return null to indicate something we don't want to touch here.
        }
    }
}

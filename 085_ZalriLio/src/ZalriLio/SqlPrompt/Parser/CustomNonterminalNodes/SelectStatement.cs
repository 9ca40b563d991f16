/*
 * Parse-tree node for a SELECT statement that acts both as a table-valued type and as an alias
 * scope for completion lookups. Sources registered through RegisterFromSource are flattened by
 * Expand into one list of wildcard columns. Expand also points each matching table alias, and any
 * empty-named alias in scope, at its source. BuildColumns then walks the select list to derive the
 * statement's output columns, expanding star items and naming aliased or unresolved items by
 * position. Alias lookups fall back to the nearest enclosing IAliasScope, and Columns and
 * Candidates are rebuilt on every read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Parser.Parser_Candidates;
using ZalriLio.SqlPrompt.Parser.CustomNodes;

namespace ZalriLio.SqlPrompt.Parser.CustomNonterminalNodes
{
    public class SelectStatement : NonTerminalNode, ITableDataType, IAliasScope, CustomNodes.IScopeContributor
    {
        /// <summary>
        /// Node type compared against select-list nodes to recognise a star, both for a bare star
        /// item and for a table-qualified star.
        /// </summary>
        private const int StarTokenType = 7;

        /// <summary>
        /// Aliases defined in this statement, keyed case-insensitively.
        /// </summary>
        private readonly IDictionary<string, ICandidate> aliases = new Dictionary<string, ICandidate>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Output columns from the last BuildColumns run; the same list object is cleared and
        /// refilled in place, so a caller holding it sees the next rebuild.
        /// </summary>
        private List<IColumnCandidate> columns = new List<IColumnCandidate>();

        private readonly List<ITableDataType> fromSources = new List<ITableDataType>();

        /// <summary>
        /// Set while BuildColumns runs; a nested call during that time returns the partly built
        /// list instead of clearing it again.
        /// </summary>
        private bool expandSources;

        private ICandidateMultiType<ICandidate> candidates;

        private IList<IColumnCandidate> expandedColumns = new List<IColumnCandidate>();

        public SelectStatement(int nt, ITreeNode parent, int parentState, SqlGrammar grammar)
            : base(nt, parent, parentState, grammar)
        {
        }

        /// <summary>
        /// Returns true when the node is the SELECT keyword or has a select list, TOP, ORDER BY or
        /// GROUP BY clause ancestor.
        /// </summary>
        public bool ShowColumnPicker(ITreeNode node)
        {
            if (node.NodeType == Grammar.Tokens.NamesToValues["SELECT"])
                return true;

            int selectClauseID = Grammar.GrammarPrimitives.Nonterminals("selectlist").GrammarElementID;
            int topClauseID = Grammar.GrammarPrimitives.Nonterminals("topclause").GrammarElementID;
            int orderByClauseID = Grammar.GrammarPrimitives.Nonterminals("orderbyclause").GrammarElementID;
            int groupByClauseID = Grammar.GrammarPrimitives.Nonterminals("groupbyclause").GrammarElementID;
            ITreeNode parent = NodeProcessor.GetNTAncestorOfType(node, selectClauseID, orderByClauseID,
                groupByClauseID, topClauseID);
            return parent != null;
        }

        /// <summary>
        /// Expands the sources on each call and returns the first wildcard column whose name
        /// matches exactly; unlike alias lookup the comparison is case-sensitive, and null means no
        /// match.
        /// </summary>
        public ICandidate FindScopeColumn(string name)
        {
            foreach (IColumnCandidate column in WildcardExpansion())
                if (column.Name == name)
                    return column;
            return null;
        }

        public IEnumerable<ICandidate> Aliases
        {
            get
            {
                // Yields this scope's aliases first, then those of enclosing scopes, skipping
                // empty names; a name defined at two levels appears twice.
                if (DefinedAliases != null)
                    foreach (ICandidate alias in DefinedAliases.Values)
                        if (alias.Name != "")
                            yield return alias;

                IAliasScope parent = NodeProcessor.GetAncestorOfType<IAliasScope>(Parent);
                if (parent != null)
                    foreach (ICandidate alias in parent.Aliases)
                        if (alias.Name != "")
                            yield return alias;
            }
        }

        /// <summary>
        /// Looks the name up here first, then recursively in the nearest enclosing IAliasScope, so
        /// an inner alias hides an outer one of the same name.
        /// </summary>
        public ICandidate FindTBVAlias(string name)
        {
            if (aliases == null)
                return null;

            ICandidate alias = null;
            if (aliases.TryGetValue(name, out alias))
                return alias;

            IAliasScope parent = NodeProcessor.GetAncestorOfType<IAliasScope>(Parent);
            if (parent != null)
                return parent.FindTBVAlias(name);

            return null;
        }

        /// <summary>
        /// A name already present, in any letter case, is ignored, so the first candidate wins.
        /// </summary>
        public void AddAlias(string name, TBVAliasCandidate cand)
        {
            if (!aliases.ContainsKey(name))
                aliases.Add(name, cand);
        }

        public IDictionary<string, ICandidate> DefinedAliases
        {
            get
            {
                return aliases;
            }
        }

        public string TypeName
        {
            get
            {
                return "SelectStatement";
            }
        }
        public bool IsScalar
        {
            get
            {
                return false;
            }

        }

        public bool IsTableValued
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Sources are only appended, and Expand emits their columns in registration order.
        /// </summary>
        public void RegisterFromSource(ITableDataType source)
        {
            fromSources.Add(source);
        }

        private void UpdateColumns()
        {
            BuildColumns(false);
        }

        /// <summary>
        /// Rebuilds the output column list from the select list; includeUnknown adds placeholder
        /// columns for items that cannot be resolved, while the Columns property passes false and
        /// leaves them out.
        /// </summary>
        internal IList<IColumnCandidate> BuildColumns (bool includeUnknown)
        {
            if (this.expandSources)
                return columns;

            this.expandSources = true;

            columns.Clear();
            ITreeNode selectList = ChildByName("selectlist");
            if (selectList != null)
            {
                selectList = selectList.LastChild; //first child is a comment node

                short idx = 1;

                // Items are reached from LastChild through Sibling links, and the Reverse at the
                // end turns the collected columns round, so the order built here is the opposite
                // of the final one.
                for (; selectList != null; selectList = selectList.Sibling)
                {
                    // Only children with a negative node type are treated as select items.
                    if (selectList.NodeType < 0)
                    {
                        if (selectList.LastChild.NodeType == StarTokenType)
                        {
                            // Sorting by descending ColumnIndex means that after the final Reverse
                            // the star's columns come out in ascending order: indices 0, 1, 2 are
                            // added as 2, 1, 0 and end as 0, 1, 2.
                            List<IColumnCandidate> expandedWildcard = new List<IColumnCandidate>(WildcardExpansion());
                            expandedWildcard.Sort(ReverseColumnIndexCompare);
                            foreach (IColumnCandidate column in expandedWildcard)
                                columns.Add(new ScriptedColumnCandidate(column, this, column.ColumnIndex));
                        }

                        ITreeNode current = selectList.LastChild;
                        string name;

                        // An aliased item is named by its alias and takes the next position
                        // number, whatever its expression resolves to.
                        if (GetAliasedColumnName(current, out name))
                        {
                            columns.Add(new ScriptedColumnCandidate(name, idx++, this, null, 0));
                        }
                        else if (current.IsNamed("expression"))
                        {
                            ITreeNode leaf = NodeProcessor.GetLeafLastChild(current);
                            if (leaf.Parent.IsNamed("columnlimitedname"))
                            {
                                // A resolved column keeps its own ColumnIndex for now; an
                                // unresolved one is added under its leaf text only when
                                // includeUnknown is set.
                                IColumnCandidate col = ((IdentifierTerminalNode)leaf).Candidate as IColumnCandidate;
                                if (col != null)
                                    columns.Add(new ScriptedColumnCandidate(col, this, col.ColumnIndex));
                                else if (includeUnknown)
                                {
                                    columns.Add(new ScriptedColumnCandidate(leaf.ToString(), idx++, this, null, 0));
                                }
                            }
                            else if (leaf.NodeType == StarTokenType && leaf.Sibling != null && leaf.Sibling.Sibling != null)
                            {
                                // table.* expression
                                IdentifierTerminalNode candidate = leaf.Sibling.Sibling.LastChild as IdentifierTerminalNode;
                                if (candidate != null)
                                {
                                    // The qualifier two siblings after the star must resolve to a
                                    // table-valued candidate; each of its columns is copied with
                                    // index 0, which the renumbering below replaces.
                                    ITableDataType table = candidate.Candidate as ITableDataType;
                                    if (table != null)
                                        foreach (IColumnCandidate column in table.Columns)
                                            columns.Add(new ScriptedColumnCandidate(column, this, 0));
                                }
                            }
                            else if (includeUnknown)
                            {
                                // Must have some unknown tokens therein
                                columns.Add(new ScriptedColumnCandidate("<unaliased column " + idx + ">", idx++, this, null, 0));
                            }
                        }
                    }
                }
            }
            // Restores source order and then renumbers every column by position, so three columns
            // end with indices 0, 1 and 2 whatever was assigned above.
            columns.Reverse();
            for (short i = 0; i < columns.Count; i++)
                columns[i].ColumnIndex = i;

            expandSources = false;
            return columns;
        }

        /// <summary>
        /// Takes the alias from the node itself when it is a columnalias, or from a columnalias two
        /// siblings away; otherwise it returns false with a null name.
        /// </summary>
        private bool GetAliasedColumnName(ITreeNode node, out string name)
        {
            ITreeNode colName = null;
            if (node.NodeType == Grammar.GrammarPrimitives.Nonterminals("columnalias").GrammarElementID)
                colName = node.LastChild;
            else if (node.Sibling != null && node.Sibling.Sibling != null &&
                node.Sibling.Sibling.NodeType == Grammar.GrammarPrimitives.Nonterminals("columnalias").GrammarElementID)
            {
                colName = node.Sibling.Sibling.LastChild;
            }

            if (colName == null)
            {
                name = null;
                return false;
            }

            name = colName.ToString();

            // If the alias is wrapped in single quotes, like 'foo', the user's intention was to name the column foo
            // E.g. name = "'Foo'", we want to strip the quotes and replace doubled-up quotes with a single quote ("Foo")
            if (name.Length >= 2 && name.StartsWith("'") && name.EndsWith("'") && name.Length == colName.Length)
                name = name.Substring(1, name.Length - 2).Replace("''", "'");

            return true;
        }

        /// <summary>
        /// Rebuilds expandedColumns from each source with a non-empty TypeName and gives the alias
        /// of that name the source as inner table if it has none yet. It then binds the nearest
        /// empty-named alias, here or in an enclosing scope, to this statement.
        /// </summary>
        public void Expand()
        {
            expandedColumns.Clear();

            foreach (ITableDataType candidate in fromSources)
            {
                if (candidate.TypeName != "")
                {
                    foreach (IColumnCandidate cand in candidate.Columns)
                        expandedColumns.Add(cand);

                    if (aliases.ContainsKey(candidate.TypeName))
                    {
                        TBVAliasCandidate alias = aliases[candidate.TypeName] as TBVAliasCandidate;
                        if (alias.InnerTable == null)
                            alias.InnerTable = candidate;
                    }
                }
            }
            //Empty Aliases are used for subselects aliased after they have been parsed.
            TBVAliasCandidate emptyAlias = FindTBVAlias("") as TBVAliasCandidate;
            if (emptyAlias != null)
            {
                if (emptyAlias.InnerTable == null)
                    emptyAlias.InnerTable = this;
            }
        }

        /// <summary>
        /// Each call re-runs Expand and returns the same list object, now reflecting the current
        /// sources.
        /// </summary>
        public IEnumerable<IColumnCandidate> WildcardExpansion()
        {
            Expand();
            return expandedColumns;
        }

        public IList<IColumnCandidate> Columns
        {
            get
            {
                UpdateColumns();
                return columns;
            }
        }

        /// <summary>
        /// Appends to the cached list, which the next BuildColumns clears, so an added column lasts
        /// only until Columns is read again.
        /// </summary>
        public void AddColumn(IColumnCandidate columnCandidate)
        {
            if (columns == null)
                columns = new List<IColumnCandidate>();
            columns.Add(columnCandidate);
        }

        /// <summary>
        /// Builds a fresh list from the wildcard columns, dropping repeats through the set before
        /// keying each column by name.
        /// </summary>
        private void UpdateCandidates()
        {
            candidates = new CandidateMultiList<ICandidate>();

            Set<IColumnCandidate> cols = new Set<IColumnCandidate>();
            foreach (IColumnCandidate col in WildcardExpansion())
                cols.AddIfNotExists(col);
            foreach (IColumnCandidate col in cols)
                candidates.Add(col.Name, col);
        }

        /// <summary>
        /// Candidates come only from the sources, so direct additions are rejected.
        /// </summary>
        public void AddCandidate(ICandidate candidate)
        {
            throw new NotSupportedException();
        }

        public ICandidateCollection Candidates
        {
            get
            {
                UpdateCandidates();
                return candidates;
            }
        }

        public bool HasCandidatesOfType(SqlPromptObjectType type)
        {
            return type == SqlPromptObjectType.Column;
        }

        private static int ReverseColumnIndexCompare(IColumnCandidate a, IColumnCandidate b)
        {
            return b.ColumnIndex.CompareTo(a.ColumnIndex);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Globalization;

using ZalriLio.SqlPrompt.SQL;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    /// <summary>
    /// Wraps a common table expression, with columns named from the WITH header and typed from the
    /// CTE's select where they can be resolved.
    /// </summary>
    public class CteCandidate : AbstractCandidate, ITableInfo
    {
        /// <summary>
        /// AST node type of a WITH common table expression.
        /// </summary>
        private const Int32 WithCteType = 450;

        /// <summary>
        /// CTE name.
        /// </summary>
        private String m_name;

        /// <summary>
        /// List of CTE columns. Will contain an empty list if the engine is not
        /// able to determine the CTE column names. Contains candidates of 
        /// <see cref="AbstractCteColumnCandidate"/>.
        /// </summary>
        private readonly IList<ICandidate> m_columns;

        /// <summary>
        /// Mapping of column name -> candidate for efficient lookups.
        /// </summary>
        private readonly CandidateColumnMap m_map;

        /// <summary>
        /// Stays null when the WITH node has no tail, in which case ResolveColumns leaves every
        /// column untyped.
        /// </summary>
        private CteColumnUsageFinder m_columnUsageFinder;

        /// <summary>
        /// <see cref="CteCandidate"/> default constructor.
        /// </summary>
        private CteCandidate()
        {
            m_columns = new List<ICandidate>();
            m_map = new CandidateColumnMap(this);
        }

        /// <summary>
        /// Constructs a <see cref="CteCandidate"/> by name. May only be
        /// instantiated internally.
        /// </summary>
        /// <param name="name">CTE name.</param>
        internal CteCandidate(String name)
            : this()
        {
            SetName(name);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CteCandidate"/> class 
        /// using a WithCte <see cref="Element"/>.
        /// </summary>
        /// <param name="engine">Engine instance.</param>
        /// <param name="astMap">AST wrapper.</param>
        /// <param name="withCte">Well-formed WithCte element.</param>
        /// <param name="parent">Candidate parent.</param>
        internal CteCandidate(SqlPromptEngine engine, ASTMap astMap, Element withCte, ICandidateParent parent)
            : this()
        {
            if (null == withCte)
                throw new ArgumentNullException("withCte", "Cannot specify null with-alias for creating CTE candidate.");

            // The node must be the WITH CTE node type, since the child walk below assumes its
            // shape: first child WithAlias, next sibling the CTE tail.
            if (withCte.Type != WithCteType)
                throw new ArgumentOutOfRangeException("withCte", withCte.Type, String.Format("Invalid type for withCte; expecting {0} but was {1}.", WithCteType, withCte.Type));

            if (0 == withCte.getNumberOfChildren())
                throw new ArgumentException("Cannot create CTE candidate using barren WithCte node.", "withCte");

            // withCte -> withAlias -> cteTail
            Element withAlias = withCte.getFirstChild() as Element;
            // The name and header columns must be imported first; ResolveColumns pairs resolved
            // columns with these header names by position.
            ImportNameOrColumnNameAlias(withAlias);

            this.ImportColumnAliases(engine, astMap, withAlias, parent);
            this.ResolveColumns();
        }

        /// <summary>
        /// Initializes this instance of <see cref="CteCandidate"/> using the 
        /// given WithAlias <see cref="Element"/>.
        /// </summary>
        /// <param name="withAlias">Well-formed WithAlias element.</param>
        private void ImportNameOrColumnNameAlias(Element withAlias)
        {
            if (null == withAlias)
                throw new ArgumentNullException("withAlias");

            if (0 == withAlias.getNumberOfChildren())
                throw new ArgumentException("Cannot create CTE candidate using WithCte node with barren WithAlias node.", "withAlias");

            // Need to parse out name and any column names
            Element alias = (Element)withAlias.getFirstChild();

            this.SetName(alias.getText());

            // Each sibling after the name is a header column name, appended in order as an untyped
            // column.
            while (null != (alias = alias.getNextSibling() as Element))
            {
                this.AddOrInsertColumn(new UntypedCteColumnCandidate(this, alias.getText()), ColumnCount);
            }
        }

        /// <summary>
        /// Imports column aliases from the tree following the given WithAlias
        /// <see cref="Element"/> by creating a column usage finder for it.
        /// </summary>
        /// <param name="engine">Engine instance.</param>
        /// <param name="astMap">AST wrapper.</param>
        /// <param name="withAlias">Cte select statement.</param>
        /// <param name="parent">Candidate parent.</param>
        private void ImportColumnAliases(SqlPromptEngine engine, ASTMap astMap, Element withAlias, ICandidateParent parent)
        {
            // Need to parse out the column aliases
            Element withCteTail = withAlias.getNextSibling() as Element;

            // A missing or empty tail means no select to infer from, so the columns stay as the
            // header gave them.
            if (null == withCteTail || 0 == withCteTail.getNumberOfChildren())
                return;

            m_columnUsageFinder = new CteColumnUsageFinder(engine, parent, astMap, withCteTail.getFirstChild() as Element);
        }

        /// <summary>
        /// Resolves this CTE's columns using its <see cref="m_columnUsageFinder"/>
        /// instance.
        /// </summary>
        private void ResolveColumns()
        {
            if (null == m_columnUsageFinder)
                return;

            IList<ICandidate> resolvedColumns = m_columnUsageFinder.Columns;

            if (null == resolvedColumns)
                return;

            // need to point the name headers -> columns appropriately
            Int32 colIndex = 0;
            Int32 colCount = this.ColumnCount;
            Int32 resColCount = resolvedColumns.Count;

            // Pairs only as many as both lists hold; e.g. 3 header names and 2 resolved columns
            // types the first two and leaves the third untyped.
            while (colIndex < colCount && colIndex < resColCount)
            {
                ICandidate knownColumn = m_columns[colIndex];

                // Replacing by name keeps the column at its existing index, since
                // AddOrInsertColumn removes the old entry and reinserts at its former position.
                this.AddOrInsertColumn(new TypedCteColumnCandidate(this, knownColumn.Name, resolvedColumns[colIndex]));

                colIndex++;
            }
        }


        /// <summary>
        /// Gets hold of the internal column usage finder.
        /// </summary>
        internal CteColumnUsageFinder ColumnUsageFinder
        {
            get { return m_columnUsageFinder; }
        }

        /// <summary>
        /// See <see cref="ICandidate.Name"/>.
        /// </summary>
        public override String Name
        {
            get { return m_name; }
        }

        /// <summary>
        /// Sets the name on this candidate. It is important to use this method 
        /// instead of directly setting the internal member, as other internal
        /// members rely on this state.
        /// </summary>
        /// <param name="name">Name.</param>
        private void SetName(String name)
        {
            if (null == name)
                throw new ArgumentNullException("name", "Cannot create CTE with null name.");

            // Stored in normalized form so that Name and CompletionText match what lookups expect.
            m_name = SimpleObjectName.Create(name);
        }

        /// <summary>
        /// See <see cref="ICandidate.HasOwner"/>.
        /// </summary>
        public override Boolean HasOwner
        {
            get { return false; }
        }

        /// <summary>
        /// See <see cref="ICandidate.Owner"/>.
        /// </summary>
        public override String Owner
        {
            get { return null; }
        }

        /// <summary>
        /// See <see cref="ICandidate.CompletionName"/>.
        /// </summary>
        public override String CompletionName
        {
            get { return this.Name; }
        }

        /// <summary>
        /// See <see cref="ICandidate.CompletionText"/>.
        /// </summary>
        public override String CompletionText
        {
            get { return this.m_name; }
        }

        /// <summary>
        /// See <see cref="ICandidate.ObjectType"/>.
        /// </summary>
        public override SqlPromptObjectType ObjectType
        {
            get { return SqlPromptObjectType.Cte; }
        }

        /// <summary>
        /// See <see cref="ICandidate.SystemObject"/>.
        /// </summary>
        public override Boolean IsSystemObject
        {
            get { return false; }
        }

        /// <summary>
        /// Gets whether this CTE candidate is derived; always false.
        /// </summary>
        public Boolean IsDerived
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the count of the columns contained within this instance.
        /// </summary>
        public Int32 ColumnCount
        {
            get { return m_columns.Count; }
        }

        /// <summary>
        /// Gets the table columns as an ordered list of <see cref="ICandidate"/>.
        /// </summary>
        public IList<ICandidate> Columns
        {
            get { return m_columns; }
        }

        /// <summary>
        /// Indexed getter into <see cref="ICandidate"/> instances given a well-formed
        /// name. Cannot set columns using index.
        /// </summary>
        /// <param name="name">Column name index (case insensitive).</param>
        /// <returns>Indexed candidate, or null if not found.</returns>
        public ICandidate this[String name]
        {
            get { return m_map.Lookup(name); }
        }

        /// <summary>
        /// Removes the current column map.
        /// </summary>
        public void NukeColumnMap()
        {
            m_map.Nuke();
        }

        /// <summary>
        /// Removes the column at the given <paramref name="name"/> from this 
        /// table specialty candidate and returns its former index.
        /// </summary>
        /// <param name="name">Column name to remove.</param>
        /// <returns>Index or former column index.</returns>
        internal Int32 RemoveColumn(String name)
        {
            // Returns -1 when the name is null or no column matches; the map lookup runs first so
            // the scan happens only when the name is present.
            if (null != name)
            {
                ICandidate column = this[name];

                if (null != column)
                {
                    // Matches case-insensitively under the current UI culture, in keeping with the
                    // case-insensitive indexer.
                    StringComparer colNameComparer = StringComparer.Create(CultureInfo.CurrentUICulture, true);

                    for (Int32 colIndex = m_columns.Count - 1; colIndex >= 0; colIndex--)
                    {
                        // Every entry is assumed to be an AbstractCteColumnCandidate; any other
                        // ICandidate in m_columns would make this cast throw.
                        if (0 == colNameComparer.Compare(name, ((AbstractCteColumnCandidate)m_columns[colIndex]).ColumnName))
                        {
                            m_columns.RemoveAt(colIndex);
                            // The name map is cleared after every change to m_columns so that
                            // lookups never return a removed or stale column.
                            NukeColumnMap();

                            return colIndex;
                        }
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Adds or inserts the given column at the given index.
        /// </summary>
        /// <param name="column">Column to add or insert.</param>
        /// <param name="columnIndex">0-based column index; an index at or past
        /// the end of the column list appends.</param>
        private void AddOrInsertColumn(AbstractCteColumnCandidate column, Int32 columnIndex)
        {
            // An index at or past the end appends; e.g. with 2 columns, index 5 adds at position
            // 2.
            if (columnIndex < m_columns.Count)
                m_columns.Insert(columnIndex, column);
            else
                m_columns.Add(column);

            NukeColumnMap();
        }

        /// <summary>
        /// Ensures that the column does not exist, then adds the candidate. 
        /// </summary>
        /// <param name="column">Column candidate to add, or non-op if null.</param>
        internal void AddOrInsertColumn(AbstractCteColumnCandidate column)
        {
            // Null columns and columns with a null name are silently ignored.
            if (null == column)
                return;

            // we force column uniqueness in Cte columns
            String colName = column.Name;

            if (null != colName)
            {
                // Enforces unique names: a column with an existing name takes over that column's
                // slot instead of being added twice.
                Int32 colIndex = RemoveColumn(colName);

                AddOrInsertColumn(column, ((colIndex < 0) ? ColumnCount : colIndex));
            }
        }

        #region ITableInfo members

        /// <summary>
        /// Gets whether the CTE has an underlying SQL Compare table construct or not.
        /// </summary>
        public Boolean HasDalbeBexTable
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the underlying SQL Compare table construct, if present.
        /// </summary>
        public ViewTableSuperClass DalbeBexTable
        {
            get { return null; }
        }

        /// <summary>
        /// See <see cref="ITableInfo.IsTemporary"/>.
        /// </summary>
        public Boolean IsTemporary
        {
            get { return TemporaryTableHelpers.IsTemporaryTable(this); }
        }

        /// <summary>
        /// See <see cref="ITableInfo.IsGlobalTemporary"/>.
        /// </summary>
        public Boolean IsGlobalTemporary
        {
            get { return TemporaryTableHelpers.IsGlobalTemporaryTable(this); }
        }

        #endregion // ITableInfo members
    }
}

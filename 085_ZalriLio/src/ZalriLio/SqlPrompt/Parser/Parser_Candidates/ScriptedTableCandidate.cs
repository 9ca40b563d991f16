/*
 * Supplies table-shaped completion candidates whose columns come either from an inner table type
 * or from columns added one by one. ScriptedTableCandidate builds new column candidates from its
 * inner table type on every read, or falls back to the columns it was given. TBVAliasCandidate
 * keeps its own column list and rebuilds it whenever its columns or children are read. It applies
 * column-name overrides only when their count matches the inner columns, and then binds pending
 * identifier nodes to those columns. Assigning a DbTable to InnerTable puts the alias in that
 * node's place as its inner table type.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Format.Layout;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Metadata.Options;

namespace ZalriLio.SqlPrompt.Parser.Parser_Candidates
{
	/// <summary>
	/// Table candidate with columns from an inner table type, set in the constructor or through
	/// InnerTable, or from AddColumn when no inner type is set; it reports no owner, foreign keys
	/// or join suggestions.
	/// </summary>
	public class ScriptedTableCandidate : CandidateBase, ITableCandidate, INameOverrideContainer
	{
		private ITableDataType m_InnerTableDataType;
		private IList<IColumnCandidate> m_Columns = new CandList<IColumnCandidate>();
		/// <summary>
		/// Column names from AddNameOverride, matched by position to the inner table's columns only
		/// when their count equals the column count; otherwise they are ignored.
		/// </summary>
		private List<string> nameOverrides = new List<string>();
	    private string _description;

	    public ScriptedTableCandidate(string name)
			: base(name) { }

		public ScriptedTableCandidate(string name, ITableDataType tdt)
			: base(name)
		{
			m_InnerTableDataType = tdt;
		}

		public override ICandidateCollection Children
		{
			get
			{
				if (m_InnerTableDataType != null)
				{
					ICandidateCollection candidates = new CandList<IColumnCandidate>();
					// Overrides apply all or nothing: with three inner columns and two overrides,
					// every column keeps its inner name.
					bool setNames = nameOverrides.Count == m_InnerTableDataType.Columns.Count;

					// Position of each inner column, passed to its candidate and used to pick the
					// matching override.
					short i = 0;
					
					foreach (var c in m_InnerTableDataType.Columns)
					{
						// The collection is keyed by the override name when one supplies the displayed
						// name, and by the inner column name otherwise.
						candidates.Add(setNames ? nameOverrides[i] : c.Name, setNames ? new ScriptedColumnCandidate(c, nameOverrides[i], this, i) : new ScriptedColumnCandidate(c, this, i));
						++i;
					}

					return candidates;
				}

				// With no inner type, the columns added through AddColumn or the Columns setter
				// are returned as they stand.
				return (ICandidateCollection)m_Columns;
			}
		}

		public override SqlPromptObjectType ObjectType { get { return SqlPromptObjectType.Unknown; } }

		public string TypeName { get { return Name; } }
		public bool IsScalar { get { return false; } }
		public bool IsTableValued { get { return true; } }

		public ITableDataType InnerTable
		{
			get { return m_InnerTableDataType; }
			set { m_InnerTableDataType = value; }
		}

		public override Image GetImage()
		{
		    return Icons.TableNormal;
		}

		public IList<IColumnCandidate> Columns
		{
			get
			{
				if (m_InnerTableDataType != null)
				{
					// Built the same way as Children, but as a plain list without name keys; a new
					// list with new candidates is made on every read, so changes to the returned
					// list are not kept.
					IList<IColumnCandidate> candidates = new List<IColumnCandidate>();

                    bool setNames = nameOverrides.Count == m_InnerTableDataType.Columns.Count;

                    short i = 0;
					foreach (var c in m_InnerTableDataType.Columns)
					{
						candidates.Add(setNames ? new ScriptedColumnCandidate(c, nameOverrides[i], this, i) : new ScriptedColumnCandidate(c, this, i));
                        ++i;
					}

					return candidates;
				}

				return m_Columns;
			}
			set { m_Columns = value; }
		}
		public void AddColumn(IColumnCandidate columnCandidate)
		{
			m_Columns.Add(columnCandidate);
		}

		public IDbObject Owner { get { return null; } }

	    public string Description
	    {
	        get { return _description; }
	        set { _description = value; }
	    }

	    public IList<ICandidate> JoinSuggestions(ITableCandidate joinedTable)
		{
			return new List<ICandidate>();
		}

		public IList<IForeignKey> ForeignKeys { get { return new List<IForeignKey>(); } }
		public void AddForeignKey(IForeignKey c)
		{
			throw new NotImplementedException();
		}

		public void AddIndex(IIndexCandidate indexCandidate)
		{
			throw new NotImplementedException();
		}

		public void AddStatistic(IStatisticCandidate statisticCandidate)
		{
			throw new NotImplementedException();
		}

		public void AddTrigger(ITriggerCandidate triggerCandidate)
		{
			throw new NotImplementedException();
		}

		public override IndexedCompletionFragment GetCompletionFragment(IEngineOptions engineOptions, LayoutOptions layoutOptions,
			IBasicTreeNode node, int startIndex, int endIndex, IDatabaseCandidate defaultDatabase, string filter)
		{
			var grammar = GetGrammar(node);
			// The grammar tied to the node supplies the completer, which is also handed a callback
			// that lays out SQL with the given layout options.
			return grammar.Completer.CompleteTable(engineOptions, layoutOptions,
				(sql => grammar.Completer.LayoutSql(sql, layoutOptions)), node, startIndex, endIndex, this, defaultDatabase);
		}

		/// <summary>
		/// Overrides are appended in call order, so they must be added in the same order as the
		/// inner table's columns.
		/// </summary>
		public void AddNameOverride(string columnName)
		{
			nameOverrides.Add(columnName);
		}
	}

    /// <summary>
    /// Table variable candidate that differs from its base only in the object type it reports and
    /// in completing through CompleteTableVariable; having no inner type from its constructor, its
    /// columns come from AddColumn unless InnerTable is set later.
    /// </summary>
    public class TableValuedVariableCandidate : ScriptedTableCandidate
    {
        public TableValuedVariableCandidate(string name)
            : base(name)
		{

		}

        public override SqlPromptObjectType ObjectType
        {
            get { return SqlPromptObjectType.TableVariable; }
        }

        public override IndexedCompletionFragment GetCompletionFragment(IEngineOptions engineOptions, LayoutOptions layoutOptions,
            IBasicTreeNode node, int startIndex, int endIndex, IDatabaseCandidate defaultDatabase, string filter)
        {
            var grammar = GetGrammar(node);
            return grammar.Completer.CompleteTableVariable(engineOptions, layoutOptions,
                (sql => grammar.Completer.LayoutSql(sql, layoutOptions)), node, startIndex, endIndex, this, defaultDatabase);
        }

    }

	/// <summary>
	/// Alias candidate that stands for another table type and keeps its own column list, wrapping
	/// each inner column so that the columns belong to the alias.
	/// </summary>
	public class TBVAliasCandidate : CandidateBase, ITableDataType, INameOverrideContainer
	{
		private ITableDataType m_InnerTableDataType;
        /// <summary>
        /// Set while ResolveNameOverrides runs, so a call that comes back into it through the inner
        /// table's columns returns at once instead of recursing.
        /// </summary>
        private bool m_ResolvingChildren = false;
        private bool m_Resolved = false;
        private readonly CandList<IColumnCandidate> m_Columns = new CandList<IColumnCandidate>();
        /// <summary>
        /// Identifier nodes naming columns of this alias before they can be bound; ResolveChildren
        /// binds each one and then empties the list.
        /// </summary>
        private readonly List<IdentifierTerminalNode> m_UnresolvedChildren = new List<IdentifierTerminalNode>();
        private readonly List<string> m_NameOverrides = new List<string>();
        private string _description;

        public TBVAliasCandidate(string name, ITableDataType table)
            : base(name)
        {
            // The base constructor has already run with the name by the time this check rejects a
            // null one.
            if (name == null)
            {
                throw new ArgumentException("name");
            }

            InnerTable = table;

            m_Resolved = !(m_InnerTableDataType == null);
		}

		public ITableDataType InnerTable
		{
			get { return m_InnerTableDataType; }
            set
            {
                // Unwrap any nested aliases and transfer our ownership away from the dbTable...
                if (value is CustomNonterminalNodes.DbTable)
                {
                    var dbTable = (CustomNonterminalNodes.DbTable)value;
                    // The alias takes over the node's inner type and the node is pointed at the
                    // alias, so anything reading the node's inner type now goes through the alias
                    // and its overrides.
                    m_InnerTableDataType = dbTable.InnerTableDataType;
                    dbTable.InnerTableDataType = this;
                    ResolveNameOverrides();
                }
                else
                {
                    m_InnerTableDataType = value;
                }

                // acquire children from base class in order to resolve own terminal node
                if (m_InnerTableDataType != null)
                {
                    ResolveChildren();
                }
            }
		}

        public void AddNameOverride(string columnName)
        {
            m_NameOverrides.Add(columnName);
        }

        public override string Name
		{
			get
			{
				// With no inner table the placeholder is returned, so Name is empty only for a
				// resolved alias whose name is empty.
				return InnerTable == null ? "Unresolved alias" : base.Name;
			}
		}

        private void ResolveNameOverrides()
        {
            if (m_ResolvingChildren)
            {
                // for re-entrancy
                return;
            }

            if (m_InnerTableDataType == null)
            {
                return;
            }

            m_ResolvingChildren = true;
            IList<IColumnCandidate> columns = m_InnerTableDataType.Columns;

            // Overrides are honored only for a select statement; for any other inner type the
            // method returns without touching m_Columns, so the last built list stays.
            if (m_NameOverrides.Count > 0)
            {
                var select = m_InnerTableDataType as CustomNonterminalNodes.SelectStatement;
                if (select == null)
                {
                    m_ResolvingChildren = false;
                    return;
                }

                // The select's columns are built again with BuildColumns and used in place of the
                // inner type's Columns.
                columns = select.BuildColumns(true);
            }

            var setNames = m_NameOverrides.Count == columns.Count;
            m_ResolvingChildren = true;

            // now we add over them and set the Base class's (CandidateCollection) children.
            m_Columns.Clear();
            int i = 0;

            // m_Columns was cleared above, so a count mismatch leaves the alias with no columns:
            // two overrides against a three-column select give an empty list.
            if (!setNames && m_NameOverrides.Count > 0)
            {
                m_ResolvingChildren = false;
                return;
            }

            foreach (var c in columns)
            {
                // The column index comes from the inner column, not from the loop counter, which
                // only picks the override.
                ScriptedColumnCandidate scc = setNames ? new ScriptedColumnCandidate(c, m_NameOverrides[i], this, c.ColumnIndex) : new ScriptedColumnCandidate(c, this, c.ColumnIndex);
                m_Columns.Add(scc);
                ++i;
            }

            m_ResolvingChildren = false;
        }

		public void ResolveChildren()
		{
			// If Name == "" then we have not yet parsed the alias
			if (Name == "")
			{
				return;
			}

            ResolveNameOverrides();

			// Set the candidates for all the column terminal nodes in the dictionaries
			foreach (var node in m_UnresolvedChildren)
			{

                // Each pending node is bound by looking up its own name among the alias's columns,
                // which Children rebuilds before the lookup.
                node.Candidate = Children.Find(node.Name);

			}
            
			// Clearing makes each node bound once; nodes added later wait for the next call.
			m_UnresolvedChildren.Clear();
		}

		public IList<IdentifierTerminalNode> UnresolvedChildren { get { return m_UnresolvedChildren; } }

        public override SqlPromptObjectType ObjectType
        {
            get
            {
                // Only an alias with the same name as its inner table reports the inner
                // candidate's type; an alias with a different name reports Unknown.
                if (m_InnerTableDataType != null && m_InnerTableDataType.TypeName == Name)
                {
                    var candidate = m_InnerTableDataType as ICandidate;

                    if (candidate != null)
                    {
                        return candidate.ObjectType;
                    }
                }

                return SqlPromptObjectType.Unknown;
            }
        }

        public IList<IColumnCandidate> Columns
		{
			get
			{
				if (m_InnerTableDataType != null)
				{
                    // Reading Columns rebuilds the list and binds pending nodes, so the same list
                    // object is returned each time with its contents replaced.
                    ResolveChildren();
					return m_Columns;
				}

                return m_Columns ?? CandList<IColumnCandidate>.Empty;
			}
		}

		public void AddColumn(IColumnCandidate columnCandidate)
		{
			throw new NotImplementedException();
		}

		public string TypeName { get { return Name; } }

        public bool IsScalar
        {
			get { return false; }
        }

        public bool IsTableValued
        {
            get { return true; }
        }

        public override Image GetImage()
		{
			// As with ObjectType, an alias named like its inner table shows the inner candidate's
			// icon, and any other alias shows the alias icon.
			if (m_InnerTableDataType != null && m_InnerTableDataType.TypeName == Name)
			{
				var candidate = m_InnerTableDataType as ICandidate;
                if (candidate != null)
                {
                    return candidate.GetImage();
                }
			}

            return Icons.Alias;
		}

		public override ICandidateCollection Children
		{
			get
			{
				if (m_InnerTableDataType != null)
				{
                    // Unlike Columns, Children rebuilds the column list but leaves pending
                    // identifier nodes unbound.
                    ResolveNameOverrides();
                    return m_Columns;
                }

			    return CandList<IColumnCandidate>.Empty;
			}
		}

		public IDbObject Owner { get { return null; } }

	    public string Description
	    {
	        get { return _description; }
	        set { _description = value; }
	    }
	}

    /// <summary>
    /// A common table expression is handled exactly as an alias of its defining table type.
    /// </summary>
    public class Cte : TBVAliasCandidate
    {
        public Cte(string name, ITableDataType table)
            : base(name, table)
        {
        }
    }
}

/*
 * Presents this node to the parser as a table data type. The type is backed by a single select
 * statement found among its children and named by its alias definition. Init runs lazily: it
 * locates the alias candidate and the select, then links the alias candidate's InnerTable to the
 * select and caches it. TypeName and Columns call Init only while no select has been found.
 * GetCandidate calls it every time. The constructor registers with the nearest enclosing
 * SqlStatement.
 */
using System;
using System.Collections.Generic;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Parser.CustomNonterminalNodes;

namespace ZalriLio.SqlPrompt.Parser.CustomNonterminalNodes
{
	public class CTE : NonTerminalNode, IDbTable, IRuntimeCandidateSource
	{
		private SelectStatement innerTable;
		/// <summary>
		/// Set while Init runs, so a re-entrant call to Init returns at once instead of recursing.
		/// </summary>
		private bool initialising;
		private String typeName;

		private ICandidate cachedCandidate;

		public CTE(int nt, ITreeNode parent, int parentState, SqlGrammar grammar)
			: base(nt, parent, parentState, grammar)
		{
			// The ancestor search starts at Parent, not at this node.
			var stmt = NodeProcessor.GetAncestorOfType<SqlStatement>(Parent);
			if (stmt != null) { stmt.RegisterSource(this); }
		}

		public ITableDataType InnerTableDataType
		{
			get { return null; }
		}

		public string TypeName
		{
			get
			{
				// Init is retried on each access until a select is found. After that, typeName is
				// the alias text, or null if there was no alias definition.
				if (innerTable == null) Init();
				if (innerTable != null)
					return typeName;
				return "";
			}
		}

		public bool IsScalar
		{
			get { return false; }
		}

		public bool IsTableValued
		{
			get { return true; }
		}

		public IList<IColumnCandidate> Columns
		{
			get
			{
				// With no select found yet, an empty array is returned rather than null.
				if (innerTable == null) Init();
				if (innerTable != null)
					return innerTable.Columns;
				else
					return new IColumnCandidate[0];
			}
		}

		private void Init()
		{
			if (initialising) return;
			initialising = true;
			Parser_Candidates.TBVAliasCandidate aliasCandidate = null;
			ITreeNode definition = ChildByName("tbvaliasdefinition");
			if (definition != null)
			{
				IdentifierTerminalNode ittn = definition.LastChild as IdentifierTerminalNode;
				if (ittn != null)
					aliasCandidate = ittn.Candidate as Parser_Candidates.TBVAliasCandidate;
				typeName = definition.LastChild.ToString();
			}

			// This walks from LastChild along Sibling links. If several children are named
			// singleselectstatement, the last one visited wins.
			for (ITreeNode Node = LastChild; Node != null; Node = Node.Sibling)
			{
				if (Node.IsNamed("singleselectstatement"))
					innerTable = Node as SelectStatement;
			}
			// The cached candidate is set only when both the alias and the select exist. Otherwise
			// GetCandidate returns whatever an earlier Init stored, which starts as null.
			if (innerTable != null && aliasCandidate != null)
			{
				aliasCandidate.InnerTable = innerTable;
				cachedCandidate = aliasCandidate;
			}
			initialising = false;
		}

		public void AddColumn(IColumnCandidate columnCandidate)
		{
		}

		public ICandidate GetCandidate()
		{
			Init();
			return cachedCandidate;
		}
	}
}

/*
 * Represents a table source inside a select. It registers with the enclosing SelectStatement
 * through RegisterFromSource. Its table type is resolved lazily on the first read of
 * InnerTableDataType, TypeName or Columns. A non-null result is cached, and other code can assign
 * it through the internal setter. Resolution prefers the alias definition's candidate, otherwise
 * it uses the first candidate-bearing descendant.
 */
using System.Collections.Generic;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using System;
using ZalriLio.SqlPrompt.Parser.CustomNonterminalNodes;

namespace ZalriLio.SqlPrompt.Parser.CustomNonterminalNodes
{
	public class DbTable : NonTerminalNode, IDbTable
	{
		private ITableDataType resolvedTableType = null;

		public DbTable(int nt, ITreeNode parent, int parentState, SqlGrammar grammar)
			: base(nt, parent, parentState, grammar)
		{
			var select = NodeProcessor.GetAncestorOfType<SelectStatement>(Parent);
			if (select != null) { select.RegisterFromSource(this); }
		}

		public ITableDataType InnerTableDataType
		{
			get {
				// A null result is not remembered, so resolution is retried on every read until it
				// succeeds.
				if (resolvedTableType == null)
					InitType();
				return resolvedTableType;
			}
			internal set {resolvedTableType = value;}
		}

		public string TypeName
		{
			get {
				if (resolvedTableType == null)
					InitType();
				if (resolvedTableType != null)
					return resolvedTableType.TypeName;
				return "";
			}
		}

		public bool IsScalar
		{
			get {return false;}
		}

		public bool IsTableValued
		{
			get {return true;}
		}

		public IList<IColumnCandidate> Columns
		{
			get {
				if (resolvedTableType == null)
					InitType();
				if (resolvedTableType != null)
					return resolvedTableType.Columns;
				else
					return new IColumnCandidate[0];
			}
		}

		/// <summary>
		/// The alias branch returns even when its candidate is not a table type, so the descendant
		/// walk is never tried as a fallback.
		/// </summary>
		void InitType()
		{
			//If there is a terminal node with no alias definition, we don't need to resolve it
			//It has either not come into scope (LOOK AHEAD), or has not been parsed at all
			if (LastChild != null && (LastChild.NodeType == NodeTypes.Terminal_NonTerminal || LastChild.ToString().ToLower() == "as"))
				return;

			ITreeNode tbvAliasDef = ChildByName("tbvaliasdefinition");
			if (tbvAliasDef != null)
			{
				INodeWithCandidate ittn = tbvAliasDef.LastChild as INodeWithCandidate;
				if (ittn != null)
					resolvedTableType = ittn.Candidate as ITableDataType;
				return;
			}

			// Only the first candidate-bearing node is examined, because both paths break.
			foreach(INodeWithCandidate node in Walk<INodeWithCandidate>())
			{
				NonTerminalNode parent = ((ITreeNode)node).Parent as NonTerminalNode;
				// Example: a placeholder parent with IdLevel 2 leaves the type null. A parent with
				// IdLevel 3, or one that is not a placeholder, lets the node's candidate be used.
				if (parent != null && parent.GrammarPrimitive.IsPlaceholder && parent.GrammarPrimitive.IdLevel != 3)
					break;
				resolvedTableType = node.Candidate as ITableDataType;
				break;
			}
		}
		
		public void AddColumn(IColumnCandidate columnCandidate)
		{
		}

		public ICandidate GetCandidate()
		{
			// This yields the resolved type only if it also implements ICandidate, otherwise null.
			return InnerTableDataType as ICandidate;
		}
	}
}

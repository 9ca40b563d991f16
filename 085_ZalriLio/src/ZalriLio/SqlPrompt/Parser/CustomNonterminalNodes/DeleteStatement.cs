/*
 * Gives a delete statement its alias scope and its column candidates. Aliases and alias lookups
 * check this node's dictionary first and then go up through enclosing IAliasScope ancestors.
 * Candidates are built once, lazily, from the columns of every table-typed identifier under the
 * updatedeletefirstfrom child.
 */
using System;
using System.Collections.Generic;
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Parser.CustomNonterminalNodes;

namespace ZalriLio.SqlPrompt.Parser.CustomNonterminalNodes
{
	public class DeleteStatement : NonTerminalNode, IAliasScope
	{

		private ICandidateMultiType<ICandidate> candidates = null;
		/// <summary>
		/// Aliases are keyed by name. AddAlias uses Dictionary.Add, which throws ArgumentException
		/// when the name is already present.
		/// </summary>
		private IDictionary<string, ICandidate> aliasScope = new Dictionary<string, ICandidate>();

		public DeleteStatement(int nt, ITreeNode parent, int parentState, SqlGrammar grammar)
			: base(nt, parent, parentState, grammar)
		{
		}

		public ICandidate FindScopeColumn(string name)
		{
			return null;
		}

		public IEnumerable<ICandidate> Aliases
		{
			get
			{
				// Local aliases are yielded before the ancestors' aliases. The iterator is lazy,
				// so ancestors are searched only as far as the caller enumerates.
				if (DefinedAliases != null)
					foreach (ICandidate node in DefinedAliases.Values)
						yield return node;
				IAliasScope parent = NodeProcessor.GetAncestorOfType<IAliasScope>(Parent);
				if (parent != null)
				{
					foreach (ICandidate node in parent.Aliases)
						yield return node;
				}
			}
		}

		public ICandidate FindTBVAlias(string name)
		{
			if (aliasScope == null) return null;
			ICandidate node = null;
			if (aliasScope.TryGetValue(name, out node))
				return node;
			// The search starts at Parent so this node does not find itself.
			IAliasScope parent = NodeProcessor.GetAncestorOfType<IAliasScope>(Parent);
			if (parent != null)
				return parent.FindTBVAlias(name);
			return null;
		}

		public void AddAlias(string name, Parser_Candidates.TBVAliasCandidate cand)
		{
			aliasScope.Add(name, cand);
		}

		public IDictionary<string, ICandidate> DefinedAliases
		{
			get { return aliasScope; }
		}

		/// <summary>
		/// Candidates cannot be added from outside. They come only from Init.
		/// </summary>
		public void AddCandidate(ICandidate candidate)
		{
			throw new NotSupportedException();
		}


		public ICandidateCollection Candidates
		{
			get
			{
				// The collection is created before the from-clause check. A statement without that
				// child therefore caches an empty collection and never rebuilds it.
				if (candidates == null)
					Init();
				return candidates;
			}
		}

		public bool HasCandidatesOfType(SqlPromptObjectType type)
		{
			return type == SqlPromptObjectType.Delete;
		}

		private void Init()
		{
			candidates = new CandidateMultiList<ICandidate>();
			ITreeNode firstFrom = ChildByName("updatedeletefirstfrom");
			if (firstFrom == null)
				return;
			foreach (IdentifierTerminalNode node in firstFrom.Walk<IdentifierTerminalNode>())
			{
				ITableDataType table = node.Candidate as ITableDataType;
				if (table != null && table.Columns != null)
				{
					foreach (IColumnCandidate column in table.Columns)
					{
						// Columns are keyed by column name. Tables whose Columns is null are
						// skipped.
						candidates.Add(column.Name, column);
					}
				}
			}
		}
	}
}

using System.Collections.Generic;
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Formatter;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Parser.CustomNodes;
using ZalriLio.SqlPrompt.Parser.CustomNonterminalNodes;
using ZalriLio.SqlPrompt.Parser.Parser_Candidates;
using ZalriLio.Shared.Utils.Collections;

namespace ZalriLio.SqlPrompt.Parser
{
	public class VariableNode
		: TerminalNode, INodeWithCandidate
	{
		/// <summary>
		/// Unresolved is a sentinel distinct from null: null means resolution ran and found
		/// nothing, so the getter never retries it.
		/// </summary>
		private ICandidate mth_candi_date = CandidateBase.Unresolved;

		internal VariableNode(IToken<int, int> token, ITreeNode parent, int parentState, SqlGrammar grammar)
			: base(token, parent, parentState, grammar)
		{
		}

		#region INodeWithCandidate Members

		public ICandidate Candidate
		{
			get
			{
				if (mth_candi_date == CandidateBase.Unresolved)
				{
					// Resolution is lazy and runs at most once per node unless the setter puts
					// Unresolved back.
					ResolveCandidate();
				}
				return mth_candi_date;
			}
			set { mth_candi_date = value; }
		}

		public void RegisterWithCurrentStatement()
		{
			IScopeContributor scoper = NodeProcessor.GetAncestorOfType<IScopeContributor>(Parent);
			// Only a SqlStatement scope takes registrations; other scope contributors and
			// unresolved (null) candidates are skipped.
			if (scoper != null && Candidate != null && scoper is SqlStatement)
			{
				scoper.AddCandidate(Candidate);
				// Columns and parameters are registered alongside their owner so later lookups in
				// the same statement can find them by name.
				if (Candidate is ITableDataType) //Adding columns into the scope
				{
					ITableDataType table = (ITableDataType) Candidate;
					foreach (IColumnCandidate col in table.Columns)
					{
						scoper.AddCandidate(col);
					}
				}
				if (Candidate is IParameterHolder) //Adding parameters into the scope
				{
					IParameterHolder parameters = (IParameterHolder) Candidate;
					foreach (IParameterCandidate param in parameters.Parameters)
					{
						scoper.AddCandidate(param);
					}
				}
			}
		}

		#endregion //INodeWithCandidate Members

		#region Contributed Candidates / Results

		public override IEnumerable<Pair<ICandidate, ContributionRank>> ContributeCandidates(string filter,
		                                                                                     SqlTree tree,
		                                                                                     bool caseSensitive)
		{
			NonTerminalNode parent = (NonTerminalNode) Parent;

			if (parent.GrammarPrimitive.IsPlaceholder)
			{
				// Wrapup runs before the scope walk, and only for placeholder parents.
				tree.Wrapup();

				// First thing is to keep looking up the tree until we find a scoper (somewhere to search)
				foreach (SqlPromptObjectType type in parent.GrammarPrimitive.ObjectTypes)
				{
					// The walk restarts from this node for each object type, so a candidate in
					// several types can be yielded more than once.
					IScopeContributor scope = NodeProcessor.GetAncestorOfType<IScopeContributor>(this);

					// Here is where we filter out all candidates that aren't in the right category
					// And make sure to include only candidates from each scoper
					while (scope != null)
					{
						foreach (ICandidate candidate in scope.Candidates.Filter<ICandidate>(filter, type))
						{
							yield return new Pair<ICandidate, ContributionRank>(candidate, ContributionRank.Promoted);
						}

						// Climbs from the scope's parent, not the scope itself, so the same scope
						// is not found again.
						scope = NodeProcessor.GetAncestorOfType<IScopeContributor>(((ITreeNode) scope).Parent);
					}

					// Now we have all the scoped things in there, we need to add stuff based off what things could be here
					if (type == SqlPromptObjectType.Database)
					{
						// Special case.  If we are looking for a database, return an object
						// That represents a qualified identifier for the database named the filter
						yield return new Pair<ICandidate, ContributionRank>(
							new DatabaseObjectPlaceholderCandidate(new QualifiedIdentifier(null, filter, null, null, null),
							                                       SqlPromptObjectType.Database), ContributionRank.Regular);
					}
				}
			}
		}

		#endregion //Contributed Candidates / Results

		public void ResolveCandidate()
		{
			mth_candi_date = null;
			NonTerminalNode myParent = Parent as NonTerminalNode;
			// Only placeholder parents resolve; other nodes keep a null candidate.
			if (!myParent.GrammarPrimitive.IsPlaceholder)
			{
				return;
			}

			IScopeContributor scoper = NodeProcessor.GetAncestorOfType<IScopeContributor>(this);
			// Nearest scope wins: the first exact name match, searching the innermost scope
			// outward, ends the search.
			while (scoper != null)
			{
				foreach (SqlPromptObjectType type in myParent.GrammarPrimitive.ObjectTypes)
				{
					foreach (ICandidate candi_date in scoper.Candidates.Filter<ICandidate>(ToString(), type))
					{
						// Filter may accept partial or case-insensitive matches, so the exact
						// ordinal name check is what decides the match.
						if (candi_date.Name == ToString())
						{
							mth_candi_date = candi_date;
							return;
						}
					}
				}

				scoper = NodeProcessor.GetAncestorOfType<IScopeContributor>(((ITreeNode) scoper).Parent);
			}
		}
	}
}

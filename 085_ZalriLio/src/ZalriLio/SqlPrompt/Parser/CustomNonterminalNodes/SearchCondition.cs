/*
 * Offers a join suggestion for the search condition of a joined table, built from the first table
 * candidate found on each side of the join. The suggestion is exposed through a cached candidate
 * list. It is also given with promoted rank through ContributeCandidates when the token under the
 * cursor sits under an objectoralias node whose ancestors have no following siblings.
 */
using ZalriLio.Shared.Utils.Collections;
using System.Collections.Generic;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Parser.Parser_Candidates;

namespace ZalriLio.SqlPrompt.Parser.CustomNonterminalNodes
{
    public class SearchCondition : NonTerminalNode, ICandidateContributor
    {
        private CandidateMultiList<ICandidate> candidates;
        public SearchCondition(int nt, ITreeNode parent, int parentState, SqlGrammar grammar)
            : base(nt, parent, parentState, grammar)
        { }

        public IEnumerable<ICandidate> Joins()
        {
            // Only a condition whose parent is a joinedtablerest node yields a suggestion;
            // otherwise the sequence is empty.
            if (Parent.IsNamed("joinedtablerest"))
            {
                ITableDataType first = null;
                // One side of the join is the first table-typed candidate in the subtree of the
                // parent's next sibling.
                foreach (var iterm in Parent.Sibling.Walk<INodeWithCandidate>())
                {
                    first = iterm.Candidate as ITableDataType;
                    if (first != null) break;
                }
                ITableDataType second = null;
                // The other side is the first table-typed candidate found two siblings after this
                // node.
                foreach (var iterm in Sibling.Sibling.Walk<INodeWithCandidate>())
                {
                    second = iterm.Candidate as ITableDataType;
                    if (second != null) break;
                }
                // Both sides must be found, so at most one suggestion is produced.
                if (first != null && second != null)
                    yield return new JoinSuggestionPlaceholderCandidate(first, second);
            }
        }

        public ICandidateCollection Candidates
        {
            get
            {
                if (candidates == null)
                    RegenerateObjects();
                return candidates;
            }
        }

        private void RegenerateObjects()
        {
            candidates = new CandidateMultiList<ICandidate>();
            foreach (var candidate in Joins())
            {
                candidates.Add(candidate.Name, candidate);
            }
        }

        public IEnumerable<Pair<ICandidate, ContributionRank>> ContributeCandidates(string filter, SqlTree tree, bool caseSensitive)
        {
            var top = tree.Top;
            if (top.Parent.IsNamed("objectoralias"))
            {
                var pr = top.Parent;
                // Checks the objectoralias node and the five ancestors above it. If any of these
                // six nodes has a following sibling, nothing is contributed.
                for (var i = 0; i < 6; ++i)
                {
                    if (pr.Sibling != null)
                        yield break;
                    pr = pr.Parent;
                }
                foreach (var candidate in Joins())
#pragma warning disable 618
                    yield return new Pair<ICandidate, ContributionRank>(candidate, ContributionRank.Promoted);
#pragma warning restore 618
            }
        }
    }
}

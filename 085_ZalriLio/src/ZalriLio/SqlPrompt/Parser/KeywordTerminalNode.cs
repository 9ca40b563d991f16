/*
 * Offers a keyword terminal's own text as a completion candidate when it begins with the typed
 * filter, yielding at most one regular-ranked pair.
 */
using System;
using System.Collections.Generic;
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Formatter;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Parser.Parser_Candidates;
using ZalriLio.Shared.Utils.Collections;

namespace ZalriLio.SqlPrompt.Parser
{
	public class KeywordTerminalNode : TerminalNode
	{
		internal KeywordTerminalNode(IToken<int, int> token, ITreeNode parent, int parentState, SqlGrammar grammar)
			: base(token, parent, parentState, grammar)
		{
		}

		public override IEnumerable<Pair<ICandidate, ContributionRank>> ContributeCandidates(string filter,
		                                                                                     SqlTree tree,
		                                                                                     bool caseSensitive)
		{
			// Only the filter is upper-cased, not m_Text, so filter "sel" becomes "SEL" and
			// matches only if m_Text starts with "SEL"; an empty filter matches every keyword.
			if (m_Text.StartsWith(filter.ToUpperInvariant()))
			{
				yield return new Pair<ICandidate, ContributionRank>(new KeywordCandidate(m_Text),
				                                                    ContributionRank.Regular);
			}
		}
	}
}

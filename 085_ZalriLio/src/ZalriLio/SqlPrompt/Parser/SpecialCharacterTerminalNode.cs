/*
 * Offers the batch separator keyword as a completion candidate for special-character terminals,
 * but only for nodes whose NodeType is 36 and only when the typed filter is a prefix of it.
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
	public class SpecialCharacterTerminalNode : TerminalNode
	{
		public const string s_BatchSeparatorText = "GO";

		internal SpecialCharacterTerminalNode(IToken<int, int> token, ITreeNode parent, int parentState, SqlGrammar grammar)
			: base(token, parent, parentState, grammar)
		{
		}

		public override IEnumerable<Pair<ICandidate, ContributionRank>> ContributeCandidates(string filter,
		                                                                                     SqlTree tree,
		                                                                                     bool caseSensitive)
		{
			// Both tests must pass: filter "g" becomes "G" and matches "GO", while "gx" or a node
			// of any other type yields nothing; an empty filter also matches.
			if (NodeType == 36
			    && s_BatchSeparatorText.StartsWith(filter.ToUpperInvariant())) //Always treat this as matching a candidate
			{
				yield return new Pair<ICandidate, ContributionRank>(new KeywordCandidate(s_BatchSeparatorText),
				                                                    ContributionRank.Regular);
			}
		}
	}
}

/*
 * Builds the final layout of one token by merging the rules of every scope the AlignmentTrie
 * returns for it. CreateForToken seeds line breaks from the source spacing and the separation
 * rules. It then folds in each scope's whitespace, offset, tab-stop and collapse-if-short rules,
 * runs chop break rules and applies one offset-if-broken rule. Last, it hands the token to the
 * relative aligner and the column calculator. The calculated-alignments map is shared with the
 * offset-if-broken calculator, so columns of earlier tokens can be rewritten once a later token
 * breaks.
 */
using System.Collections.Generic;
using System.Linq;
using Format.Engine.Formatting.Alignment.PostProcessing;
using Format.Engine.Formatting.Alignment.Trie;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Helpers.Comparers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.Printing;
using Format.Engine.Formatting.RuleCollection.Rules;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.Alignment
{
	internal class CalculatedAlignmentFactory
	{
		private readonly LayoutOptions m_Options;
		private readonly RelativeAligner m_RelativeAligner;
		private readonly TokenWhitespaceSeparationRules m_TokenWhitespaceSeparationRules;
		private readonly AlignmentTrie m_AlignmentScopes;
		private readonly TokenColumnCalculator m_TokenColumnCalculator;
		private readonly IList<TSqlParserToken> m_Tokens;
		/// <summary>
		/// Shared with the caller and with m_OffsetIfBrokenTokenColumnCalculator.
		/// OffsetTokensBeforeCurrent reads earlier tokens from it, so it must already hold their
		/// alignments.
		/// </summary>
		private readonly Dictionary<TSqlParserToken, CalculatedAlignment> m_CalculatedAlignmentsMap;
		private readonly OffsetIfBrokenTokenColumnCalculator m_OffsetIfBrokenTokenColumnCalculator;

		public CalculatedAlignmentFactory(LayoutOptions options, RelativeAligner relativeAligner,
			TokenWhitespaceSeparationRules tokenWhitespaceSeparationRules, AlignmentTrie alignmentScopes,
			TokenColumnCalculator tokenColumnCalculator, IList<TSqlParserToken> tokens,
			Dictionary<TSqlParserToken, CalculatedAlignment> calculatedAlignmentsMap)
		{
			m_Options = options;
			m_RelativeAligner = relativeAligner;
			m_TokenWhitespaceSeparationRules = tokenWhitespaceSeparationRules;
			m_AlignmentScopes = alignmentScopes;
			m_TokenColumnCalculator = tokenColumnCalculator;
			m_Tokens = tokens;
			m_CalculatedAlignmentsMap = calculatedAlignmentsMap;
			m_OffsetIfBrokenTokenColumnCalculator = new OffsetIfBrokenTokenColumnCalculator(m_CalculatedAlignmentsMap, m_Options);
		}

		/// <summary>
		/// previousToken is dereferenced unconditionally, so it must not be null. previousAlignment
		/// must be the alignment produced for previousToken, because comma fix-ups and
		/// collapse-start detection change or read it.
		/// </summary>
		public CalculatedAlignment CreateForToken(TSqlParserToken token, TSqlParserToken previousToken, CalculatedAlignment previousAlignment)
		{
			IList<IRangeWithAlignments> scopes = m_AlignmentScopes.ValuesForToken(token);

			CalculatedAlignment alignment = new CalculatedAlignment(token);
			List<KeyValuePair<BreakRule, IRangeWithAlignments>> breakRulesToRun = new List<KeyValuePair<BreakRule, IRangeWithAlignments>>();
			bool isTokenThatStartsCollapseRange = false;
			// Max keeps the larger of the default and the source-derived count. For example, with
			// line spacing not preserved, a token two lines below a semicolon gets Clamp(2, 0, 1)
			// = 1.
			alignment.LinesBefore = System.Math.Max(alignment.LinesBefore, GetNumberOfNewLinesToInsert(previousToken, token));

			if (m_TokenWhitespaceSeparationRules.ShouldHaveNewLineBetween(previousToken, token))
			{
				alignment.LinesBefore = System.Math.Max(alignment.LinesBefore, 1);
			}

			// Break rules are only collected here and run after the loop, so every scope's
			// whitespace and collapse state is known first.
			foreach (IRangeWithAlignments scope in scopes)
			{
				AggregateWhitespaceAndOffsetAlignments(alignment, scope);
				breakRulesToRun.AddRange(scope.Alignments.Breaks.Select(breakRule => new KeyValuePair<BreakRule, IRangeWithAlignments>(breakRule, scope)));
				// Vertical tab stops are checked only while no earlier scope or whitespace rule
				// has already set TabStop.
				if (!alignment.TabStop && m_Options.AlignToTab)
				{
					alignment.TabStop |= scope.Alignments.Verticals.Any(vertical => vertical.AsTabStop && vertical.Contains(token));
				}

				CollapseIfShortRule collapseIfShort = scope.Alignments.CollapseIfShort;
				if (collapseIfShort != null)
				{
					collapseIfShort.UpdateShouldCollapseRule(m_TokenWhitespaceSeparationRules, scope.TokenRange, m_Tokens);
					// Each collapsing scope overwrites isTokenThatStartsCollapseRange, so the last
					// collapsing scope in the list decides it. It is true only at that scope's
					// first token when the previous token was not already collapsed.
					if (collapseIfShort.ShouldCollapse)
					{
						alignment.CollapseIfShort = true;
						isTokenThatStartsCollapseRange = scope.TokenRange.Start == token && !previousAlignment.CollapseIfShort;
						alignment.AddAppliedAlignment(collapseIfShort.Id);
					}
				}
			}

			// Break rules run only when the previous token's type is not int.MinValue. Inside a
			// collapse range they run only at the token that opens it.
			if ((int)previousToken.TokenType != int.MinValue)
			{
				if (!alignment.CollapseIfShort || isTokenThatStartsCollapseRange)
				{
					RunBreakRules(token, alignment, breakRulesToRun);
				}
			}

			// When several scopes carry an offset-if-broken rule, the one whose range sorts
			// highest under TokenRangeComparer wins.
			OffsetIfBrokenRule offsetIfBrokenToApply = scopes
				.Where(scope => scope.Alignments.OffsetIfBroken != null)
				.OrderByDescending(scope => scope.TokenRange, new TokenRangeComparer())
				.Select(scope => scope.Alignments.OffsetIfBroken)
				.FirstOrDefault();

			if (offsetIfBrokenToApply != null)
			{
				alignment.OffsetIfBroken = offsetIfBrokenToApply;
				alignment.AddAppliedAlignment(offsetIfBrokenToApply.Id);

				// The rule object is shared by every token of its range. The first token found on
				// a new line flips ShouldOffset, and tokens of the range already placed before
				// this one get their columns recomputed. That recomputation is skipped when this
				// token opens the range, since nothing precedes it.
				if (alignment.LinesBefore > 0 && !alignment.OffsetIfBroken.ShouldOffset)
				{
					alignment.OffsetIfBroken.ShouldOffset = true;

					if (!alignment.OffsetIfBroken.IsFirstTokenInRange(token))
					{
						var tokensBeforeCurrent = alignment.OffsetIfBroken.GetTokensBeforeToken(m_Tokens, token);
						OffsetTokensBeforeCurrent(tokensBeforeCurrent);
					}
				}
			}

			var mostSpecificAlignmentSet = TryGetMostSpecificAlignmentSet(scopes, token);
			if (mostSpecificAlignmentSet != null)
			{
				m_RelativeAligner.DoRelativeAlignment(token, alignment, mostSpecificAlignmentSet);
			}

			// A comma sitting on the same line as both its neighbours is rewritten from "a ,b" to
			// "a, b". A following single-line comment is excluded.
			if (previousToken.IsOfType(TSqlTokenType.Comma))
			{
				if (alignment.LinesBefore == 0 && !token.IsOfType(TSqlTokenType.SingleLineComment) && previousAlignment.LinesBefore == 0)
				{
					FixUpSingleLineCommaAlignment(previousAlignment);
				}
			}

			// The column is computed last so it sees every LinesBefore, SpaceBefore, TabStop and
			// Column change made above.
			alignment.ActualColumn = m_TokenColumnCalculator.GetActualColumn(alignment);

			return alignment;
		}

		/// <summary>
		/// Tokens are visited in order, each column computed from the previous recomputed
		/// alignment. Whitespace tokens are skipped and never looked up. The walk stops after
		/// updating the first token that starts its own line. Any other token missing from the map
		/// makes the dictionary indexer throw.
		/// </summary>
		private void OffsetTokensBeforeCurrent(IEnumerable<TSqlParserToken> tokensBeforeCurrent)
		{
			CalculatedAlignment previousAligment = null;
			foreach (TSqlParserToken token in tokensBeforeCurrent)
			{
				if (token.IsOfType(TSqlTokenType.WhiteSpace))
				{
					continue;
				}

				CalculatedAlignment alignment = m_CalculatedAlignmentsMap[token];
				int column = m_OffsetIfBrokenTokenColumnCalculator.GetNewColumnForAlignment(alignment, previousAligment);
				alignment.ActualColumn = column;

				if (alignment.LinesBefore > 0)
				{
					break;
				}

				previousAligment = alignment;
			}
		}

		/// <summary>
		/// Moving the space from before the comma to after it shifts the comma one column left. For
		/// example, a comma at column 10 with SpaceBefore ends at column 9.
		/// </summary>
		private static void FixUpSingleLineCommaAlignment(CalculatedAlignment previousAlignment)
		{
			if (previousAlignment.SpaceBefore)
			{
				previousAlignment.SpaceBefore = false;
				previousAlignment.ActualColumn -= 1;
			}
			previousAlignment.SpaceAfter = true;
		}

		/// <summary>
		/// ChopAlways always chops, and ChopIfLongOrMultipleItems chops only when ItemCount &gt; 1.
		/// Any other break type is ignored here.
		/// </summary>
		private void RunBreakRules(TSqlParserToken token, CalculatedAlignment alignment, IEnumerable<KeyValuePair<BreakRule, IRangeWithAlignments>> breakRulesToRun)
		{
			foreach (KeyValuePair<BreakRule, IRangeWithAlignments> breakRulePair in breakRulesToRun)
			{
				switch (breakRulePair.Key.BreakType)
				{
					case BreakType.ChopAlways:
						DoNonConditionalChop(token, breakRulePair.Key, breakRulePair.Value, alignment);
						break;
					case BreakType.ChopIfLongOrMultipleItems:
						if (breakRulePair.Key.ItemCount > 1)
						{
							DoNonConditionalChop(token, breakRulePair.Key, breakRulePair.Value, alignment);
						}
						break;
				}
			}
		}

		/// <summary>
		/// When spacing is preserved, the source line difference is returned around comments, after
		/// a semicolon, around GO and before end of file. Otherwise it is limited: at most 2 before
		/// a comment, 1 after a comment or semicolon, and NumberOfEmptyLinesAfterBatchSeparator + 1
		/// between two GO tokens. Every other pair returns 0 and leaves breaks to the rules.
		/// </summary>
		private int GetNumberOfNewLinesToInsert(TSqlParserToken previousToken, TSqlParserToken currentToken)
		{
			int lineDifference = TSqlTokenHelpers.LineDifference(currentToken, previousToken);
			if (m_Options.PreserveLineSpacingBetweenStatements)
			{
				if (TSqlTokenHelpers.IsComment(previousToken) || TSqlTokenHelpers.IsComment(currentToken))
				{
					return lineDifference;
				}
				if (previousToken.IsOfType(TSqlTokenType.Semicolon))
				{
					return lineDifference;
				}
				if (previousToken.IsOfType(TSqlTokenType.Go) || currentToken.IsOfType(TSqlTokenType.Go))
				{
					return lineDifference;
				}
				if (currentToken.IsOfType(TSqlTokenType.EndOfFile))
				{
					return lineDifference;
				}
			}
			else
			{
				if (currentToken.IsComment())
				{
					return lineDifference.Clamp(0, 2);
				}
				if (previousToken.IsComment())
				{
					return lineDifference.Clamp(0, 1);
				}
				if (previousToken.IsOfType(TSqlTokenType.Go) && currentToken.IsOfType(TSqlTokenType.Go))
				{
					// With one empty line allowed after a batch separator and GO tokens five lines
					// apart, this returns Min(2, 5) = 2.
					int maxLinesBetweenBatches = m_Options.NumberOfEmptyLinesAfterBatchSeparator + 1;
					return System.Math.Min(maxLinesBetweenBatches, lineDifference);
				}
				if (previousToken.IsOfType(TSqlTokenType.Semicolon))
				{
					return lineDifference.Clamp(0, 1);
				}
			}

			return 0;
		}

		/// <summary>
		/// The before-parts of a whitespace rule apply only at the range's first token, and the
		/// after-parts only at its last. A single-token range gets both. Offsets add up across
		/// scopes: two scopes offsetting by 4 raise Column by 8.
		/// </summary>
		private static void AggregateWhitespaceAndOffsetAlignments(CalculatedAlignment alignment, IRangeWithAlignments scope)
		{
			if (scope.Alignments.Whitespace != null)
			{
				WhitespaceRule whitespace = scope.Alignments.Whitespace;

				if (scope.TokenRange.Start == alignment.Token)
				{
					alignment.LinesBefore = System.Math.Max(alignment.LinesBefore, whitespace.LineBreaksBefore);
					alignment.SpaceBefore |= whitespace.SpaceBefore;
					alignment.TabStop |= whitespace.TabStop;
					alignment.AddAppliedAlignment(whitespace.Id);
				}

				if (scope.TokenRange.End == alignment.Token)
				{
					alignment.SpaceAfter |= whitespace.SpaceAfter;
					alignment.AddAppliedAlignment(whitespace.Id);
				}
			}

			// Scopes with a relative rule skip their plain offset here; m_RelativeAligner handles
			// those.
			if (scope.Alignments.Offset != null && scope.Alignments.Relative == null)
			{
				OffsetRule offset = scope.Alignments.Offset;
				alignment.Column += offset.Offset;
				alignment.AddAppliedAlignment(offset.Id);
			}
		}

		/// <summary>
		/// Performed makes each break rule act once. A rule with no break points is simply marked
		/// done.
		/// </summary>
		private void DoNonConditionalChop(TSqlParserToken token, BreakRule breakRule, IRangeWithAlignments rangeWithAlignments, CalculatedAlignment alignment)
		{
			if (breakRule.Performed)
			{
				return;
			}

			if (!breakRule.BreakPoints.Any())
			{
				breakRule.Performed = true;
				return;
			}

			// Apply to all tokens for a little bit more consistency,
			// although only the target token will affect the output formatting
			bool tokenIsBreakPoint = breakRule.BreakPoints.Contains(token);
			if (tokenIsBreakPoint)
			{
				alignment.LinesBefore = System.Math.Max(alignment.LinesBefore, 1);
			}

			// Returning here leaves Performed false, so the rule is tried again for later tokens
			// while inside a collapsed range.
			if (alignment.CollapseIfShort)
			{
				return;
			}

			if (rangeWithAlignments.Alignments.OffsetIfBroken != null)
			{
				rangeWithAlignments.Alignments.OffsetIfBroken.ShouldOffset = true;
			}

			// Each break point's scope gets a whitespace rule merged with its existing one.
			// AggregateWhitespaceAndOffsetAlignments applies it when those tokens are reached
			// later.
			foreach (TSqlParserToken tokenToAddRuleTo in breakRule.BreakPoints)
			{
				AlignmentSet scope = m_AlignmentScopes[tokenToAddRuleTo];
				scope.Whitespace = new WhitespaceRule(1, false, false, false).CombineWith(scope.Whitespace);
			}

			breakRule.Performed = true;
		}

		/// <summary>
		/// Walks the scopes that have relative rules in descending comparer order. It returns the
		/// first one whose rule is not self-aligned for this token, or the last scope visited if
		/// every one is self-aligned. It returns null when no scope has a relative rule.
		/// </summary>
		private static IRangeWithAlignments TryGetMostSpecificAlignmentSet(IEnumerable<IRangeWithAlignments> scopes, TSqlParserToken token)
		{
			var orderedScopes = scopes
				.Where(set => set.Alignments.Relative != null)
				.OrderByDescending(set => set.TokenRange, new TokenRangeComparer());

			IRangeWithAlignments relativeScope = null;
			foreach (IRangeWithAlignments scope in orderedScopes)
			{
				relativeScope = scope;
				if (!RelativeAligner.IsSelfAligned(scope.Alignments.Relative, token))
				{
					break;
				}
			}

			return relativeScope;
		}
	}	
}

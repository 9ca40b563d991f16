using System.Collections.Generic;
using System.Linq;
using Format.Engine.Formatting.Alignment.Trie;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleCollection.Rules;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.Alignment
{
	internal static class SimpleWrapExpander
	{
		/// <summary>
		/// Splits each simple-wrap rule into one chop-if-long rule per break point. Each new rule
		/// covers the text from that break point up to the token before the next break point, or up
		/// to the end of the scope for the last one.
		/// </summary>
		public static void ExpandSimpleWrapIntoChopIfLong(
			AlignmentTrie alignmentScopes,
			IList<TSqlParserToken> tokens)
		{
			// Why clone this if we can avoid it?
			// Because we're going to be iterating over these and then adding to it.
			// If we don't clone, we'll get unexpected exceptions.
			var cloneOfScopes = alignmentScopes.ToList();

			foreach (var scope in cloneOfScopes)
			{
				var simpleBreaksToBeExpanded =
					scope.Alignments.Breaks.Where(breakRule => breakRule.BreakType == BreakType.SimpleWrap).ToList();
				
				foreach (var simpleBreakToBeExpanded in simpleBreaksToBeExpanded)
				{
					var breakPoints = simpleBreakToBeExpanded.BreakPoints.ToList();
					foreach (var simpleWrapBreakPoint in breakPoints)
					{
						var nextBreakPoint = breakPoints.ItemAfter(simpleWrapBreakPoint);
						TSqlParserToken upperBoundForExpandedChop;
						if (nextBreakPoint != null)
						{
							var firstTokenOfLastItem =
								new FakeFragment(tokens).GetTokensBeforeToken(constrained: false, token: nextBreakPoint).FirstTokenOfAnyTypeIncludingComments;
							upperBoundForExpandedChop = firstTokenOfLastItem;
						}
						else
						{
							upperBoundForExpandedChop = scope.TokenRange.End;
							// But if the token that we think is the upperBoundForExpandedChop is < the break point, this is a situation like:
							/*
								SELECT		1
								,			2
							 */
							// Then we don't want to use it as the upper bound, because it'll only apply to the proceeding indenation deeper than it.
							// It won't be applied to the comma.
							if (upperBoundForExpandedChop.Offset < simpleWrapBreakPoint.Offset)
							{
								upperBoundForExpandedChop = simpleWrapBreakPoint;
							}

						}

						TokenRange wrapScopeTokenRange = new TokenRange(simpleWrapBreakPoint, upperBoundForExpandedChop);

						ExpandedSimpleWrapBreakRule expandedBreakRule =
							new ExpandedSimpleWrapBreakRule(simpleBreakToBeExpanded.Id)
							{
								BreakType = BreakType.ChopIfLong,
								Name = simpleBreakToBeExpanded.Name
							};

						expandedBreakRule.AddBreakPoint(simpleWrapBreakPoint);
						// The indexer is expected to create the scope when it is missing, which is
						// why the loop above runs over a copy.
						alignmentScopes[wrapScopeTokenRange].Breaks.Add(expandedBreakRule);
					}
				}
			}
		}
	}
}

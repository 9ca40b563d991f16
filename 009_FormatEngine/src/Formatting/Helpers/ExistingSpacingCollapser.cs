/*
 * Turns the blank lines already present between statements, comments and GO separators into
 * line-spacing rules on the rule collector, clamped to set limits.
 * CollapseLineBreaksBetweenStatements is the entry point for each statement fragment. It reads the
 * collector's fragment stack to learn whether this is the first batch, the first statement in a
 * batch or block, and which statement came before. It then takes one of three paths: a comment
 * after a GO, a statement with no previous statement, or a gap between two adjacent statements.
 * Rules are added only for positive spacings.
 */
using System.Collections.Generic;
using System.Linq;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.Printing;
using Format.Engine.Formatting.RuleCollection;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.Helpers
{
	internal class ExistingSpacingCollapser
	{
		private readonly IRuleCollector m_Rules;
		private readonly LayoutOptions m_Options;
		private readonly TokenWhitespaceSeparationRules m_TokenWhitespaceSeparationRules;

		public ExistingSpacingCollapser(IRuleCollector rules, LayoutOptions options)
		{
			m_Rules = rules;
			m_Options = options;
			m_TokenWhitespaceSeparationRules = new TokenWhitespaceSeparationRules(m_Options);
		}

		public void CollapseLineBreaksBetweenStatements(TSqlFragment fragment)
		{
			// In a later batch, when tokens sit between GO and the first statement and they are
			// not a lone comment on the GO's line, two gaps are set: GO to comment, and comment to
			// statement.
			if (ShouldAttachCommentToFirstStatementOfBatch(fragment))
			{
				var batchSeparator = fragment.GetTokensBeforeFragment().FirstTokenOfType(TSqlTokenType.Go);
				CollapseGapBetweenBatchSeparatorAndComment(fragment, batchSeparator);

				var commentToken = fragment.GetTokensAfterToken(batchSeparator).FirstTokenOfAnyTypeIncludingComments;
				var firstTokenOfStatement = fragment.GetTokens().FirstTokenOfAnyTypeIncludingComments;

				// The line gap is clamped to 0..2, so a comment five lines above the statement
				// keeps a spacing of 2. A gap of 0 adds no rule.
				var spacing = TSqlTokenHelpers.LineDifference(firstTokenOfStatement, commentToken).Clamp(0, 2);
				AddLineSpacing(firstTokenOfStatement, spacing);

				return;
			}

			var previousStatement = m_Rules.FragmentStack.PreviousStatement;
			// With no previous statement, the gap to the nearest earlier token is kept, up to 2
			// lines. Nothing is set when there is no earlier token or the statement opens a block.
			if (previousStatement == null)
			{
				var previousToken = fragment.GetTokensBeforeFragment().FirstTokenOfAnyTypeIncludingComments;
				if (previousToken != null && !m_Rules.FragmentStack.IsFirstStatementInBlock)
				{
					var firstTokenOfStatement = fragment.GetTokens().FirstTokenOfAnyTypeIncludingComments;
					var spacing = TSqlTokenHelpers.LineDifference(firstTokenOfStatement, previousToken).Clamp(0, 2);
					AddLineSpacing(firstTokenOfStatement, spacing);
				}
				return;
			}

			var lastTokenOfPriorStatement = previousStatement.GetTokensReversed().FirstTokenOfAnyTypeIncludingComments;

			TSqlParserToken firstTokenInFragment;
			if (IsCteWithDoubleSemicolon(fragment))
			{
				// When ';;' precedes a CTE, index 1 steps past the extra semicolon, so the
				// comparison below still meets the prior statement's last token.
				firstTokenInFragment = fragment.GetTokensBeforeFragment().GetTokenAtIndex(1);
			}
			else
			{
				firstTokenInFragment = fragment.GetTokensBeforeFragment().FirstTokenOfAnyType;
			}

			// A gap rule is added only when the token found just before this fragment is the prior
			// statement's own last token. Otherwise nothing is set here.
			var statementsAreDestitute = lastTokenOfPriorStatement == firstTokenInFragment;
			if (statementsAreDestitute)
			{
				CollapseGapBetweenFragments(fragment, previousStatement, lastTokenOfPriorStatement);
			}
		}

		private void CollapseGapBetweenFragments(TSqlFragment fragment, TSqlStatement previousStatement, TSqlParserToken lastTokenOfPreviousStatement)
		{
			// The option counts empty lines, and one is added for the spacing; an option of 1
			// gives a spacing of 2.
			int numberOfEmptyLines = m_Options.NumberOfEmptyLinesBetweenStatements + 1;

			// After a label, or when the separation rules group the two statements, spacing is
			// forced to 1 whatever the option says.
			if (previousStatement is LabelStatement)
			{
				numberOfEmptyLines = 1;
			}

			if (m_TokenWhitespaceSeparationRules.ShouldGroupStatementsTogether(previousStatement, fragment))
			{
				numberOfEmptyLines = 1;
			}

			var firstToken = fragment.GetTokensBeforeFragment().FirstTokenOfAnyTypeIncludingComments;
			var tokensBetween = TSqlTokenHelpers.TokensBetween(fragment.ScriptTokenStream, lastTokenOfPreviousStatement, firstToken).ToList();

			//cases like 
			//SELECT 1 -- attach this comment
			// 
			//CREATE TABLE Foo(Bar int)

			if (TSqlTokenHelpers.IsComment(firstToken) && !IsCommentAttachedToPreviousStatement(previousStatement, tokensBetween, lastTokenOfPreviousStatement))
			{
				var commentToken = previousStatement.GetTokensAfterFragment().FirstTokenOfAnyTypeIncludingComments;
				AddLineSpacing(commentToken, numberOfEmptyLines);
			   
			}
			else
			{
				AddLineSpacing(fragment, numberOfEmptyLines);
			}
		}

		private bool ShouldAttachCommentToFirstStatementOfBatch(TSqlFragment fragment)
		{
			if (m_Rules.FragmentStack.IsFirstBatch) return false;
			if (!m_Rules.FragmentStack.IsFirstStatementInBatch) return false;

			var previousStatement = m_Rules.FragmentStack.PreviousStatement;
			var batchSeparator = fragment.GetTokensBeforeFragment().FirstTokenOfType(TSqlTokenType.Go);
			var firstTokenBeforeFragment = fragment.GetTokensBeforeFragment().FirstTokenOfAnyTypeIncludingComments;

			var tokensBetween = TSqlTokenHelpers.TokensBetween(fragment.ScriptTokenStream, batchSeparator, firstTokenBeforeFragment).ToList();

			// Attach only when something lies between GO and the statement and it is not one
			// comment on the GO's line.
			var shouldAttachComment = tokensBetween.Any() && !IsCommentAttachedToPreviousStatement(previousStatement, tokensBetween, batchSeparator);
			return shouldAttachComment;
		}

		private void CollapseGapBetweenBatchSeparatorAndComment(TSqlFragment fragment, TSqlParserToken batchSeparator)
		{
			var commentToken = fragment.GetTokensAfterToken(batchSeparator).FirstTokenOfAnyTypeIncludingComments;
			var spacingBetweenBatchSeparatorAndComment =
				TSqlTokenHelpers.LineDifference(commentToken, batchSeparator)
					.Clamp(1, m_Options.NumberOfEmptyLinesBetweenStatements + 1);
			AddLineSpacing(commentToken, spacingBetweenBatchSeparatorAndComment);
		}

		private static bool IsCommentAttachedToPreviousStatement(TSqlStatement previousStatement, IList<TSqlParserToken> tokens,
			TSqlParserToken lastTokenOfPreviousStatement)
		{
			if (previousStatement == null) return false;

			// The gap counts as a trailing comment only if it is exactly one comment token on the
			// last token's line. Several comments, or any non-comment token, return false.
			if (tokens.All(token => TSqlTokenHelpers.IsComment(token)))
			{
				return tokens.Count == 1 && lastTokenOfPreviousStatement.Line == tokens[0].Line;
			}
			return false;
		}

		private static bool IsCteWithDoubleSemicolon(TSqlFragment fragment)
		{
			var statementWithCtes = fragment as StatementWithCtesAndXmlNamespaces;
			var hasCommonTableExpression = statementWithCtes != null && statementWithCtes.WithCtesAndXmlNamespaces != null &&
										statementWithCtes.WithCtesAndXmlNamespaces.CommonTableExpressions.Any();

			if (hasCommonTableExpression)
			{
				var firstTokenBeforeFragment = fragment.GetTokensBeforeFragment().FirstTokenOfAnyTypeIncludingComments;
				var isSemicolon = TSqlTokenHelpers.IfOfType(firstTokenBeforeFragment, TSqlTokenType.Semicolon);
				if (isSemicolon == null) return false;

				var secondTokenBeforeFragment = fragment.GetTokensBeforeFragment().GetTokenAtIndex(1);
				var isSecondSemicolon = TSqlTokenHelpers.IfOfType(secondTokenBeforeFragment, TSqlTokenType.Semicolon);
				return isSecondSemicolon != null;
			}
			return false;
		} 

		private void AddLineSpacing(TSqlParserToken token, int spacing)
		{
			// Zero or negative spacing adds no rule, which leaves the existing gap to other rules.
			if (spacing > 0)
			{
				m_Rules.AddRuleFor(token).WhichAligns().With(spacing, false, false, false);
			}
		}

		private void AddLineSpacing(TSqlFragment fragment, int spacing)
		{
			if (spacing > 0)
			{
				m_Rules.AddRuleFor(fragment).WhichAligns().With(spacing, false, false, false);
			}
		}
	}
}

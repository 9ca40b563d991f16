/*
 * Records alignment rules that carry the source's existing line breaks into formatted output,
 * using the rule collector's fragment stack to find the parent, the previous statement and the
 * script. Between two statements it copies every line break in the token gap, and it adds one
 * break when the two share a line. Inside a non-block statement it keeps only gaps of two or more
 * lines. After the script's final statement it copies the trailing breaks. Block statements are
 * also passed to ExistingBlockSpacingPreserver, which writes into the same collector.
 */
using System.Collections.Generic;
using System.Linq;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleCollection.Fluent;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.Helpers
{
	internal class ExistingSpacingPreserver
	{
		private readonly IRuleCollector m_Rules;
		private readonly ExistingBlockSpacingPreserver m_BlockPreserver;

		public ExistingSpacingPreserver(IRuleCollector rules)
		{
			m_Rules = rules;
			m_BlockPreserver = new ExistingBlockSpacingPreserver(m_Rules);
		}

		public void PreserveLineBreaksBetweenStatements(TSqlFragment fragment)
		{
			// Only the gap between statements depends on ShouldPreserve; block handling below runs
			// either way.
			if (ShouldPreserve())
			{
				TSqlStatement previousStatement = m_Rules.FragmentStack.PreviousStatement;
				PreserveLineBreaksBetweenFragments(previousStatement, fragment);
			}

			if (FragmentHelpers.IsBlockStatement(fragment))
			{
				m_BlockPreserver.PreserveLineBreaksAroundBlockContents(fragment);
			}
		}

		private bool ShouldPreserve()
		{
			// With no parent the statement is at top level, and its gap to the previous statement
			// is always kept.
			if (m_Rules.FragmentStack.Parent == null)
			{
				return true;
			}

			var parent = m_Rules.FragmentStack.Parent;

			if (parent is IfStatement)
			{
				// Don't preserve line breaks inside an if statement
				return false;
			}

			// Line breaks are kept only when the parent also contains the previous statement;
			// otherwise no rules are added.
			if (FragmentHelpers.Contains(parent, m_Rules.FragmentStack.PreviousStatement))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Preserves empty lines in the statement.
		/// </summary>
		/// <param name="fragment">The fragment to traverse.</param>
		public void PreserveEmptyLinesWithinStatements(TSqlFragment fragment)
		{
			// Block statements are skipped here; the breaks around their contents come from
			// m_BlockPreserver.
			if (!FragmentHelpers.IsBlockStatement(fragment))
			{
				// Tokens rejected by ShouldOutputToken are dropped, so the tokens on either side
				// of them are compared directly.
				IEnumerable<TSqlParserToken> fragmentTokens = FragmentHelpers.GetAllTokens(fragment).Where(
					token => TSqlTokenHelpers.ShouldOutputToken(token));

				PreserveEmptyLinesBetweenTokens(fragmentTokens);
			}
		}

		public void TryPreserveLineBreaksAfterFinalStatement(TSqlFragment fragment)
		{
			TSqlScript script = m_Rules.FragmentStack.Script;
			TSqlBatch lastBatch = script == null ? null : script.Batches.Last();
			TSqlStatement lastStatement = lastBatch == null ? null : lastBatch.Statements.Last();

			// Returns early unless the fragment is the last statement of the last batch; with no
			// script, lastStatement is null.
			if (lastStatement != fragment)
				return;

			// Skip(LastTokenIndex) starts at the fragment's own last token, so the first gap
			// measured runs from that token to the first trailing one; multiline comments are
			// removed, so the gap is measured across them.
			var tokens = fragment.ScriptTokenStream
				.Skip(fragment.LastTokenIndex)
				.Where(t => t.TokenType != TSqlTokenType.MultilineComment);

			PreserveLineBreaksBetweenTokens(tokens);
		}

		private void PreserveLineBreaksBetweenFragments(TSqlFragment previousFragment, TSqlFragment fragment)
		{
			// The gap runs from the first token of the previous fragment's reversed provider to
			// this fragment's first token, comments included.
			TSqlParserToken previousFirstToken = FluentTokenProviderHelpers.GetTokensReversed(previousFragment)
				.FirstTokenOfAnyType;

			TSqlParserToken firstToken = FluentTokenProviderHelpers.GetTokens(fragment)
				.FirstTokenOfAnyTypeIncludingComments;

			List<TSqlParserToken> fragmentTokens = TSqlTokenHelpers.TokensBetween(
				fragment.ScriptTokenStream, previousFirstToken, firstToken, true, true).ToList();

			PreserveLineBreaksBetweenTokens(fragmentTokens);
			EnsureStatementsArePlacedOnSeparateLines(previousFragment, fragmentTokens);
		}

		private void EnsureStatementsArePlacedOnSeparateLines(
			TSqlFragment previousFragment, List<TSqlParserToken> tokens)
		{
			// When the previous statement ends in two semicolons on different lines, no extra
			// break is forced.
			if (PreviousFragmentContainsNewLinesUsingMultipleSemicolons(previousFragment))
			{
				return;
			}

			bool lineDifferenceIsZero = TSqlTokenHelpers.LineDifference(tokens.First(), tokens.Last()) == 0;
			if (lineDifferenceIsZero)
			{
				m_Rules.AddRuleFor(tokens.Last()).WhichAligns().With(1);
			}
		}

		private bool PreviousFragmentContainsNewLinesUsingMultipleSemicolons(TSqlFragment previousFragment)
		{
			IFluentTokenProvider previousFragmentTokens = FluentTokenProviderHelpers.GetTokensReversed(previousFragment);

			// GetTokenAtIndex(1) is the second entry of the reversed provider, checked together
			// with the first.
			if (TSqlTokenHelpers.IsOfType(previousFragmentTokens.FirstTokenOfAnyType, TSqlTokenType.Semicolon)
				&& TSqlTokenHelpers.IsOfType(previousFragmentTokens.GetTokenAtIndex(1), TSqlTokenType.Semicolon))
			{
				int lineDifference = TSqlTokenHelpers.LineDifference(
					previousFragmentTokens.FirstTokenOfAnyType, previousFragmentTokens.GetTokenAtIndex(1));

				return (lineDifference > 0);
			}

			return false;
		}

		private void PreserveEmptyLinesBetweenTokens(IEnumerable<TSqlParserToken> fragmentTokens)
		{
			var fragmentTokenArray = fragmentTokens.ToArray();

			for (var tokenIndex = 1; tokenIndex < fragmentTokenArray.Length; tokenIndex++)
			{
				TSqlParserToken previousToken = fragmentTokenArray[tokenIndex - 1];
				TSqlParserToken token = fragmentTokenArray[tokenIndex];

				bool lineDifferenceIsGreaterThanOne =
					TSqlTokenHelpers.LineDifference(token, previousToken) > 1;

				if (lineDifferenceIsGreaterThanOne)
				{
					AddLineBreaksBetween(previousToken, token);
				}
			}
		}

		private void PreserveLineBreaksBetweenTokens(IEnumerable<TSqlParserToken> tokens)
		{
			var tokenArray = tokens.ToArray();

			// Starts at 1 so each token is paired with the one before it, and fewer than two
			// tokens add no rules.
			for (var tokenIndex = 1; tokenIndex < tokenArray.Length; tokenIndex++)
			{
				TSqlParserToken previousToken = tokenArray[tokenIndex - 1];
				TSqlParserToken token = tokenArray[tokenIndex];

				AddLineBreaksBetween(previousToken, token);
			}
		}

		private void AddLineBreaksBetween(TSqlParserToken previousToken, TSqlParserToken token)
		{
			int lineDifference = TSqlTokenHelpers.LineDifference(token, previousToken);

			if (lineDifference > 0)
			{
				m_Rules.AddRuleFor(token).WhichAligns().With(lineDifference);
			}
		}
	}
}

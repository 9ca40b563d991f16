/*
 * Builds layout rules for an IN predicate, in either its subquery form or its literal value-list
 * form. The constructor creates a list provider and a parenthesis provider from the IN-values
 * options and combines them into one parenthesised-list provider, which is kept as a field.
 * ProvideFor first picks the token that the list should line up against. For a subquery it aligns
 * only the parentheses to that token and stops; otherwise it spaces the IN keyword and aligns the
 * value list.
 */
using Format.Engine.Formatting.Alignment;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Common;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Format.Engine.Formatting.RuleCollection.Fluent;

namespace Format.Engine.Formatting.RuleProviders
{
	internal class InPredicateRuleProvider : IRuleProvider<InPredicate>
	{
		private readonly IRuleCollector m_Rules;
		private readonly LayoutOptions m_Options;
		private readonly ParenthesisedListRuleProvider m_ParenthesisedListRuleProvider;
		private readonly ParenthesisRuleProvider m_ParenthesisRuleProvider;

		public InPredicateRuleProvider(IRuleCollector rules, LayoutOptions options)
		{
			m_Rules = rules;
			m_Options = options;

			var list = new ListRuleProvider(m_Rules, m_Options, m_Options.InValuesFirstItemBreakType, m_Options.InValuesSubsequentListItemsBreakType);

			m_ParenthesisRuleProvider = new ParenthesisRuleProvider(
				m_Rules,
				m_Options,
				spacesWithinOption: m_Options.SpacesAroundInPredicateContents,
				openingParenthesisBreakType: m_Options.InValuesOpeningParenthesisBreakType,
				openingParenthesisAlignment: m_Options.InValuesOpeningParenthesisAlignment
			);

			m_ParenthesisedListRuleProvider = new ParenthesisedListRuleProvider(
				rules: m_Rules,
				options: m_Options,
				listRuleProvider: list,
				parenthesisRuleProvider: m_ParenthesisRuleProvider);
		}

		public void ProvideFor(InPredicate fragment)
		{
			// The default anchor is the first token of the nearest enclosing WhenClause or
			// TSqlStatement on the fragment stack.
			var statementInWhenClause = this.m_Rules.FragmentStack.FirstParentOfType<WhenClause, TSqlStatement>();
			var startTokenOfList = statementInWhenClause.GetTokens().FirstTokenOfAnyType;
			if (this.ShouldAlignToExpression(statementInWhenClause))
			{
				startTokenOfList = fragment.Expression.GetTokens().FirstTokenOfAnyType;
			}

			// In the subquery form no rule is added for the IN keyword or for a value list.
			if (fragment.Subquery != null)
			{
				m_ParenthesisRuleProvider
					.Align(fragment.Subquery.QueryExpression)
					.To(startTokenOfList);
				return;
			}
			// This is the token just before the values, kept only if it is a left parenthesis.
			var finalParen = fragment.Values.GetTokensBeforeFragment().FirstTokenOfAnyType.IfOfType(TSqlTokenType.LeftParenthesis);
			// When closing brackets go on their own line aligned to the opening bracket, and the
			// opening bracket is not always chopped, the list anchors on that opening bracket so
			// the two brackets can share a column.
			if (m_Options.ClosingParenthesisAlignment == ClosingParenthesisAlignment.ToOpeningBracket &&
			m_Options.PlaceClosingParenthesisOnNewLine && m_ParenthesisedListRuleProvider.ParenthesisRuleProvider.OpeningParenthesisBreakType != BreakType.ChopAlways)
			{
				startTokenOfList = finalParen;
			}
			// The search runs after the tested expression, so a NOT between the expression and IN
			// is skipped.
			var inToken = fragment.Expression.GetTokensAfterFragment().FirstTokenOfType(TSqlTokenType.In);
			this.m_Rules.AddRuleFor(inToken).WhichAligns().Using(new BeforeAndAfter(true));
			m_ParenthesisedListRuleProvider.Align(fragment.Values).To(startTokenOfList, false);
		}

		/// <summary>
		/// Inside a WHEN clause, Always returns false, and IfTheresAnInputExpression returns true
		/// only for a simple CASE such as CASE x WHEN. Any other setting, or a statement parent,
		/// falls through to checking whether first list items ever break.
		/// </summary>
		private bool ShouldAlignToExpression(TSqlFragment parent)
		{
			if (parent is WhenClause)
			{
				switch (this.m_Options.PlaceCaseFirstWhenOnNewLine)
				{
					case CasePlaceFirstWhenOnNewLine.Always:
						return false;
					case CasePlaceFirstWhenOnNewLine.IfTheresAnInputExpression:
						var caseExpression = m_Rules.FragmentStack.FirstParentOfType<CaseExpression>();
						return caseExpression is SimpleCaseExpression;
				}
			}
			return m_Options.FirstListItemBreakType != BreakType.Never;
		}
	}
}

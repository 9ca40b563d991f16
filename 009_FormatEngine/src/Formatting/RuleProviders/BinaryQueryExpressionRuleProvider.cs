/*
 * Registers layout rules for a query built from two query expressions joined by a set operator
 * such as UNION, EXCEPT or INTERSECT. It adds clause alignment after the first token and a named
 * "Items" break with a tab-stop vertical aligner. A clause breaker then splits the text before the
 * operator and before the second query.
 */
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Common;
using Format.Engine.Formatting.RuleProviders.Common.AlignmentOption;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class BinaryQueryExpressionRuleProvider
        : IRuleProvider<BinaryQueryExpression>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;


        public BinaryQueryExpressionRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            m_ClauseAlignmentRuleProvider = new ClauseAlignmentRuleProvider(m_Rules, m_Options, ClauseAlignment.ToStatement);
        }

        public void ProvideFor(BinaryQueryExpression fragment)
        {
            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment, false);

            m_Rules.AddRuleFor(fragment).WhichBreaks().Using(m_Options.FirstListItemBreakType).Named("Items");
            m_Rules.AddRuleFor(fragment).WhichVerticallyAligns().Named("Items").AsTabStop();

            var intersectClauseRule = m_Rules.AddRuleFor(fragment).NewClauseBreaker();
            // The first token after the first query is the set operator keyword, so this break
            // starts the operator on its own line.
            intersectClauseRule.BreakOn(fragment.FirstQueryExpression.GetTokensAfterFragment().FirstTokenOfAnyType);
            intersectClauseRule.BreakOn(fragment.SecondQueryExpression);
        }
    }
}

/*
 * Aligns a SELECT list to the SELECT keyword and sets the "Items" vertical alignment point at the
 * list's first token. When a row filter exists and no line break is configured after it, the
 * filter and the first element are merged into one synthetic fragment, so they move together. In
 * that case the list provider is also created with BreakType.Never. Both helpers recompute the
 * filter range separately through RowFilterRuleProvider.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Format.Engine.Formatting.Alignment;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Common;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class SelectStatementListAligner
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly RowFilterRuleProvider m_RowFilterRuleProvider;

        public SelectStatementListAligner(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;

            m_RowFilterRuleProvider = new RowFilterRuleProvider(rules, options);
        }

        public void AlignSelectElements(QuerySpecification querySpecification, TSqlParserToken selectToken)
        {
            // The provider and the element list are chosen by the same filter condition, so the
            // merged fragment is always aligned by the non-breaking provider.
            var listRuleProvider = GetListRuleProvider(querySpecification);
            var selectElements = GetSelectElements(querySpecification);
            
            listRuleProvider.Align(selectElements).To(selectToken);

            
            var verticalAlignerRule =
                m_Rules.GetRulesFor(querySpecification).GetVerticalAlignerWithName("Items");

            // This relies on an "Items" vertical aligner already being registered for the query.
            // When elements were merged, the point lands on the filter keyword rather than on the
            // first column.
            verticalAlignerRule.AlignmentPoint(selectElements.GetTokens().FirstTokenOfAnyType);
        }

        private ListRuleProvider GetListRuleProvider(QuerySpecification querySpecification)
        {
            // The condition is true only when a filter exists and the option for a newline after
            // it is off.
            var filterOnOtherLine = !m_Options.NewLineAfterTopRowFilter && m_RowFilterRuleProvider.GetFilterTokenRange(querySpecification) != null;

            return filterOnOtherLine
                ? new ListRuleProvider(m_Rules, m_Options, BreakType.Never)
                : new ListRuleProvider(m_Rules, m_Options);
        }

        private IList<TSqlFragment> GetSelectElements(QuerySpecification querySpecification)
        {
            var filterTokenRange = m_RowFilterRuleProvider.GetFilterTokenRange(querySpecification);

            var filterOnOtherLine = !m_Options.NewLineAfterTopRowFilter && filterTokenRange != null;

            if (filterOnOtherLine)
            {
                // specially handle SELECT filtertype field1,field2..., and place all on the same line
                var newTokenStart = filterTokenRange.Start;
                // The merged span ends at the last token of the first select element. In "SELECT
                // TOP 5 a, b" the synthetic fragment covers "TOP 5 a", and b follows as the second
                // item.
                var newTokenEnd =
                    querySpecification.SelectElements
                        .First()
                        .GetTokensReversed()
                        .FirstTokenOfAnyType;

                var fakeFragment = new TokenRange(newTokenStart, newTokenEnd).AsFakeFragment(querySpecification.ScriptTokenStream);

                // The synthetic fragment takes the place of the first element, and the remaining
                // elements follow in their original order.
                return new TSqlFragment[] {fakeFragment}.Union(querySpecification.SelectElements.Skip(1)).ToList();
            }

            return querySpecification.SelectElements.Cast<TSqlFragment>().ToList();
        }
    }
}

/*
 * Registers layout rules for a PIVOT table reference. It breaks the enclosing query's clause
 * breaker on the PIVOT keyword and again on FOR. It aligns the parenthesised body after PIVOT to
 * that keyword, and aligns the IN column list to FOR. The constructor builds helper providers that
 * share one rule collector and one set of options, and the IN list takes its break and alignment
 * settings from the InValues options. ProvideFor looks up a breaker named Clause on the
 * QuerySpecification parent instead of creating one, so that parent's rules must already hold it.
 */
using Format.Engine.Formatting.RuleCollection;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using System.Linq;
using Format.Engine.Formatting.Alignment;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.RuleProviders.Common;
using Format.Engine.Formatting.RuleProviders.Common.AlignmentOption;

namespace Format.Engine.Formatting.RuleProviders
{
    /// <summary>
    /// Provider of rules for the PivotedTableReference fragment.
    /// </summary>
    internal class PivotRuleProvider : IRuleProvider<PivotedTableReference>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ParenthesisedExpressionRuleProvider m_ParenthesisedExpressionRuleProvider;
        private readonly ParenthesisedListRuleProvider m_ParenthesisedListRuleProvider;
        private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="PivotRuleProvider"/> class.
        /// </summary>
        /// <param name="rules">The rules.</param>
        /// <param name="options">The options.</param>
        public PivotRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            m_ClauseAlignmentRuleProvider = new ClauseAlignmentRuleProvider(m_Rules, m_Options, clauseAlignment: null);
            m_ParenthesisedExpressionRuleProvider = new ParenthesisedExpressionRuleProvider(m_Rules, m_Options);
            // The variable named parenthesisedExpressionProvider is a ListRuleProvider for the
            // items inside IN (...), with separate break types for the first item and for the
            // items after it.
            var parenthesisedExpressionProvider = new ListRuleProvider(m_Rules, m_Options,
                firstItemBreakType: m_Options.InValuesFirstItemBreakType,
                subsequentItemsBreakType: m_Options.InValuesSubsequentListItemsBreakType);
            // Handles the parentheses around the IN list, taking the opening-parenthesis break
            // type and alignment from the InValues options.
            var parenthesisRuleProvider = new ParenthesisRuleProvider(m_Rules, m_Options,
                    suppressOpeningParenthesisAlignment: false,
                    suppressLineBreaks: false,
                    openingParenthesisBreakType: m_Options.InValuesOpeningParenthesisBreakType,
                    openingParenthesisAlignment: m_Options.InValuesOpeningParenthesisAlignment);
            // Joins the list provider and the parenthesis provider, and is used only for
            // InColumns.
            m_ParenthesisedListRuleProvider = new ParenthesisedListRuleProvider(m_Rules, m_Options, parenthesisedExpressionProvider, parenthesisRuleProvider);
        }

        /// <summary>
        /// Provides rules for the specified fragment.
        /// </summary>
        /// <param name="fragment">The fragment to provide rules for.</param>
        public void ProvideFor(PivotedTableReference fragment)
        {
            // Reuses the parent query's clause breaker, so PIVOT breaks in step with the other
            // clauses of that query.
            var clauseBreaker = m_Rules.GetRulesForParent<QuerySpecification>().GetBreakerWithName(RuleCollection.RuleNames.Clause);
            var firstToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Pivot);
            clauseBreaker.BreakOn(firstToken);
            // The sub-fragment runs from the first '(' after PIVOT to the last ')' of the whole
            // fragment, found by scanning the tokens in reverse. It is narrowed with ContractRange
            // and wrapped as a fake fragment, so the two providers below can treat the pivot body
            // as one node.
            var stopToken = fragment.GetTokensAfterToken(firstToken).FirstTokenOfType(TSqlTokenType.LeftParenthesis);
            var reversedStopToken = fragment.GetTokensReversed().FirstTokenOfType(TSqlTokenType.RightParenthesis);
            var subFragment = new TokenRange(stopToken, reversedStopToken).ContractRange(fragment)
                .AsFakeFragment(fragment.ScriptTokenStream);
            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(subFragment, false);
            m_ParenthesisedExpressionRuleProvider.Align(subFragment).To(firstToken);
            // FOR is taken only if it is the token directly before the pivot column.
            var forToken = fragment.PivotColumn.GetTokensBeforeFragment().FirstTokenOfAnyType.IfOfType(TSqlTokenType.For);
            clauseBreaker.BreakOn(forToken);
            // An empty IN list adds no list or parenthesis rules.
            if (fragment.InColumns.Any())
                m_ParenthesisedListRuleProvider.Align(fragment.InColumns).To(forToken);
        }
    }
}

/*
 * Produces layout rules for BULK INSERT statements, their plain options and the ORDER option, with
 * DML collapse settings for the statement. The statement handler passes its FROM and WITH keywords
 * to a clause breaker and aligns the option list to WITH. The ORDER handler aligns its column list
 * to the ORDER keyword through a separate list provider whose parentheses are set up differently.
 */
using System.Linq;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Common;
using Format.Engine.Formatting.RuleProviders.Common.AlignmentOption;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
  internal class BulkInsertRuleProvider : 
        IRuleProvider<BulkInsertStatement>,
        IRuleProvider<BulkInsertOption>,
        IRuleProvider<OrderBulkInsertOption>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;
        private readonly ParenthesisedListRuleProvider m_ParenthesisedListRuleProvider;
        /// <summary>
        /// Kept separate from the WITH list provider: its parenthesis provider sets
        /// placeClosingParenthesisOnNewLine to false and aligns the opening parenthesis with
        /// ClauseAlignment.ToStatement.
        /// </summary>
        private readonly ParenthesisedListRuleProvider m_OrderParenthesisedListRuleProvider;

        public BulkInsertRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            m_ClauseAlignmentRuleProvider = new ClauseAlignmentRuleProvider(m_Rules, m_Options);
            m_ParenthesisedListRuleProvider = new ParenthesisedListRuleProvider(m_Rules, m_Options);
            var parenthesisRuleProvider = new ParenthesisRuleProvider(m_Rules, m_Options, placeClosingParenthesisOnNewLine: false, openingParenthesisAlignment: ClauseAlignment.ToStatement);
            m_OrderParenthesisedListRuleProvider = new ParenthesisedListRuleProvider(m_Rules, m_Options, parenthesisRuleProvider: parenthesisRuleProvider);
        }

        public void ProvideFor(BulkInsertStatement fragment)
        {
            var clauseBreaker = m_Rules.AddRuleFor(fragment)
                .WithCollapseDmlIfShort(m_Options)
                .NewClauseBreaker();

            // IfOfType checks that the token directly before the data source is FROM, with no
            // search further back.
            var fromToken = fragment.From.GetTokensBeforeFragment()
                .FirstTokenOfAnyType.IfOfType(TSqlTokenType.From);

            clauseBreaker.BreakOn(fromToken);

            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment, false);

            if (fragment.Options.Any())
            {
                // WITH is located relative to the option list and not from the start of the
                // statement.
                var startOfOptionsToken =
                    fragment.Options.GetTokensBeforeFragment()
                    .FirstTokenOfType(TSqlTokenType.With);

                clauseBreaker.BreakOn(startOfOptionsToken);

                m_ParenthesisedListRuleProvider.Align(fragment.Options).To(startOfOptionsToken);
            }
        }

        public void ProvideFor(BulkInsertOption fragment)
        {
            m_Rules.AddRuleForEquals(fragment, m_Options);
        }

        public void ProvideFor(OrderBulkInsertOption fragment)
        {
            var orderToken = fragment.GetTokens()
                .FirstTokenOfType(TSqlTokenType.Order);

            // The ORDER keyword gets its own alignment rule before its parenthesised columns are
            // aligned to that same token.
            m_Rules.AddRuleFor(orderToken)
                .WhichAligns().With(0, false, true);

            m_OrderParenthesisedListRuleProvider.Align(fragment.Columns).To(orderToken);
        }
    }
}

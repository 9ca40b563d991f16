/*
 * Lays out COMMIT TRANSACTION statements. The statement collapses when short, following the DDL
 * option, and its clauses align after the first token. When a delayed durability option is
 * present, a clause break goes before WITH and the DELAYED_DURABILITY setting is treated as one
 * parenthesised span.
 */
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Common;
using Format.Engine.Formatting.RuleProviders.Common.AlignmentOption;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class TransactionRuleProvider : IRuleProvider<CommitTransactionStatement>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;
        private readonly ParenthesisRuleProvider m_ParenthesisRuleProvider;

        public TransactionRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;

            m_ClauseAlignmentRuleProvider = ClauseAlignmentRuleProvider.ForDdlStatement(m_Rules, m_Options);
            m_ParenthesisRuleProvider = new ParenthesisRuleProvider(m_Rules, m_Options, null, null, null, null, null, null, false, false);
        }

        public void ProvideFor(CommitTransactionStatement fragment)
        {
            // The clause breaker is created before the alignment call so that the WITH break below
            // can use it.
            var ruleBreaker = m_Rules.AddRuleFor(fragment).WithCollapseDdlIfShort(m_Options).NewClauseBreaker();
            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment, false);

            // Without a delayed durability option there is no WITH clause to break or align.
            if (fragment.DelayedDurabilityOption != OptionState.NotSet)
            {
                var startingToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.With);
                ruleBreaker.BreakOn(startingToken);

                var startTokenDelay = fragment.GetTokens().FirstIdentifierToken("DELAYED_DURABILITY");
                // The span runs from the option name to the token at index 1 among those after it.
                var lastTokenDelay = fragment.GetTokensAfterToken(startTokenDelay).GetTokenAtIndex(1);
                // A FakeFragment over that token range gives the parenthesis and equals rules a
                // fragment to attach to; no parsed node covers only this setting.
                var fragmentDelay = new FakeFragment(fragment.ScriptTokenStream, startTokenDelay, lastTokenDelay);

                m_ParenthesisRuleProvider.Align(fragmentDelay).To(startingToken);
                m_Rules.AddRuleForEquals(fragmentDelay, m_Options);
            }
        }
    }
}

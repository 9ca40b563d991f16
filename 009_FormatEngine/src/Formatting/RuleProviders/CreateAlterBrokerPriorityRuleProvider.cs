/*
 * Adds layout rules for a broker priority statement. The text after its first token is aligned as
 * a DDL clause, the statement may collapse when short, and lines break before FOR and, when
 * parameters exist, before SET. The parenthesised parameter list is then aligned to that SET
 * token, while each parameter separately gets a rule for its equals sign.
 */
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Common;
using Format.Engine.Formatting.RuleProviders.Common.AlignmentOption;
using JetBrains.Annotations;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    [UsedImplicitly]
    internal class CreateAlterBrokerPriorityRuleProvider : IRuleProvider<BrokerPriorityStatement>, IRuleProvider<BrokerPriorityParameter>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;
        private readonly ParenthesisedListRuleProvider m_ParenthesisedListRuleProvider;

        public CreateAlterBrokerPriorityRuleProvider([NotNull] IRuleCollector rules, [NotNull] LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;

            m_ClauseAlignmentRuleProvider = ClauseAlignmentRuleProvider.ForDdlStatement(m_Rules, m_Options);
            m_ParenthesisedListRuleProvider = new ParenthesisedListRuleProvider(m_Rules, m_Options);
        }

        public void ProvideFor([NotNull] BrokerPriorityStatement fragment)
        {
            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment);
            // One clause breaker serves both the FOR and the SET breaks, so both share the same
            // collapse-if-short behaviour.
            var groupBreaker = m_Rules.AddRuleFor(fragment).WithCollapseDdlIfShort(m_Options).NewClauseBreaker();

            var forToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.For);
            groupBreaker.BreakOn(forToken);

            // Without parameters there is no SET token to look up, so only FOR gets a break.
            if (fragment.BrokerPriorityParameters.Count != 0)
            {
                var setToken = fragment.BrokerPriorityParameters.GetTokensBeforeFragment().FirstTokenOfType(TSqlTokenType.Set);
                groupBreaker.BreakOn(setToken);
                m_ParenthesisedListRuleProvider.Align(fragment.BrokerPriorityParameters).To(setToken, false);
            }
        }

        public void ProvideFor([NotNull] BrokerPriorityParameter fragment)
        {
            // Called for each parameter apart from the statement, so every name = value pair gets
            // its own equals rule.
            m_Rules.AddRuleForEquals(fragment, m_Options);
        }
    }
}

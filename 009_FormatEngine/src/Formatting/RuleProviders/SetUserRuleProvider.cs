/*
 * Lays out a SET USER statement as a DDL statement with one chop-always clause breaker,
 * collapsible when short, and with clauses aligned after the first token. Breaks are added before
 * the user name and before WITH NO_RESET, each only when present.
 */
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Common.AlignmentOption;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class SetUserRuleProvider : IRuleProvider<SetUserStatement>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;

        public SetUserRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            m_ClauseAlignmentRuleProvider = ClauseAlignmentRuleProvider.ForDdlStatement(m_Rules, m_Options);
        }

        public void ProvideFor(SetUserStatement fragment)
        {
            var clauseBreaker = m_Rules.AddRuleFor(fragment).WithCollapseDdlIfShort(m_Options).NewClauseBreaker(BreakType.ChopAlways);
            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment);

            if (fragment.UserName != null)
            {
                var userName = fragment.UserName.GetTokens().FirstTokenOfAnyType;
                clauseBreaker.BreakOn(userName);
            }

            if (fragment.WithNoReset)
            {
                // Searching from the end finds the last WITH token, the one that starts NO_RESET.
                var withNoReset = fragment.GetTokensReversed().FirstTokenOfType(TSqlTokenType.With);
                clauseBreaker.BreakOn(withNoReset);
            }
        }
    }
}

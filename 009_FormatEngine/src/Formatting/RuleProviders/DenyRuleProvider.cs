/*
 * Adds layout rules for DENY statements: clause alignment after the first token, DDL collapse
 * settings, list alignment for permissions and principals, and clause breaks at ON, TO, CASCADE
 * and AS. The ON, CASCADE and AS keywords are looked up only when the fragment holds that clause,
 * so the search never runs for a keyword the statement lacks.
 */
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Common;
using Format.Engine.Formatting.RuleProviders.Common.AlignmentOption;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Format.Engine.Formatting.Helpers;

namespace Format.Engine.Formatting.RuleProviders
{
  internal class DenyRuleProvider :
        IRuleProvider<DenyStatement>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;
        private readonly ListRuleProvider m_ListRuleProvider;

        public DenyRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            m_ClauseAlignmentRuleProvider = ClauseAlignmentRuleProvider.ForDdlStatement(m_Rules, m_Options);
            m_ListRuleProvider = new ListRuleProvider(m_Rules, m_Options);
        }

        public void ProvideFor(DenyStatement fragment)
        {
            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment, false);

            var clauseBreaker = m_Rules.AddRuleFor(fragment)
                .WithCollapseDdlIfShort(m_Options)
                .NewClauseBreaker();

            // Permissions follow DENY directly, so their list is aligned to the DENY keyword
            // itself and not to a clause keyword.
            m_ListRuleProvider.Align(fragment.Permissions)
                .To(fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Deny));

            if (fragment.SecurityTargetObject != null)
            {
                clauseBreaker.BreakOn(fragment.GetTokens().FirstTokenOfType(TSqlTokenType.On));
            }

            // TO is handled without a guard because DENY syntax requires the principal list that
            // follows it.
            var tokenStartingPrincipalList =
                fragment.GetTokens().FirstTokenOfType(TSqlTokenType.To);

            clauseBreaker.BreakOn(tokenStartingPrincipalList);

            m_ListRuleProvider.Align(fragment.Principals).To(tokenStartingPrincipalList);

            if (fragment.CascadeOption)
            {
                clauseBreaker.BreakOn(fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Cascade));
            }

            if (fragment.AsClause != null)
            {
                clauseBreaker.BreakOn(fragment.GetTokens().FirstTokenOfType(TSqlTokenType.As));
            }
        }
    }
}

/*
 * Registers layout rules for a T-SQL REVOKE statement. A rule is added on the whole statement that
 * may collapse short DDL and owns one clause breaker. Clause alignment starts after the first
 * token, and a break is added before each optional clause that the statement actually contains.
 * The permission and principal lists are aligned to the REVOKE keyword through a list provider
 * built once in the constructor and shared by both lists.
 */
using System.Linq;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Common;
using Format.Engine.Formatting.RuleProviders.Common.AlignmentOption;
using Format.Engine.Formatting.RuleCollection.Fluent;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class RevokeRuleProvider : IRuleProvider<RevokeStatement>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;
        private readonly ListRuleProvider m_ListRuleProvider;

        public RevokeRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            // The DDL variant of clause alignment shares the same rule collector and options, so
            // its rules land in the same collection as this provider's.
            m_ClauseAlignmentRuleProvider = ClauseAlignmentRuleProvider.ForDdlStatement(m_Rules, m_Options);
            m_ListRuleProvider = new ListRuleProvider(m_Rules, m_Options);
        }

        public void ProvideFor(RevokeStatement fragment)
        {
            // Every BreakOn call below adds a break point to this single breaker, so all the
            // clauses of the statement break as siblings at one level.
            var outerBreaker = m_Rules.AddRuleFor(fragment)
                .WithCollapseDdlIfShort(m_Options)
                .NewClauseBreaker();
            var revokeToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Revoke);

            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment);

            if (fragment.GrantOptionFor)
            {
                // In "REVOKE GRANT OPTION FOR SELECT ...", the break goes on the token after FOR.
                // This keeps GRANT OPTION FOR on the REVOKE line, and the permissions start the
                // next one.
                var optionForToken = fragment.GetTokensAfterToken(TSqlTokenType.For).FirstTokenOfAnyType;

                outerBreaker.BreakOn(optionForToken);
            }

            if (fragment.Permissions.Any())
            {
                m_ListRuleProvider.Align(fragment.Permissions).To(revokeToken);
            }

            if (fragment.SecurityTargetObject != null)
            {
                // The ON keyword is searched only within the security target's own tokens, so an
                // ON elsewhere in the statement is not picked.
                var onToken = fragment.SecurityTargetObject.GetTokens().FirstTokenOfType(TSqlTokenType.On);

                outerBreaker.BreakOn(onToken);
            }

            if (fragment.Principals.Any())
            {
                // The token right before the principal list is kept only if it is FROM or TO,
                // because the statement accepts either keyword there.
                var fromOrToken = fragment.Principals.GetTokensBeforeFragment()
                    .FirstTokenOfAnyType.IfOfType(TSqlTokenType.From, TSqlTokenType.To);

                outerBreaker.BreakOn(fromOrToken);

                m_ListRuleProvider.Align(fragment.Principals).To(revokeToken);
            }

            if (fragment.CascadeOption)
            {
                // CASCADE ends the statement, so the search runs backwards from the last token.
                var cascadeToken = fragment.GetTokensReversed().FirstTokenOfType(TSqlTokenType.Cascade);

                outerBreaker.BreakOn(cascadeToken);
            }

            if (fragment.AsClause != null)
            {
                // The break is placed on the AS keyword just before the AS clause, when that token
                // is AS.
                var asToken = fragment.AsClause.GetTokensBeforeFragment().FirstTokenOfAnyType.IfOfType(TSqlTokenType.As);

                outerBreaker.BreakOn(asToken);
            }
        }
    }
}

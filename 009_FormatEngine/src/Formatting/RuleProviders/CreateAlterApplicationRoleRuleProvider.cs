/*
 * Builds layout rules for CREATE and ALTER APPLICATION ROLE statements. It aligns the statement
 * after its first token, adds a clause breaker that breaks at the WITH keyword, and aligns each
 * role option as a list after that WITH token. The constructor builds the helper providers once
 * over the same rule collector and options, so every rule they add lands in one collection.
 */
namespace Format.Engine.Formatting.RuleProviders
{
    using System.Linq;

    using Microsoft.SqlServer.TransactSql.ScriptDom;

    using Format.Engine.Formatting.Helpers;
    using Format.Engine.Formatting.Options;
    using Format.Engine.Formatting.RuleCollection;
    using Format.Engine.Formatting.RuleProviders.Common;
    using Format.Engine.Formatting.RuleProviders.Common.AlignmentOption;

    internal class CreateAlterApplicationRoleRuleProvider : IRuleProvider<ApplicationRoleStatement>
    {
        public CreateAlterApplicationRoleRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            m_ListRuleProvider = new ListRuleProvider(m_Rules, m_Options);
            m_ClauseAlignmentRuleProvider = ClauseAlignmentRuleProvider.ForDdlStatement(m_Rules, m_Options);
        }

        public void ProvideFor(ApplicationRoleStatement fragment)
        {
            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment, false);

            var clauseBreaker = m_Rules.AddRuleFor(fragment)
                                .WithCollapseDdlIfShort(m_Options)
                                .NewClauseBreaker();

            var withToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.With);
            // The first WITH among the statement's tokens is both the clause break point and,
            // below, the anchor that the option list aligns to.
            clauseBreaker.BreakOn(withToken);

            // Equals rules and list alignment are added only when at least one option exists, so a
            // statement with no options gets just the alignment and clause rules above.
            if (fragment.ApplicationRoleOptions.Any())
            {
                foreach (var option in fragment.ApplicationRoleOptions)
                {
                    m_Rules.AddRuleForEquals(option, m_Options);
                }

                m_ListRuleProvider.Align(fragment.ApplicationRoleOptions).To(withToken, true);
            }
        }

        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ListRuleProvider m_ListRuleProvider;
        private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;
    }
}

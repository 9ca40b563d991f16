/*
 * Adds layout rules for full-text catalog options: ON/OFF options get the shared equals-sign rule,
 * and the accent sensitivity option adds a break before the WITH keyword that precedes it.
 */
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class FullTextCatalogOptionRuleProvider : 
        IRuleProvider<OnOffFullTextCatalogOption>,
        IRuleProvider<FullTextCatalogOption>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;

        public FullTextCatalogOptionRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;   
            m_Options = options;
        }

        public void ProvideFor(FullTextCatalogOption fragment)
        {
            // Only the accent sensitivity kind triggers the break. The rule is attached to the
            // enclosing FullTextCatalogStatement rather than to the option, and WITH is searched
            // for among the tokens before the option.
            if(fragment.OptionKind == FullTextCatalogOptionKind.AccentSensitivity)
            {
                m_Rules.AddRuleForParent<FullTextCatalogStatement>()
                    .NewClauseBreaker()
                    .BreakOn(fragment.GetTokensBeforeFragment().FirstTokenOfType(TSqlTokenType.With));
            }
        }

        public void ProvideFor(OnOffFullTextCatalogOption fragment)
        {
            m_Rules.AddRuleForEquals(fragment, m_Options);
        }
    }
}

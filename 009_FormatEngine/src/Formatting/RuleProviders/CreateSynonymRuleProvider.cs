/*
 * Adds one clause break before FOR in CREATE SYNONYM, so "CREATE SYNONYM s FOR dbo.t" splits
 * before FOR.
 */
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class CreateSynonymRuleProvider : IRuleProvider<CreateSynonymStatement>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;

        public CreateSynonymRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
        }

        public void ProvideFor(CreateSynonymStatement fragment)
        {
            var breaker = m_Rules.AddRuleFor(fragment).NewClauseBreaker();
            var forToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.For);
            breaker.BreakOn(forToken);
        }
    }
}

/*
 * Builds clause breaks for CREATE RULE: one before AS and one before the first token of the
 * condition that follows it. For "CREATE RULE r AS @v > 0", the breaks fall before AS and before
 * @v.
 */
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class CreateRuleRuleProvider : IRuleProvider<CreateRuleStatement>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;

        public CreateRuleRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
        }

        public void ProvideFor(CreateRuleStatement fragment)
        {
            var breaker = m_Rules.AddRuleFor(fragment).NewClauseBreaker();
            var asToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.As);
            breaker.BreakOn(asToken);

            // The condition's first token is found by searching only after AS, so the condition
            // starts on its own line.
            var conditionToken = fragment.GetTokensAfterToken(asToken).FirstTokenOfAnyType;
            breaker.BreakOn(conditionToken);
        }
    }
}

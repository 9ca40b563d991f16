/*
 * Produces layout rules for a WAITFOR statement. It registers a clause breaker for the statement
 * and aligns any inner statement to the WAITFOR keyword. When a timeout is given, it also adds a
 * break before TIMEOUT. The breaker is created first so the TIMEOUT break point can be registered
 * on it; without a timeout the breaker carries no break point.
 */
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleCollection.Fluent;
using Format.Engine.Formatting.RuleProviders.Common;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class WaitForRuleProvider : IRuleProvider<WaitForStatement>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ParenthesisedExpressionRuleProvider m_ParenthesisedExpressionRuleProvider;

        public WaitForRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            m_ParenthesisedExpressionRuleProvider = new ParenthesisedExpressionRuleProvider(m_Rules, m_Options);
        }

        public void ProvideFor(WaitForStatement fragment)
        {
            IFluentBreaker breaker = m_Rules.AddRuleFor(fragment)
                                            .NewClauseBreaker();

            var startToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.WaitFor);

            // The inner statement, as in WAITFOR (RECEIVE ...), is aligned as a parenthesised
            // expression anchored to WAITFOR.
            if (fragment.Statement != null)
            {
                m_ParenthesisedExpressionRuleProvider
                    .Align(fragment.Statement)
                    .To(startToken);
            }
            if (fragment.Timeout != null)
            {
                // Takes the first token before the timeout value and keeps it only if it is
                // TIMEOUT; in WAITFOR (RECEIVE ...), TIMEOUT 1000 this is the keyword before 1000.
                var timeoutToken = fragment.Timeout
                                           .GetTokensBeforeFragment()
                                           .FirstTokenOfAnyType
                                           .IfOfType("TIMEOUT");
                breaker.BreakOn(timeoutToken);
            }
        }
    }
}

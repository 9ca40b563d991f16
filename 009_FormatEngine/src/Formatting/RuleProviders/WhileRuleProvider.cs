/*
 * Adds layout rules for a WHILE loop: a break before the loop body unless the body is a
 * BEGIN...END block, and a collapse-if-short setting on the loop predicate.
 */
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class WhileRuleProvider : IRuleProvider<WhileStatement>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;

        public WhileRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
        }

        /// <summary>
        /// The body rule and the predicate rule are independent of each other, and the predicate
        /// rule is added in every case.
        /// </summary>
        public void ProvideFor(WhileStatement fragment)
        {
            if (!fragment.Statement.IsBlockStatement()) // statements in BEGIN...END are the responsibility of the BEGIN block
            {
                // For WHILE @i < 10 SET @i += 1 the SET statement gets a clause break point on the
                // loop's breaker.
                m_Rules
                    .AddRuleFor(fragment)
                    .NewClauseBreaker()
                    .BreakOn(fragment.Statement);
            }

            // The expressions in a predicate are the responsibility of BooleanRuleProvider
            m_Rules
                .AddRuleFor(fragment.Predicate)
                .WithCollapseSubqueryIfShort(m_Options);
        }
    }
}

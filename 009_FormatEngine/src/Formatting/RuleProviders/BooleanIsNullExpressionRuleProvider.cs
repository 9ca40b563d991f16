/*
 * Adds one alignment rule for the IS keyword of an IS [NOT] NULL test, built with
 * BeforeAndAfter(both: true).
 */
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
  internal class BooleanIsNullExpressionRuleProvider : 
        IRuleProvider<BooleanIsNullExpression>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;

        public BooleanIsNullExpressionRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
        }

        public void ProvideFor(BooleanIsNullExpression fragment)
        {
            // IS is searched for only among the tokens after the tested expression, so an IS token
            // inside that expression is never the one picked.
            var isToken = fragment.Expression.GetTokensAfterFragment()
                .FirstTokenOfType(TSqlTokenType.Is);

            m_Rules.AddRuleFor(isToken)
                .WhichAligns()
                .Using(new BeforeAndAfter(both: true));
        }
    }
}

/*
 * Adds an alignment rule with value 0 to the AS keyword of a CAST call.
 */
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class CastRuleProvider : IRuleProvider<CastCall>
    {
        private readonly IRuleCollector m_Rules;
        private LayoutOptions m_Options;

        public CastRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
        }

        public void ProvideFor(CastCall fragment)
        {
            // AS is the token just before the data type, or null when that token is not AS.
            var asToken = fragment.DataType.GetTokensBeforeFragment().FirstTokenOfAnyType.IfOfType(TSqlTokenType.As);
            m_Rules.AddRuleFor(asToken).WhichAligns().With(0);
        }
    }
}

/*
 * Formats an IIF call as a three-argument list anchored to the IIF token, and lets the whole call
 * collapse when it fits within the wrap column.
 */
using System.Collections.Generic;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Common;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class IifCallRuleProvider : IRuleProvider<IIfCall>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ListRuleProvider m_ListRuleProvider;

        public IifCallRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            // Both break types are set to ChopIfLong for the argument list, and the trailing flag
            // is true.
            m_ListRuleProvider = new ListRuleProvider(rules, options, 
                BreakType.ChopIfLong, BreakType.ChopIfLong, true);
        }

        public void ProvideFor(IIfCall fragment)
        {
            m_Rules.AddRuleFor(fragment).WhichAligns()
                .WithCollapseIfShort(m_Options.WrapColumn);
            // The first token is checked by its text "IIF" rather than by a token type.
            TSqlParserToken iifToken = fragment.GetTokens().FirstTokenOfAnyType
                .IfOfType("IIF");
            // The predicate, THEN and ELSE expressions are gathered in source order so they are
            // aligned like ordinary arguments; for example, IIF(a > 1, 'x', 'y') aligns a > 1, 'x'
            // and 'y'.
            var parameters = new List<TSqlFragment>
            {
                fragment.Predicate, 
                fragment.ThenExpression, 
                fragment.ElseExpression
            };
            m_ListRuleProvider.Align(parameters).To(iifToken, true);
        }
    }
}

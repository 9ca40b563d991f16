/*
 * Adds a spacing rule for the IDENTITY keyword of identity options only when
 * SpaceBetweenDataTypeAndParameters is on; otherwise nothing is added.
 */
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class IdentityOptionsRuleProvider : IRuleProvider<IdentityOptions>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;

        public IdentityOptionsRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
        }

        public void ProvideFor(IdentityOptions fragment)
        {
            if (m_Options.SpaceBetweenDataTypeAndParameters)
            {
                TSqlParserToken identityToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Identity);
                // The rule is attached to the IDENTITY token itself rather than to the options
                // fragment, with fixed flags passed to With.
                m_Rules.AddRuleFor(identityToken).WhichAligns().With(0, false, true, false);
            }
        }
    }
}

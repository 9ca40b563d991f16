/*
 * Adds layout rules for a column's ENCRYPTED WITH (...) definition. Each parameter receives the
 * general fragment rules and an equals rule. The parameter list is then aligned as a parenthesised
 * list to the ENCRYPTED keyword, using the constraint-options list settings.
 */
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Common;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
  internal class ColumnEncryptionDefinitionRuleProvider : 
        IRuleProvider<ColumnEncryptionDefinition>,
        IRuleProvider<ColumnEncryptionDefinitionParameter>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly FragmentRuleProvider m_FragmentRuleProvider;
        private readonly ParenthesisedListRuleProvider m_ParenthesisedListRuleProvider;

        public ColumnEncryptionDefinitionRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            m_FragmentRuleProvider = new FragmentRuleProvider(m_Rules, m_Options);
            m_ParenthesisedListRuleProvider = ParenthesisedListRuleProvider.ForConstraintOptions(m_Rules, m_Options);
        }

        public void ProvideFor(ColumnEncryptionDefinition fragment)
        {
            // Parameters are handled from here: the shared FragmentRuleProvider runs first, then
            // this class's parameter overload, so each parameter gets its rules when the
            // definition is visited.
            foreach (var item in fragment.Parameters)
            {
                m_FragmentRuleProvider.ProvideFor(item);
                ProvideFor(item);
            }

            var identifierToken = fragment.GetTokens()
              .FirstIdentifierToken("ENCRYPTED");

            m_ParenthesisedListRuleProvider.Align(fragment.Parameters).To(identifierToken);
        }

        public void ProvideFor(ColumnEncryptionDefinitionParameter fragment)
        {
            m_Rules.AddRuleForEquals(fragment, m_Options);
        }
    }
}

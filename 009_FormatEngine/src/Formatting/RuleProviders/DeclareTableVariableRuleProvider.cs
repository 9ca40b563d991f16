/*
 * Registers layout rules for DECLARE statements that declare a table variable. The table's column
 * definitions are aligned twice: first as a parenthesised list of create definitions anchored at
 * the DECLARE keyword, then by the variable-or-column declaration provider against the whole
 * statement.
 */
using System.Collections.Generic;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Common;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class DeclareTableVariableRuleProvider : IRuleProvider<DeclareTableVariableStatement>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ParenthesisedListRuleProvider m_ParenthesisedListRuleProvider;
        private readonly VariableOrColumnDeclarationRuleProvider m_VariableOrColumnDeclarationRuleProvider;

        public DeclareTableVariableRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            m_VariableOrColumnDeclarationRuleProvider = new VariableOrColumnDeclarationRuleProvider(m_Rules, m_Options);
            // The ForCreateDefinitions factory gives the list provider the settings used for
            // column definition lists, rather than the default constructor settings.
            m_ParenthesisedListRuleProvider = ParenthesisedListRuleProvider.ForCreateDefinitions(m_Rules, m_Options);
        }

        public void ProvideFor(DeclareTableVariableStatement fragment)
        {
            TSqlParserToken definitionStartToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Declare);
            // Only the column definitions are passed on, so other parts of the table body get no
            // rules from this provider.
            IList<ColumnDefinition> columnDefinitions = fragment.Body.Definition.ColumnDefinitions;

            m_ParenthesisedListRuleProvider.Align(columnDefinitions).To(definitionStartToken, false);
            m_VariableOrColumnDeclarationRuleProvider
                .Align(columnDefinitions).To(fragment);
        }
    }
}

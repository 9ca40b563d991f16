/*
 * Aligns a list of file declarations to a given token, with every item after the first chopped
 * onto its own line. It then aligns each declaration's parenthesised options to the same token,
 * using a provider made for a list nested within a list.
 */
using System.Collections.Generic;

using Microsoft.SqlServer.TransactSql.ScriptDom;

using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Common;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class FileDeclarationListFormatter
    {
        public FileDeclarationListFormatter(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
        }

        public void AlignFileDeclarations(IList<FileDeclaration> fileDeclarations, TSqlParserToken alignmentToken)
        {
            // The first item follows ChopAlways when the opening-parenthesis setting is
            // ChopAlways, and otherwise follows FirstListItemBreakType. For example, ChopIfLong
            // with SimpleWrap gives SimpleWrap.
            var breakType = m_Options.OpeningParenthesisBreakType == BreakType.ChopAlways
                    ? BreakType.ChopAlways
                    : m_Options.FirstListItemBreakType;
            var listRuleProvider = new ListRuleProvider(m_Rules, m_Options, breakType, BreakType.ChopAlways);
            listRuleProvider.Align(fileDeclarations).To(alignmentToken, true);

            foreach (var fileDeclaration in fileDeclarations)
            {
                var parenthesisedRuleProvider = ParenthesisedListRuleProvider.WithinList(m_Rules, m_Options);
                parenthesisedRuleProvider.Align(fileDeclaration.Options).To(alignmentToken, false);
            }
        }

        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
    }
}

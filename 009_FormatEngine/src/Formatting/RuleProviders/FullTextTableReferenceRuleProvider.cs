/*
 * Formats full-text table references by treating their arguments as one parenthesised list aligned
 * to the reference's first token. The list provider built in the constructor lets the first
 * argument chop if long and makes later arguments follow FunctionArgumentsBreakType.
 */
namespace Format.Engine.Formatting.RuleProviders
{
    using System.Collections.Generic;

    using Microsoft.SqlServer.TransactSql.ScriptDom;

    using Format.Engine.Formatting.Options;
    using Format.Engine.Formatting.RuleCollection;
    using Format.Engine.Formatting.RuleProviders.Common;
    using Format.Engine.Formatting.Helpers;

    internal class FullTextTableReferenceRuleProvider : IRuleProvider<FullTextTableReference>
    {
        public FullTextTableReferenceRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;

            var listRuleProvider = new ListRuleProvider(m_Rules, m_Options,
                firstItemBreakType: BreakType.ChopIfLong,
                subsequentItemsBreakType: m_Options.FunctionArgumentsBreakType);
            m_ParenthesisedListRuleProvider = new ParenthesisedListRuleProvider(m_Rules, m_Options, listRuleProvider);
        }

        public void ProvideFor(FullTextTableReference fragment)
        {
            var alignmentToken = fragment.GetTokens().FirstTokenOfAnyType;
            // The table name and search condition come first, then the columns. The optional
            // language and top-N parts are appended only when present, so the list never holds a
            // null entry for them.
            var fragments = new List<TSqlFragment>(new TSqlFragment[] { fragment.TableName, fragment.SearchCondition });
            fragments.AddRange(fragment.Columns);
            if (fragment.Language != null)
            {
                // The language value is wrapped as a fragment that starts at the LANGUAGE keyword,
                // so the keyword is included in that list item.
                var languageFragment = fragment.Language.AsFakeFragmentWithStart("LANGUAGE");
                fragments.Add(languageFragment);
            }
            if (fragment.TopN != null)
            {
                fragments.Add(fragment.TopN);
            }
            m_ParenthesisedListRuleProvider.Align(fragments).To(alignmentToken, false);
        }

        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ParenthesisedListRuleProvider m_ParenthesisedListRuleProvider;
    }
}

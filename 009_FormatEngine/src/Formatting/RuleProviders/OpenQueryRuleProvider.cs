/*
 * Formats an OPENQUERY call as a two-item parenthesised list, linked server then query, aligned to
 * the OPENQUERY token. The list provider is set up so that the first item breaks with ChopIfLong,
 * while later items use the function-argument break type from the options.
 */
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Common;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class OpenQueryRuleProvider : IRuleProvider<OpenQueryTableReference>
    {
        private readonly IRuleCollector m_Rules;
        private readonly Options.LayoutOptions m_Options;
        private readonly ParenthesisedListRuleProvider m_ParenthesisedListRuleProvider;

        public OpenQueryRuleProvider(IRuleCollector rules, Options.LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            // The break types are read from the options once, at construction, and reused for
            // every OPENQUERY this instance formats.
            var listRuleProvider = new ListRuleProvider(m_Rules, m_Options, firstItemBreakType: BreakType.ChopIfLong,
                subsequentItemsBreakType: m_Options.FunctionArgumentsBreakType);
            m_ParenthesisedListRuleProvider = new ParenthesisedListRuleProvider(m_Rules, m_Options,
                listRuleProvider: listRuleProvider);
        }

        public void ProvideFor(OpenQueryTableReference fragment)
        {
            var openQueryToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.OpenQuery);
            // The array order decides which rule each item gets: the linked server is the first
            // item and gets ChopIfLong, and the query is the subsequent item and gets the
            // configured function-argument break type.
            m_ParenthesisedListRuleProvider.Align(new TSqlFragment[]
            {
                fragment.LinkedServer,
                fragment.Query,
            }).To(openQueryToken);
        }
    }
}

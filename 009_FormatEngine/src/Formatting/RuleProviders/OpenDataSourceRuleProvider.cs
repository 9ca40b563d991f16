/*
 * Aligns the two arguments of an OPENDATASOURCE call, the provider name and the init string, as a
 * parenthesised list anchored on the OPENDATASOURCE token. The constructor combines the
 * function-call forms of the parenthesis and list providers into one parenthesised-list provider,
 * so these arguments are laid out with the same rules as other function arguments.
 */
using System.Collections.Generic;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Common;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class OpenDataSourceRuleProvider : IRuleProvider<AdHocDataSource>
    {
        private readonly IRuleCollector m_Rules;
        private readonly Options.LayoutOptions m_Options;
        private readonly ParenthesisedListRuleProvider m_FunctionParenthesisedListRuleProvider;

        public OpenDataSourceRuleProvider(IRuleCollector rules, Options.LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            var functionParenthesisRuleProvider = ParenthesisRuleProvider.FunctionCall(m_Rules, m_Options);
            var functionListRuleProvider = ListRuleProvider.FunctionCall(m_Rules, m_Options);
            m_FunctionParenthesisedListRuleProvider = new ParenthesisedListRuleProvider(m_Rules, m_Options, functionListRuleProvider, functionParenthesisRuleProvider);
        }

        public void ProvideFor(AdHocDataSource fragment)
        {
            // The list is built fresh for each fragment in argument order, with the provider name
            // as the first item and the init string as the second.
            var functionTokensToFormat = new List<TSqlFragment> { fragment.ProviderName, fragment.InitString };
            var sourceToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.OpenDataSource);
            m_FunctionParenthesisedListRuleProvider.Align(functionTokensToFormat).To(sourceToken);
        }
    }
}

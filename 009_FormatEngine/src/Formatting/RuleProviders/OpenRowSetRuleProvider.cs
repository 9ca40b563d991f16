/*
 * Produces layout rules for OPENROWSET table references, in both the provider/query form and the
 * BULK form. Each public ProvideFor collects the fragment's argument fragments, drops the null
 * ones and sorts the rest by first token index so they follow source order. Both then pass the
 * list to ProvideCommonRules. That method aligns the reference after its first token and adds
 * clause breaks at the first opening parenthesis and, when an alias exists, at AS. It then aligns
 * the arguments to that parenthesis through a function-call style parenthesised list provider,
 * which the constructor builds once on the shared rule collector and options.
 */
using System.Collections.Generic;
using System.Linq;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Common;
using Format.Engine.Formatting.RuleProviders.Common.AlignmentOption;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Format.Engine.Formatting.Options;
namespace Format.Engine.Formatting.RuleProviders
{
    internal class OpenRowSetRuleProvider : IRuleProvider<OpenRowsetTableReference>, IRuleProvider<BulkOpenRowset>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;
        private readonly ParenthesisedListRuleProvider m_FunctionParenthesisedListRuleProvider;

        public OpenRowSetRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;

            // Function-call list and parenthesis providers are combined so that OPENROWSET
            // arguments break and indent like ordinary function call arguments.
            var functionParenthesisRuleProvider = ParenthesisRuleProvider.FunctionCall(m_Rules, m_Options);
            var functionListRuleProvider = ListRuleProvider.FunctionCall(m_Rules, m_Options);
            m_FunctionParenthesisedListRuleProvider = new ParenthesisedListRuleProvider(m_Rules,
                                                                                        m_Options,
                                                                                        functionListRuleProvider,
                                                                                        functionParenthesisRuleProvider);
            m_ClauseAlignmentRuleProvider = ClauseAlignmentRuleProvider.ForDdlStatement(m_Rules, m_Options);
        }

        public void ProvideFor(OpenRowsetTableReference fragment)
        {
            // The order of this list does not matter, because the sort by FirstTokenIndex below
            // restores source order. Properties that the statement does not use are null and are
            // filtered out first.
            var orderedParameters = new List<TSqlFragment>
                {
                    fragment.ProviderName,
                    fragment.DataSource,
                    fragment.UserId,
                    fragment.Password,
                    fragment.ProviderString,
                    fragment.Object,
                    fragment.Query
                }
                .Where(x => x != null)
                .OrderBy(x => x.FirstTokenIndex)
                .ToList();

            ProvideCommonRules(fragment, orderedParameters);
        }

        public void ProvideFor(BulkOpenRowset fragment)
        {
            // Only the first data file is taken. FirstOrDefault yields null when DataFiles is
            // empty, and that null is removed by the filter below.
            var parameters = new List<TSqlFragment>
                {
                    fragment.DataFiles.FirstOrDefault(),
                };
            // Options are appended after the data file, but sorting by token index interleaves
            // everything back into source order.
            parameters.AddRange(fragment.Options);

            var orderedParameters = parameters
                .Where(x => x != null)
                .OrderBy(x => x.FirstTokenIndex)
                .ToList();


            ProvideCommonRules(fragment, orderedParameters);
        }

        private void ProvideCommonRules(TableReferenceWithAlias fragment, IEnumerable<TSqlFragment> orderedParameters)
        {
            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment, false);

            var clauseBreaker = m_Rules.AddRuleFor(fragment).NewClauseBreaker();
            // Any name before the argument list holds no parenthesis, so the first left
            // parenthesis is the one that opens the argument list. It anchors both the clause
            // break and the argument alignment.
            var openBrackets = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.LeftParenthesis);
            clauseBreaker.BreakOn(openBrackets);

            // The AS token is looked up only when an alias is present.
            if (fragment.Alias != null)
            {
                clauseBreaker.BreakOn(fragment.GetTokens().FirstTokenOfType(TSqlTokenType.As));
            }

            m_FunctionParenthesisedListRuleProvider.Align(orderedParameters).To(openBrackets, false);
        }
    }
}

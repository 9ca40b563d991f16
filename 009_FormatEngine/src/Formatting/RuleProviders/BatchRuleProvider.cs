/*
 * Adds a spacing rule for the first token of a batch that follows a GO separator, unless the
 * options ask to keep the existing line spacing between statements.
 */
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
  internal class BatchRuleProvider : 
        IRuleProvider<TSqlBatch>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;

        public BatchRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
        }

        public void ProvideFor(TSqlBatch fragment)
        {
            // Only the token that GetTokensBeforeFragment yields first is checked, and go stays
            // null unless that token is GO, as for a batch with no separator before it.
            var go = fragment
                .GetTokensBeforeFragment()
                .FirstTokenOfAnyType
                .IfOfType(TSqlTokenType.Go);

            if (go != null)
            {
                // Comments count here, so a comment placed right after GO receives the spacing
                // rule instead of the statement below it.
                var firstTokenAfterGo = fragment.GetTokensAfterToken(go)
                    .FirstTokenOfAnyTypeIncludingComments;

                if (firstTokenAfterGo != null)
                {
                    if (m_Options.PreserveLineSpacingBetweenStatements == false)
                    {
                        m_Rules.AddRuleFor(firstTokenAfterGo)
                            .WhichAligns().With(m_Options.NumberOfEmptyLinesAfterBatchSeparator + 1);
                    }
                }
            }
        }
    }
}

/*
 * Produces layout rules for a TRUNCATE TABLE statement. It aligns what follows the TRUNCATE
 * keyword and registers a clause breaker for the statement. Only when partition ranges are present
 * does it add rules for the WITH (PARTITIONS (...)) part. The constructor builds its helper
 * providers once over the same rule collector and options, so every rule they add goes to one
 * collection. The partition rules are anchored to two tokens found in the statement's own tokens:
 * the TRUNCATE keyword and the PARTITIONS identifier.
 */
using System.Linq;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleCollection.Fluent;
using Format.Engine.Formatting.RuleProviders.Common;
using Format.Engine.Formatting.RuleProviders.Common.AlignmentOption;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class TruncateTableRuleProvider : IRuleProvider<TruncateTableStatement>
    {
        private readonly LayoutOptions m_Options;
        private readonly IRuleCollector m_Rules;
        private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;
        private readonly ParenthesisedListRuleProvider m_ParenthesisedListRuleProvider;
        private readonly ParenthesisedExpressionRuleProvider m_ParenthesisedExpressionRuleProvider;

        public TruncateTableRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            m_ClauseAlignmentRuleProvider = new ClauseAlignmentRuleProvider(m_Rules, m_Options);
            // The parenthesis provider is kept only as a local because it is handed to the
            // parenthesised expression provider rather than used directly.
            var parenthesisRuleProvider = new ParenthesisRuleProvider(m_Rules, m_Options);
            m_ParenthesisedExpressionRuleProvider = new ParenthesisedExpressionRuleProvider(m_Rules, m_Options,
                                                                                            parenthesisRuleProvider: parenthesisRuleProvider);
            m_ParenthesisedListRuleProvider = new ParenthesisedListRuleProvider(m_Rules, m_Options);
        }

        public void ProvideFor(TruncateTableStatement fragment)
        {
            var startToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Truncate);
            // Alignment runs for every TRUNCATE statement, whether or not it has partitions.
            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment, false);

            // The breaker is created even without partition ranges, and in that case no break
            // point is ever registered on it; the collapse-if-short setting comes from the
            // options.
            IFluentBreaker tableNameBreakRule = m_Rules.AddRuleFor(fragment)
                                                       .WithCollapseDdlIfShort(m_Options)
                                                       .NewClauseBreaker();
            // Without partition ranges there is no WITH token to break on and no parentheses to
            // align, so the whole block is skipped.
            if (fragment.PartitionRanges.Any())
            {
                var withToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.With);
                // The break goes before WITH, so for TRUNCATE TABLE t WITH (PARTITIONS (1, 2)) the
                // WITH option is the part that may move to its own line.
                tableNameBreakRule.BreakOn(withToken);
                // Builds a fragment over the parentheses around the partition option, contracted
                // to the statement's range, so the expression provider can align them like a
                // parenthesised expression.
                TSqlFragment partitionsFakeFragment = fragment.ContainingParentheses()
                                                              .ContractRange(fragment)
                                                              .AsFakeFragment(fragment.ScriptTokenStream);
                m_ParenthesisedExpressionRuleProvider.Align(partitionsFakeFragment).To(startToken);

                // PARTITIONS is matched as an identifier by its text rather than by a keyword
                // token type.
                var partitionsToken = fragment.GetTokens()
                                              .FirstIdentifierToken("PARTITIONS");
                // The range clause is a list
                m_ParenthesisedListRuleProvider.Align(fragment.PartitionRanges).To(partitionsToken, false);
            }
        }
    }
}

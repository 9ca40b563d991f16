/*
 * Lays out hints in a query's OPTION clause. Generic optimizer hints receive a spacing rule for
 * each equals sign. The OPTIMIZE FOR pairs, USE HINT names, table hint lists and index values are
 * each aligned as a list through a single parenthesised list provider whose list and parenthesis
 * parts never break. Index hints read the fragment stack to find an enclosing
 * TableHintsOptimizerHint and align to its WITH token, so they get rules only when that parent
 * sits directly above them on the stack.
 */
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using System.Linq;
using Format.Engine.Formatting.RuleProviders.Common;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Format.Engine.Formatting.Options;
namespace Format.Engine.Formatting.RuleProviders
{
    internal class OptimizerHintRuleProvider : IRuleProvider<OptimizerHint>, IRuleProvider<OptimizeForOptimizerHint>, IRuleProvider<UseHintList>, IRuleProvider<TableHintsOptimizerHint>,
    IRuleProvider<IndexTableHint>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ParenthesisedListRuleProvider m_ParenthesisedListRuleProvider;


        public OptimizerHintRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            // NoBreaking list and parenthesis providers keep hint lists on one line rather than
            // splitting them item by item.
            m_ParenthesisedListRuleProvider = new ParenthesisedListRuleProvider(m_Rules,
                                                                                m_Options,
                                                                                ListRuleProvider.NoBreaking(m_Rules, m_Options),
                                                                                ParenthesisRuleProvider.NoBreaking(m_Rules, m_Options));
        }

        public void ProvideFor(OptimizerHint fragment)
        {
            // Every equals sign in the hint's tokens gets its own rule, not only the first.
            foreach (var token in fragment.GetTokens().AllOfType(TSqlTokenType.EqualsSign))
            {
                m_Rules.AddRuleForEquals(token, m_Options);
            }
        }

        public void ProvideFor(OptimizeForOptimizerHint fragment)
        {
            var optimizeToken = fragment.GetTokens().FirstIdentifierToken("OPTIMIZE");
            // OPTIMIZE FOR UNKNOWN has no variable pairs, so it has no list to align.
            if (!fragment.IsForUnknown)
            {
                m_ParenthesisedListRuleProvider.Align(fragment.Pairs).To(optimizeToken, false);
            }
        }

        public void ProvideFor(UseHintList fragment)
        {
            var openParenthesis = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.LeftParenthesis);

            // An empty hint list is skipped, so no alignment rule is anchored to the parenthesis.
            if (fragment.Hints.Any())
            {
                m_ParenthesisedListRuleProvider.Align(fragment.Hints).To(openParenthesis, false);
            }
        }

        public void ProvideFor(TableHintsOptimizerHint fragment)
        {
            var withHints = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.With);
            // The object name and the table hints are aligned as one list. Union also removes any
            // element that appears twice.
            var tableHints = fragment.ObjectName.ToList().Union(fragment.TableHints);

            m_ParenthesisedListRuleProvider.Align(tableHints).To(withHints, false);           
        }

        public void ProvideFor(IndexTableHint fragment)
        {
            // The cast yields null when the direct parent is not a TableHintsOptimizerHint, and in
            // that case no rule is added for the index hint.
            var tableHintsOptimizerHint = m_Rules.FragmentStack.Parent as TableHintsOptimizerHint;
            if (tableHintsOptimizerHint != null)
            {
                var withHints = tableHintsOptimizerHint.GetTokens().FirstTokenOfType(TSqlTokenType.With);
                // An index hint with no values adds no alignment rule.
                if (fragment.IndexValues.Any())
                {
                    m_ParenthesisedListRuleProvider.Align(fragment.IndexValues).To(withHints, false);
                }
            }
        }
    }
}

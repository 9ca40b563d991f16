/*
 * Supplies layout rules for VALUES lists. For a ValuesInsertSource it aligns the list of rows to
 * the INSERT keyword and can force a break before the first row. For each RowValue it aligns the
 * parenthesised column values to the VALUES keyword. The settings used for a row depend on the
 * enclosing InsertSpecification, InsertMergeAction or InlineDerivedTable found on the collector's
 * fragment stack. Rows of an inline derived table use the InValues break options and keep the
 * closing parenthesis off a new line; rows of an insert or merge use the general list options.
 */
using System.Linq;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Common;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class ValuesRuleProvider : IRuleProvider<ValuesInsertSource>, IRuleProvider<RowValue>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        /// <summary>
        /// Used only for rows inside an InlineDerivedTable.
        /// </summary>
        private readonly ParenthesisedListRuleProvider m_InValuesParenthesisedListRuleProvider;
        /// <summary>
        /// Used for rows under an insert specification or merge insert action.
        /// </summary>
        private readonly ParenthesisedListRuleProvider m_ParenthesisedListRuleProvider;
        /// <summary>
        /// Default list provider, used for the sequence of rows rather than the values inside each
        /// row.
        /// </summary>
        private readonly ListRuleProvider m_ListRuleProvider;

        public ValuesRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            var inValuesListRuleProvider = new ListRuleProvider(m_Rules, m_Options,
                                                                firstItemBreakType: m_Options.InValuesFirstItemBreakType,
                                                                subsequentItemsBreakType: m_Options.InValuesSubsequentListItemsBreakType);
            var inValuesParenthesisRuleProvider = new ParenthesisRuleProvider(m_Rules, m_Options,
                                                                              placeClosingParenthesisOnNewLine: false);
            m_InValuesParenthesisedListRuleProvider = new ParenthesisedListRuleProvider(m_Rules, m_Options,
                                                                                        listRuleProvider: inValuesListRuleProvider,
                                                                                        parenthesisRuleProvider: inValuesParenthesisRuleProvider);
            m_ListRuleProvider = new ListRuleProvider(m_Rules, m_Options);
            // Only the first-item break and the indentation come from options; later items are
            // always ChopIfLong.
            var listRuleProvider = new ListRuleProvider(m_Rules, m_Options,
                                                        firstItemBreakType: m_Options.FirstListItemBreakType,
                                                        subsequentItemsBreakType: BreakType.ChopIfLong,
                                                        indentListItems: m_Options.IndentParenthesisedExpression);
            m_ParenthesisedListRuleProvider = new ParenthesisedListRuleProvider(m_Rules, m_Options, listRuleProvider);
        }

        public void ProvideFor(RowValue fragment)
        {
            // Finds the enclosing statement on the fragment stack so that its VALUES token can
            // serve as the anchor.
            var insertSpec = m_Rules.FragmentStack.FirstOfType<InsertSpecification, InsertMergeAction, InlineDerivedTable>();
            var valuesToken = insertSpec.GetTokens().FirstTokenOfType(TSqlTokenType.Values);
            // For SELECT * FROM (VALUES (1, 2), (3, 4)) AS t(a, b) the lookup finds an
            // InlineDerivedTable, so both rows use the InValues settings; for INSERT INTO t VALUES
            // (1, 2) it finds the InsertSpecification and takes the general branch.
            bool inValues = insertSpec is InlineDerivedTable;
            if (inValues)
            {
                m_InValuesParenthesisedListRuleProvider
                    .Align(fragment.ColumnValues)
                    .To(valuesToken);
            }
            else if (insertSpec != null)
            {
                m_ParenthesisedListRuleProvider
                    .Align(fragment.ColumnValues)
                    .To(valuesToken);
            }
        }

        public void ProvideFor(ValuesInsertSource fragment)
        {
            // Unlike the row lookup, InlineDerivedTable is not searched for here, because the rows
            // are aligned to an INSERT keyword.
            var insertSpec = m_Rules.FragmentStack.FirstOfType<InsertSpecification, InsertMergeAction>();
            var insertToken = insertSpec.GetTokens().FirstTokenOfType(TSqlTokenType.Insert);
            // With no rows nothing is added.
            if (fragment.RowValues.Any())
            {
                m_ListRuleProvider
                    .Align(fragment.RowValues)
                    .To(insertToken, true);
                // The forced first-row break applies only with more than one row and a first-item
                // break type of ChopAlways or ChopIfLongOrMultipleItems; for example, two rows
                // under ChopIfLongOrMultipleItems give a rule with ItemCount 2 that breaks on the
                // first row, while a single row never gets this rule.
                if (fragment.RowValues.Count > 1
                    && (m_Options.FirstListItemBreakType == BreakType.ChopAlways || m_Options.FirstListItemBreakType == BreakType.ChopIfLongOrMultipleItems))
                {
                    m_Rules.AddRuleFor(fragment)
                           .WhichBreaks()
                           .Using(m_Options.FirstListItemBreakType)
                           .ItemCount(fragment.RowValues.Count)
                           .BreakOn(fragment.RowValues.First());
                }
            }
        }
    }
}

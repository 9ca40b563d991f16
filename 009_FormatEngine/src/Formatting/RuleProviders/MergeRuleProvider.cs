/*
 * Registers layout rules for a T-SQL MERGE statement and its UPDATE and INSERT actions,
 * implementing the rule provider interface once for each of the three parser fragment types. The
 * specification handler puts USING, ON and every WHEN clause on their own lines, aligns ON and
 * each WHEN to the USING token, and passes each action to the case-expression alignment helper
 * with two chop-always breakers. The UPDATE handler aligns the SET list to UPDATE. The INSERT
 * handler left-aligns the action to INSERT and, when a column list is present, aligns that list
 * and breaks before VALUES.
 */
using System.Linq;
using Format.Engine.Formatting.Alignment;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Common;
using Format.Engine.Formatting.RuleProviders.Common.AlignmentOption;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class MergeRuleProvider : IRuleProvider<MergeSpecification>, IRuleProvider<UpdateMergeAction>, IRuleProvider<InsertMergeAction>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ListRuleProvider m_ListRuleProvider;
        private readonly ParenthesisRuleProvider m_ParenthesisRuleProvider;
        private readonly ParenthesisedListRuleProvider m_ParenthesisedListRuleProvider;
        private readonly CaseExpressionAlignmentRuleProvider m_CaseExpressionAlignmentRuleProvider;

        /// <summary>
        /// The helper providers are built once here and reused for every fragment, and all of them
        /// write into the same rule collector, so every rule ends up in the collector rather than
        /// in this object.
        /// </summary>
        public MergeRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            m_ListRuleProvider = new ListRuleProvider(m_Rules, m_Options);
            m_ParenthesisRuleProvider = new ParenthesisRuleProvider(m_Rules, m_Options);
            m_ParenthesisedListRuleProvider = new ParenthesisedListRuleProvider(m_Rules, m_Options);
            m_CaseExpressionAlignmentRuleProvider = new CaseExpressionAlignmentRuleProvider(m_Rules, m_Options);
        }

        public void ProvideFor(MergeSpecification fragment)
        {
            // The clause breaker covers the whole MERGE fragment, and each BreakOn call below adds
            // one token at which a new clause line starts.
            var clauseBreak = m_Rules.AddRuleFor(fragment).WithCollapseDmlIfShort(m_Options).NewClauseBreaker();
            // 'USING' clause must start on a new line
            var usingToken = fragment.Target.GetTokensAfterFragment().FirstIdentifierToken("USING");
            // The USING token is the anchor for the column-list alignment, for ON and for every
            // WHEN below, so it has to be found before any of them.
            clauseBreak.BreakOn(usingToken);
            // Only a table reference that allows a column list after its alias (such as a derived
            // table) carries one; any other table reference gives null here and is skipped.
            var columnsAfterUsingAlias = (fragment.TableReference as TableReferenceWithAliasAndColumns)?.Columns;
            if (columnsAfterUsingAlias != null && columnsAfterUsingAlias.Any())
            {
                // Column names after Using x -> aligned to the USING token
                m_ParenthesisRuleProvider.Align(columnsAfterUsingAlias).To(usingToken);
            }

            // 'ON' must start on a new line
            var onToken = fragment.SearchCondition.GetTokensBeforeFragment().FirstTokenOfAnyType.IfOfType(TSqlTokenType.On);
            // The ON token is the token directly before the search condition, kept only if it is
            // of type On; it gets a break and is aligned to USING using the configured clause
            // alignment.
            clauseBreak.BreakOn(onToken);
            m_Rules.AddRuleFor(onToken).WhichAligns().To(usingToken, m_Options.ClauseAlignment.AsAlignmentType());

            // Two breakers are involved, both ChopAlways: listBreaker on the whole MERGE collects
            // one break per WHEN token, and subListBreaker on the action-clause collection is
            // handed to the case helper together with listBreaker.
            var listBreaker = m_Rules.AddRuleFor(fragment).WhichBreaks().Using(BreakType.ChopAlways);
            var subListBreaker = m_Rules.AddRuleFor(fragment.ActionClauses).WhichBreaks().Using(BreakType.ChopAlways);
            // With no action clauses the loop does nothing, and the two breakers receive no break
            // points from it.
            foreach (var actionClause in fragment.ActionClauses)
            {
                // Every action clause must start on a new line
                var whenToken = actionClause.GetTokensBeforeFragment().FirstTokenOfType(TSqlTokenType.When);
                // The WHEN token is the first When-typed token before this clause, so each clause
                // gets its own break and its own alignment to USING with the clause alignment
                // option.
                listBreaker.BreakOn(whenToken);
                m_Rules.AddRuleFor(whenToken).WhichAligns().To(usingToken, m_Options.ClauseAlignment.AsAlignmentType());

                // Action clause: Multi set clause (non-parenthesised)
                m_CaseExpressionAlignmentRuleProvider
                    .AlignThen(actionClause.Action)
                    .With(subListBreaker, listBreaker)
                    .To(usingToken, usingToken, whenToken, null);
            }

            // Add wrapping point for 'AND Column = Value'
            var rowFilterRuleProvider = new RowFilterRuleProvider(m_Rules, m_Options);
            // A new RowFilterRuleProvider is built for each MERGE rather than kept in a field, and
            // it receives the whole specification.
            rowFilterRuleProvider.AddLineBreaksForRowFilter(fragment);
        }
        public void ProvideFor(UpdateMergeAction fragment)
        {
            var updateToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Update);
            // Every SET clause of the action is aligned to the first UPDATE token found among the
            // action's own tokens.
            m_ListRuleProvider.Align(fragment.SetClauses).To(updateToken, true);
        }

        public void ProvideFor(InsertMergeAction fragment)
        {
            // The breaker is created up front but gets a break point only when a column list
            // exists; without one, only the left alignment to INSERT applies.
            var insertClauseBreak = m_Rules.AddRuleFor(fragment).NewClauseBreaker(BreakType.ChopAlways);
            var insertToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Insert);
            m_Rules.AddRuleFor(fragment).WhichAligns().To(insertToken, AlignmentType.LeftAligned);

            if (fragment.Columns.Any())
            {
                m_ParenthesisedListRuleProvider.Align(fragment.Columns).To(insertToken);

                // VALUES is searched for in the source's tokens, not in the whole action, so the
                // break falls before the VALUES keyword.
                var valuesToken = fragment.Source.GetTokens().FirstTokenOfType(TSqlTokenType.Values);
                insertClauseBreak.BreakOn(valuesToken);
            }
        }
    }
}

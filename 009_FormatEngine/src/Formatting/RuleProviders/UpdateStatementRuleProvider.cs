/*
 * Lays out UPDATE specifications. It keeps a clause breaker for UPDATE, SET and the row filter,
 * plus an "Items" breaker and an "Items" tab-stop vertical aligner that the target and the SET
 * assignments share. AlignSetClauses looks up the "Items" aligner by name, so ProvideFor must
 * register it first. Each assignment also gets operator spacing.
 */
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleCollection.Fluent;
using Format.Engine.Formatting.RuleProviders.Common;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class UpdateStatementRuleProvider : IRuleProvider<UpdateSpecification>, IRuleProvider<AssignmentSetClause>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ListRuleProvider m_ListRuleProvider;

        public UpdateStatementRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;

            m_ListRuleProvider = new ListRuleProvider(m_Rules, m_Options);
        }

        public void ProvideFor(UpdateSpecification fragment)
        {
            var clauseBreaker = m_Rules.AddRuleFor(fragment)
                                        .WithCollapseDmlIfShort(m_Options)
                                        .NewClauseBreaker();

            // One breaker, named "Items", handles both the target and the first SET item, using
            // the first-list-item break setting.
            var setItemsBreaker = m_Rules.AddRuleFor(fragment).WhichBreaks().Using(m_Options.FirstListItemBreakType).Named("Items");

            var setItemsVerticalAligner = m_Rules.AddRuleFor(fragment)
                                                .WhichVerticallyAligns()
                                                .Named("Items")
                                                .AsTabStop();

            // The first alignment point of the tab stop is the first token of the update target.
            setItemsVerticalAligner.AlignmentPoint(((DataModificationSpecification)fragment).Target.GetTokens().FirstTokenOfAnyType);

            var updateToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Update);

            // The single target is wrapped in a list so the shared list layout can align it after
            // UPDATE.
            m_ListRuleProvider.Align(((DataModificationSpecification)fragment).Target.ToList())
                .To(updateToken, true);
            setItemsBreaker.BreakOn(((DataModificationSpecification)fragment).Target.GetTokens().FirstTokenOfAnyType);

            AlignSetClauses(fragment, updateToken, clauseBreaker, setItemsBreaker);

            // Row filter line breaks are added last, through a fresh RowFilterRuleProvider.
            new RowFilterRuleProvider(m_Rules, m_Options).AddLineBreaksForRowFilter((DataModificationSpecification)fragment);
        }

        private void AlignSetClauses(UpdateSpecification fragment, TSqlParserToken updateToken,
            IFluentBreaker clauseBreaker, IFluentBreaker listItemBreaker)
        {
            // This is the SET keyword found before the assignments, or null when the token found
            // is not SET.
            var setToken = fragment.SetClauses.GetTokensBeforeFragment().FirstTokenOfAnyType.IfOfType(TSqlTokenType.Set);

            clauseBreaker.BreakOn(setToken);
            // SET lines up with UPDATE according to the clause alignment option, plus the clause
            // indentation.
            m_Rules.AddRuleFor(setToken).WhichAligns().To(updateToken, m_Options.ClauseAlignment.AsAlignmentType()).WithClauseIndentation();

            var setClausesStartToken = fragment.SetClauses.GetTokens().FirstTokenOfAnyType;

            var setItemsAligner = m_Rules.GetRulesForParent<UpdateSpecification>().GetVerticalAlignerWithName("Items").AsTabStop();

            // Assignments share the target's tab-stop column only when clause-item and list-item
            // vertical alignment are both enabled.
            if (m_Options.VerticallyAlignClauseItems && m_Options.VerticallyAlignListItems)
            {
                setItemsAligner.AlignmentPoint(setClausesStartToken);
            }

            // Aligns the first assignment token with the last flag set. After that, the "Items"
            // breaker splits there and the assignment list aligns after UPDATE.
            m_Rules.AddRuleFor(setClausesStartToken).WhichAligns().With(0, false, false, true);
            listItemBreaker.BreakOn(setClausesStartToken);

            m_ListRuleProvider.Align(fragment.SetClauses).To(updateToken, true);
        }

        public void ProvideFor(AssignmentSetClause fragment)
        {
            // The token before the new value is the assignment operator. Spacing around it follows
            // the comparison-operator setting.
            var equalSignToken = fragment.NewValue.GetTokensBeforeFragment().FirstTokenOfAnyType;

            m_Rules.AddRuleFor(equalSignToken).WhichAligns().Using(m_Options.SpacesAroundComparisonOperators);
        }
    }
}

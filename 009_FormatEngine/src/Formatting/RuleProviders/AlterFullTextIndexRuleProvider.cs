/*
 * Builds the layout rules for ALTER FULLTEXT INDEX statements. The statement handler creates a
 * clause breaker and breaks at ON. Each action handler then adds its own break points to the
 * enclosing statement's Clause breaker rather than creating a new one. The keyword for an action
 * is found by searching the parent statement's tokens for SET, DROP, ALTER, ADD or one of the
 * single-word actions. A WITH NO POPULATION suffix gets its own break, indented one tab under that
 * keyword.
 */
using Format.Engine.Formatting.Alignment;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleCollection.Fluent;
using Format.Engine.Formatting.RuleProviders.Common;
using Format.Engine.Utility;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class AlterFullTextIndexRuleProvider : IRuleProvider<AlterFullTextIndexStatement>,
        IRuleProvider<SimpleAlterFullTextIndexAction>, IRuleProvider<SetSearchPropertyListAlterFullTextIndexAction>,
        IRuleProvider<SetStopListAlterFullTextIndexAction>, IRuleProvider<DropAlterFullTextIndexAction>,
        IRuleProvider<AlterColumnAlterFullTextIndexAction>, IRuleProvider<AddAlterFullTextIndexAction>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ListRuleProvider m_ListRuleProvider;
        private readonly ParenthesisRuleProvider m_ParenthesisRuleProvider;
        /// <summary>
        /// Single-word actions that head their own clause; for example, in "ALTER FULLTEXT INDEX ON
        /// t ENABLE" the break falls before ENABLE.
        /// </summary>
        private readonly string[] m_BreakableActionIdentifiers;

        public AlterFullTextIndexRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            m_ListRuleProvider = new ListRuleProvider(m_Rules, m_Options);
            // Used only by the ADD action, to align the parenthesised column list under the ADD
            // keyword.
            m_ParenthesisRuleProvider = ParenthesisRuleProvider.ForCreateAlterStatement(m_Rules, m_Options);
            m_BreakableActionIdentifiers = new[] {"START", "STOP", "RESUME", "PAUSE", "ENABLE", "DISABLE"};
        }

        public void ProvideFor(AlterFullTextIndexStatement fragment)
        {
            // This breaker on the statement is the one the action handlers later fetch by the name
            // Clause and extend.
            var breaker = m_Rules.AddRuleFor(fragment).NewClauseBreaker();
            var onKeyword = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.On);
            breaker.BreakOn(onKeyword);
        }

        public void ProvideFor(SimpleAlterFullTextIndexAction fragment)
        {
            // Searches the whole parent statement for the first token that is any of the listed
            // identifiers; null means the action uses none of those words.
            var token = m_Rules.FragmentStack.Parent.GetTokens().FirstIdentifierToken(m_BreakableActionIdentifiers);

            if (token != null)
            {
                m_Rules.GetRulesForParent<AlterFullTextIndexStatement>()
                    .GetBreakerWithName(RuleBreakerNames.Clause)
                    .BreakOn(token);
            }
            else
            {
                // With no single-word keyword present, the action is taken to be introduced by
                // SET, so the break goes there.
                BreakOnSet();
            }
        }

        public void ProvideFor(SetSearchPropertyListAlterFullTextIndexAction fragment)
        {
            // Sets the spacing around the '=' in the SET assignment.
            m_Rules.AddRuleForEquals(fragment, m_Options);
            if (fragment.WithNoPopulation)
            {
                // SET comes before the action fragment, so it is looked for among the tokens that
                // precede it.
                var tokenBeforeAction = fragment.GetTokensBeforeFragment().FirstTokenOfType(TSqlTokenType.Set);
                FormatWithNoPopulation(fragment, tokenBeforeAction);
            }
            BreakOnSet(); 
        }

        public void ProvideFor(SetStopListAlterFullTextIndexAction fragment)
        {
            m_Rules.AddRuleForEquals(fragment, m_Options);
            if (fragment.WithNoPopulation)
            {
                var tokenBeforeAction = fragment.GetTokensBeforeFragment().FirstTokenOfType(TSqlTokenType.Set);
                FormatWithNoPopulation(fragment, tokenBeforeAction);
            }
            BreakOnSet();
        }

        public void ProvideFor(DropAlterFullTextIndexAction fragment)
        {
            // The first DROP in the parent statement is the one that starts this action; ALTER
            // FULLTEXT INDEX ... ON contains no earlier DROP.
            var dropKeyword = m_Rules.FragmentStack.Parent.GetTokens().FirstTokenOfType(TSqlTokenType.Drop);

            m_Rules.GetRulesForParent<AlterFullTextIndexStatement>()
                .GetBreakerWithName(RuleBreakerNames.Clause)
                .BreakOn(dropKeyword);

            if (fragment.WithNoPopulation)
            {
                FormatWithNoPopulation(fragment, dropKeyword);
            }
        }

        public void ProvideFor(AlterColumnAlterFullTextIndexAction fragment)
        {
            // The search runs backwards because the statement itself begins with ALTER; a forward
            // search would find that leading ALTER instead of the one in ALTER COLUMN.
            var alterKeyword = m_Rules.FragmentStack.Parent.GetTokensReversed().FirstTokenOfType(TSqlTokenType.Alter);

            var breakerWithName = m_Rules.GetRulesForParent<AlterFullTextIndexStatement>().GetBreakerWithName(RuleBreakerNames.Clause);
            breakerWithName.BreakOn(alterKeyword);

            if (fragment.WithNoPopulation)
            {
                FormatWithNoPopulation(fragment, alterKeyword);
            }
        }

        public void ProvideFor(AddAlterFullTextIndexAction fragment)
        {
            // Searching from the end picks the last ADD in the parent statement, which is taken as
            // the keyword for this action.
            var theAddKeyword = m_Rules.FragmentStack.Parent.GetTokensReversed()
                .FirstTokenOfType(TSqlTokenType.Add);

            var breakerWithName = m_Rules.GetRulesForParent<AlterFullTextIndexStatement>()
                .GetBreakerWithName(RuleBreakerNames.Clause);
            breakerWithName.BreakOn(theAddKeyword);

            // Lays out the added columns as a list aligned to ADD; the true argument is passed
            // through to the list layout unchanged.
            m_ListRuleProvider.Align(fragment.Columns).To(theAddKeyword, true);
            if (fragment.WithNoPopulation)
            {
                FormatWithNoPopulation(fragment, theAddKeyword);
            }

            // Aligns the parentheses around the column list to ADD, so the closing parenthesis
            // lines up with the clause.
            var parenthesesRange = fragment.ContainingParentheses();
            m_ParenthesisRuleProvider.Align(parenthesesRange.Start, parenthesesRange.End, fragment).To(theAddKeyword);
        }

        private void FormatWithNoPopulation(TSqlFragment fragment, TSqlParserToken clauseToken)
        {
           
            // WITH is looked up inside the action's own tokens, so it is the WITH of this action's
            // NO POPULATION suffix.
            var withToken =  fragment.GetTokens().FirstTokenOfType(TSqlTokenType.With);
            var breakerWithName = m_Rules.GetRulesForParent<AlterFullTextIndexStatement>().GetBreakerWithName(RuleBreakerNames.Clause);    
            breakerWithName.BreakOn(withToken);
            // The break puts WITH on a new line, and the alignment rule left-aligns it to the
            // clause keyword plus one tab, e.g. "SET STOPLIST s" followed by an indented "WITH NO
            // POPULATION".
            m_Rules.AddRuleFor(withToken).WhichAligns().To(clauseToken, AlignmentType.LeftAligned).IndentByTab();
        }

        private void BreakOnSet()
        {
            // Uses the first SET in the parent statement, so if a statement held more than one
            // SET, each call would break at that same first SET.
            var setToken = m_Rules.FragmentStack.Parent.GetTokens().FirstTokenOfType(TSqlTokenType.Set);
            var breakerWithName = m_Rules.GetRulesForParent<AlterFullTextIndexStatement>().GetBreakerWithName(RuleBreakerNames.Clause);
            breakerWithName.BreakOn(setToken);
        }
    }
}

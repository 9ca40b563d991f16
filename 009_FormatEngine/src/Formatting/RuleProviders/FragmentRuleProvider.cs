/*
 * Handles any TSqlFragment and keeps the collector's fragment stack in step with the traversal:
 * fragments that are not parents are dropped and the current one is pushed, so providers that
 * search the stack see its ancestors. For statements it also adds spacing rules chosen by the
 * options. Existing line breaks between statements are either preserved, including after the final
 * statement, or collapsed, and blank lines within a statement can also be preserved.
 */
namespace Format.Engine.Formatting.RuleProviders
{
    using Microsoft.SqlServer.TransactSql.ScriptDom;

    using Format.Engine.Formatting.Helpers;
    using Format.Engine.Formatting.RuleCollection;
    using Options;

    internal class FragmentRuleProvider: IRuleProvider<TSqlFragment>
    {
        public FragmentRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            m_ExistingSpacingCollapser = new ExistingSpacingCollapser(m_Rules, m_Options);
            m_ExistingSpacingPreserver = new ExistingSpacingPreserver(rules);
        }

        public void ProvideFor(TSqlFragment fragment)
        {
            // Pruning comes before pushing, so a sibling reached after another sibling replaces it
            // on the stack instead of being stacked on top of it.
            m_Rules.FragmentStack.RemoveNonParentFragments(fragment);
            m_Rules.FragmentStack.PushIfNotAlreadyOnTop(fragment);

            // Preserve linebreaks between statements or collapse them all to a single line break
            var statement = fragment as TSqlStatement;
            if (statement != null)
            {
                if (m_Options.PreserveLineSpacingBetweenStatements)
                {
                    m_ExistingSpacingPreserver.PreserveLineBreaksBetweenStatements(statement);
                    // Preserving after the final statement is tried only in preserving mode;
                    // collapsing mode deals only with the gaps between statements.
                    m_ExistingSpacingPreserver.TryPreserveLineBreaksAfterFinalStatement(statement);
                }
                else
                {
                    m_ExistingSpacingCollapser.CollapseLineBreaksBetweenStatements(statement);
                }

                // Preserve empty lines within statements
                if (m_Options.PreserveLineSpacingWithinStatements)
                {
                    m_ExistingSpacingPreserver.PreserveEmptyLinesWithinStatements(statement);
                }
            }
        }

        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ExistingSpacingCollapser m_ExistingSpacingCollapser;
        private readonly ExistingSpacingPreserver m_ExistingSpacingPreserver;
    }
}

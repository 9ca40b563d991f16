/*
 * Indents a statement by one tab when IndentDdlClauses is set. Block statements are skipped, a
 * one-statement StatementList is handled as its only statement, and a fragment directly preceded
 * by an opening parenthesis is skipped.
 */
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.Helpers;

namespace Format.Engine.Formatting.RuleProviders.Common.AlignmentOption
{
    using Microsoft.SqlServer.TransactSql.ScriptDom;

    internal class StatementAlignmentRuleProvider
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;

        public StatementAlignmentRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
        }

        public void Align(TSqlFragment fragment)
        {
            if (fragment.IsBlockStatement()) return;

            var fragmentAsStatementList = fragment as StatementList;
            // A list with exactly one statement is handled as that statement, so the block and
            // parenthesis checks apply to it. Lists with zero or several statements fall through
            // to the indent check as a whole.
            if (fragmentAsStatementList != null && fragmentAsStatementList.Statements.Count == 1)
            {
                Align(fragmentAsStatementList.Statements[0]);
                return;
            }

            if (m_Options.IndentDdlClauses &&
                !fragment.GetTokensBeforeFragment().FirstTokenOfAnyType.IsOfType(TSqlTokenType.LeftParenthesis))
            {
                m_Rules.AddRuleFor(fragment).WhichAligns()
                    .IndentByTab();
            }
        }
    }
}

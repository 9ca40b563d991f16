/*
 * Registers layout rules for IF statements: optional collapsing of short branches, collapsing a
 * parenthesised predicate when short, and breaking and indenting the THEN and ELSE bodies under an
 * anchor token. When an IF follows ELSE, that ELSE token becomes its anchor. The outer IF also
 * skips indenting a nested IF in its ELSE branch, so ELSE IF chains stay level instead of stepping
 * right.
 */
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class IfStatementRuleProvider : IRuleProvider<IfStatement>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;

        public IfStatementRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
        }

        public void ProvideFor(IfStatement ifStatement)
        {
            // Collapse rules are added before the break rules below, and only when the option is
            // on.
            if (m_Options.CollapseShortControlFlowStatements)
            {
                CollapseIfStatement(ifStatement);
            }

            // ( xxxx )
            if (ifStatement.Predicate is BooleanParenthesisExpression)
            {
                m_Rules.AddRuleFor(ifStatement.Predicate)
                    .WithCollapseSubqueryIfShort(m_Options);
            }

            // In ELSE IF, the anchor is the preceding ELSE token; otherwise the lookup falls back
            // to this statement's own IF token.
            var alignmentToken = ifStatement.GetTokensBeforeFragment()
                .FirstTokenOfAnyType.IfOfType(TSqlTokenType.Else) ?? ifStatement.GetTokens().FirstTokenOfAnyType;

            BreakBeforeAndIndentStatement(ifStatement.ThenStatement, alignmentToken);

            if (ifStatement.ElseStatement != null)
            {
                var elseToken = ifStatement.ElseStatement.GetTokensBeforeFragment()
                    .FirstTokenOfAnyType
                    .IfOfType(TSqlTokenType.Else);
                // The breaker is attached to the whole IF, so ELSE starts a new clause.
                var newClauseRule = m_Rules.AddRuleFor(ifStatement).NewClauseBreaker();
                newClauseRule.BreakOn(elseToken);

                // special handling for 'else if' pattern: avoid wasteful indentation etc
                if (!(ifStatement.ElseStatement is IfStatement))
                {
                    BreakBeforeAndIndentStatement(ifStatement.ElseStatement, elseToken);
                }
            }
        }

        private void CollapseIfStatement(IfStatement ifStatement)
        {
            // The fake fragment runs from the IF keyword through the THEN body. Its length is
            // compared with the configured character count to decide whether it fits on one line.
            var thenFragment = ifStatement.ThenStatement.AsFakeFragmentWithStart(TSqlTokenType.If);
            m_Rules.AddRuleFor(thenFragment).WhichAligns()
                .WithCollapseIfShort(m_Options.CollapseIfShortControlFlowCharacterCount);

            if (ifStatement.ElseStatement != null)
            {
                var fakeFragment = ifStatement.ElseStatement.AsFakeFragmentWithStart(TSqlTokenType.Else);
                m_Rules.AddRuleFor(fakeFragment)
                    .WhichAligns().WithCollapseIfShort(m_Options.CollapseIfShortControlFlowCharacterCount);
            }
        }

        private void BreakBeforeAndIndentStatement(TSqlFragment statement, TSqlParserToken alignmentToken)
        {
            if (!statement.IsBlockStatement()) // will take care of this itself
            {
                // The statement starts on its own line, and when enabled it is indented one tab
                // from the IF or ELSE anchor.
                m_Rules.AddRuleFor(statement).NewClauseBreaker().BreakOn(statement);
                if (m_Options.IndentBlockContents)
                {
                    m_Rules.AddRuleFor(statement).WhichAligns().To(alignmentToken).IndentByTab();
                }
            }
        }
    }
}

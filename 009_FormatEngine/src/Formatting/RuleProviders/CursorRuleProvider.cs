/*
 * Registers layout rules for DECLARE CURSOR statements and their FOR UPDATE clauses. The
 * declaration provider adds a clause breaker that breaks before the cursor's SELECT, and aligns
 * the clauses after the statement's first token. The FOR UPDATE provider reuses the breaker named
 * "Clause" from the enclosing DECLARE CURSOR or SET variable statement, so it depends on that
 * parent's rules already being registered. Any OF column list is aligned to the FOR keyword.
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
    internal class CursorRuleProvider : IRuleProvider<DeclareCursorStatement>, IRuleProvider<UpdateForClause>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ListRuleProvider m_ListRuleProvider;
        private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;

        public CursorRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            m_ListRuleProvider = new ListRuleProvider(m_Rules, m_Options);
            m_ClauseAlignmentRuleProvider = ClauseAlignmentRuleProvider.ForDdlStatement(m_Rules, m_Options);
        }

        // This is for statements such as "DECLARE cursor_name CURSOR FOR select_statement [...]"
        public void ProvideFor(DeclareCursorStatement fragment)
        {
            IFluentBreaker cursorClausesBreaker = m_Rules.AddRuleFor(fragment).WithCollapseDdlIfShort(m_Options).NewClauseBreaker();

            // The SELECT keyword of the cursor query marks where the query clause begins.
            TSqlParserToken selectStatementStartToken = fragment.CursorDefinition.Select.GetTokens().FirstTokenOfType(TSqlTokenType.Select);

            cursorClausesBreaker.BreakOn(selectStatementStartToken);

            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment, false);
        }

        // This is for the "FOR UPDATE [OF column_name [, ...n]]" clauses
        public void ProvideFor(UpdateForClause fragment)
        {
            // The breaker is fetched from the parent rather than created here, so the FOR break
            // joins the same clause layout as the SELECT break.
            IFluentBreaker cursorClausesBreaker = m_Rules.GetRulesForParent<DeclareCursorStatement, SetVariableStatement>().GetBreakerWithName("Clause");

            TSqlParserToken updateClauseStartToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.For);

            cursorClausesBreaker.BreakOn(updateClauseStartToken);

            // OF columns are optional; without them only the FOR break is added.
            if (fragment.Columns.Any())
            {
                m_ListRuleProvider.Align(fragment.Columns).To(updateClauseStartToken, true);
            }
        }
    }
}

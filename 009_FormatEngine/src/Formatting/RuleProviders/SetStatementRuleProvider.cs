/*
 * Adds layout rules for SET variable assignments and cursor definitions. A SET statement whose
 * value is a scalar subquery, with PreferBreakBeforeEquals on, gets an equals rule, and its
 * subquery is aligned to SET and indented by a tab. Every other SET statement goes to the
 * assignment aligner built in the constructor. A cursor definition breaks before its SELECT.
 */
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Format.Engine.Formatting.Alignment;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Common;

namespace Format.Engine.Formatting.RuleProviders
{
    class SetStatementRuleProvider :
        IRuleProvider<SetVariableStatement>,
        IRuleProvider<CursorDefinition>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly VariableAssignmentRuleProvider m_VariableAssignmentRuleProvider;

        public SetStatementRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            m_VariableAssignmentRuleProvider = new VariableAssignmentRuleProvider(m_Rules, m_Options);
        }

        public void ProvideFor(SetVariableStatement fragment)
        {
            var setKeyword = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Set);

            // Both conditions must hold. For example, "SET @x = (SELECT ...)" with
            // PreferBreakBeforeEquals off still goes to the assignment aligner.
            if (m_Options.PreferBreakBeforeEquals && fragment.Expression is ScalarSubquery)
            {
                m_Rules.AddRuleForEquals(fragment, m_Options);

                // The subquery is left-aligned to SET and indented by one tab.
                m_Rules.AddRuleFor(fragment.Expression)
                    .WhichAligns()
                    .To(setKeyword, AlignmentType.LeftAligned)
                    .IndentByTab();
            }
            else m_VariableAssignmentRuleProvider.Align(fragment, setKeyword);
        }

        public void ProvideFor(CursorDefinition fragment)
        {
            var rules = m_Rules.AddRuleFor(fragment).NewClauseBreaker();

            // SELECT is searched for only among the cursor's own select-statement tokens.
            var selectKeyword = fragment.Select.GetTokens().FirstTokenOfType(TSqlTokenType.Select);
            rules.BreakOn(selectKeyword);
        }
    }
}

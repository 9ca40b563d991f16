/*
 * Adds the rules for a variable assignment: the equals-sign rule, a clause breaker that chops
 * always when BreakAssignmentIfLong is set and never otherwise, and a break with one-tab alignment
 * at either the equals sign or the assigned value's first token.
 */
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.Options;

namespace Format.Engine.Formatting.RuleProviders.Common
{
    using Microsoft.SqlServer.TransactSql.ScriptDom;

    internal class VariableAssignmentRuleProvider
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;

        public VariableAssignmentRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
        }

        public void Align(TSqlFragment fragment, TSqlParserToken tokenToAlignTo)
        {
            m_Rules.AddRuleForEquals(fragment, m_Options);

            var breaker = m_Rules.AddRuleFor(fragment)
                   .NewClauseBreaker(m_Options.BreakAssignmentIfLong ? BreakType.ChopAlways : BreakType.Never);

            var equalsToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.EqualsSign);
            // Without an equals sign, only the equals rule and the breaker are added; no break
            // point or alignment is set.
            if (equalsToken == null) return;

            var assignValue = fragment.GetTokensAfterToken(equalsToken).FirstTokenOfAnyType;
            // PreferBreakBeforeEquals decides whether the break falls on the equals sign or on the
            // value's first token. The chosen token is then indented one tab from tokenToAlignTo.
            var tokenToBreakOn = OptionHelpers.PreferBreakToken(m_Options.PreferBreakBeforeEquals, equalsToken, assignValue);

            breaker.BreakOn(tokenToBreakOn);

            m_Rules.AddRuleFor(tokenToBreakOn).WhichAligns()
                   .To(tokenToAlignTo, Alignment.AlignmentType.LeftAligned)
                   .IndentByTab();
        }
    }
}

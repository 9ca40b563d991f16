/*
 * Builds the layout rules for EXEC and EXECUTE AS statements and for EXEC used as an INSERT
 * source. Both EXEC forms share one body layout: a collapsible clause breaker, a parameter list
 * aligned to the EXEC keyword, and parenthesis alignment for EXEC('...'). Child fragments such as
 * options, AT linked-server targets, AS contexts and WITH RESULT SETS add their break points to
 * the Clause breaker of the enclosing statement. They find it through the fragment stack. Nested
 * result-set definitions align their parentheses to the opening parenthesis of RESULT SETS.
 */
using System.Linq;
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
    internal class ExecRuleProvider : IRuleProvider<ExecuteStatement>, IRuleProvider<ExecuteAsStatement>, IRuleProvider<ExecuteParameter>,
        IRuleProvider<ExecuteOption>, IRuleProvider<ExecuteSpecification>, IRuleProvider<ExecuteContext>,
        IRuleProvider<ResultSetsExecuteOption>, IRuleProvider<InlineResultSetDefinition>, IRuleProvider<ResultColumnDefinition>, IRuleProvider<ExecutableStringList>, IRuleProvider<ExecuteInsertSource>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ParenthesisRuleProvider m_ParenthesisRuleProvider;
        /// <summary>
        /// Handles the parentheses of EXEC('...'), leaving the opening parenthesis in place after
        /// EXEC instead of aligning it.
        /// </summary>
        private readonly ParenthesisRuleProvider m_ExecutableStringListParenthesisRuleProvider;
        private readonly ListRuleProvider m_ListRuleProvider;
        private readonly ParenthesisedExpressionAlignmentRuleProvider m_ParenthesisedExpressionAlignmentRuleProvider;
        private readonly ParenthesisedListRuleProvider m_ParenthesisedListRuleProvider;

        public ExecRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            m_ParenthesisRuleProvider = new ParenthesisRuleProvider(m_Rules, m_Options);
            m_ExecutableStringListParenthesisRuleProvider = new ParenthesisRuleProvider(m_Rules, m_Options, suppressOpeningParenthesisAlignment: true);
            m_ListRuleProvider = new ListRuleProvider(m_Rules, m_Options);
            m_ParenthesisedExpressionAlignmentRuleProvider = new ParenthesisedExpressionAlignmentRuleProvider(m_Rules, m_Options);
            // The outer provider tabs the opening parenthesis of the result-column lists, and the
            // parenthesised-list provider lays out the columns inside it.
            var outerParenthesisedListRuleProvider = new ParenthesisRuleProvider(m_Rules, m_Options, openingParenthesisAlignment: ClauseAlignment.Tabbed);
            m_ParenthesisedListRuleProvider = new ParenthesisedListRuleProvider(m_Rules, m_Options, parenthesisRuleProvider: outerParenthesisedListRuleProvider);
        }

        public void ProvideFor(ExecuteStatement fragment)
        {
            AlignExecBody(fragment, fragment.ExecuteSpecification.ExecutableEntity);
        }

        public void ProvideFor(ExecuteInsertSource fragment)
        {
            AlignExecBody(fragment, fragment.Execute.ExecutableEntity);
        }

        private void AlignExecBody(TSqlFragment fragment, ExecutableEntity executableEntity)
        {
            // The clause breaker may collapse the whole statement onto one line when it is short,
            // as the layout options allow.
            m_Rules.AddRuleFor(fragment).WithCollapseDdlIfShort(m_Options).NewClauseBreaker();
            // Either spelling, EXEC or EXECUTE, is accepted as the anchor.
            var execKeyword = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Exec, TSqlTokenType.Execute);
            // Only the string form, e.g. EXEC('SELECT ' + @c), has parentheses to align after the
            // keyword.
            if (executableEntity is ExecutableStringList)
            {
                m_ExecutableStringListParenthesisRuleProvider.Align(executableEntity).To(execKeyword);
            }

            m_Rules.AddRuleForEquals(fragment, m_Options);

            var parameters = executableEntity.Parameters;
            if (parameters.Any())
            {
                // When no EXEC or EXECUTE token is present, for example a procedure called by name
                // alone, the parameters align to the first identifier of the called entity
                // instead.
                var firstRuleBreak = execKeyword ?? executableEntity.GetTokens().FirstIdentifierToken();
                m_ListRuleProvider.Align(parameters).To(firstRuleBreak, true);
            }
        }

        public void ProvideFor(ExecuteAsStatement fragment)
        {
            var breaker = m_Rules.AddRuleFor(fragment).WithCollapseDdlIfShort(m_Options).NewClauseBreaker();
            if (fragment.Cookie != null || fragment.WithNoRevert)
            {
                // Searching backwards finds the last WITH, which introduces the cookie or NO
                // REVERT options.
                var tokenBeforeWithKeyword = fragment.GetTokensReversed().FirstTokenOfType(TSqlTokenType.With);
                breaker.BreakOn(tokenBeforeWithKeyword);
            }
        }

        public void ProvideFor(ExecuteParameter fragment)
        {
            m_Rules.AddRuleForEquals(fragment, m_Options);
        }

        public void ProvideFor(ExecuteOption fragment)
        {
            // Nearest enclosing ExecuteStatement on the stack; when there is none, no break is
            // added.
            var executeStatement = m_Rules.FragmentStack.FirstOfType<ExecuteStatement>();
            if (executeStatement != null)
            {
                var breakerWithName = m_Rules.GetRulesFor(executeStatement).GetBreakerWithName(RuleBreakerNames.Clause);
                // Only the token directly before the options list counts, and only when it is
                // WITH, so the break lands at WITH in "EXEC p WITH RECOMPILE".
                var tokenBeforeOption = executeStatement.Options.GetTokensBeforeFragment().FirstTokenOfAnyType.IfOfType(TSqlTokenType.With);
                breakerWithName.BreakOn(tokenBeforeOption);
            }
        }

        public void ProvideFor(ExecuteSpecification fragment)
        {
            if (fragment.LinkedServer != null)
            {
                var breakerWithName = m_Rules.GetRulesForParent<ExecuteStatement>().GetBreakerWithName(RuleBreakerNames.Clause);
                // In "EXEC ('...') AT srv" the AT target moves onto its own clause line.
                var tokenAtKeyword = fragment.GetTokens().FirstIdentifierToken("AT");
                breakerWithName.BreakOn(tokenAtKeyword);
            }
        }

        public void ProvideFor(ExecuteContext fragment)
        {
            var breakerWithName = m_Rules.GetRulesForParent<ExecuteStatement, ExecuteAsStatement>().GetBreakerWithName(RuleBreakerNames.Clause);
            // Due to fragment tree we need to test whether the context is part of the specification or provider directly by asstatement
            if (m_Rules.FragmentStack.Parent is ExecuteSpecification)
            {
                // The break only applies when the token directly before the context is AS, as in
                // "EXEC ('...') AS USER = 'u'".
                var tokenBeforeWithKeyword = fragment.GetTokensBeforeFragment().FirstTokenOfAnyType.IfOfType(TSqlTokenType.As);
                breakerWithName.BreakOn(tokenBeforeWithKeyword);
            }

            // Spacing around '=' in forms such as USER = 'name'.
            m_Rules.AddRuleForEquals(fragment, m_Options);
        }

        public void ProvideFor(ResultSetsExecuteOption fragment)
        {
            var breakerWithName =  m_Rules.GetRulesForParent<ExecuteStatement, ExecuteAsStatement>().GetBreakerWithName(RuleBreakerNames.Clause);
            
            var theWithKeyword = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.With);
            breakerWithName.BreakOn(theWithKeyword);
            // Taking the first '(' forward and the last ')' backward gives the outermost pair
            // around all result-set definitions.
            var openingParenthesis = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.LeftParenthesis);
            var closingParenthesis = fragment.GetTokensReversed().FirstTokenOfType(TSqlTokenType.RightParenthesis);
           
            m_ParenthesisRuleProvider.Align(openingParenthesis, closingParenthesis, fragment).To(theWithKeyword);
            // Each definition's own parentheses align to the outer opening parenthesis, so nested
            // result sets line up inside RESULT SETS.
            foreach(var definition in fragment.Definitions)
            {
                var parenthesis = definition.SurroundingParentheses();
                m_ParenthesisedExpressionAlignmentRuleProvider.Align(parenthesis).To(openingParenthesis);
            }
        }

        public void ProvideFor(InlineResultSetDefinition fragment)
        {
            // The nearest RESULT SETS option on the stack; its first '(' is the outer parenthesis
            // that receives a break.
            var resultSetExecuteOption = m_Rules.FragmentStack.FirstOfType<ResultSetsExecuteOption>();
            var theOpenParenthesisBeforeInline = resultSetExecuteOption.GetTokens().FirstTokenOfType(TSqlTokenType.LeftParenthesis);
            // A breaker built with the configured opening-parenthesis break type is added to the
            // enclosing ExecuteStatement.
            var executeStatement = m_Rules.AddRuleForParent<ExecuteStatement>().NewClauseBreaker(m_Options.OpeningParenthesisBreakType);
            executeStatement.BreakOn(theOpenParenthesisBeforeInline);
            // Only a '(' directly before the column definitions is used as the list anchor; the
            // false argument is passed through to the list layout unchanged.
            var parenthesisBeforeColumnDefinitions = fragment.GetTokensBeforeFragment().FirstTokenOfAnyType.IfOfType(TSqlTokenType.LeftParenthesis);
            m_ParenthesisedListRuleProvider.Align(fragment.ResultColumnDefinitions).To(parenthesisBeforeColumnDefinitions, false);
        }

        public void ProvideFor(ResultColumnDefinition fragment)
        {
            var parenthesise = fragment.SurroundingParentheses();
            // Each result column's surrounding opening parenthesis also gets a break under the
            // enclosing ExecuteStatement.
            var executeStatement = m_Rules.AddRuleForParent<ExecuteStatement>().NewClauseBreaker(m_Options.OpeningParenthesisBreakType);
            executeStatement.BreakOn(parenthesise.Start);
        }

        public void ProvideFor(ExecutableStringList fragment)
        {
            // Every '+' joining the parts of EXEC('a' + @b) gets the spacing configured for
            // arithmetic operators.
            var thePlusSigns = fragment.Strings.GetTokens().AllOfType(TSqlTokenType.Plus);
            foreach (var plusSign in thePlusSigns)
            {
                var rule = m_Rules.AddRuleFor(plusSign);
                rule.WhichAligns().Using(m_Options.SpacesAroundArithmeticOperators);
            }
        }
    }
}

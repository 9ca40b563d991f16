/*
 * Adds a break rule and a left alignment for a parenthesised expression, given as a token,
 * fragment or token range, against a chosen token. The provider fixes the break type and whether
 * to indent, taking each from its constructor argument or else from LayoutOptions, and
 * ForCreateAlterStatement swaps in the CREATE/ALTER settings when the override option is on. Each
 * Align call adds one rule for its target and returns a FluentParenthesisedExpressionRuleProvider.
 * Calling To on it then fills in that rule's break behaviour and alignment.
 */
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Format.Engine.Formatting.Alignment;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;

namespace Format.Engine.Formatting.RuleProviders.Common
{
    /// <summary>
    /// Settings are fixed at construction and shared by every Align call, so each parenthesised
    /// expression handled by one instance breaks and indents the same way.
    /// </summary>
    internal class ParenthesisedExpressionAlignmentRuleProvider : IFluentRuleProviderProvider<ParenthesisedExpressionAlignmentRuleProvider.FluentParenthesisedExpressionRuleProvider>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly BreakType m_ParenthesisedExpressionBreakType;
        private readonly bool m_IndentParenthesisedExpression;

        public bool IndentParenthesisedExpression => m_IndentParenthesisedExpression;
        public BreakType ParenthesisedExpressionBreakType => m_ParenthesisedExpressionBreakType;

        public ParenthesisedExpressionAlignmentRuleProvider(IRuleCollector rules, LayoutOptions options, BreakType? parenthesisedExpressionBreakType = null, bool? indentParenthesisedExpression = null)
        {
            m_Rules = rules;
            m_Options = options;
            m_ParenthesisedExpressionBreakType = parenthesisedExpressionBreakType ?? m_Options.ParenthesisedExpressionBreakType;
            m_IndentParenthesisedExpression = indentParenthesisedExpression ?? m_Options.IndentParenthesisedExpression;
        }

        /// <summary>
        /// The token itself is both the rule target and the token the break is placed on.
        /// </summary>
        public FluentParenthesisedExpressionRuleProvider Align(TSqlParserToken token) => 
            new FluentParenthesisedExpressionRuleProvider(m_Options, m_Rules.AddRuleFor(token), token, m_ParenthesisedExpressionBreakType, m_IndentParenthesisedExpression);

        /// <summary>
        /// The break goes on the fragment's first token, comments included, so a leading comment
        /// moves to the new line together with the expression.
        /// </summary>
        public FluentParenthesisedExpressionRuleProvider Align(TSqlFragment fragment) => 
            new FluentParenthesisedExpressionRuleProvider(m_Options, m_Rules.AddRuleFor(fragment), fragment.GetTokens().FirstTokenOfAnyTypeIncludingComments, m_ParenthesisedExpressionBreakType, m_IndentParenthesisedExpression);

        /// <summary>
        /// The break goes on the first token of the range.
        /// </summary>
        public FluentParenthesisedExpressionRuleProvider Align(TokenRange tokenRange) => 
            new FluentParenthesisedExpressionRuleProvider(m_Options, m_Rules.AddRuleFor(tokenRange), tokenRange.Start, m_ParenthesisedExpressionBreakType, m_IndentParenthesisedExpression);

        /// <summary>
        /// Returns the CREATE/ALTER break type and indent only when the override option is on;
        /// otherwise both come from the ordinary layout settings.
        /// </summary>
        public static ParenthesisedExpressionAlignmentRuleProvider ForCreateAlterStatement(IRuleCollector rules, LayoutOptions options)
        {
            if (options.OverrideParenthesesOptionsForCreateAlterStatements)
            {
                return new ParenthesisedExpressionAlignmentRuleProvider(rules, options,
                    options.CreateAlterParenthesisedExpressionBreakType,
                    options.CreateAlterIndentParenthesisedExpression);
            }
            return new ParenthesisedExpressionAlignmentRuleProvider(rules, options);
        }

        /// <summary>
        /// Holds one rule adder and adds the break and alignment rules to it when To is called.
        /// </summary>
        public class FluentParenthesisedExpressionRuleProvider
        {
            private readonly LayoutOptions m_Options;
            private readonly IFluentRuleAdder m_RuleAdder;
            private readonly TSqlParserToken m_TokenToBreakOn;
            private readonly BreakType m_ParenthesisedExpressionBreakType;
            private readonly bool m_IndentParenthesisedExpression;

            public FluentParenthesisedExpressionRuleProvider(LayoutOptions options, IFluentRuleAdder ruleAdder, TSqlParserToken tokenToBreakOn, BreakType parenthesisedExpressionBreakType, bool indentParenthesisedExpression)
            {
                m_Options = options;
                m_RuleAdder = ruleAdder;
                m_TokenToBreakOn = tokenToBreakOn;
                m_ParenthesisedExpressionBreakType = parenthesisedExpressionBreakType;
                m_IndentParenthesisedExpression = indentParenthesisedExpression;
            }

            /// <summary>
            /// The break is added before the alignment, and both go to the same rule. Example: with
            /// indenting on, the expression breaks before its first token and starts one tab to the
            /// right of tokenToAlignTo.
            /// </summary>
            public void To(TSqlParserToken tokenToAlignTo)
            {
                m_RuleAdder.WhichBreaks().Using(m_ParenthesisedExpressionBreakType).BreakOn(m_TokenToBreakOn);
                var aligner = m_RuleAdder.WhichAligns().To(tokenToAlignTo, AlignmentType.LeftAligned);
                if (m_IndentParenthesisedExpression)
                {
                    aligner.IndentByTab();
                }
            }
        }
    }
}

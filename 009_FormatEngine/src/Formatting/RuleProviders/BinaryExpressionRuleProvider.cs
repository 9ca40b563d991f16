/*
 * Builds spacing, line-break and alignment rules for comparison and arithmetic operators. Spacing
 * comes from the layout options, which set separate values for comparison and arithmetic
 * operators. For a chain of binary expressions, only the outermost one adds a wrap rule. That rule
 * breaks before every operator in the chain and aligns each operator to the start of the outermost
 * left operand.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Format.Engine.Formatting.Alignment;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.Helpers;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class BinaryExpressionRuleProvider : IRuleProvider<BooleanComparisonExpression>,
                                                  IRuleProvider<BinaryExpression>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;

        public BinaryExpressionRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
        }

        public void ProvideFor(BooleanComparisonExpression fragment)
        {
            var leftToken = fragment.FirstExpression.GetTokensAfterFragment().FirstTokenOfAnyType;
            var rightToken = fragment.SecondExpression.GetTokensBeforeFragment().FirstTokenOfAnyType;

            // The range runs from the first token after the left operand to the last one before
            // the right operand, so it covers the operator and the whitespace around it.
            m_Rules.AddRuleFor(new TokenRange(leftToken, rightToken)).WhichAligns().Using(m_Options.SpacesAroundComparisonOperators);
        }

        public void ProvideFor(BinaryExpression fragment)
        {
            var leftToken = fragment.FirstExpression.GetTokensAfterFragment().FirstTokenOfAnyType;
            var rightToken = fragment.SecondExpression.GetTokensBeforeFragment().FirstTokenOfAnyType;
            m_Rules.AddRuleFor(new TokenRange(leftToken, rightToken)).WhichAligns().Using(m_Options.SpacesAroundArithmeticOperators);

            // Only let the first binary expression do the work
            if (m_Rules.FragmentStack.Parent is BinaryExpression)
            {
                return;
            }

            // One SimpleWrap rule covers the whole chain, and every operator break below is added
            // to it.
            var rule = m_Rules.AddRuleFor(fragment).WhichBreaks().Using(BreakType.SimpleWrap);

            // Ordering by start token puts the break points in source order. For example, a + b *
            // c yields the outer expression (starting at a) and then b * c (starting at b), giving
            // breaks before + and then before *.
            foreach (var child in ChildExpressions(fragment).OrderBy(exp => exp.FirstTokenIndex))
            {
                var leftTokenInExp = child.FirstExpression.GetTokensAfterFragment().FirstTokenOfAnyType;
                rule.BreakOn(leftTokenInExp);

                m_Rules.AddRuleFor(leftTokenInExp).WhichAligns().Using(m_Options.SpacesAroundArithmeticOperators).To(
                    fragment.FirstExpression,
                    AlignmentType.LeftAligned
                );
            }
        }

        /// <summary>
        /// Walks down through operands that are themselves BinaryExpression. Any other node type
        /// ends that branch, so its inner operators get no break point from this rule.
        /// </summary>
        private static IEnumerable<BinaryExpression> ChildExpressions(ScalarExpression node)
        {
            var binaryExpression = node as BinaryExpression;

            if (binaryExpression != null)
            {
                yield return binaryExpression;

                // Union removes repeated nodes, so each expression is yielded only once.
                foreach (var childExpression in ChildExpressions(binaryExpression.FirstExpression).Union(ChildExpressions(binaryExpression.SecondExpression)))
                {
                    yield return childExpression;
                }
            }
        }
    }
}

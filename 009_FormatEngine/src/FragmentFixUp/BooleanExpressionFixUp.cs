/*
 * Moves the start of a boolean binary expression to an EXISTS token when its leftmost operand is
 * an EXISTS predicate.
 */
using Format.Engine.Formatting.Helpers;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.FragmentFixUp
{
    internal class BooleanExpressionFixUp : IFragmentFixUp<BooleanBinaryExpression>
    {
        public void FixUp(BooleanBinaryExpression fragment)
        {
            if (FirstExpressionIsExistsPredicate(fragment))
            {
                FragmentHelpers.ShiftFragmentStartToToken(fragment, TSqlTokenType.Exists);
            }
        }

        /// <summary>
        /// Recurses through FirstExpression only. Take an OR whose first operand is an AND, whose
        /// own first operand is an ExistsPredicate: the recursion goes two levels down and returns
        /// true. An EXISTS in a second operand is never checked.
        /// </summary>
        private static bool FirstExpressionIsExistsPredicate(BooleanBinaryExpression fragment)
        {
            var booleanBinaryExpression = fragment.FirstExpression as BooleanBinaryExpression;
            if (booleanBinaryExpression != null)
            {
                return FirstExpressionIsExistsPredicate(booleanBinaryExpression);
            }

            return fragment.FirstExpression is ExistsPredicate;
        }
    }
}

/*
 * Moves a select-returning function's return type to start at RETURN and shrinks its inner SELECT
 * statement to sit inside the parentheses.
 */
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Format.Engine.Formatting.Helpers;

namespace Format.Engine.FragmentFixUp
{
    internal class SelectFunctionReturnTypeFixUp : IFragmentFixUp<SelectFunctionReturnType>
    {
        public void FixUp(SelectFunctionReturnType fragment)
        {
            fragment.ShiftFragmentStartToToken(TSqlTokenType.Return);
            var selectStatement = fragment.SelectStatement;
            // When there is no inner SELECT, only the start adjustment applies.
            if (selectStatement == null)
            {
                return;
            }
            selectStatement.ShiftFragmentToInsideParentheses();
        }
    }
}

/*
 * Binary node that must have the AND or OR token type, with each side boolean or a Function. Any
 * other token type makes the node malformed.
 */
using ZalriLio.DalbeBex.ASTParser.Syntax.Tables;
using antlr.collections;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Expressions
{
	[System.Serializable]
	public class LogicalOperator : Binary
	{
		private const int OR = 792;
		private const int AND = 909;

		#region Overrides of Cacheable

        public override AST CheckStructure()
        {
            var result = base.CheckStructure();
            if (result == null)
            {
                if (Type != AND && Type != OR )
                    return this;
                var lhs = LHS;
                var rhs = RHS;
                // A Function on either side passes whether or not it reports IsBoolean.
                if (!lhs.IsBoolean && !(lhs is Function))
                    return this;
                if (!rhs.IsBoolean && !(rhs is Function))
                    return this;
            }
            return result;
        }

		#endregion
	}
}

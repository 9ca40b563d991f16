/*
 * Node whose CheckStructure additionally requires the first child to have the EXPRLIST token type.
 */
using antlr.collections;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Expressions
{
	public sealed class SetComparison : Node
	{
		private const int EXPRLIST = 101;

		#region Overrides of Cacheable

		public override AST CheckStructure()
		{
			var result = base.CheckStructure();
			if (result == null && getFirstChild().Type != EXPRLIST)
				return this;
			return result;
		}


		#endregion
    }
}

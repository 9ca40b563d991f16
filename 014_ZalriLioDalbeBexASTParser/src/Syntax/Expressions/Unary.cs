/*
 * Single-operand node that maps its token type to a UnaryOperator. Any token other than PLUS,
 * MINUS or BWNOT gives Unknown.
 */
using ZalriLio.DalbeBex.ASTParser.Syntax.Tables;
using antlr.collections;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Expressions
{
	[System.Serializable]
	public class Unary : Node
	{
		private const int PLUS = 129;
		private const int MINUS = 130;
		private const int BWNOT = 1274;

		public UnaryOperator OperatorType
		{
			get
			{
				switch (this.Type)
				{
					case PLUS:
						return UnaryOperator.Positive;
					case MINUS:
						return UnaryOperator.Negative;
					case BWNOT:
						return UnaryOperator.BitwiseNot;
					default:
						return UnaryOperator.Unknown;
				}
			}
		}
		#region Overrides of Cacheable

		public override AST CheckStructure()
		{
			var result = base.CheckStructure();
			if (result == null)
			{
				var child = getFirstChild();
				if (child == null)
					return this;
				if (child.getNextSibling() != null)
					return this;

				// The single child must have a token type that Expression.IsExpressionNode
				// accepts.
				if (!Expression.IsExpressionNode(child.Type))
					return this;
			}
			return result;
		}

		#endregion
	}
}

/*
 * Plus and Minus are aliases, so Plus == Positive (0) and Minus == Negative (1).
 */
namespace ZalriLio.DalbeBex.ASTParser.Syntax.Expressions
{
	#region UnaryOperator
	public enum UnaryOperator
	{
		/// <summary>
		/// Unary positive operator (+)
		/// </summary>
		Positive,
		Negative,
		BitwiseNot,
		Unknown,
		Plus = Positive,
		Minus = Negative
	}
	#endregion
}

namespace Reflector.CodeModel
{
	/// <summary>
	/// Operator of a unary expression.
	/// </summary>
	public enum UnaryOperator
	{
		Negate,
		BooleanNot,
		BitwiseNot,
		PreIncrement,
		PreDecrement,
		PostIncrement,
		PostDecrement,
		Plus,
		Minus,
	}
}

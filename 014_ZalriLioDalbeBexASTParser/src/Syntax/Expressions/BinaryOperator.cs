/*
 * Lists binary operators in groups. ExpressionOperators, BooleanOperators and LogicalOperators are
 * marker members that split the list; for example, Add (2) through BitwiseXor (9) sit between the
 * first two markers.
 */
namespace ZalriLio.DalbeBex.ASTParser.Syntax.Expressions
{
	#region BinaryOperator
	public enum BinaryOperator
	{
		Unknown,
		ExpressionOperators,
		Add,
		Subtract,
		Multiply,
		Divide,
		Modulo,
		BitwiseAnd,
		BitwiseOr,
		BitwiseXor,
		BooleanOperators,
		Equals,
		NotEquals,
		GreaterThan,
		LessThan,
		GreaterThanOrEqualTo,
		LessThanOrEqualTo,
		EqualsPercentPercent,
		LeftOuterJoin,
		RightOuterJoin,
		LogicalOperators,
		And,
		Or
	}
	#endregion
}

/*
 * Binary operators of the code model numbered from zero; equality is split into identity and value
 * forms, and boolean and bitwise operators stay apart.
 */
namespace Reflector.CodeModel
{
	public enum BinaryOperator
	{
		Add = 0,
		Subtract = 1,
		Multiply = 2,
		Divide = 3,
		Modulus = 4,
		ShiftLeft = 5,
		ShiftRight = 6,
		IdentityEquality = 7,
		IdentityInequality = 8,
		ValueEquality = 9,
		ValueInequality = 10,
		BitwiseOr = 11,
		BitwiseAnd = 12,
		BitwiseExclusiveOr = 13,
		BooleanOr = 14,
		BooleanAnd = 15,
		LessThan = 16,
		LessThanOrEqual = 17,
		GreaterThan = 18,
		GreaterThanOrEqual = 19,
	}
}

/*
 * Rewrites pointer expressions. Casts inside a dereference are dropped when the element sizes
 * agree or no pointer type is known, casts to the TextAt80446Len12 type are stripped from pointer
 * arithmetic, and byte offsets added to or subtracted from a pointer are turned into element
 * counts using GetIntegerSize. Each override makes its change first and then calls the base
 * transformer to visit the result.
 */
using System;
using App.Resources;
using Reflector.CodeModel;
using Reflector.CodeModel.Memory;

namespace Reflector.Disassembler
{
	partial class Optimizer
	{
		private class UnsafeExpressionOptimizer : ContextTransformer
		{
			public override IExpression TransformAddressDereferenceExpression(IAddressDereferenceExpression expression)
			{
				ICastExpression castExpression = expression.Expression as ICastExpression;
				if (castExpression != null)
				{
					// Compares the element type of the pointer being cast with the element type
					// the cast produces.
					IType pointerType = GetPointerType(castExpression.Expression);
					IType type = GetPointerType(castExpression);
					if ((pointerType != null) && (type != null))
					{
						int sizeSource = GetIntegerSize(pointerType);
						int sizeTarget = GetIntegerSize(type);
						// The cast is dropped only when both element sizes are known (non-zero)
						// and equal; for example, a cast between two pointer types whose elements
						// are both 4 bytes is removed.
						if ((sizeSource != 0) && (sizeTarget != 0) && (sizeSource == sizeTarget))
						{
							expression.Expression = castExpression.Expression;
						}
					}
					else
					{
						// If either side is not a pointer type, the cast is dropped without a size
						// check.
						expression.Expression = castExpression.Expression;
					}
				}
				return base.TransformAddressDereferenceExpression(expression);
			}

			public override IExpression TransformBinaryExpression(IBinaryExpression expression)
			{
				if ((expression.Operator == BinaryOperator.Add) || (expression.Operator == BinaryOperator.Subtract))
				{
					// Only pointer arithmetic is rewritten, detected by the left operand, after
					// stripping a TextAt80446Len12 cast, having a pointer type.
					IType targetType = GetPointerType(TransformIntPtr(expression.Left));
					if (targetType != null)
					{
						IBinaryExpression result = TranslateBinaryExpression(expression, targetType);
						if (result != null)
						{
							expression = result;
						}
					}
				}
				return base.TransformBinaryExpression(expression);
			}

			private IBinaryExpression TranslateBinaryExpression(IBinaryExpression expression, IType targetType)
			{
				// Both operands lose their TextAt80446Len12 casts before the offset is examined;
				// these changes stay even when no offset rewrite follows.
				expression.Left = TransformIntPtr(expression.Left);
				expression.Right = TransformIntPtr(expression.Right);

				IExpression right = TransformOffset(expression.Right, targetType);
				if (right != null)
				{
					expression.Right = right;
					return expression;
				}

				// A right side equal to one element's size becomes the literal 1; for example, p +
				// sizeof(T) becomes p + 1.
				if (HasEqualTypeSize(expression.Right, targetType))
				{
					expression.Right = Helper.CreateLiteralExpression(1);
					return expression;
				}

				return expression;
			}

			private IExpression TransformOffset(IExpression expression, IType type)
			{
				ILiteralExpression literalExpression = expression as ILiteralExpression;
				if ((literalExpression != null) && (literalExpression.Value is int))
				{
					// An int literal offset divisible by the element size is divided in place; for
					// example, 8 with 4-byte elements becomes 2. An offset of 6 does not divide
					// evenly and is left alone.
					int sizeOfType = GetIntegerSize(type);
					int offset = (int)literalExpression.Value;
					if ((sizeOfType != 0) && ((offset % sizeOfType) == 0))
					{
						offset /= sizeOfType;
						literalExpression.Value = offset;
						return literalExpression;
					}
				}

				IBinaryExpression binaryExpression = expression as IBinaryExpression;
				if ((binaryExpression != null) && (binaryExpression.Operator == BinaryOperator.Multiply))
				{
					binaryExpression.Left = TransformIntPtr(binaryExpression.Left);
					binaryExpression.Right = TransformIntPtr(binaryExpression.Right);
					// For a product, the factor that equals the element size (a sizeof of the type
					// or its size literal) is removed; for example, i * 4 with 4-byte elements
					// gives i. The right factor is tested first.
					if (HasEqualTypeSize(binaryExpression.Right, type))
					{
						return binaryExpression.Left;
					}
					if (HasEqualTypeSize(binaryExpression.Left, type))
					{
						return binaryExpression.Right;
					}
				}

				return null;
			}

			private IExpression TransformIntPtr(IExpression expression)
			{
				ICastExpression castExpression = expression as ICastExpression;
				// Unwraps one cast to the type named by StringTable2.TextAt448Len12 and
				// TextAt80446Len12; any other expression is returned unchanged.
				if ((castExpression != null) && Helper.IsType(castExpression.TargetType, StringTable2.TextAt448Len12(), StringTable2.TextAt80446Len12()))
				{
					return castExpression.Expression;
				}
				return expression;
			}

			private IType GetPointerType(IExpression expression)
			{
				// Gives the element type when the expression's type is a pointer, and null
				// otherwise, including when no type can be determined.
				IType expressionType = Helper.GetExpressionType(expression, this.TypeDeclaration);
				IPointerType pointerType = expressionType as IPointerType;
				if (pointerType != null)
					return pointerType.ElementType;
				return null;
			}

			private bool HasEqualTypeSize(IExpression expression, IType type)
			{
				ISizeOfExpression sizeExpression = expression as ISizeOfExpression;
				if ((sizeExpression != null) && sizeExpression.Type.Equals(type))
					return true;

				ILiteralExpression literalExpression = expression as ILiteralExpression;
				// Equals boxes the size and compares it with the literal's value, so only an int
				// literal can match. An unknown size of 0 never matches.
				if ((literalExpression != null) && (GetIntegerSize(type) != 0) && GetIntegerSize(type).Equals(literalExpression.Value))
					return true;

				return false;
			}

			/// <summary>
			/// Gives 1, 2, 4 or 8 for the recognized types and 0 for any other type. The checks run
			/// in order and later matches overwrite earlier ones, so ReadFragment126238Len12,
			/// listed in both the 1 and 2 groups, ends up as 2.
			/// </summary>
			private int GetIntegerSize(IType type)
			{
				int size = 0;
				if (Helper.IsType(type, StringTable2.TextAt448Len12(), StringTable2.ReadFragment196868Len10()) || 
					Helper.IsType(type, StringTable2.TextAt448Len12(), StringTable2.ReadFragment126238Len12()) || 
					Helper.IsType(type, StringTable2.TextAt448Len12(), StringTable2.ReadFragment93486Len8())) size = 1;

				if (Helper.IsType(type, StringTable2.TextAt448Len12(), StringTable2.ReadFragment69712Len10()) ||
					Helper.IsType(type, StringTable2.TextAt448Len12(), StringTable2.ReadFragment126238Len12()) ||
					Helper.IsType(type, StringTable2.TextAt448Len12(), StringTable2.ReadFragment60404Len8())) size = 2;

				if (Helper.IsType(type, StringTable2.TextAt448Len12(), StringTable2.ReadFragment90410Len10()) ||
					Helper.IsType(type, StringTable2.TextAt448Len12(), StringTable2.ReadFragment176982Len12())) size = 4;

				if (Helper.IsType(type, StringTable2.TextAt448Len12(), StringTable2.ReadFragment30592Len10()) ||
					Helper.IsType(type, StringTable2.TextAt448Len12(), StringTable2.ReadFragment176354Len12())) size = 8;

				return size;
			}
		}
	}
}

/*
 * Removes or moves casts in the expression tree. TransformCastExpression drops redundant casts and
 * pushes casts down into binary operands, conditional branches, shift operands and stackalloc
 * counts. TransformBinaryExpression turns try-cast comparisons against null or zero into can-cast
 * tests and casts one operand of certain mixed-type pairs. ProcessExpressionCollection strips
 * casts from array indices and dimensions. Types are matched through Helper against names from
 * StringTable2, and TypeDeclaration is the context passed to Helper.GetExpressionType.
 */
using System;

using Reflector.CodeModel;
using Reflector.CodeModel.Visitor;
using Reflector.CodeModel.Memory;

using App.Resources;

using UtilityVisitors = Reflector.Disassembler.Optimizer.UtilityVisitors;

namespace Reflector.Disassembler
{
	internal partial class Optimizer : Transformer
	{
		private class CastExpressionOptimizer : ContextTransformer
		{
			public override IExpression TransformCastExpression(ICastExpression value)
			{
				// A literal operand is returned bare and without further transformation, so the
				// cast disappears.
				if (Helper.IsLiteral(value.Expression, null))
					return value.Expression;

				// When the operand already has the target type, the cast is redundant and only the
				// operand is transformed.
				IType expressionType = Helper.GetExpressionType(value.Expression, TypeDeclaration);
				if (expressionType.Equals(value.TargetType))
					return this.TransformExpression(value.Expression);

				IBinaryExpression binaryExpression = value.Expression as IBinaryExpression;
				if (binaryExpression != null)
				{
					switch (binaryExpression.Operator)
					{
						case BinaryOperator.BitwiseOr:
						case BinaryOperator.BitwiseAnd:
						case BinaryOperator.BitwiseExclusiveOr:
							// For an enumeration target, the cast moves onto both operands of a
							// bitwise operation and the outer cast is discarded. Example: (E)(a |
							// b) becomes (E)a | (E)b.
							if (Helper.IsEnumeration(value.TargetType as ITypeReference))
							{
								binaryExpression.Left = Helper.CreateCastExpression(value.TargetType, binaryExpression.Left);
								binaryExpression.Right = Helper.CreateCastExpression(value.TargetType, binaryExpression.Right);
								return this.TransformBinaryExpression(binaryExpression);
							}
							break;
					}

					switch (binaryExpression.Operator)
					{
						case BinaryOperator.Add:
						case BinaryOperator.Subtract:
						case BinaryOperator.BitwiseOr:
						case BinaryOperator.BitwiseAnd:
						case BinaryOperator.BitwiseExclusiveOr:
							// When one operand already has the target type, a new binary
							// expression is built with the other operand cast to that type.
							// Example: (T)(a + b), where a is of type T, becomes a + (T)b. The
							// copy is used only if Helper reports its type as the target type.
							// Otherwise it is discarded, the original stays unchanged and the
							// later checks run.
							IType leftType = Helper.GetExpressionType(binaryExpression.Left, TypeDeclaration);
							IType rightType = Helper.GetExpressionType(binaryExpression.Right, TypeDeclaration);
							bool leftTypeMatch = leftType.Equals(value.TargetType);
							bool rightTypeMatch = rightType.Equals(value.TargetType);
							if (leftTypeMatch || rightTypeMatch)
							{
								BinaryExpression binaryExpression2 = new BinaryExpression();
								binaryExpression2.Operator = binaryExpression.Operator;
								binaryExpression2.Left = binaryExpression.Left;
								binaryExpression2.Right = binaryExpression.Right;
								binaryExpression2.IlOffset = -2;
								if (leftTypeMatch)
									binaryExpression2.Right = Helper.CreateCastExpression(value.TargetType, binaryExpression.Right);
								if (rightTypeMatch)
									binaryExpression2.Left = Helper.CreateCastExpression(value.TargetType, binaryExpression.Left);
								IType binaryType = Helper.GetExpressionType(binaryExpression2, TypeDeclaration);
								if (binaryType.Equals(value.TargetType))
									return this.TransformBinaryExpression(binaryExpression2);
							}
							break;
					}

					switch (binaryExpression.Operator)
					{
						case BinaryOperator.ShiftLeft:
						case BinaryOperator.ShiftRight:
							// For a shift whose left operand is itself a cast, the outer cast is
							// merged into the inner one. If the outer type is
							// ReadFragment176354Len12 over an inner ReadFragment30592Len10, or
							// ReadFragment176982Len12 over ReadFragment90410Len10, the inner cast
							// takes the outer type. If the outer type is ReadFragment176354Len12
							// over ReadFragment90410Len10, the inner cast is retyped to
							// ReadFragment176982Len12. In both cases the outer cast is dropped.
							ICastExpression r = binaryExpression.Left as ICastExpression;
							if (r != null)
							{
								if (Helper.IsType(value.TargetType, StringTable2.TextAt448Len12(), StringTable2.ReadFragment176354Len12()) && Helper.IsType(r.TargetType, StringTable2.TextAt448Len12(), StringTable2.ReadFragment30592Len10()) ||
									Helper.IsType(value.TargetType, StringTable2.TextAt448Len12(), StringTable2.ReadFragment176982Len12()) && Helper.IsType(r.TargetType, StringTable2.TextAt448Len12(), StringTable2.ReadFragment90410Len10()))
								{
									r.TargetType = value.TargetType;
									return this.TransformBinaryExpression(binaryExpression);
								}
								else if (Helper.IsType(value.TargetType, StringTable2.TextAt448Len12(), StringTable2.ReadFragment176354Len12()) && Helper.IsType(r.TargetType, StringTable2.TextAt448Len12(), StringTable2.ReadFragment90410Len10()))
								{
									r.TargetType = Helper.GetType(TypeDeclaration, StringTable2.TextAt448Len12(), StringTable2.ReadFragment176982Len12());
									return this.TransformBinaryExpression(binaryExpression);
								}
							}
							break;
					}
				}

				IStackAllocateExpression i = value.Expression as IStackAllocateExpression;
				if (i != null)
				{
					// This case covers a stackalloc of the ReadFragment93486Len8 type whose count
					// is an int literal 4 times n, cast to a pointer whose element type is the
					// ReadFragment90410Len10 or ReadFragment176982Len12 type. It is rewritten to
					// allocate that element type with count n, and the cast is dropped. A literal
					// on the right of the multiplication does not match.
					if (Helper.IsType(i.Type, StringTable2.TextAt448Len12(), StringTable2.ReadFragment93486Len8()))
					{
						IPointerType pointerType = value.TargetType as IPointerType;
						if (pointerType != null)
						{
							IBinaryExpression binaryExpression3 = i.Expression as IBinaryExpression;
							if (binaryExpression3 != null)
							{
								if (binaryExpression3.Operator == BinaryOperator.Multiply)
								{
									ILiteralExpression literalExpression = binaryExpression3.Left as ILiteralExpression;
									if (literalExpression != null && literalExpression.Value != null && literalExpression.Value is int)
									{
										int literalValue = (int)literalExpression.Value;
										if (literalValue == 4)
											if (Helper.IsType(pointerType.ElementType, StringTable2.TextAt448Len12(), StringTable2.ReadFragment90410Len10()) || Helper.IsType(pointerType.ElementType, StringTable2.TextAt448Len12(), StringTable2.ReadFragment176982Len12()))
											{
												i.Type = pointerType.ElementType;
												i.Expression = binaryExpression3.Right;
												return this.TransformStackAllocateExpression(i);
											}
									}
								}
							}
						}
					}
				}

				IConditionExpression conditionExpression = value.Expression as IConditionExpression;
				if (conditionExpression != null)
				{
					// When both branches convert implicitly to the target type, the cast is
					// dropped. Otherwise the cast is pushed into each branch. Example: (T)(c ? a :
					// b) becomes c ? (T)a : (T)b.
					if (Helper.IsImplicitCast(value.TargetType, Helper.GetExpressionType(conditionExpression.Then, TypeDeclaration)) &&
						Helper.IsImplicitCast(value.TargetType, Helper.GetExpressionType(conditionExpression.Else, TypeDeclaration)))
					{
						return this.TransformExpression(value.Expression);
					}
					else
					{
						conditionExpression.Then = Helper.CreateCastExpression(value.TargetType, conditionExpression.Then);
						conditionExpression.Else = Helper.CreateCastExpression(value.TargetType, conditionExpression.Else);
						return this.TransformConditionExpression(conditionExpression);
					}
				}

				return base.TransformCastExpression(value);
			}

			/// <summary>
			/// This handles a conditional whose Then branch is a null literal, assigned to a target
			/// of the ReadFragment30712Len12 type, with an Else branch of a value type. The Else
			/// branch is cast to the target's type, so the branches are not left as a null literal
			/// against a bare value type. Example: x = c ? null : 5 becomes x = c ? null : (T)5,
			/// where T is the type of x.
			/// </summary>
			public override IExpression TransformAssignExpression(IAssignExpression value)
			{
				IConditionExpression conditionExpression = value.Expression as IConditionExpression;
				if (conditionExpression != null)
				{
					ILiteralExpression literalExpression = conditionExpression.Then as ILiteralExpression;
					if (literalExpression != null && literalExpression.Value == null)
					{
						IType targetType = Helper.GetExpressionType(value.Target, TypeDeclaration);
						if (Helper.IsType(targetType, StringTable2.TextAt448Len12(), StringTable2.ReadFragment30712Len12()))
						{
							IType elseType = Helper.GetExpressionType(conditionExpression.Else, TypeDeclaration);
							if (Helper.IsValueType(elseType as ITypeReference))
								conditionExpression.Else = Helper.CreateCastExpression(targetType, conditionExpression.Else);
						}
					}
				}
				return base.TransformAssignExpression(value);
			}


			public override IExpression TransformBinaryExpression(IBinaryExpression value)
			{
				// A try-cast compared with a null literal or an int literal 0 becomes a
				// CanCastExpression. For == the result is its boolean negation, and for !=, <> or
				// > it is returned directly. Example: (o as T) != null becomes a can-cast of o to
				// T. Only the try-cast operand is transformed, and the new nodes are returned
				// without a further visit.
				ITryCastExpression tryCastExpression = value.Left as ITryCastExpression;
				if (tryCastExpression != null)
				{
					ILiteralExpression literalExpression = value.Right as ILiteralExpression;
					if (literalExpression != null)
						if (literalExpression.Value == null || literalExpression.Value.Equals(0))
						{
							if (value.Operator == BinaryOperator.IdentityEquality || value.Operator == BinaryOperator.ValueEquality)
							{
								CanCastExpression canCastExpression = new CanCastExpression();
								canCastExpression.TargetType = tryCastExpression.TargetType;
								canCastExpression.Expression = base.TransformExpression(tryCastExpression.Expression);
								canCastExpression.IlOffset = -2;
								UnaryExpression unaryExpression = new UnaryExpression();
								unaryExpression.Operator = UnaryOperator.BooleanNot;
								unaryExpression.Expression = canCastExpression;
								unaryExpression.IlOffset = -2;
								return unaryExpression;
							}
							else if (value.Operator == BinaryOperator.IdentityInequality || value.Operator == BinaryOperator.ValueInequality || value.Operator == BinaryOperator.GreaterThan)
							{
								CanCastExpression canCastExpression = new CanCastExpression();
								canCastExpression.TargetType = tryCastExpression.TargetType;
								canCastExpression.Expression = base.TransformExpression(tryCastExpression.Expression);
								canCastExpression.IlOffset = -2;
								return canCastExpression;
							}
						}
				}

				// For a shift, a reference-typed left operand is examined through its element
				// type. When Helper.GetUnderlyingFieldType yields a type, the left operand is cast
				// to that type.
				if (value.Operator == BinaryOperator.ShiftLeft || value.Operator == BinaryOperator.ShiftRight)
				{
					IType leftType = Helper.GetExpressionType(value.Left, TypeDeclaration);
					IReferenceType leftReferenceType = leftType as IReferenceType;
					if (leftReferenceType != null)
						leftType = leftReferenceType.ElementType;

					IType underlyingType = Helper.GetUnderlyingFieldType(leftType);
					if (underlyingType != null)
						value.Left = Helper.CreateCastExpression(underlyingType, value.Left);
				}

				switch (value.Operator)
				{
					case BinaryOperator.Add:
					case BinaryOperator.Subtract:
					case BinaryOperator.Multiply:
					case BinaryOperator.Divide:
					case BinaryOperator.Modulus:
					case BinaryOperator.BitwiseOr:
					case BinaryOperator.BitwiseAnd:
					case BinaryOperator.BitwiseExclusiveOr:
						// This applies when neither operand is a cast and the operand types are
						// the ReadFragment30592Len10 and ReadFragment176354Len12 pair, in either
						// order. The ReadFragment30592Len10 side is then cast to the other side's
						// type. Both checks use the types read before any cast is added, so at
						// most one of them fires.
						ICastExpression leftCastExpression = value.Left as ICastExpression;
						ICastExpression rightCastExpression = value.Right as ICastExpression;
                        if (rightCastExpression == null && leftCastExpression == null)
						{
							IType leftType = Helper.GetExpressionType(value.Left, TypeDeclaration);
							IType rightType = Helper.GetExpressionType(value.Right, TypeDeclaration);
							if (Helper.IsType(leftType, StringTable2.TextAt448Len12(), StringTable2.ReadFragment30592Len10()) && Helper.IsType(rightType, StringTable2.TextAt448Len12(), StringTable2.ReadFragment176354Len12()))
								value.Left = Helper.CreateCastExpression(rightType, value.Left);
							if (Helper.IsType(leftType, StringTable2.TextAt448Len12(), StringTable2.ReadFragment176354Len12()) && Helper.IsType(rightType, StringTable2.TextAt448Len12(), StringTable2.ReadFragment30592Len10()))
								value.Right = Helper.CreateCastExpression(leftType, value.Right);
						}
						break;
				}

				switch (value.Operator)
				{
					// The left operand, including any cast added above, is not transformed again
					// here.
					case BinaryOperator.ShiftLeft:
					case BinaryOperator.ShiftRight:
						// Visit the right-hand operand
						value.Right = this.TransformExpression(value.Right);
						return value;
					default:
						return base.TransformBinaryExpression(value);
				}
			}

			public override IExpression TransformArrayIndexerExpression(IArrayIndexerExpression expression)
			{
				// Index casts are stripped before the base transform visits the indexer.
				this.ProcessExpressionCollection(expression.Indices);
				return base.TransformArrayIndexerExpression(expression);
			}

			/// <summary>
			/// Array-creation dimensions get the same cast stripping as indexer indices.
			/// </summary>
			public override IExpression TransformArrayCreateExpression(IArrayCreateExpression expression)
			{
				this.ProcessExpressionCollection(expression.Dimensions);
				return base.TransformArrayCreateExpression(expression);
			}

			/// <summary>
			/// Handles only the entries that are casts and leaves other entries unchanged. A cast
			/// to the ReadFragment176982Len12 or ReadFragment90410Len10 type is removed when its
			/// operand, examined through a reference's element type, already has one of those two
			/// types. A cast to the TextAt80446Len12 type is removed regardless of its operand.
			/// </summary>
			private void ProcessExpressionCollection(IExpressionCollection expressions)
			{
				for (int i = 0; i < expressions.Count; i++)
				{
					ICastExpression ce = expressions[i] as ICastExpression;
					if (ce != null)
					{
						if (Helper.IsType(ce.TargetType, StringTable2.TextAt448Len12(), StringTable2.ReadFragment176982Len12()) ||
							Helper.IsType(ce.TargetType, StringTable2.TextAt448Len12(), StringTable2.ReadFragment90410Len10()))
						{
							IType expressionType = Helper.GetExpressionType(ce.Expression, TypeDeclaration);
							IReferenceType r = expressionType as IReferenceType;
							if (r != null)
								expressionType = r.ElementType;
							if (Helper.IsType(expressionType, StringTable2.TextAt448Len12(), StringTable2.ReadFragment176982Len12()) || Helper.IsType(expressionType, StringTable2.TextAt448Len12(), StringTable2.ReadFragment90410Len10()))
								expressions[i] = ce.Expression;
						}

						if (Helper.IsType(ce.TargetType, StringTable2.TextAt448Len12(), StringTable2.TextAt80446Len12()))
							expressions[i] = ce.Expression;
					}
				}
			}
		}
	}
}

/*
 * Walks type, member and statement trees and, at each spot where the surrounding code fixes a type
 * (a field's type, a parameter, a return type, an assignment target, the other operand of an
 * operator), passes that type as the expected type to TransformExpression(expression, type). The
 * current type, member and return type are kept in fields that each Transform*Declaration and
 * TransformAnonymousMethodExpression set before calling the base transformer and restore
 * afterwards, so nested declarations do not leak their context outward. Expressions without a
 * useful context get null as the expected type. After the operands are transformed, binary,
 * conditional and cast expressions add or remove casts where enum and non-enum operands meet,
 * where a null literal meets a value type, or where a shift amount is masked.
 */
using App.Resources;
using Reflector.CodeModel;
using Reflector.CodeModel.Memory;
using Reflector.CodeModel.Visitor;

namespace Reflector.Disassembler
{
	partial class Optimizer
	{
		private partial class LiteralExpressionOptimizer : Transformer
		{
			/// <summary>
			/// The type declaration being visited; set on entry to TransformTypeDeclaration and put
			/// back on exit, so a nested type's visit returns the outer one.
			/// </summary>
			private ITypeDeclaration typeDeclaration;
			/// <summary>
			/// The field, method, property or event being visited, saved and restored the same way
			/// around each member visit.
			/// </summary>
			private IMemberDeclaration memberDeclaration;
			/// <summary>
			/// Filled only by TransformArrayCreateExpression, and only when TypeDeclaration is
			/// null, with the resolved declaration of the array's type.
			/// </summary>
			private ITypeDeclaration contextType;
			private IType targetType;
			/// <summary>
			/// Declared return type of the innermost enclosing method or anonymous method;
			/// TransformMethodReturnStatement uses it as the expected type, and while it is null
			/// return expressions are left as they are.
			/// </summary>
			private IType returnType;

			public override ITypeDeclaration TransformTypeDeclaration(ITypeDeclaration value)
			{
				// Saved so that after a nested type is processed the enclosing type becomes
				// current again.
				ITypeDeclaration oldTypeDeclaration = this.typeDeclaration;
				this.typeDeclaration = value;

				value = base.TransformTypeDeclaration(value);

				this.typeDeclaration = oldTypeDeclaration;

				return value;
			}

			public override IFieldDeclaration TransformFieldDeclaration(IFieldDeclaration value)
			{
				IMemberDeclaration oldMemberDeclaration = this.memberDeclaration;
				this.memberDeclaration = value;

				// A field whose type is its own declaring type keeps its initializer without an
				// expected type.
				if (!value.FieldType.Equals(value.DeclaringType))
				{
					// Done before the base call, so the base visit sees the initializer that has
					// already been converted.
					value.Initializer = this.TransformExpression(value.Initializer, value.FieldType);
				}

				value = base.TransformFieldDeclaration(value);

				this.memberDeclaration = oldMemberDeclaration;

				return value;
			}

			public override IMethodDeclaration TransformMethodDeclaration(IMethodDeclaration value)
			{
				IMemberDeclaration oldMemberDeclaration = this.memberDeclaration;
				IType oldReturnType = this.returnType;

				this.memberDeclaration = value;
				// Captured here so return statements in the body can be converted toward the
				// method's return type.
				this.returnType = value.ReturnType.Type;

				value = base.TransformMethodDeclaration(value);

				this.memberDeclaration = oldMemberDeclaration;
				this.returnType = oldReturnType;

				return value;
			}

			public override IPropertyDeclaration TransformPropertyDeclaration(IPropertyDeclaration value)
			{
				IMemberDeclaration oldMemberDeclaration = this.memberDeclaration;
				this.memberDeclaration = value;

				value = base.TransformPropertyDeclaration(value);

				this.memberDeclaration = oldMemberDeclaration;

				return value;
			}

			public override IEventDeclaration TransformEventDeclaration(IEventDeclaration value)
			{
				IMemberDeclaration oldMemberDeclaration = this.memberDeclaration;
				this.memberDeclaration = value;

				value = base.TransformEventDeclaration(value);

				this.memberDeclaration = oldMemberDeclaration;

				return value;
			}
			
			public override ICustomAttribute TransformCustomAttribute(ICustomAttribute value)
			{
				IMethodReference method = value.Constructor;
				for (int i = 0; i < value.Arguments.Count; i++)
				{
					// Arguments past the constructor's parameter count get null as expected type;
					// for example, with 2 parameters and 3 arguments the third argument is
					// transformed without a type.
					IType type = (i < method.Parameters.Count) ? method.Parameters[i].ParameterType : null;
					value.Arguments[i] = this.TransformExpression(value.Arguments[i], type);
				}
				return value;
			}

			public override IStatement TransformMethodReturnStatement(IMethodReturnStatement value)
			{
				if (this.returnType != null)
				{
					// With no known return type the returned expression is not visited at all.
					value.Expression = this.TransformExpression(value.Expression, this.returnType);
				}
				return value;
			}

			public override IStatement TransformSwitchStatement(ISwitchStatement value)
			{
				// The switch type is read before the switch expression is transformed, so case
				// conditions are matched against the expression's original type.
				IType switchType = Helper.GetExpressionType(value.Expression, this.TypeDeclaration);
				value.Expression = this.TransformExpression(value.Expression, null);

				for (int i = 0; i < value.Cases.Count; i++)
				{
					IConditionCase condition = value.Cases[i] as IConditionCase;
					if (condition != null)
					{
						// Only condition cases carry a condition; other cases have just their body
						// transformed.
						condition.Condition = this.TransformSwitchCaseCondition(condition.Condition, switchType);
					}

					value.Cases[i].Body = (IBlockStatement)this.TransformBlockStatement(value.Cases[i].Body);
				}

				return value;
			}

			public override IExpression TransformMemberInitializerExpression(IMemberInitializerExpression expression)
			{
				IFieldReference field = expression.Member as IFieldReference;
				if (field != null)
				{
					IType fieldType = field.FieldType;
					// Field and property members each give their own type as the expected type of
					// the assigned value; the base transform then runs on the updated expression.
					expression.Value = this.TransformExpression(expression.Value, fieldType);
				}

				IPropertyReference property = expression.Member as IPropertyReference;
				if (property != null)
				{
					IType propertyType = property.PropertyType;
					expression.Value = this.TransformExpression(expression.Value, propertyType);
				}

				return base.TransformMemberInitializerExpression(expression);
			}

			public override IExpression TransformAssignExpression(IAssignExpression value)
			{
				// The target's type is taken before the target itself is transformed, and the
				// right side is then converted toward that type.
				IType targetType = Helper.GetExpressionType(value.Target, this.TypeDeclaration);
				value.Target = this.TransformExpression(value.Target, null);
				value.Expression = this.TransformExpression(value.Expression, targetType);
				return value;
			}

			public override IExpression TransformArrayCreateExpression(IArrayCreateExpression value)
			{
				IType type = value.Type;

				// Only outside a type declaration is the array type recorded in contextType.
				if (this.TypeDeclaration == null)
				{
					ITypeReference typeReference = type as ITypeReference;
					if (typeReference != null)
						this.contextType = typeReference.Resolve();
				}

				for (int i = 0; i < value.Dimensions.Count; i++)
				{
					// Every dimension gets the type named by StringTable2.TextAt448Len12 and
					// ReadFragment90410Len10 as expected type; array indexers and GetIntegerSize's
					// 4-byte group use the same pair.
					value.Dimensions[i] = this.TransformExpression(value.Dimensions[i], this.GetTypeReference(StringTable2.TextAt448Len12(), StringTable2.ReadFragment90410Len10()));
				}

				if (value.Initializer != null)
					value.Initializer = (IBlockExpression)this.TransformExpression(value.Initializer, type);
				
				return value;
			}

			public override IExpression TransformArrayIndexerExpression(IArrayIndexerExpression value)
			{
				for (int i = 0; i < value.Indices.Count; i++)
				{
					value.Indices[i] = this.TransformExpression(value.Indices[i], this.GetTypeReference(StringTable2.TextAt448Len12(), StringTable2.ReadFragment90410Len10()));
				}

				value.Target = this.TransformExpression(value.Target, null);
				
				return value;
			}

			public override IExpression TransformPropertyIndexerExpression(IPropertyIndexerExpression value)
			{
				for (int i = 0; i < value.Indices.Count; i++)
				{
					// Index i is paired with parameter i of the indexed property; the indexer's
					// target is not transformed here.
					IType type = value.Target.Property.Parameters[i].ParameterType;
					value.Indices[i] = this.TransformExpression(value.Indices[i], type);
				}

				return value;
			}

			public override IExpression TransformMethodInvokeExpression(IMethodInvokeExpression value)
			{
				IMethodReferenceExpression methodReference = value.Method as IMethodReferenceExpression;
				if (methodReference != null)
				{
					IMethodReference method = methodReference.Method;

					// Arguments get parameter types only when argument and parameter counts match;
					// otherwise they are left untransformed, though the target is still visited.
					if (value.Arguments.Count == method.Parameters.Count)
					{
						for (int i = 0; i < value.Arguments.Count; i++)
						{
							IType type = method.Parameters[i].ParameterType;
							value.Arguments[i] = this.TransformExpression(value.Arguments[i], type);
						}
					}

					methodReference.Target = this.TransformExpression(methodReference.Target, null);
				}
				else
				{
					// For an invocation whose method is not a method reference expression, only
					// the method expression is transformed and the arguments are left as they are.
					value.Method = this.TransformExpression(value.Method, null);
				}
				
				return value;
			}

			public override IExpression TransformAddressDereferenceExpression(IAddressDereferenceExpression value)
			{
				// With an expected element type T, the dereferenced address is given the pointer
				// type T* as its expected type; with no expected type the expression is left
				// untouched.
				if (this.TargetType != null)
				{
					IPointerType type = new PointerType();
					type.ElementType = this.TargetType;

					value.Expression = this.TransformExpression(value.Expression, type);
				}

				return value;
			}
			
			public override IExpression TransformObjectCreateExpression(IObjectCreateExpression value)
			{
				if (value.Arguments.Count > 0)
				{
					IMethodReference method = value.Constructor;

					// Constructor arguments follow the same rule as method calls: they are retyped
					// only when the counts match.
					if (value.Arguments.Count == method.Parameters.Count)
					{
						for (int i = 0; i < value.Arguments.Count; i++)
						{
							IType type = method.Parameters[i].ParameterType;
							value.Arguments[i] = this.TransformExpression(value.Arguments[i], type);
						}
					}
				}
				
				if ((value.Initializer != null) && (value.Initializer.Expressions.Count > 0))
				{
					// Only object initializers have their entries visited, each with no expected
					// type.
					if (Helper.IsObjectInitializer(value.Initializer))
					{
						for (int i = 0; i < value.Initializer.Expressions.Count; i++)
						{
							value.Initializer.Expressions[i] = this.TransformExpression(value.Initializer.Expressions[i], null);
						}
					}
				}

				return value;
			}

			public override IExpression TransformNullCoalescingExpression(INullCoalescingExpression value)
			{
				// The condition gets the same StringTable2 pair that BooleanNot, BooleanAnd and
				// BooleanOr operands get; the right side is transformed with no type.
				value.Condition = this.TransformExpression(value.Condition, this.GetTypeReference(StringTable2.TextAt448Len12(), StringTable2.ReadFragment115686Len14()));
				value.Expression = this.TransformExpression(value.Expression);
				return value;
			}
			
			public override IExpression TransformAnonymousMethodExpression(IAnonymousMethodExpression value)
			{
				IType oldReturnType = this.returnType;
				// An anonymous method's body returns toward the anonymous method's own return
				// type, and the outer method's type is restored afterwards.
				this.returnType = value.ReturnType.Type;

				IExpression result = base.TransformAnonymousMethodExpression(value);

				this.returnType = oldReturnType;
				return result;
			}

			public override IExpression TransformConditionExpression(IConditionExpression value)
			{
				// The condition gets the same StringTable2 pair as boolean operators.
				value.Condition = this.TransformExpression(value.Condition, this.GetTypeReference(StringTable2.TextAt448Len12(), StringTable2.ReadFragment115686Len14()));

				// Both branch types are read before either branch is transformed, so each branch
				// falls back to the other branch's original type when targetType is null.
				IType thenType = Helper.GetExpressionType(value.Then, TypeDeclaration);
				IType elseType = Helper.GetExpressionType(value.Else, TypeDeclaration);

				value.Then = this.TransformExpression(value.Then, targetType ?? elseType);
				value.Else = this.TransformExpression(value.Else, targetType ?? thenType);

				// The combination of ternary expression and null reference needs a cast
				// to infer the target type, e.g. false ? e : (int?)null
				// Currently this only concerns nullable value types.
				if (targetType != null && !thenType.Equals(elseType))
				{
					// The then branch is checked first and only one side is ever wrapped, and the
					// wrap is in targetType rather than the other branch's type.
					if (ExpressionIsLiteralNullAndOtherTypeNeedsCast(value.Then, elseType))
					{
						value.Else = Helper.CreateCastExpression(targetType, value.Else);
					}
					else if (ExpressionIsLiteralNullAndOtherTypeNeedsCast(value.Else, thenType))
					{
						value.Then = Helper.CreateCastExpression(targetType, value.Then);
					}
				}

				// The types were probably changed
				elseType = Helper.GetExpressionType(value.Else, TypeDeclaration);
				// Retaken after the casts above so the next test sees the final branch types.
				thenType = Helper.GetExpressionType(value.Then, TypeDeclaration);

				// When both branches are of the ReadFragment60404Len8 type and the expected type
				// is the ReadFragment126238Len12 type, the whole conditional is wrapped in a cast
				// to the expected type.
				if (Helper.IsType(elseType, StringTable2.TextAt448Len12(), StringTable2.ReadFragment60404Len8()) &&
					Helper.IsType(thenType, StringTable2.TextAt448Len12(), StringTable2.ReadFragment60404Len8()) &&
					Helper.IsType(this.TargetType, StringTable2.TextAt448Len12(), StringTable2.ReadFragment126238Len12()))
				{
					return Helper.CreateCastExpression(this.TargetType, value);
				}

				return value;
			}

			/// <summary>
			/// True only when branchA is a null literal and the other branch's type is a type
			/// reference to a non-nullable value type; pointer or other non-reference types give
			/// false.
			/// </summary>
			private static bool ExpressionIsLiteralNullAndOtherTypeNeedsCast(IExpression branchA, IType branchBType)
			{
				return
					branchA is ILiteralExpression &&
					((ILiteralExpression)branchA).Value == null &&
					branchBType is ITypeReference &&
					Helper.IsValueType((ITypeReference)branchBType) &&
					!Helper.IsNullableType((ITypeReference)branchBType);
			}
			
			public override IExpression TransformUnaryExpression(IUnaryExpression value)
			{
				UnaryOperator unaryOperator = value.Operator;
				// Only logical negation supplies an expected type to its operand; every other
				// unary operator passes null.
				if (unaryOperator == UnaryOperator.BooleanNot)
				{
					value.Expression = this.TransformExpression(value.Expression, this.GetTypeReference(StringTable2.TextAt448Len12(), StringTable2.ReadFragment115686Len14()));
				}
				else
				{
					value.Expression = this.TransformExpression(value.Expression, null);
				}

				return value;
			}

			public override IExpression TransformBinaryExpression(IBinaryExpression value)
			{
				// Four passes run in order: boolean operands get the boolean expected type,
				// operands are converted toward each other's type, enum mismatches get casts, and
				// then masked shift amounts are simplified.
				switch (value.Operator)
				{
					case BinaryOperator.BooleanAnd:
					case BinaryOperator.BooleanOr:
						value.Left = this.TransformExpression(value.Left, this.GetTypeReference(StringTable2.TextAt448Len12(), StringTable2.ReadFragment115686Len14()));
						value.Right = this.TransformExpression(value.Right, this.GetTypeReference(StringTable2.TextAt448Len12(), StringTable2.ReadFragment115686Len14()));
						break;
				}

				switch (value.Operator)
				{
					case BinaryOperator.Add:
					case BinaryOperator.Subtract :
					{
						// Left is converted first toward the right's type, then right toward the
						// left's updated type. A literal is not given an enum expected type here,
						// so for example in 1 + e, with e an enum, the 1 is left as it is.
						IType rightType = Helper.GetExpressionType(value.Right, TypeDeclaration);
						if (!Helper.IsLiteral(value.Left) || !Helper.IsEnumeration(rightType))
							value.Left = this.TransformExpression(value.Left, rightType);

						IType leftType = Helper.GetExpressionType(value.Left, TypeDeclaration);
						if (!Helper.IsLiteral(value.Right) || !Helper.IsEnumeration(leftType))
							value.Right = this.TransformExpression(value.Right, leftType);
						break;
					}
					case BinaryOperator.IdentityEquality:
					case BinaryOperator.IdentityInequality:
					case BinaryOperator.ValueEquality:
					case BinaryOperator.ValueInequality:
					{
						IType leftType = Helper.GetExpressionType(value.Left, TypeDeclaration);
						IType rightType = Helper.GetExpressionType(value.Right, TypeDeclaration);
						
						// For a comparison with null on the right, the left is converted toward
						// its own type rather than toward the null literal's type.
						if (value.Right is ILiteralExpression && ((ILiteralExpression)value.Right).Value == null)
							rightType = leftType;

						value.Left = this.TransformExpression(value.Left, rightType);
						value.Right = this.TransformExpression(value.Right, leftType);
						break;
					}
					case BinaryOperator.Multiply:
					case BinaryOperator.Divide:
					case BinaryOperator.Modulus:
					case BinaryOperator.BitwiseOr:
					case BinaryOperator.BitwiseAnd:
					case BinaryOperator.BitwiseExclusiveOr:
					case BinaryOperator.LessThan:
					case BinaryOperator.LessThanOrEqual:
					case BinaryOperator.GreaterThan:
					case BinaryOperator.GreaterThanOrEqual:
					{
						// Unlike Add and Subtract, both types are read before either side changes,
						// so each side is converted toward the other's original type.
						IType leftType = Helper.GetExpressionType(value.Left, TypeDeclaration);
						IType rightType = Helper.GetExpressionType(value.Right, TypeDeclaration);

						value.Left = this.TransformExpression(value.Left, rightType);
						value.Right = this.TransformExpression(value.Right, leftType);
						break;
					}
				}

				switch (value.Operator)
				{
					case BinaryOperator.Add:
					case BinaryOperator.Subtract:
					case BinaryOperator.Multiply:
					case BinaryOperator.Divide:
					case BinaryOperator.Modulus:
					case BinaryOperator.IdentityEquality:
					case BinaryOperator.IdentityInequality:
					case BinaryOperator.ValueEquality:
					case BinaryOperator.ValueInequality:
					case BinaryOperator.BitwiseOr:
					case BinaryOperator.BitwiseAnd:
					case BinaryOperator.BitwiseExclusiveOr:
					case BinaryOperator.BooleanOr:
					case BinaryOperator.BooleanAnd:
					case BinaryOperator.LessThan:
					case BinaryOperator.LessThanOrEqual:
					case BinaryOperator.GreaterThan:
					case BinaryOperator.GreaterThanOrEqual:
					{
						// From here the checks work on the operand types after the earlier passes,
						// each put through GetValueType; if either is null nothing is cast.
						IType leftType = GetValueType(Helper.GetExpressionType(value.Left, TypeDeclaration));
						IType rightType = GetValueType(Helper.GetExpressionType(value.Right, TypeDeclaration));

						if ((leftType != null) && (rightType != null))
						{
							bool leftIsEnum = Helper.IsEnumeration(leftType as ITypeReference);
							bool rightIsEnum = Helper.IsEnumeration(rightType as ITypeReference);
							if (leftIsEnum && rightIsEnum)
							{
								// Two different enums: the right side is cast first to
								// GetEnumerationType of its own type and then to the left enum,
								// giving (Left)(X)right.
								if (!leftType.Equals(rightType))
								{
									value.Right = Helper.CreateCastExpression(GetEnumerationType(rightType), value.Right);
									value.Right = Helper.CreateCastExpression(leftType, value.Right);
								}
							}

							if (leftIsEnum && !rightIsEnum)
							{
								IType enumType = GetEnumerationType(leftType);
								if (!enumType.Equals(rightType))
								{
									// When the non-enum type is assignable to the enum's
									// GetEnumerationType, the enum side is cast to the non-enum
									// type; otherwise the non-enum side is cast to the enum.
									if (Helper.IsAssignable(rightType, enumType))
									{
										value.Left = Helper.CreateCastExpression(rightType, value.Left);
									}
									else
									{
										value.Right = Helper.CreateCastExpression(leftType, value.Right);
									}
								}
							}

							if (!leftIsEnum && rightIsEnum)
							{
								IType enumType = GetEnumerationType(rightType);
								if (!enumType.Equals(leftType))
								{
									if (Helper.IsAssignable(leftType, enumType))
									{
										value.Right = Helper.CreateCastExpression(leftType, value.Right);
									}
									else
									{
										value.Left = Helper.CreateCastExpression(rightType, value.Left);
									}
								}
							}
						}
						break;
					}
				}

				switch (value.Operator)
				{
					case BinaryOperator.ShiftLeft:
					case BinaryOperator.ShiftRight:
					{
						IBinaryExpression shiftExpression = value.Right as IBinaryExpression;
						// Handles a shift whose amount is written as n & mask: the mask is dropped
						// and the shifted value gets a cast to the shift's type. For example, a <<
						// (n & 31) on a type in the first pair becomes (T)a << n.
						if ((shiftExpression != null) && (shiftExpression.Operator == BinaryOperator.BitwiseAnd))
						{
							IType type = Helper.GetExpressionType(value, TypeDeclaration);

							if (Helper.IsType(type, StringTable2.TextAt448Len12(), StringTable2.ReadFragment90410Len10()) ||
								Helper.IsType(type, StringTable2.TextAt448Len12(), StringTable2.ReadFragment176982Len12()))
							{
								// The literal 31 is recognized for the two types GetIntegerSize
								// sizes as 4.
								if (Helper.IsLiteral(shiftExpression.Right, 31))
								{
									value.Right = shiftExpression.Left;

									// A left side that is already a cast is not wrapped again.
									if (!(value.Left is ICastExpression))
										value.Left = Helper.CreateCastExpression(type, value.Left);
								}
							}

							if (Helper.IsType(type, StringTable2.TextAt448Len12(), StringTable2.ReadFragment30592Len10()) ||
								Helper.IsType(type, StringTable2.TextAt448Len12(), StringTable2.ReadFragment176354Len12()))
							{
								// The literal 63 is recognized for the two types GetIntegerSize
								// sizes as 8.
								if (Helper.IsLiteral(shiftExpression.Right, 63))
								{
									value.Right = shiftExpression.Left;

									if (!(value.Left is ICastExpression))
										value.Left = Helper.CreateCastExpression(type, value.Left);
								}
							}
						}
						break;
					}
				}

				return value;
			}
			
			public override IExpression TransformCanCastExpression(ICanCastExpression value)
			{
				// The tested expression gets the type being tested for as its expected type.
				value.Expression = this.TransformExpression(value.Expression, value.TargetType);
				return value;
			}
			
			public override IExpression TransformCastExpression(ICastExpression value)
			{
				// A cast to the TextAt80446Len12 type under a pointer expected type is removed
				// when the inner expression is a literal, already has that pointer type, or has
				// any pointer type; the inner expression is then returned converted toward the
				// pointer type.
				if (Helper.IsType(value.TargetType, StringTable2.TextAt448Len12(), StringTable2.TextAt80446Len12()))
				{
					IPointerType targetType = this.TargetType as IPointerType;
					if (targetType != null)
					{
						ILiteralExpression literalExpression = value.Expression as ILiteralExpression;
						if (literalExpression != null)
						{
							return this.TransformExpression(value.Expression, targetType);
						}

						IType type = Helper.GetExpressionType(value.Expression, TypeDeclaration);
						if (targetType.Equals(type))
						{
							return this.TransformExpression(value.Expression, targetType);
						}

						IPointerType pointerType = type as IPointerType;
						if (pointerType != null)
						{
							return this.TransformExpression(value.Expression, targetType);
						}
					}
				}

				ILiteralExpression expression = value.Expression as ILiteralExpression;
				// An integer literal cast to an enum that is expected anyway is transformed
				// without a type, and if that gives a field reference, the field reference
				// replaces the whole cast.
				if ((expression != null) && Helper.IsEnumeration(this.TargetType as ITypeReference) && this.IsInteger(expression.Value))
				{
					IFieldReferenceExpression result = this.TransformExpression(expression) as IFieldReferenceExpression;
					if (result != null)
						return result;
				}

				IExpression expressionValue = this.TransformExpression(value.Expression, value.TargetType);
				ICastExpression castExpressionValue = expressionValue as ICastExpression;
				// If converting the inner expression gives another cast, the result is discarded
				// and the original inner expression is kept, so a cast never wraps the new cast.
				if (castExpressionValue == null)
					value.Expression = expressionValue;

				// When the expected type is the ReadFragment60404Len8 type and this cast targets
				// the ReadFragment126238Len12 type, the cast is retargeted to the expected type if
				// the inner expression is assignable to it, and otherwise is wrapped in an outer
				// cast.
				if ((this.TargetType != null) && Helper.IsType(this.TargetType, StringTable2.TextAt448Len12(), StringTable2.ReadFragment60404Len8()) && Helper.IsType(value.TargetType, StringTable2.TextAt448Len12(), StringTable2.ReadFragment126238Len12()))
				{
					IType expressionType = Helper.GetExpressionType(value.Expression, this.TypeDeclaration);
					if (Helper.IsAssignable(expressionType, this.TargetType))
						value.TargetType = this.TargetType; else
						value = Helper.CreateCastExpression(this.TargetType, value);
				}

				return value;
			}
		}
	}
}

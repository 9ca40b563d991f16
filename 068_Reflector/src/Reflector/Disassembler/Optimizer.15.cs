/*
 * Holds four tree-rewriting passes, each a ContextTransformer whose overrides edit nodes in place
 * or hand back a replacement. AddressReferenceExpressionOptimizer turns address-of expressions
 * into by-reference or out forms wherever the receiving parameter, return, field, property or
 * element type is an IReferenceType. UnaryExpressionOptimizer and BinaryExpressionOptimizer drop
 * redundant operators, and both continue into children through the base class.
 * BooleanExpressionOptimizer transforms children first, then folds comparisons against bool
 * literals and pushes negation inward. TypeContextOptimizer keeps an expected type and an
 * anonymous-method return type as instance state, saving and restoring them around each nested
 * visit so each child sees only the type its own context expects.
 */
using System;
using App.Resources;
using Reflector.CodeModel;
using Reflector.CodeModel.Memory;
using Reflector.CodeModel.Visitor;

namespace Reflector.Disassembler
{
	partial class Optimizer : Transformer
	{
		#region AddressReferenceExpressionOptimizer

		partial class AddressReferenceExpressionOptimizer : ContextTransformer
		{
			/// <summary>
			/// The return value is matched against the declared return type of the member being
			/// transformed. The cast requires that member to be an IMethodDeclaration; any other
			/// member kind makes the cast throw.
			/// </summary>
			public override IStatement TransformMethodReturnStatement(IMethodReturnStatement statement)
			{
				IMethodDeclaration method = ((IMethodDeclaration)base.MemberDeclaration);
				statement.Expression = TransformAddressOfExpression(statement.Expression, method.ReturnType.Type);
				return base.TransformMethodReturnStatement(statement);
			}

			/// <summary>
			/// Only calls through a method reference whose argument count equals its parameter
			/// count are rewritten, so a count mismatch leaves every argument as is. The two steps
			/// must run in this order. For a method M(out int x) called with &amp;x, the first step
			/// turns &amp;x into a reference node, and the second step resolves M, finds
			/// OutAttribute and no InAttribute on parameter 0, and upgrades the node to an out
			/// node.
			/// </summary>
			public override IExpression TransformMethodInvokeExpression(IMethodInvokeExpression value)
			{
				IMethodReferenceExpression methodReferenceExpression = value.Method as IMethodReferenceExpression;
				if (methodReferenceExpression != null)
				{
					IMethodReference methodReference = methodReferenceExpression.Method;
					if (value.Arguments.Count == methodReference.Parameters.Count)
					{
						for (int i = 0; i < value.Arguments.Count; i++)
						{
							value.Arguments[i] = TransformAddressOfExpression(value.Arguments[i], methodReference.Parameters[i].ParameterType);
							value.Arguments[i] = TransformAddressReferenceExpression(value.Arguments[i], methodReference, i);
						}
					}
				}
				return base.TransformMethodInvokeExpression(value);
			}

			/// <summary>
			/// Follows the same two-step argument rewrite as method calls, using the constructor's
			/// parameters; constructions with no arguments or a count mismatch are skipped.
			/// </summary>
			public override IExpression TransformObjectCreateExpression(IObjectCreateExpression value)
			{
				if (value.Arguments.Count > 0)
				{
					IMethodReference methodReference = value.Constructor;
					if (value.Arguments.Count == methodReference.Parameters.Count)
					{
						for (int i = 0; i < value.Arguments.Count; i++)
						{
							value.Arguments[i] = TransformAddressOfExpression(value.Arguments[i], methodReference.Parameters[i].ParameterType);
							value.Arguments[i] = TransformAddressReferenceExpression(value.Arguments[i], methodReference, i);
						}
					}
				}
				return base.TransformObjectCreateExpression(value);
			}

			/// <summary>
			/// Unlike calls, a surplus of arguments is allowed: only the first Parameters.Count
			/// arguments are rewritten and the rest stay untouched. Fewer arguments than parameters
			/// skips the loop entirely. No out detection is done here.
			/// </summary>
			public override ICustomAttribute TransformCustomAttribute(ICustomAttribute customAttribute)
			{
				IMethodReference constructor = customAttribute.Constructor;
				if (constructor.Parameters.Count <= customAttribute.Arguments.Count)
				{
					for (int i = 0; i < constructor.Parameters.Count; i++)
					{
						customAttribute.Arguments[i] = TransformAddressOfExpression(customAttribute.Arguments[i], constructor.Parameters[i].ParameterType);
					}
				}
				return base.TransformCustomAttribute(customAttribute);
			}

			/// <summary>
			/// A member that is neither a field nor a property reference leaves Value unchanged.
			/// </summary>
			public override IExpression TransformMemberInitializerExpression(IMemberInitializerExpression expression)
			{
				IFieldReference fieldReference = expression.Member as IFieldReference;
				if (fieldReference != null)
					expression.Value = TransformAddressOfExpression(expression.Value, fieldReference.FieldType);
				IPropertyReference propertyReference = expression.Member as IPropertyReference;
				if (propertyReference != null)
					expression.Value = TransformAddressOfExpression(expression.Value, propertyReference.PropertyType);
				return base.TransformMemberInitializerExpression(expression);
			}

			/// <summary>
			/// Every case condition is compared against the switch expression's type, which is
			/// computed once before the loop.
			/// </summary>
			public override IStatement TransformSwitchStatement(ISwitchStatement statement)
			{
				IType expressionType = Helper.GetExpressionType(statement.Expression, this.TypeDeclaration);

				for (int i = 0; i < statement.Cases.Count; i++)
				{
					IConditionCase condition = statement.Cases[i] as IConditionCase;
					if (condition != null)
					{
						// A condition can be a chain of binary nodes; the walk converts each Left
						// and follows Right until it reaches a node that is not binary, which ends
						// the loop.
						for (IExpression expression = condition.Condition; expression != null;)
						{
							IBinaryExpression binaryExpression = expression as IBinaryExpression;
							if (binaryExpression != null)
							{
								binaryExpression.Left = TransformAddressOfExpression(binaryExpression.Left, expressionType);
								expression = binaryExpression.Right;
							}
							else
							{
								condition.Condition = TransformAddressOfExpression(condition.Condition, expressionType);
								expression = null;
							}
						}
					}
				}

				return base.TransformSwitchStatement(statement);
			}

			/// <summary>
			/// Arrays with more than one dimension are skipped. Each initializer element is checked
			/// against expression.Type.
			/// </summary>
			public override IExpression TransformArrayCreateExpression(IArrayCreateExpression expression)
			{
				if (expression.Dimensions.Count <= 1)
				{
					IType elementType = expression.Type;
					IBlockExpression initializer = expression.Initializer;
					if (initializer != null)
					{
						for (int i = 0; i < initializer.Expressions.Count; i++)
						{
							initializer.Expressions[i] = TransformAddressOfExpression(initializer.Expressions[i], elementType);
						}
					}
				}
				return base.TransformArrayCreateExpression(expression);
			}

			/// <summary>
			/// Rewrites only when the target type is an IReferenceType and the expression is an
			/// address-of node. Any other input, including a null type, is returned unchanged, so
			/// callers can pass any type.
			/// </summary>
			private IExpression TransformAddressOfExpression(IExpression expression, IType type)
			{
				IReferenceType referenceType = type as IReferenceType;
				if (referenceType != null)
				{
					IAddressOfExpression addressOfExpression = expression as IAddressOfExpression;
					if (addressOfExpression != null)
					{
						// The new node wraps the same operand rather than the address-of node
						// itself, and it takes IlOffset -2, as the out and negation nodes built
						// below also do.
						IAddressReferenceExpression reference = new AddressReferenceExpression();
						reference.Expression = addressOfExpression.Expression;
						reference.IlOffset = -2;
						return reference;
					}
				}
				return expression;
			}

			/// <summary>
			/// Precondition: index must be a valid position in methodReference.Parameters.
			/// Address-out and address-of inputs pass through untouched. A reference input becomes
			/// an out node only when the resolved parameter carries OutAttribute and no
			/// InAttribute. Any other expression is wrapped in a new reference node.
			/// </summary>
			private IExpression TransformAddressReferenceExpression(IExpression expression, IMethodReference methodReference, int index)
			{
				IReferenceType parameterType = methodReference.Parameters[index].ParameterType as IReferenceType;
				if (parameterType != null)
				{
					IAddressOutExpression addressOut = expression as IAddressOutExpression;
					if (addressOut != null)
						return addressOut;
					IAddressOfExpression addressOf = expression as IAddressOfExpression;
					if (addressOf != null)
						return addressOf;
					IAddressReferenceExpression addressReference = expression as IAddressReferenceExpression;
					if (addressReference != null)
					{
						// If Resolve returns null, the reference node is returned as it is,
						// because its attributes can't be read.
						IMethodDeclaration methodDeclaration = methodReference.Resolve();
						if (methodDeclaration != null)
						{
							bool found = false;
							// Assumes the resolved declaration has a parameter at the same index
							// as the reference.
							ICustomAttributeCollection attributes = methodDeclaration.Parameters[index].Attributes;
							// An InAttribute clears the flag and stops the scan, so any [In]
							// parameter stays a plain reference no matter where OutAttribute
							// appears, for example [In, Out].
							for (int i = 0; i < attributes.Count; i++)
							{
								ICustomAttribute customAttribute = attributes[i];
								if (Helper.IsType(customAttribute.Constructor.DeclaringType, "System.Runtime.InteropServices", "OutAttribute"))
									found = true;
								else if (Helper.IsType(customAttribute.Constructor.DeclaringType, "System.Runtime.InteropServices", "InAttribute"))
								{
									found = false;
									break;
								}
							}
							if (found)
							{
								IAddressOutExpression reference = new AddressOutExpression();
								reference.Expression = addressReference.Expression;
								reference.IlOffset = -2;
								return reference;
							}
						}
					}
					else
					{
						// Unlike the nodes built above, this wrapper keeps the wrapped
						// expression's own IL offset.
						addressReference = new AddressReferenceExpression();
						addressReference.Expression = expression;
						addressReference.IlOffset = expression.IlOffset;
						return addressReference;
					}
				}
				return expression;
			}
		}

		#endregion

		#region UnaryExpressionOptimizer

		/// <summary>
		/// An increment or decrement that stands alone as a statement has its value discarded, so
		/// prefix and postfix forms mean the same thing; ++i; becomes i++;. Nested uses inside
		/// larger expressions are not touched.
		/// </summary>
		class UnaryExpressionOptimizer : ContextTransformer
		{
			public override IStatement TransformExpressionStatement(IExpressionStatement statement)
			{
				IUnaryExpression unaryExpression = statement.Expression as IUnaryExpression;
				if (unaryExpression != null)
				{
					if (unaryExpression.Operator == UnaryOperator.PreIncrement)
						unaryExpression.Operator = UnaryOperator.PostIncrement;
					if (unaryExpression.Operator == UnaryOperator.PreDecrement)
						unaryExpression.Operator = UnaryOperator.PostDecrement;
				}

				return base.TransformExpressionStatement(statement);
			}
		}

		#endregion

		#region BinaryExpressionOptimizer

		class BinaryExpressionOptimizer : ContextTransformer
		{
			/// <summary>
			/// The rules run one after another on the same node, so a replacement made by an
			/// earlier rule is what later rules inspect. The literal-folding rules return early,
			/// skipping the remaining rules and the base call.
			/// </summary>
			public override IExpression TransformBinaryExpression(IBinaryExpression value)
			{
				// Folds (x & c) & c to x & c when both right operands are literals that compare
				// equal. The node then becomes the inner expression.
				if (value.Operator == BinaryOperator.BitwiseAnd)
				{
					IBinaryExpression left = value.Left as IBinaryExpression;
					if (left != null)
					{
						if (left.Operator == BinaryOperator.BitwiseAnd)
						{
							ILiteralExpression right = value.Right as ILiteralExpression;
							ILiteralExpression leftRight = left.Right as ILiteralExpression;

							if (right != null && leftRight != null)
							{
								if (right.Equals(leftRight))
									value = left;
							}
						}
					}
				}

				// Both operand types must be value types, as reported by Helper.IsValueType,
				// before an identity comparison is turned into a value comparison.
				if (value.Operator == BinaryOperator.IdentityEquality || value.Operator == BinaryOperator.IdentityInequality)
				{
					IType type = Helper.GetExpressionType(value.Left, this.TypeDeclaration);
					if (Helper.IsValueType(type as ITypeReference))
					{
						type = Helper.GetExpressionType(value.Right, this.TypeDeclaration);
						if (Helper.IsValueType(type as ITypeReference))
						{
							if (value.Operator == BinaryOperator.IdentityEquality)
								value.Operator = BinaryOperator.ValueEquality;
							if (value.Operator == BinaryOperator.IdentityInequality)
								value.Operator = BinaryOperator.ValueInequality;
						}
					}
				}

				// Drops a leading false in false | x when x's type matches the type named by the
				// StringTable2 entries. x | false with the literal on the right is not handled
				// here.
				if (value.Operator == BinaryOperator.BitwiseOr)
				{
					ILiteralExpression left = value.Left as ILiteralExpression;
					if (left != null)
					{
						if (left.Value is bool)
						{
							if (left.Value.Equals(false))
							{
								IType type = Helper.GetExpressionType(value.Right, this.TypeDeclaration);
								if (Helper.IsType(type, StringTable2.TextAt448Len12(), StringTable2.ReadFragment115686Len14()))
								{
									// The kept operand is passed to TransformExpression so its own
									// children are still visited.
									return TransformExpression(value.Right);
								}
							}
						}
					}
				}

				if (value.Operator == BinaryOperator.BooleanAnd)
				{
					// true && x and x && true both reduce to x.
					if (Helper.IsLiteral(value.Left, true))
						return TransformExpression(value.Right);
					if (Helper.IsLiteral(value.Right, true))
						return TransformExpression(value.Left);
				}

				if (value.Operator == BinaryOperator.BooleanOr)
				{
					// false || x and x || false both reduce to x.
					if (Helper.IsLiteral(value.Left, false))
						return TransformExpression(value.Right);
					if (Helper.IsLiteral(value.Right, false))
						return TransformExpression(value.Left);
				}

				return base.TransformBinaryExpression(value);
			}
		}

		#endregion

		#region BooleanExpressionOptimizer

		class BooleanExpressionOptimizer : ContextTransformer
		{
			/// <summary>
			/// Post-order: children are simplified first, so this node sees operands that are
			/// already normalised.
			/// </summary>
			public override IExpression TransformBinaryExpression(IBinaryExpression value)
			{
				IExpression expression = base.TransformBinaryExpression(value);
				return OptimizeExpression(expression);
			}

			/// <summary>
			/// Special case for a member named Op_BitwiseOr with two parameters, when the negated
			/// operand is a binary whose operand types equal those parameter types. Only the
			/// operands are transformed and the unary node itself is left unoptimised. The cast
			/// again requires the current member to be a method.
			/// </summary>
			public override IExpression TransformUnaryExpression(IUnaryExpression value)
			{
				IMethodDeclaration method = ((IMethodDeclaration)base.MemberDeclaration);
				if (method.Name == "Op_BitwiseOr" && method.Parameters.Count == 2)
				{
					IBinaryExpression binaryExpression = value.Expression as IBinaryExpression;
					if (binaryExpression != null)
					{
						IType leftType = Helper.GetExpressionType(binaryExpression.Left, this.TypeDeclaration);
						IType rightType = Helper.GetExpressionType(binaryExpression.Right, this.TypeDeclaration);
						if (method.Parameters[0].ParameterType.Equals(leftType))
						{
							if (method.Parameters[1].ParameterType.Equals(rightType))
							{
								binaryExpression.Left = TransformExpression(binaryExpression.Left);
								binaryExpression.Right = TransformExpression(binaryExpression.Right);
								return value;
							}
						}
					}
				}

				IExpression expression = base.TransformUnaryExpression(value);
				return OptimizeExpression(expression);
			}

			/// <summary>
			/// The binary step runs first so its output can be refined by the unary step. For
			/// example, (a &lt; b) == false becomes !(a &lt; b), then a &gt;= b.
			/// </summary>
			private IExpression OptimizeExpression(IExpression value)
			{
				value = OptimizeBinaryExpression(value);
				value = OptimizeUnaryExpression(value);

				return value;
			}

			/// <summary>
			/// A left operand of nullable type is skipped, because comparing a nullable bool with a
			/// literal can't be reduced to the operand or its negation.
			/// </summary>
			private IExpression OptimizeBinaryExpression(IExpression expression)
			{
				IBinaryExpression binaryExpression = expression as IBinaryExpression;
				if (binaryExpression != null)
				{
					IType leftType = Helper.GetExpressionType(binaryExpression.Left, this.TypeDeclaration);
					if (!Helper.IsNullableType(leftType))
					{
						ILiteralExpression right = binaryExpression.Right as ILiteralExpression;
						if (right != null && right.Value is bool)
						{
							bool value = (bool)right.Value;
							switch (binaryExpression.Operator)
							{
								// x == true gives x; x == false gives !x. The recursive call on
								// the new negation returns it unchanged, because it is not a
								// binary node.
								case BinaryOperator.IdentityEquality:
								case BinaryOperator.ValueEquality:
									if (value == true)
										return binaryExpression.Left;
									if (value == false)
									{
										IUnaryExpression unaryExpression = new UnaryExpression();
										unaryExpression.Operator = UnaryOperator.BooleanNot;
										unaryExpression.Expression = binaryExpression.Left;
										unaryExpression.IlOffset = -2;
										return OptimizeBinaryExpression(unaryExpression);
									}
									break;
								// x != false gives x; x != true gives !x.
								case BinaryOperator.IdentityInequality:
								case BinaryOperator.ValueInequality:
									if (value == false)
										return binaryExpression.Left;
									if (value == true)
									{
										IUnaryExpression unaryExpression = new UnaryExpression();
										unaryExpression.Operator = UnaryOperator.BooleanNot;
										unaryExpression.Expression = binaryExpression.Left;
										unaryExpression.IlOffset = -2;
										return OptimizeBinaryExpression(unaryExpression);
									}
									break;
							}
						}
					}
				}
				return expression;
			}

			/// <summary>
			/// Only BooleanNot nodes are rewritten; any other expression is returned as is.
			/// </summary>
			private IExpression OptimizeUnaryExpression(IExpression expression)
			{
				IUnaryExpression unaryExpression = expression as IUnaryExpression;
				if (unaryExpression != null && unaryExpression.Operator == UnaryOperator.BooleanNot)
				{
					if (unaryExpression.Operator == UnaryOperator.BooleanNot)
					{
						// !false folds to true by editing the literal node in place. !true is left
						// as it is.
						ILiteralExpression literalExpression = unaryExpression.Expression as ILiteralExpression;
						if (literalExpression != null && literalExpression.Value != null && literalExpression.Value is bool)
							if ((bool)literalExpression.Value == false)
							{
								literalExpression.Value = true;
								return literalExpression;
							}
					}

					// A double negation !!x collapses to x.
					IUnaryExpression inner = unaryExpression.Expression as IUnaryExpression;
					if (inner != null && inner.Operator == UnaryOperator.BooleanNot)
						return inner.Expression;

					// A negated equality or inequality flips its operator, but only when
					// HasOperatorImplementation returns false for it. If it returns true, the
					// negation stays.
					IBinaryExpression binaryExpression = unaryExpression.Expression as IBinaryExpression;
					if (binaryExpression != null)
						switch (binaryExpression.Operator)
						{
							case BinaryOperator.IdentityEquality:
								if (!HasOperatorImplementation(binaryExpression, this.TypeDeclaration))
								{
									binaryExpression.Operator = BinaryOperator.IdentityInequality;
									return binaryExpression;
								}
								break;
							case BinaryOperator.IdentityInequality:
								if (!HasOperatorImplementation(binaryExpression, this.TypeDeclaration))
								{
									binaryExpression.Operator = BinaryOperator.IdentityEquality;
									return binaryExpression;
								}
								break;
							case BinaryOperator.ValueEquality:
								if (!HasOperatorImplementation(binaryExpression, this.TypeDeclaration))
								{
									binaryExpression.Operator = BinaryOperator.ValueInequality;
									return binaryExpression;
								}
								break;
							case BinaryOperator.ValueInequality:
								if (!HasOperatorImplementation(binaryExpression, this.TypeDeclaration))
								{
									binaryExpression.Operator = BinaryOperator.ValueEquality;
									return binaryExpression;
								}
								break;
							// De Morgan: !(a || b) becomes !a && !b, and !(a && b) becomes !a ||
							// !b, but only when both sides pass CanInvertBooleanExpression.
							case BinaryOperator.BooleanOr:
								if (Helper.CanInvertBooleanExpression(binaryExpression.Left) && Helper.CanInvertBooleanExpression(binaryExpression.Right))
								{
									binaryExpression.Operator = BinaryOperator.BooleanAnd;
									binaryExpression.Left = Helper.InverseBooleanExpression(binaryExpression.Left);
									binaryExpression.Right = Helper.InverseBooleanExpression(binaryExpression.Right);
									return binaryExpression;
								}
								break;
							case BinaryOperator.BooleanAnd:
								if (Helper.CanInvertBooleanExpression(binaryExpression.Left) && Helper.CanInvertBooleanExpression(binaryExpression.Right))
								{
									binaryExpression.Operator = BinaryOperator.BooleanOr;
									binaryExpression.Left = Helper.InverseBooleanExpression(binaryExpression.Left);
									binaryExpression.Right = Helper.InverseBooleanExpression(binaryExpression.Right);
									return binaryExpression;
								}
								break;
							// Relational operators are flipped with no further check, for example
							// !(a < b) becomes a >= b.
							case BinaryOperator.LessThan:
								binaryExpression.Operator = BinaryOperator.GreaterThanOrEqual;
								return binaryExpression;
							case BinaryOperator.LessThanOrEqual:
								binaryExpression.Operator = BinaryOperator.GreaterThan;
								return binaryExpression;
							case BinaryOperator.GreaterThan:
								binaryExpression.Operator = BinaryOperator.LessThanOrEqual;
								return binaryExpression;
							case BinaryOperator.GreaterThanOrEqual:
								binaryExpression.Operator = BinaryOperator.LessThan;
								return binaryExpression;
						}
				}
				return expression;
			}
		}

		#endregion

		#region TypeContextOptimizer

		/// <summary>
		/// Visits each child through TransformExpression(value, type) so the child is transformed
		/// knowing the type its context expects. Most overrides return without calling the base
		/// class and visit every child they care about themselves.
		/// </summary>
		class TypeContextOptimizer : ContextTransformer
		{
			#region CurrentMethodReturnType

			/// <summary>
			/// Return type of the innermost anonymous method being visited; null means the
			/// enclosing method's return type applies.
			/// </summary>
			private IType currentMethodReturnType;

			/// <summary>
			/// Falls back to the declared return type of the member being transformed, which must
			/// be an IMethodDeclaration.
			/// </summary>
			private IType CurrentMethodReturnType
			{
				get
				{
					if (currentMethodReturnType != null)
						return currentMethodReturnType;

					IMethodDeclaration method = ((IMethodDeclaration)base.MemberDeclaration);
					IType methodReturnType = method.ReturnType.Type;
					return methodReturnType;
				}
			}

			#endregion

			#region Lambdas

			/// <summary>
			/// The saved value is restored after the body is visited, so returns in nested
			/// anonymous methods see the innermost return type and outer ones get theirs back.
			/// </summary>
			public override IExpression TransformAnonymousMethodExpression(IAnonymousMethodExpression value)
			{
				IType oldMethodReturnType = this.currentMethodReturnType;
				this.currentMethodReturnType = value.ReturnType.Type;
				IExpression expression = base.TransformAnonymousMethodExpression(value);
				this.currentMethodReturnType = oldMethodReturnType;
				return expression;
			}

			/// <summary>
			/// Unwraps an Expression`1 target to its generic argument. If that argument is Func`2,
			/// the body's expected type becomes the last generic argument. For a target of
			/// Expression`1&lt;Func`2&lt;int, bool&gt;&gt;, the body is visited expecting bool. An
			/// Expression`1 with no generic arguments returns the lambda unvisited.
			/// </summary>
			public override IExpression TransformLambdaExpression(ILambdaExpression value)
			{
				IType localType = targetType;
				ITypeReference localTypeReference = localType as ITypeReference;
				if (localTypeReference != null)
				{
					if (localTypeReference.Name == "Expression`1")
					{
						if (localTypeReference.GenericArguments.Count == 0)
							return value;
						localTypeReference = localTypeReference.GenericArguments[0] as ITypeReference;
					}
					if ((localTypeReference != null) && (localTypeReference.Name == "Func`2"))
						targetType = localTypeReference.GenericArguments[localTypeReference.GenericArguments.Count - 1];
				}
				IExpression expression = base.TransformLambdaExpression(value);
				// Restores the target seen on entry so sibling expressions are unaffected by the
				// body's expectation.
				targetType = localType;
				return expression;
			}

			#endregion

			#region Target types

			/// <summary>
			/// Expected type of the expression being visited; null means no expectation.
			/// </summary>
			private IType targetType;
			protected IType TargetType
			{
				get { return targetType; }
			}

			/// <summary>
			/// Sets the expectation only for this one subtree and then restores it. The parameter
			/// hides the field, hence this.targetType.
			/// </summary>
			protected IExpression TransformExpression(IExpression value, IType targetType)
			{
				IType oldTargetType = this.targetType;
				this.targetType = targetType;
				value = TransformExpression(value);
				this.targetType = oldTargetType;
				return value;
			}

			#endregion

			#region Context types

			/// <summary>
			/// Fallback context, set only by TransformArrayCreateExpression when TypeDeclaration is
			/// null. It keeps its last value across later visits.
			/// </summary>
			private ITypeDeclaration contextType;

			/// <summary>
			/// Prefers the current TypeDeclaration. Without one, it uses contextType, which stays
			/// null until an array creation has resolved one.
			/// </summary>
			protected ITypeReference GetTypeReference(string namespaceName, string name)
			{
				ITypeDeclaration context = TypeDeclaration;
				if (context == null)
					context = contextType;
				return Helper.GetType(context, namespaceName, name);
			}

			#endregion

			#region Boolean expressions

			/// <summary>
			/// Recurses only through BooleanOr, so each alternative of a combined case condition
			/// gets the switch expression's type. Any other node, including BooleanAnd, is visited
			/// as a whole.
			/// </summary>
			private IExpression TransformSwitchCaseCondition(IExpression condition, IType type)
			{
				IBinaryExpression binary = condition as IBinaryExpression;
				if (binary != null && binary.Operator == BinaryOperator.BooleanOr)
				{
					binary.Left = TransformSwitchCaseCondition(binary.Left, type);
					binary.Right = TransformSwitchCaseCondition(binary.Right, type);
					return binary;
				}

				return TransformExpression(condition, type);
			}

			#endregion

			#region Custom Attribute

			/// <summary>
			/// Every argument is visited. Arguments beyond the constructor's parameter count get a
			/// null expectation. The base class is not called.
			/// </summary>
			public override ICustomAttribute TransformCustomAttribute(ICustomAttribute value)
			{
				IMethodReference constructor = value.Constructor;
				for (int i = 0; i < value.Arguments.Count; i++)
				{
					IType type = (i < constructor.Parameters.Count) ? constructor.Parameters[i].ParameterType : null;
					value.Arguments[i] = TransformExpression(value.Arguments[i], type);
				}

				return value;
			}

			#endregion

			#region Method Return Statement

			/// <summary>
			/// Inside an anonymous method, the expected type is that method's return type, not the
			/// enclosing method's.
			/// </summary>
			public override IStatement TransformMethodReturnStatement(IMethodReturnStatement value)
			{
				IType methodReturnType = CurrentMethodReturnType;
				value.Expression = TransformExpression(value.Expression, methodReturnType);
				return value;
			}

			#endregion

			#region Switch Case Statement

			/// <summary>
			/// The switch type is read before the switch expression is transformed. Since the base
			/// class is not called, each case body is visited here; the cast requires
			/// TransformBlockStatement to return a block.
			/// </summary>
			public override IStatement TransformSwitchStatement(ISwitchStatement value)
			{
				IType expressionType = Helper.GetExpressionType(value.Expression, this.TypeDeclaration);
				value.Expression = TransformExpression(value.Expression, null);

				for (int i = 0; i < value.Cases.Count; i++)
				{
					IConditionCase condition = value.Cases[i] as IConditionCase;
					if (condition != null)
						condition.Condition = TransformSwitchCaseCondition(condition.Condition, expressionType);

					value.Cases[i].Body = (IBlockStatement)TransformBlockStatement(value.Cases[i].Body);
				}

				return value;
			}

			#endregion

			#region Member Initializer

			/// <summary>
			/// Field and property values get their declared type as the expectation, and then the
			/// base class continues the visit.
			/// </summary>
			public override IExpression TransformMemberInitializerExpression(IMemberInitializerExpression expression)
			{
				IFieldReference fieldReference = expression.Member as IFieldReference;
				if (fieldReference != null)
				{
					IType fieldType = fieldReference.FieldType;
					expression.Value = TransformExpression(expression.Value, fieldType);
				}

				IPropertyReference propertyReference = expression.Member as IPropertyReference;
				if (propertyReference != null)
				{
					IType propertyType = propertyReference.PropertyType;
					expression.Value = TransformExpression(expression.Value, propertyType);
				}

				return base.TransformMemberInitializerExpression(expression);
			}

			#endregion

			#region Assign Expression

			/// <summary>
			/// The target's type is read before the target is rewritten. The right-hand side then
			/// expects it: assigning to a long field visits the value expecting long.
			/// </summary>
			public override IExpression TransformAssignExpression(IAssignExpression value)
			{
				IType targetType = Helper.GetExpressionType(value.Target, this.TypeDeclaration);
				value.Target = TransformExpression(value.Target, null);
				value.Expression = TransformExpression(value.Expression, targetType);
				return value;
			}

			#endregion

			#region Array Create Expression
			/// <summary>
			/// With no TypeDeclaration, the element type is resolved to serve as the context for
			/// GetTypeReference. Dimensions expect the type named by the StringTable2 entries, and
			/// the initializer expects value.Type.
			/// </summary>
			public override IExpression TransformArrayCreateExpression(IArrayCreateExpression value)
			{
				IType elementType = value.Type;

				if (this.TypeDeclaration == null)
				{
					ITypeReference typeReference = elementType as ITypeReference;
					if (typeReference != null)
						contextType = typeReference.Resolve();
				}

				for (int i = 0; i < value.Dimensions.Count; i++)
				{
					value.Dimensions[i] = TransformExpression(value.Dimensions[i], GetTypeReference(StringTable2.TextAt448Len12(), StringTable2.ReadFragment90410Len10()));
				}

				if (value.Initializer != null)
					value.Initializer = (IBlockExpression)TransformExpression(value.Initializer, elementType);

				return value;
			}
			#endregion

			#region Array Indexer Expression
			/// <summary>
			/// Indices expect the same type used for array dimensions; the indexed target gets no
			/// expectation.
			/// </summary>
			public override IExpression TransformArrayIndexerExpression(IArrayIndexerExpression value)
			{
				for (int i = 0; i < value.Indices.Count; i++)
				{
					value.Indices[i] = TransformExpression(value.Indices[i], GetTypeReference(StringTable2.TextAt448Len12(), StringTable2.ReadFragment90410Len10()));
				}

				value.Target = TransformExpression(value.Target, null);
				return value;
			}
			#endregion

			#region Property Indexer Expression
			/// <summary>
			/// Precondition: the property must have at least as many parameters as there are
			/// indices. The target itself is not visited.
			/// </summary>
			public override IExpression TransformPropertyIndexerExpression(IPropertyIndexerExpression value)
			{
				for (int i = 0; i < value.Indices.Count; i++)
				{
					IType type = value.Target.Property.Parameters[i].ParameterType;
					value.Indices[i] = TransformExpression(value.Indices[i], type);
				}
				return value;
			}
			#endregion

			#region Method Invoke Expression

			/// <summary>
			/// Arguments are visited only when their count matches the parameters; otherwise they
			/// keep no expectation and are not visited at all. A callee that is not a method
			/// reference is visited as a whole and its arguments are skipped.
			/// </summary>
			public override IExpression TransformMethodInvokeExpression(IMethodInvokeExpression value)
			{
				IMethodReferenceExpression methodReferenceExpression = value.Method as IMethodReferenceExpression;
				if (methodReferenceExpression != null)
				{
					IMethodReference methodReference = methodReferenceExpression.Method;
					if (value.Arguments.Count == methodReference.Parameters.Count)
					{
						for (int i = 0; i < value.Arguments.Count; i++)
						{
							IType parameterType = methodReference.Parameters[i].ParameterType;
							value.Arguments[i] = TransformExpression(value.Arguments[i], parameterType);
						}
					}

					methodReferenceExpression.Target = TransformExpression(methodReferenceExpression.Target, null);
				}
				else
					value.Method = TransformExpression(value.Method, null);

				return value;
			}

			#endregion

			#region Address Dereference Expression

			/// <summary>
			/// With a known expectation T, the operand is visited expecting a pointer to T; for
			/// example, expecting int gives int*. Without one, the operand is not visited.
			/// </summary>
			public override IExpression TransformAddressDereferenceExpression(IAddressDereferenceExpression value)
			{
				if (this.TargetType != null)
				{
					IPointerType type = new PointerType();
					type.ElementType = this.TargetType;
					value.Expression = TransformExpression(value.Expression, type);
				}
				return value;
			}

			#endregion

			#region Object Create Expression
			/// <summary>
			/// Constructions with no arguments or a count mismatch leave their arguments unvisited.
			/// </summary>
			public override IExpression TransformObjectCreateExpression(IObjectCreateExpression value)
			{
				if (value.Arguments.Count > 0)
				{
					IMethodReference methodReference = value.Constructor;
					if (value.Arguments.Count == methodReference.Parameters.Count)
					{
						for (int i = 0; i < value.Arguments.Count; i++)
						{
							IType parameterType = methodReference.Parameters[i].ParameterType;
							value.Arguments[i] = TransformExpression(value.Arguments[i], parameterType);
						}
					}
				}
				return value;
			}
			#endregion

			#region Unary Expression
			/// <summary>
			/// The operand of a BooleanNot expects the type named by the StringTable2 entries, the
			/// same one used for logical and/or operands; every other unary operator clears the
			/// expectation.
			/// </summary>
			public override IExpression TransformUnaryExpression(IUnaryExpression value)
			{
				UnaryOperator opearator = value.Operator;
				if (opearator == UnaryOperator.BooleanNot)
					value.Expression = TransformExpression(value.Expression, GetTypeReference(StringTable2.TextAt448Len12(), StringTable2.ReadFragment115686Len14()));
				else
					value.Expression = TransformExpression(value.Expression, null);
				return value;
			}
			#endregion

			#region Binary Expression
			/// <summary>
			/// Logical and/or operands expect the StringTable2 type; every other operator clears
			/// the expectation for both sides.
			/// </summary>
			public override IExpression TransformBinaryExpression(IBinaryExpression value)
			{
				switch (value.Operator)
				{
					default:
						value.Left = TransformExpression(value.Left, null);
						value.Right = TransformExpression(value.Right, null);
						break;
					case BinaryOperator.BooleanOr:
					case BinaryOperator.BooleanAnd:
						value.Left = TransformExpression(value.Left, GetTypeReference(StringTable2.TextAt448Len12(), StringTable2.ReadFragment115686Len14()));
						value.Right = TransformExpression(value.Right, GetTypeReference(StringTable2.TextAt448Len12(), StringTable2.ReadFragment115686Len14()));
						break;
				}
				return value;
			}
			#endregion

			#region Null Coalescing Expression
			/// <summary>
			/// The condition expects the StringTable2 type, while Expression keeps whatever
			/// expectation is current.
			/// </summary>
			public override IExpression TransformNullCoalescingExpression(INullCoalescingExpression value)
			{
				value.Condition = TransformExpression(value.Condition, GetTypeReference(StringTable2.TextAt448Len12(), StringTable2.ReadFragment115686Len14()));
				value.Expression = TransformExpression(value.Expression);
				return value;
			}
			#endregion
		}

		#endregion
	}
}

/*
 * Rebuilds readable expressions, such as conditionals, comparisons, arithmetic, member access,
 * casts, array and object creation and lambdas, out of method-invoke expressions that
 * Helper.IsExpressionTreeNode recognizes as expression-tree factory calls. DecodeExpression is the
 * recursive entry point: it tries each pattern in a fixed order, decodes the call's arguments
 * through itself, DecodeExpressionCollection and the other Decode helpers, and returns null when
 * nothing matches or a needed part fails, so a failure deep in the tree travels up to the caller.
 * Two pieces of instance state are shared across calls. The variableTable dictionary maps
 * lambda-parameter references to the variable references that replace them. The lastIdentifier
 * counter carries variable identifiers from one lambda to the next. A lambda's mappings are added
 * by RegisterVariableTable before its body is decoded and removed by UnregisterVariableTable right
 * after.
 */
using System;
using System.Collections;
namespace Reflector.Disassembler
{
	internal partial class Optimizer : Reflector.CodeModel.Visitor.Transformer
	{
		private partial class LambdaExpressionOptimizer : Optimizer.ContextTransformer
		{
			/// <summary>
			/// Tries a series of patterns in order and returns the first rebuilt node; the order
			/// matters wherever two patterns share a string-table key and argument count. Null
			/// means the input could not be decoded, and every caller inside this class treats null
			/// as failure of the enclosing pattern. One case throws NotSupportedException instead
			/// of returning null.
			/// </summary>
			private Reflector.CodeModel.IExpression DecodeExpression(Reflector.CodeModel.IExpression value)
			{
				// Read only by the lambda case below, which allocates the first variable
				// identifier from this method declaration when lastIdentifier is still -1.
				Reflector.CodeModel.IMethodDeclaration methodDeclaration = (Reflector.CodeModel.IMethodDeclaration)base.MemberDeclaration;
				Reflector.CodeModel.IVariableReferenceExpression variableReferenceExpression = value as Reflector.CodeModel.IVariableReferenceExpression;
				// While a table is in use, a variable reference is answered only from it: a
				// reference that is not a key yields null here rather than falling through to the
				// later cases.
				if (variableReferenceExpression != null && this.variableTable != null)
				{
					return Optimizer.LambdaExpressionOptimizer.TranslateVariableReferenceExpression(variableReferenceExpression, this.variableTable);
				}
				Reflector.CodeModel.IAssignExpression assignExpression = value as Reflector.CodeModel.IAssignExpression;
				// Assignments are handled the same way, and only TranslateAssignExpression decides
				// them: an assignment it does not map returns null immediately.
				if (assignExpression != null && this.variableTable != null)
				{
					return Optimizer.LambdaExpressionOptimizer.TranslateAssignExpression(assignExpression, this.variableTable);
				}
				Reflector.CodeModel.IMethodInvokeExpression methodInvokeExpression = value as Reflector.CodeModel.IMethodInvokeExpression;
				if (methodInvokeExpression != null)
				{
					// The one-argument form of this key is unwrapped: its first argument is
					// returned as it stands, without being decoded further.
					if (Helper.IsExpressionTreeNode(methodInvokeExpression, App.Resources.StringTable2.DecodeAt19478Len16(), 1))
					{
						return methodInvokeExpression.Arguments[0];
					}
					if (Helper.IsExpressionTreeNode(methodInvokeExpression, App.Resources.StringTable2.DecodeAt19478Len16(), 2))
					{
						// In the two-argument form a cast to a nullable type around the operand is
						// dropped, returning the inner expression; otherwise the first argument is
						// returned undecoded, as in the one-argument form.
						Reflector.CodeModel.ICastExpression castExpression = methodInvokeExpression.Arguments[0] as Reflector.CodeModel.ICastExpression;
						if (castExpression != null && Helper.IsNullableType(castExpression.TargetType))
						{
							return castExpression.Expression;
						}
						return methodInvokeExpression.Arguments[0];
					}
					else
					{
						if (Helper.IsExpressionTreeNode(methodInvokeExpression, App.Resources.StringTable2.DecodeAt11026Len16(), 2))
						{
							// Argument 1 must be a cast to the string-table type pair wrapping a
							// methodof expression whose method Helper.GetPropertyDeclaration
							// resolves to a property; any mismatch falls through to the next
							// pattern.
							Reflector.CodeModel.ICastExpression propertyCast = methodInvokeExpression.Arguments[1] as Reflector.CodeModel.ICastExpression;
							if (propertyCast != null && Helper.IsType(propertyCast.TargetType, App.Resources.StringTable2.ReadSegment159476x34(), App.Resources.StringTable2.DecodeAt132360Len20()))
							{
								Reflector.CodeModel.IMethodOfExpression methodOfExpression = propertyCast.Expression as Reflector.CodeModel.IMethodOfExpression;
								if (methodOfExpression != null)
								{
									Reflector.CodeModel.IPropertyDeclaration propertyDeclaration = Helper.GetPropertyDeclaration(methodOfExpression.Method);
									if (propertyDeclaration != null)
									{
										Reflector.CodeModel.Memory.PropertyReferenceExpression propertyReferenceExpression = new Reflector.CodeModel.Memory.PropertyReferenceExpression();
										// The target is decoded against the property's declaring
										// type, and a null target aborts the whole decode with
										// null instead of trying the remaining patterns.
										propertyReferenceExpression.Target = this.DecodeTargetExpression(methodInvokeExpression.Arguments[0], (Reflector.CodeModel.ITypeReference)propertyDeclaration.DeclaringType);
										propertyReferenceExpression.Property = propertyDeclaration;
										propertyReferenceExpression.IlOffset = methodInvokeExpression.IlOffset;
										if (propertyReferenceExpression.Target == null)
										{
											return null;
										}
										return propertyReferenceExpression;
									}
								}
							}
						}
						// A three-argument node becomes a conditional expression. Each of the
						// three parts is decoded first. If any part comes back null, decoding
						// fails with an exception rather than with null, so an undecodable branch
						// stops the caller outright.
						if (Helper.IsExpressionTreeNode(methodInvokeExpression, App.Resources.StringTable2.DecodeAt5050Len18(), 3))
						{
							Reflector.CodeModel.IExpression condition = this.DecodeExpression(methodInvokeExpression.Arguments[0]);
							Reflector.CodeModel.IExpression thenExpression = this.DecodeExpression(methodInvokeExpression.Arguments[1]);
							Reflector.CodeModel.IExpression elseExpression = this.DecodeExpression(methodInvokeExpression.Arguments[2]);
							if (condition != null && thenExpression != null && elseExpression != null)
							{
								Reflector.CodeModel.Memory.ConditionExpression conditionExpression = new Reflector.CodeModel.Memory.ConditionExpression();
								conditionExpression.Condition = condition;
								conditionExpression.Then = thenExpression;
								conditionExpression.Else = elseExpression;
								conditionExpression.IlOffset = -2;
								return conditionExpression;
							}
							throw new NotSupportedException(App.Resources.StringTable2.DecodeAt131824Len90());
						}
						else
						{
							// A two-argument match here selects a member initializer. When neither
							// the property path nor the field path below produces one, control
							// skips the whole else branch and reaches the final return null, so no
							// later pattern is tried.
							if (Helper.IsExpressionTreeNode(methodInvokeExpression, App.Resources.StringTable2.DecodeAt302Len8(), 2))
							{
								// The value is decoded before the member is inspected; a null
								// value ends this case with null.
								Reflector.CodeModel.IExpression memberValue = this.DecodeExpression(methodInvokeExpression.Arguments[1]);
								if (memberValue != null)
								{
									Reflector.CodeModel.ICastExpression memberCast = methodInvokeExpression.Arguments[0] as Reflector.CodeModel.ICastExpression;
									// Property form: argument 0 is a cast to the same type pair
									// used for property access, wrapping a methodof expression
									// whose method resolves to a property.
									if (memberCast != null && Helper.IsType(memberCast.TargetType, App.Resources.StringTable2.ReadSegment159476x34(), App.Resources.StringTable2.DecodeAt132360Len20()))
									{
										Reflector.CodeModel.IMethodOfExpression memberMethodOf = memberCast.Expression as Reflector.CodeModel.IMethodOfExpression;
										if (memberMethodOf != null)
										{
											Reflector.CodeModel.IPropertyDeclaration memberProperty = Helper.GetPropertyDeclaration(memberMethodOf.Method);
											if (memberProperty != null)
											{
												Reflector.CodeModel.Memory.MemberInitializerExpression propertyInitializer = new Reflector.CodeModel.Memory.MemberInitializerExpression();
												propertyInitializer.Member = memberProperty;
												propertyInitializer.Value = memberValue;
												propertyInitializer.IlOffset = -2;
												return propertyInitializer;
											}
										}
									}
									// Field form, used when the property form did not match:
									// argument 0 is a fieldof expression, and its field becomes
									// the initialized member.
									Reflector.CodeModel.IFieldOfExpression fieldOfExpression = methodInvokeExpression.Arguments[0] as Reflector.CodeModel.IFieldOfExpression;
									if (fieldOfExpression != null)
									{
										Reflector.CodeModel.Memory.MemberInitializerExpression fieldInitializer = new Reflector.CodeModel.Memory.MemberInitializerExpression();
										fieldInitializer.Member = fieldOfExpression.Field;
										fieldInitializer.Value = memberValue;
										fieldInitializer.IlOffset = -2;
										return fieldInitializer;
									}
								}
							}
							else
							{
								if (Helper.IsExpressionTreeNode(methodInvokeExpression, App.Resources.StringTable2.DecodeAt130558Len20(), 2))
								{
									// The object creation comes from decoding argument 0, while
									// argument 1 is inspected raw. It must be a one-dimensional
									// array creation with an initializer whose type matches one of
									// two string-table keys.
									Reflector.CodeModel.IObjectCreateExpression objectCreateExpression = this.DecodeExpression(methodInvokeExpression.Arguments[0]) as Reflector.CodeModel.IObjectCreateExpression;
									Reflector.CodeModel.IArrayCreateExpression arrayCreateExpression = methodInvokeExpression.Arguments[1] as Reflector.CodeModel.IArrayCreateExpression;
									if (objectCreateExpression != null && arrayCreateExpression != null && arrayCreateExpression.Dimensions.Count == 1 && arrayCreateExpression.Initializer != null && (Helper.IsLinqExpressionType(arrayCreateExpression.Type, App.Resources.StringTable2.DecodeAt302Len14(), 0) || Helper.IsLinqExpressionType(arrayCreateExpression.Type, App.Resources.StringTable2.DecodeAt130082Len26(), 0)))
									{
										bool succeeded = true;
										Reflector.CodeModel.IBlockExpression initializer = arrayCreateExpression.Initializer;
										Reflector.CodeModel.Memory.BlockExpression blockExpression = new Reflector.CodeModel.Memory.BlockExpression();
										blockExpression.IlOffset = -2;
										// Each initializer element is decoded in turn; the first
										// element that decodes to null stops the loop, and the
										// pattern is abandoned without touching the decoded
										// object.
										IEnumerator enumerator = initializer.Expressions.GetEnumerator();
										try
										{
											while (enumerator.MoveNext())
											{
												Reflector.CodeModel.IExpression initExpression = (Reflector.CodeModel.IExpression)enumerator.Current;
												Reflector.CodeModel.IExpression decodedExpression = this.DecodeExpression(initExpression);
												if (decodedExpression == null)
												{
													succeeded = false;
													break;
												}
												blockExpression.Expressions.Add(decodedExpression);
											}
										}
										finally
										{
											IDisposable disposable = enumerator as IDisposable;
											if (disposable != null)
											{
												disposable.Dispose();
											}
										}
										if (succeeded)
										{
											// Only after every element decoded is the block
											// attached as the decoded object's initializer. For
											// example, with three elements of which the second
											// fails, nothing is attached and decoding moves on to
											// the field-access pattern.
											objectCreateExpression.Initializer = blockExpression;
											return objectCreateExpression;
										}
									}
								}
								if (Helper.IsExpressionTreeNode(methodInvokeExpression, App.Resources.StringTable2.DecodeAt7284Len10(), 2))
								{
									// Field access needs argument 1 to be a fieldof expression.
									// Argument 0 is decoded as the target against the field's
									// declaring type, and a null target returns null at once.
									Reflector.CodeModel.IFieldOfExpression indexedField = methodInvokeExpression.Arguments[1] as Reflector.CodeModel.IFieldOfExpression;
									if (indexedField != null)
									{
										Reflector.CodeModel.Memory.FieldReferenceExpression fieldReferenceExpression = new Reflector.CodeModel.Memory.FieldReferenceExpression();
										fieldReferenceExpression.Target = this.DecodeTargetExpression(methodInvokeExpression.Arguments[0], indexedField.Field.DeclaringType);
										fieldReferenceExpression.Field = indexedField.Field;
										fieldReferenceExpression.IlOffset = -2;
										if (fieldReferenceExpression.Target == null)
										{
											return null;
										}
										return fieldReferenceExpression;
									}
								}
								// Three key and arity combinations describe a method call. By
								// default argument 0 is the target and argument 1 the method; the
								// optional argument 2 holds the call arguments.
								if (Helper.IsExpressionTreeNode(methodInvokeExpression, App.Resources.StringTable2.DecodeAt15394Len8(), 3) || Helper.IsExpressionTreeNode(methodInvokeExpression, App.Resources.StringTable2.DecodeAt129850Len22(), 3) || Helper.IsExpressionTreeNode(methodInvokeExpression, App.Resources.StringTable2.DecodeAt129850Len22(), 2))
								{
									int targetIndex = 0;
									int methodIndex = 1;
									Reflector.CodeModel.IMethodReferenceExpression invokedMethod = (Reflector.CodeModel.IMethodReferenceExpression)methodInvokeExpression.Method;
									// When the invoked factory method is declared on the
									// string-table type pair checked here, the roles swap:
									// argument 1 is the target and argument 0 the method.
									if (Helper.IsType(invokedMethod.Method.DeclaringType, App.Resources.StringTable2.DecodeAt234114Len36(), App.Resources.StringTable2.ReadSegment316x20()))
									{
										targetIndex = 1;
										methodIndex = 0;
									}
									// The method argument is taken as a cast directly, or else by
									// decoding it and checking whether the result is a cast;
									// either way it must target the type pair and wrap a methodof
									// expression.
									Reflector.CodeModel.ICastExpression methodCast = (methodInvokeExpression.Arguments[methodIndex] as Reflector.CodeModel.ICastExpression) ?? (this.DecodeExpression(methodInvokeExpression.Arguments[methodIndex]) as Reflector.CodeModel.ICastExpression);
									if (methodCast != null && Helper.IsType(methodCast.TargetType, App.Resources.StringTable2.ReadSegment159476x34(), App.Resources.StringTable2.DecodeAt132360Len20()))
									{
										Reflector.CodeModel.IMethodOfExpression methodOf = methodCast.Expression as Reflector.CodeModel.IMethodOfExpression;
										if (methodOf != null)
										{
											Reflector.CodeModel.Memory.MethodReferenceExpression methodReference = new Reflector.CodeModel.Memory.MethodReferenceExpression();
											methodReference.Method = methodOf.Method;
											methodReference.IlOffset = methodCast.IlOffset;
											// A literal null target marks a call without an
											// instance, so the target becomes a type reference to
											// the method's declaring type. Any other target is
											// decoded, and a null result aborts with null.
											if (Helper.IsLiteral(methodInvokeExpression.Arguments[targetIndex], null))
											{
												methodReference.Target = Helper.CreateTypeReferenceExpression((Reflector.CodeModel.ITypeReference)methodOf.Method.DeclaringType);
											}
											else
											{
												methodReference.Target = this.DecodeExpression(methodInvokeExpression.Arguments[targetIndex]);
												if (methodReference.Target == null)
												{
													return null;
												}
											}
											// With only two arguments the call gets an empty
											// argument list. A collection that fails to decode
											// leaves arguments null, and the code continues with
											// the later patterns instead of returning.
											Reflector.CodeModel.IExpression[] arguments = new Reflector.CodeModel.IExpression[0];
											if (methodInvokeExpression.Arguments.Count > 2)
											{
												arguments = this.DecodeExpressionCollection(methodInvokeExpression.Arguments[2]);
											}
											if (arguments != null)
											{
												Reflector.CodeModel.Memory.MethodInvokeExpression invokeExpression = new Reflector.CodeModel.Memory.MethodInvokeExpression();
												invokeExpression.Method = methodReference;
												invokeExpression.Arguments.AddRange(arguments);
												// Unlike most nodes built here, which set -2, the
												// rebuilt call keeps the IlOffset of the original
												// invoke expression, and its method reference keeps
												// the cast's IlOffset.
												invokeExpression.IlOffset = value.IlOffset;
												return invokeExpression;
											}
										}
									}
								}
								// Three variants of one key, each with a different arity or extra
								// numeric argument, share one shape check. Argument 0 must be a
								// cast to the type pair wrapping a methodof expression, and on a
								// match the cast itself is returned, not decoded.
								if (Helper.IsExpressionTreeNode(methodInvokeExpression, App.Resources.StringTable2.DecodeAt129558Len34(), 1, 1))
								{
									Reflector.CodeModel.ICastExpression operandCast = methodInvokeExpression.Arguments[0] as Reflector.CodeModel.ICastExpression;
									if (operandCast != null && Helper.IsType(operandCast.TargetType, App.Resources.StringTable2.ReadSegment159476x34(), App.Resources.StringTable2.DecodeAt132360Len20()))
									{
										Reflector.CodeModel.IMethodOfExpression operandMethodOf = operandCast.Expression as Reflector.CodeModel.IMethodOfExpression;
										if (operandMethodOf != null)
										{
											return operandCast;
										}
									}
								}
								if (Helper.IsExpressionTreeNode(methodInvokeExpression, App.Resources.StringTable2.DecodeAt129558Len34(), 2, 1))
								{
									Reflector.CodeModel.ICastExpression operandCast = methodInvokeExpression.Arguments[0] as Reflector.CodeModel.ICastExpression;
									if (operandCast != null && Helper.IsType(operandCast.TargetType, App.Resources.StringTable2.ReadSegment159476x34(), App.Resources.StringTable2.DecodeAt132360Len20()))
									{
										Reflector.CodeModel.IMethodOfExpression operandMethodOf = operandCast.Expression as Reflector.CodeModel.IMethodOfExpression;
										if (operandMethodOf != null)
										{
											return operandCast;
										}
									}
								}
								if (Helper.IsExpressionTreeNode(methodInvokeExpression, App.Resources.StringTable2.DecodeAt129558Len34(), 2))
								{
									Reflector.CodeModel.ICastExpression operandCast = methodInvokeExpression.Arguments[0] as Reflector.CodeModel.ICastExpression;
									if (operandCast != null && Helper.IsType(operandCast.TargetType, App.Resources.StringTable2.ReadSegment159476x34(), App.Resources.StringTable2.DecodeAt132360Len20()))
									{
										Reflector.CodeModel.IMethodOfExpression operandMethodOf = operandCast.Expression as Reflector.CodeModel.IMethodOfExpression;
										if (operandMethodOf != null)
										{
											return operandCast;
										}
									}
								}
								// The one- and two-argument forms both become a boolean not of the
								// decoded first argument; a second argument is not read.
								if (Helper.IsExpressionTreeNode(methodInvokeExpression, App.Resources.StringTable2.DecodeAt6372Len6(), 1) || Helper.IsExpressionTreeNode(methodInvokeExpression, App.Resources.StringTable2.DecodeAt6372Len6(), 2))
								{
									Reflector.CodeModel.IExpression operand = this.DecodeExpression(methodInvokeExpression.Arguments[0]);
									if (operand != null)
									{
										Reflector.CodeModel.Memory.UnaryExpression unaryExpression = new Reflector.CodeModel.Memory.UnaryExpression();
										unaryExpression.Expression = operand;
										unaryExpression.Operator = Reflector.CodeModel.UnaryOperator.BooleanNot;
										unaryExpression.IlOffset = -2;
										return unaryExpression;
									}
								}
								// The equality patterns and the five comparison groups below all
								// decode arguments 0 and 1 as left and right and ignore any
								// further arguments of the four-argument forms. Groups are tried
								// in source order, so when a key and arity pair appears in more
								// than one group, the earlier group is the one that applies.
								if (Helper.IsExpressionTreeNode(methodInvokeExpression, App.Resources.StringTable2.DecodeAt104822Len10(), 4) || Helper.IsExpressionTreeNode(methodInvokeExpression, App.Resources.StringTable2.DecodeAt122974Len4(), 2) || Helper.IsExpressionTreeNode(methodInvokeExpression, App.Resources.StringTable2.DecodeAt104822Len10(), 2))
								{
									Reflector.CodeModel.IExpression left = this.DecodeExpression(methodInvokeExpression.Arguments[0]);
									Reflector.CodeModel.IExpression right = this.DecodeExpression(methodInvokeExpression.Arguments[1]);
									if (left != null && right != null)
									{
										Reflector.CodeModel.Memory.BinaryExpression binaryExpression = new Reflector.CodeModel.Memory.BinaryExpression();
										binaryExpression.Operator = Reflector.CodeModel.BinaryOperator.IdentityEquality;
										binaryExpression.Left = left;
										binaryExpression.Right = right;
										binaryExpression.IlOffset = -2;
										return binaryExpression;
									}
								}
								// Same shape as the block above, producing an identity-inequality
								// node when both sides decode.
								if (Helper.IsExpressionTreeNode(methodInvokeExpression, App.Resources.StringTable2.DecodeAt1564Len4(), 2) || Helper.IsExpressionTreeNode(methodInvokeExpression, App.Resources.StringTable2.DecodeAt214746Len16(), 2) || Helper.IsExpressionTreeNode(methodInvokeExpression, App.Resources.StringTable2.DecodeAt214746Len16(), 4))
								{
									Reflector.CodeModel.IExpression left = this.DecodeExpression(methodInvokeExpression.Arguments[0]);
									Reflector.CodeModel.IExpression right = this.DecodeExpression(methodInvokeExpression.Arguments[1]);
									if (left != null && right != null)
									{
										Reflector.CodeModel.Memory.BinaryExpression binaryExpression = new Reflector.CodeModel.Memory.BinaryExpression();
										binaryExpression.Operator = Reflector.CodeModel.BinaryOperator.IdentityInequality;
										binaryExpression.Left = left;
										binaryExpression.Right = right;
										binaryExpression.IlOffset = -2;
										return binaryExpression;
									}
								}
								// Same shape, producing greater-than-or-equal.
								if (Helper.IsExpressionTreeNode(methodInvokeExpression, App.Resources.StringTable2.DecodeAt119262Len4(), 2) || Helper.IsExpressionTreeNode(methodInvokeExpression, App.Resources.StringTable2.DecodeAt212210Len22(), 2) || Helper.IsExpressionTreeNode(methodInvokeExpression, App.Resources.StringTable2.DecodeAt213860Len36(), 2))
								{
									Reflector.CodeModel.IExpression left = this.DecodeExpression(methodInvokeExpression.Arguments[0]);
									Reflector.CodeModel.IExpression right = this.DecodeExpression(methodInvokeExpression.Arguments[1]);
									if (left != null && right != null)
									{
										Reflector.CodeModel.Memory.BinaryExpression binaryExpression = new Reflector.CodeModel.Memory.BinaryExpression();
										binaryExpression.Operator = Reflector.CodeModel.BinaryOperator.GreaterThanOrEqual;
										binaryExpression.Left = left;
										binaryExpression.Right = right;
										binaryExpression.IlOffset = -2;
										return binaryExpression;
									}
								}
								// Same shape, producing greater-than.
								if (Helper.IsExpressionTreeNode(methodInvokeExpression, App.Resources.StringTable2.DecodeAt128790Len4(), 2) || Helper.IsExpressionTreeNode(methodInvokeExpression, App.Resources.StringTable2.DecodeAt212210Len22(), 2) || Helper.IsExpressionTreeNode(methodInvokeExpression, App.Resources.StringTable2.DecodeAt213860Len36(), 4))
								{
									Reflector.CodeModel.IExpression left = this.DecodeExpression(methodInvokeExpression.Arguments[0]);
									Reflector.CodeModel.IExpression right = this.DecodeExpression(methodInvokeExpression.Arguments[1]);
									if (left != null && right != null)
									{
										Reflector.CodeModel.Memory.BinaryExpression binaryExpression = new Reflector.CodeModel.Memory.BinaryExpression();
										binaryExpression.Operator = Reflector.CodeModel.BinaryOperator.GreaterThan;
										binaryExpression.Left = left;
										binaryExpression.Right = right;
										binaryExpression.IlOffset = -2;
										return binaryExpression;
									}
								}
								// Same shape, producing less-than-or-equal.
								if (Helper.IsExpressionTreeNode(methodInvokeExpression, App.Resources.StringTable2.DecodeAt17658Len4(), 2) || Helper.IsExpressionTreeNode(methodInvokeExpression, App.Resources.StringTable2.DecodeAt104802Len30(), 2) || Helper.IsExpressionTreeNode(methodInvokeExpression, App.Resources.StringTable2.DecodeAt104802Len30(), 4))
								{
									Reflector.CodeModel.IExpression left = this.DecodeExpression(methodInvokeExpression.Arguments[0]);
									Reflector.CodeModel.IExpression right = this.DecodeExpression(methodInvokeExpression.Arguments[1]);
									if (left != null && right != null)
									{
										Reflector.CodeModel.Memory.BinaryExpression binaryExpression = new Reflector.CodeModel.Memory.BinaryExpression();
										binaryExpression.Operator = Reflector.CodeModel.BinaryOperator.LessThanOrEqual;
										binaryExpression.Left = left;
										binaryExpression.Right = right;
										binaryExpression.IlOffset = -2;
										return binaryExpression;
									}
								}
								// Same shape, producing less-than.
								if (Helper.IsExpressionTreeNode(methodInvokeExpression, App.Resources.StringTable2.DecodeAt45096Len4(), 2) || Helper.IsExpressionTreeNode(methodInvokeExpression, App.Resources.StringTable2.DecodeAt104802Len16(), 2) || Helper.IsExpressionTreeNode(methodInvokeExpression, App.Resources.StringTable2.DecodeAt104802Len16(), 4))
								{
									Reflector.CodeModel.IExpression left = this.DecodeExpression(methodInvokeExpression.Arguments[0]);
									Reflector.CodeModel.IExpression right = this.DecodeExpression(methodInvokeExpression.Arguments[1]);
									if (left != null && right != null)
									{
										Reflector.CodeModel.Memory.BinaryExpression binaryExpression = new Reflector.CodeModel.Memory.BinaryExpression();
										binaryExpression.Operator = Reflector.CodeModel.BinaryOperator.LessThan;
										binaryExpression.Left = left;
										binaryExpression.Right = right;
										binaryExpression.IlOffset = -2;
										return binaryExpression;
									}
								}
								// The remaining binary operators go through DecodeBinaryOperator
								// one key at a time; it returns null for no match, so the first
								// non-null result wins and later keys are not tried.
								Reflector.CodeModel.IExpression binaryResult = this.DecodeBinaryOperator(methodInvokeExpression, App.Resources.StringTable2.DecodeAt193360Len12(), Reflector.CodeModel.BinaryOperator.BooleanOr);
								if (binaryResult != null)
								{
									return binaryResult;
								}
								binaryResult = this.DecodeBinaryOperator(methodInvokeExpression, App.Resources.StringTable2.DecodeAt193186Len14(), Reflector.CodeModel.BinaryOperator.BooleanAnd);
								if (binaryResult != null)
								{
									return binaryResult;
								}
								binaryResult = this.DecodeBinaryOperator(methodInvokeExpression, App.Resources.StringTable2.DecodeAt20864Len4(), Reflector.CodeModel.BinaryOperator.BitwiseOr);
								if (binaryResult != null)
								{
									return binaryResult;
								}
								binaryResult = this.DecodeBinaryOperator(methodInvokeExpression, App.Resources.StringTable2.DecodeAt84978Len6(), Reflector.CodeModel.BinaryOperator.BitwiseAnd);
								if (binaryResult != null)
								{
									return binaryResult;
								}
								binaryResult = this.DecodeBinaryOperator(methodInvokeExpression, App.Resources.StringTable2.DecodeAt116128Len22(), Reflector.CodeModel.BinaryOperator.BitwiseExclusiveOr);
								if (binaryResult != null)
								{
									return binaryResult;
								}
								binaryResult = this.DecodeBinaryOperator(methodInvokeExpression, App.Resources.StringTable2.DecodeAt167518Len12(), Reflector.CodeModel.BinaryOperator.Divide);
								if (binaryResult != null)
								{
									return binaryResult;
								}
								binaryResult = this.DecodeBinaryOperator(methodInvokeExpression, App.Resources.StringTable2.ReadSegment1994x6(), Reflector.CodeModel.BinaryOperator.Add);
								if (binaryResult != null)
								{
									return binaryResult;
								}
								binaryResult = this.DecodeBinaryOperator(methodInvokeExpression, App.Resources.StringTable2.DecodeAt223490Len16(), Reflector.CodeModel.BinaryOperator.Subtract);
								if (binaryResult != null)
								{
									return binaryResult;
								}
								binaryResult = this.DecodeBinaryOperator(methodInvokeExpression, App.Resources.StringTable2.DecodeAt135588Len16(), Reflector.CodeModel.BinaryOperator.Multiply);
								if (binaryResult != null)
								{
									return binaryResult;
								}
								binaryResult = this.DecodeBinaryOperator(methodInvokeExpression, App.Resources.StringTable2.DecodeAt128360Len12(), Reflector.CodeModel.BinaryOperator.Modulus);
								if (binaryResult != null)
								{
									return binaryResult;
								}
								// A conversion node with a typeof expression as argument 1 becomes
								// the decoded operand, wrapped in a cast only when it needs one.
								if (Helper.IsExpressionTreeNode(methodInvokeExpression, App.Resources.StringTable2.DecodeAt44296Len8(), 2) || Helper.IsExpressionTreeNode(methodInvokeExpression, App.Resources.StringTable2.DecodeAt4912Len14(), 2))
								{
									Reflector.CodeModel.IExpression operand = this.DecodeExpression(methodInvokeExpression.Arguments[0]);
									Reflector.CodeModel.ITypeOfExpression typeOfExpression = methodInvokeExpression.Arguments[1] as Reflector.CodeModel.ITypeOfExpression;
									if (operand != null && typeOfExpression != null)
									{
										// When the target type matches the string-table type pair,
										// the operand is returned with no cast. Otherwise a cast
										// is added only if Helper.IsAssignable rejects the
										// operand's type computed within the current type
										// declaration; an operand whose type is already assignable
										// is returned bare.
										if (!Helper.IsType(typeOfExpression.Type, App.Resources.StringTable2.TextAt448Len12(), App.Resources.StringTable2.ReadFragment30712Len12()))
										{
											Reflector.CodeModel.IType expressionType = Helper.GetExpressionType(operand, base.TypeDeclaration);
											if (!Helper.IsAssignable(typeOfExpression.Type, expressionType))
											{
												return Helper.CreateCastExpression(typeOfExpression.Type, operand);
											}
										}
										return operand;
									}
								}
								if (Helper.IsExpressionTreeNode(methodInvokeExpression, App.Resources.StringTable2.DecodeAt3592Len4(), 2))
								{
									Reflector.CodeModel.IExpression operand = this.DecodeExpression(methodInvokeExpression.Arguments[0]);
									Reflector.CodeModel.ITypeOfExpression typeOfExpression = methodInvokeExpression.Arguments[1] as Reflector.CodeModel.ITypeOfExpression;
									// A try-cast is built from the decoded operand and the typeof
									// target, except when the target matches the same type pair as
									// above; in that case the pattern is skipped.
									if (operand != null && typeOfExpression != null && !Helper.IsType(typeOfExpression.Type, App.Resources.StringTable2.TextAt448Len12(), App.Resources.StringTable2.ReadFragment30712Len12()))
									{
										Reflector.CodeModel.Memory.TryCastExpression tryCastExpression = new Reflector.CodeModel.Memory.TryCastExpression();
										tryCastExpression.TargetType = typeOfExpression.Type;
										tryCastExpression.Expression = operand;
										tryCastExpression.IlOffset = -2;
										return tryCastExpression;
									}
								}
								if (Helper.IsExpressionTreeNode(methodInvokeExpression, App.Resources.StringTable2.DecodeAt4846Len4(), 2))
								{
									Reflector.CodeModel.IExpression operand = this.DecodeExpression(methodInvokeExpression.Arguments[0]);
									Reflector.CodeModel.ITypeOfExpression typeOfExpression = methodInvokeExpression.Arguments[1] as Reflector.CodeModel.ITypeOfExpression;
									// Same checks as the try-cast, producing a can-cast test.
									if (operand != null && typeOfExpression != null && !Helper.IsType(typeOfExpression.Type, App.Resources.StringTable2.TextAt448Len12(), App.Resources.StringTable2.ReadFragment30712Len12()))
									{
										Reflector.CodeModel.Memory.CanCastExpression canCastExpression = new Reflector.CodeModel.Memory.CanCastExpression();
										canCastExpression.TargetType = typeOfExpression.Type;
										canCastExpression.Expression = operand;
										canCastExpression.IlOffset = -2;
										return canCastExpression;
									}
								}
								// Object creation is handled by DecodeObjectCreateExpression for
								// three arities; the checks here only gate which argument shapes
								// reach it, and its null result falls through.
								if (Helper.IsExpressionTreeNode(methodInvokeExpression, App.Resources.StringTable2.ReadFragment5280Len6(), 1))
								{
									Reflector.CodeModel.IObjectCreateExpression createdObject = this.DecodeObjectCreateExpression(methodInvokeExpression);
									if (createdObject != null)
									{
										return createdObject;
									}
								}
								if (Helper.IsExpressionTreeNode(methodInvokeExpression, App.Resources.StringTable2.ReadFragment5280Len6(), 2))
								{
									// The two-argument form requires argument 1 to be a
									// one-dimensional array creation whose single dimension is a
									// literal int.
									Reflector.CodeModel.IArrayCreateExpression boundsArray = methodInvokeExpression.Arguments[1] as Reflector.CodeModel.IArrayCreateExpression;
									if (boundsArray != null && boundsArray.Dimensions.Count == 1)
									{
										Reflector.CodeModel.ILiteralExpression literalExpression = boundsArray.Dimensions[0] as Reflector.CodeModel.ILiteralExpression;
										if (literalExpression != null && literalExpression.Value is int)
										{
											Reflector.CodeModel.IObjectCreateExpression createdObject = this.DecodeObjectCreateExpression(methodInvokeExpression);
											if (createdObject != null)
											{
												return createdObject;
											}
										}
									}
								}
								if (Helper.IsExpressionTreeNode(methodInvokeExpression, App.Resources.StringTable2.ReadFragment5280Len6(), 3))
								{
									Reflector.CodeModel.IArrayCreateExpression firstArray = methodInvokeExpression.Arguments[1] as Reflector.CodeModel.IArrayCreateExpression;
									Reflector.CodeModel.IArrayCreateExpression secondArray = methodInvokeExpression.Arguments[2] as Reflector.CodeModel.IArrayCreateExpression;
									// The three-argument form requires two one-dimensional arrays
									// whose initializers are non-empty and equally long. For
									// example, counts of 2 and 2 pass, counts of 2 and 3 fail, and
									// 0 and 0 fail.
									if (firstArray != null && secondArray != null && firstArray.Dimensions.Count == 1 && secondArray.Dimensions.Count == 1 && firstArray.Initializer != null && secondArray.Initializer != null && firstArray.Initializer.Expressions.Count > 0 && firstArray.Initializer.Expressions.Count == secondArray.Initializer.Expressions.Count)
									{
										Reflector.CodeModel.IObjectCreateExpression createdObject = this.DecodeObjectCreateExpression(methodInvokeExpression);
										if (createdObject != null)
										{
											return createdObject;
										}
									}
								}
								if (Helper.IsExpressionTreeNode(methodInvokeExpression, App.Resources.StringTable2.DecodeAt128010Len24(), 2))
								{
									// Array creation takes its element type from a typeof
									// expression in argument 0 and its elements from
									// DecodeExpressionCollection on argument 1; a null collection
									// skips the pattern.
									Reflector.CodeModel.ITypeOfExpression elementType = methodInvokeExpression.Arguments[0] as Reflector.CodeModel.ITypeOfExpression;
									if (elementType != null)
									{
										Reflector.CodeModel.IExpression[] elements = this.DecodeExpressionCollection(methodInvokeExpression.Arguments[1]);
										if (elements != null)
										{
											Reflector.CodeModel.Memory.ArrayCreateExpression newArray = new Reflector.CodeModel.Memory.ArrayCreateExpression();
											newArray.Type = elementType.Type;
											newArray.Initializer = new Reflector.CodeModel.Memory.BlockExpression();
											newArray.Initializer.Expressions.AddRange(elements);
											// An empty decoded collection still yields an array
											// with an empty initializer block.
											newArray.Initializer.IlOffset = -2;
											newArray.IlOffset = -2;
											return newArray;
										}
									}
								}
								if (Helper.IsExpressionTreeNode(methodInvokeExpression, App.Resources.StringTable2.DecodeAt47238Len10(), 2))
								{
									// Array indexing decodes target and index separately and
									// builds an indexer with exactly one index.
									Reflector.CodeModel.IExpression target = this.DecodeExpression(methodInvokeExpression.Arguments[0]);
									Reflector.CodeModel.IExpression index = this.DecodeExpression(methodInvokeExpression.Arguments[1]);
									if (target != null && index != null)
									{
										Reflector.CodeModel.Memory.ArrayIndexerExpression arrayIndexerExpression = new Reflector.CodeModel.Memory.ArrayIndexerExpression();
										arrayIndexerExpression.Target = target;
										arrayIndexerExpression.Indices.Add(index);
										arrayIndexerExpression.IlOffset = -2;
										return arrayIndexerExpression;
									}
								}
								if (Helper.IsExpressionTreeNode(methodInvokeExpression, App.Resources.StringTable2.DecodeAt127816Len10(), 1))
								{
									// This one-argument node is transparent: the decoded inner
									// expression is returned in its place, and a null result falls
									// through.
									Reflector.CodeModel.IExpression quoted = this.DecodeExpression(methodInvokeExpression.Arguments[0]);
									if (quoted != null)
									{
										return quoted;
									}
								}
								// Lambda node: argument 0 is the body and argument 1 the parameter
								// list, which GetLambdaParameterList must resolve to variable
								// references.
								if (Helper.IsExpressionTreeNode(methodInvokeExpression, App.Resources.StringTable2.ReadSegment132464x12(), 1, 2))
								{
									Reflector.CodeModel.IVariableReferenceExpression[] lambdaParameterList = Optimizer.LambdaExpressionOptimizer.GetLambdaParameterList(methodInvokeExpression.Arguments[1]);
									if (lambdaParameterList != null)
									{
										// -1 means no identifier has been allocated yet, so
										// allocation from the method declaration happens once per
										// optimizer; later lambdas continue from the stored
										// counter.
										if (this.lastIdentifier == -1)
										{
											this.lastIdentifier = Helper.AllocateVariableIdentifier(methodDeclaration);
										}
										// The transformer walks both the body and the parameter
										// argument before anything is decoded, building the
										// parameter declarations and the mapping table that
										// DecodeExpression consults.
										Optimizer.LambdaExpressionOptimizer.LambdaParameterTransformer lambdaParameterTransformer = new Optimizer.LambdaExpressionOptimizer.LambdaParameterTransformer(lambdaParameterList);
										lambdaParameterTransformer.LastIdentifier = this.lastIdentifier;
										lambdaParameterTransformer.TransformExpression(methodInvokeExpression.Arguments[0]);
										lambdaParameterTransformer.TransformExpression(methodInvokeExpression.Arguments[1]);
										// The counter is read back so the next lambda decoded by
										// this optimizer starts after the identifiers this one
										// used.
										this.lastIdentifier = lambdaParameterTransformer.LastIdentifier;
										Reflector.CodeModel.IVariableDeclarationCollection parameters = lambdaParameterTransformer.GetParameters();
										if (parameters != null)
										{
											IDictionary variableTable = lambdaParameterTransformer.GetVariableTable();
											// The mappings are in the shared table only while the
											// body is decoded, so nested lambdas see the outer
											// parameters as well; they are removed before the
											// result is checked.
											if (this.RegisterVariableTable(variableTable))
											{
												Reflector.CodeModel.IExpression body = this.DecodeExpression(methodInvokeExpression.Arguments[0]);
												this.UnregisterVariableTable(variableTable);
												if (body != null)
												{
													Reflector.CodeModel.Memory.LambdaExpression lambdaExpression = new Reflector.CodeModel.Memory.LambdaExpression();
													lambdaExpression.Body = body;
													lambdaExpression.Parameters.AddRange(parameters);
													lambdaExpression.IlOffset = -2;
													return lambdaExpression;
												}
											}
										}
									}
								}
							}
						}
						// Reached when no pattern in the chain produced a node, including when the
						// member-initializer pattern matched but could not be built.
						return null;
					}
				}
				// Inputs that are none of the three handled kinds are not decodable.
				return null;
			}
			/// <summary>
			/// Turns an array-creation argument into an array of decoded expressions, or null when
			/// it cannot. The array must be one-dimensional and have the string-table element type.
			/// An explicit initializer decodes element by element, and a missing initializer is
			/// accepted only for a literal size of 0.
			/// </summary>
			private Reflector.CodeModel.IExpression[] DecodeExpressionCollection(Reflector.CodeModel.IExpression value)
			{
				Reflector.CodeModel.IExpression[] result = null;
				Reflector.CodeModel.IArrayCreateExpression arrayCreateExpression = value as Reflector.CodeModel.IArrayCreateExpression;
				if (arrayCreateExpression != null && Helper.IsLinqExpressionType(arrayCreateExpression.Type, App.Resources.StringTable2.ReadSegment316x20(), 0) && arrayCreateExpression.Dimensions.Count == 1)
				{
					Reflector.CodeModel.IBlockExpression initializer = arrayCreateExpression.Initializer;
					if (initializer != null)
					{
						result = new Reflector.CodeModel.IExpression[initializer.Expressions.Count];
						for (int i = 0; i < initializer.Expressions.Count; i++)
						{
							// The first element that fails to decode makes the whole collection
							// null; for example, a three-element initializer whose last element
							// fails returns null, not a partial array.
							result[i] = this.DecodeExpression(initializer.Expressions[i]);
							if (result[i] == null)
							{
								return null;
							}
						}
					}
					else
					{
						// Without an initializer only a literal zero size yields an empty array;
						// any other size leaves the result null.
						if (Helper.IsLiteral(arrayCreateExpression.Dimensions[0], 0))
						{
							result = new Reflector.CodeModel.IExpression[0];
						}
					}
				}
				return result;
			}
			/// <summary>
			/// Collects a lambda's parameter references. A bare variable reference gives a
			/// one-element array. Otherwise the parameter must be a one-dimensional array creation
			/// of the string-table type with an initializer. Any other shape returns null.
			/// </summary>
			private static Reflector.CodeModel.IVariableReferenceExpression[] GetLambdaParameterList(Reflector.CodeModel.IExpression parameter)
			{
				Reflector.CodeModel.IVariableReferenceExpression[] result = null;
				Reflector.CodeModel.IVariableReferenceExpression variableReferenceExpression = parameter as Reflector.CodeModel.IVariableReferenceExpression;
				if (variableReferenceExpression != null)
				{
					result = new Reflector.CodeModel.IVariableReferenceExpression[]
					{
						variableReferenceExpression
					};
				}
				Reflector.CodeModel.IArrayCreateExpression arrayCreateExpression = parameter as Reflector.CodeModel.IArrayCreateExpression;
				if (arrayCreateExpression != null && Helper.IsLinqExpressionType(arrayCreateExpression.Type, App.Resources.StringTable2.DecodeAt127436Len38(), 0) && arrayCreateExpression.Dimensions.Count == 1)
				{
					Reflector.CodeModel.IBlockExpression initializer = arrayCreateExpression.Initializer;
					if (initializer != null)
					{
						result = new Reflector.CodeModel.IVariableReferenceExpression[initializer.Expressions.Count];
						for (int i = 0; i < initializer.Expressions.Count; i++)
						{
							// Each element must be a variable reference itself, or an assignment
							// whose value Helper.IsLambdaParameter accepts, in which case the
							// assignment's target reference is used.
							variableReferenceExpression = (initializer.Expressions[i] as Reflector.CodeModel.IVariableReferenceExpression);
							if (variableReferenceExpression == null)
							{
								Reflector.CodeModel.IAssignExpression assignExpression = initializer.Expressions[i] as Reflector.CodeModel.IAssignExpression;
								if (assignExpression != null && Helper.IsLambdaParameter(assignExpression.Expression))
								{
									variableReferenceExpression = (assignExpression.Target as Reflector.CodeModel.IVariableReferenceExpression);
								}
							}
							// One unusable element discards the whole list, so callers never see
							// an array with null entries.
							if (variableReferenceExpression == null)
							{
								result = null;
								break;
							}
							result[i] = variableReferenceExpression;
						}
					}
				}
				return result;
			}
			/// <summary>
			/// Merges one lambda's mappings into the shared table. Every key is checked for a clash
			/// before any is added, so a clash throws without leaving the shared table
			/// half-updated.
			/// </summary>
			private bool RegisterVariableTable(IDictionary variableTable)
			{
				IDictionaryEnumerator enumerator = variableTable.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						DictionaryEntry dictionaryEntry = (DictionaryEntry)enumerator.Current;
						if (this.variableTable.Contains(dictionaryEntry.Key))
						{
							throw new NotSupportedException(App.Resources.StringTable2.DecodeAt127048Len92());
						}
					}
				}
				finally
				{
					IDisposable disposable = enumerator as IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
				// Second pass adds the entries; no key can already be present here, so Add does
				// not meet a duplicate from the shared table.
				IDictionaryEnumerator addEnumerator = variableTable.GetEnumerator();
				try
				{
					while (addEnumerator.MoveNext())
					{
						DictionaryEntry dictionaryEntry = (DictionaryEntry)addEnumerator.Current;
						this.variableTable.Add(dictionaryEntry.Key, dictionaryEntry.Value);
					}
				}
				finally
				{
					IDisposable disposable = addEnumerator as IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
				// The method only ever returns true; a key clash surfaces as the exception above
				// instead of a false result.
				return true;
			}
			/// <summary>
			/// Undoes RegisterVariableTable by removing the same keys. Because registration refused
			/// keys that were already present, the removal restores the shared table to its earlier
			/// contents.
			/// </summary>
			private void UnregisterVariableTable(IDictionary variableTable)
			{
				IDictionaryEnumerator enumerator = variableTable.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						DictionaryEntry dictionaryEntry = (DictionaryEntry)enumerator.Current;
						this.variableTable.Remove(dictionaryEntry.Key);
					}
				}
				finally
				{
					IDisposable disposable = enumerator as IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
			}
			/// <summary>
			/// Looks the reference up as a key in the table. When found, it returns the mapped
			/// reference after passing it through a new Cloner's
			/// TransformVariableReferenceExpression. A reference that is not a key gives null.
			/// </summary>
			private static Reflector.CodeModel.IExpression TranslateVariableReferenceExpression(Reflector.CodeModel.IVariableReferenceExpression value, IDictionary variableTable)
			{
				if (variableTable.Contains(value))
				{
					Reflector.CodeModel.IVariableReferenceExpression mapped = (Reflector.CodeModel.IVariableReferenceExpression)variableTable[value];
					return new Reflector.CodeModel.Visitor.Cloner().TransformVariableReferenceExpression(mapped);
				}
				return null;
			}
			/// <summary>
			/// Maps an assignment only when its value satisfies Helper.IsLambdaParameter and its
			/// target is a key in the table. The result is the mapped variable reference, passed
			/// through a new Cloner as above, not an assignment; all other assignments give null.
			/// </summary>
			private static Reflector.CodeModel.IExpression TranslateAssignExpression(Reflector.CodeModel.IAssignExpression value, IDictionary variableTable)
			{
				if (Helper.IsLambdaParameter(value.Expression) && variableTable.Contains(value.Target))
				{
					Reflector.CodeModel.IVariableReferenceExpression mapped = (Reflector.CodeModel.IVariableReferenceExpression)variableTable[value.Target];
					return new Reflector.CodeModel.Visitor.Cloner().TransformVariableReferenceExpression(mapped);
				}
				return null;
			}
		}
	}
}

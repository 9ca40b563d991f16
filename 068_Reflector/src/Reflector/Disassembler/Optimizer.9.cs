using System;
using System.Collections.Generic;
using Reflector.CodeModel;
using Reflector.CodeModel.Memory;
using Reflector.CodeModel.Visitor;

namespace Reflector.Disassembler
{
	partial class Optimizer : Transformer
	{
		private partial class LiteralSwitchStatementOptimizer : ContextTransformer
		{
			/// <summary>
			/// The literal condition pass runs second, on the declaration returned by the base pass
			/// rather than on the original value.
			/// </summary>
			public override IMethodDeclaration TransformMethodDeclaration(IMethodDeclaration value)
			{
                value = base.TransformMethodDeclaration(value);
                value = new LiteralConditionListOptimizer().TransformMethodDeclaration(value);
                return value;
            }
		}

		private partial class SwitchBreakOptimizer : ContextTransformer
		{
			/// <summary>
			/// Rewrites only gotos whose Name equals the label's Name; every other goto goes to the
			/// base transform unchanged. The created break keeps the goto's IlOffset.
			/// </summary>
			private class BreakStatementTransformer : Transformer
			{
				private readonly ILabeledStatement labeledStatement;

				public BreakStatementTransformer(ILabeledStatement labeledStatement)
				{
					this.labeledStatement = labeledStatement;
				}

				public override IStatement TransformGotoStatement(IGotoStatement value)
				{
					if (value.Name == this.labeledStatement.Name)
					{
						return new BreakStatement { IlOffset = value.IlOffset };
					}

					return base.TransformGotoStatement(value);
				}
			}

			/// <summary>
			/// Looks through a leading label, then recurses into the last statement of a Then-only
			/// condition or of a fixed body, so a switch at the tail of those is reached. A
			/// condition with an Else branch, or an empty body, stops the descent.
			/// </summary>
			private void TranslateGotoToBreak(IStatement value, ILabeledStatement labeledStatement)
			{
				ILabeledStatement labeledStatement2 = value as ILabeledStatement;
				if (labeledStatement2 != null)
					value = labeledStatement2.Statement;

				IConditionStatement conditionStatement = value as IConditionStatement;
				if (conditionStatement != null && conditionStatement.Then.Statements.Count > 0 && conditionStatement.Else.Statements.Count == 0)
					this.TranslateGotoToBreak(Helper.GetLastStatement(conditionStatement.Then), labeledStatement);

				IFixedStatement fixedStatement = value as IFixedStatement;
				if (fixedStatement != null && fixedStatement.Body.Statements.Count > 0)
					this.TranslateGotoToBreak(Helper.GetLastStatement(fixedStatement.Body), labeledStatement);

				ISwitchStatement switchStatement = value as ISwitchStatement;
				if (switchStatement != null)
				{
					// flag stays true only if every non-empty case ends in a goto, return or
					// throw. Empty cases are neither checked nor counted.
					bool flag = true;
					int count = 0;
					for (int i = 0; i < switchStatement.Cases.Count; i++)
					{
						ISwitchCase switchCase = switchStatement.Cases[i];
						if (switchCase.Body.Statements.Count > 0)
						{
							IStatement statement = switchCase.Body.Statements[switchCase.Body.Statements.Count - 1];
							IGotoStatement gotoStatement = statement as IGotoStatement;
							IMethodReturnStatement methodReturnStatement = statement as IMethodReturnStatement;
							IThrowExceptionStatement throwExceptionStatement = statement as IThrowExceptionStatement;
							if (gotoStatement == null && methodReturnStatement == null && throwExceptionStatement == null)
								flag = false;
							
							// count sums, case by case, the gotos to the label that
							// GetGotoStatementCount finds in each case body.
							count += this.GetGotoStatementCount(labeledStatement, switchCase.Body);
						}
					}

					// Rewrites only when the method's total of gotos to the label equals the total
					// inside the cases. For example, 3 in the cases but 4 in the method means a
					// goto elsewhere still targets the label, so nothing changes.
					if (flag && this.GetGotoStatementCount(labeledStatement, this.MemberDeclaration as IMethodDeclaration) == count)
					{
						for (int j = 0; j < switchStatement.Cases.Count; j++)
						{
							ISwitchCase switchCase = switchStatement.Cases[j];
							if (switchCase.Body.Statements.Count > 0)
								new BreakStatementTransformer(labeledStatement).TransformStatement(switchCase.Body);
						}
					}
				}
			}
		}

		/// <summary>
		/// Matches lowered nullable patterns on expressions and removes the temporaries' assignment
		/// statements that precede the current statement.
		/// </summary>
		private class NullableOptimizer : ContextTransformer
		{
			/// <summary>
			/// Block currently being walked, or null outside any block;
			/// TranslateTemporaryVariableList removes statements from it.
			/// </summary>
			private IBlockStatement blockStatement = null;
			/// <summary>
			/// Position of the statement being transformed within blockStatement.
			/// TranslateTemporaryVariableList lowers it by one for each preceding statement it
			/// removes.
			/// </summary>
			private int index = 0;

			public override IStatement TransformBlockStatement(IBlockStatement value)
			{
				// Saves the outer block and position so a nested block can reuse the fields and
				// the outer walk resumes where it was.
				IBlockStatement previousValue = this.blockStatement;
				int previousIndex = this.index;

				this.blockStatement = value;
				for (int i = 0; i < value.Statements.Count; i++)
				{
					this.index = i;
					value.Statements[this.index] = this.TransformStatement(value.Statements[this.index]);
					// Copying index back into i keeps the loop in step after earlier statements
					// were removed. For example, at i = 5, removing two temporaries leaves index
					// 3, and the loop goes on with 4.
					i = this.index;
				}

				this.index = previousIndex;
				this.blockStatement = previousValue;

				return value;
			}

			/// <summary>
			/// Simplifies construction of a nullable type. With no arguments it becomes the null
			/// literal, and with one literal argument it becomes that literal. One argument that
			/// constructs the generic argument type becomes that inner construction, or that
			/// construction's single literal argument. Every other form goes to the base transform.
			/// </summary>
			public override IExpression TransformObjectCreateExpression(IObjectCreateExpression value)
			{
				// null
				if (Helper.IsNullableType(value.Type))
				{
					if (value.Arguments.Count == 0)
					{
						return Helper.CreateLiteralExpression(null);
					}

					if (value.Arguments.Count == 1)
					{
						// nullable value
						ILiteralExpression literalExpression = value.Arguments[0] as ILiteralExpression;
						if (literalExpression != null)
							return literalExpression;

						// nullable value
						ITypeReference typeReference = (ITypeReference) value.Type;
						IObjectCreateExpression objectCreateExpression = value.Arguments[0] as IObjectCreateExpression;
						if (objectCreateExpression != null && objectCreateExpression.Type.Equals(typeReference.GenericArguments[0]))
						{
							if (objectCreateExpression.Arguments.Count == 1)
							{
								ILiteralExpression innerLiteralExpression = objectCreateExpression.Arguments[0] as ILiteralExpression;

								// nullable value literal
								if (innerLiteralExpression != null)
									return innerLiteralExpression;
							}

							// nullable value expression
							return objectCreateExpression;
						}
					}
				}

				return base.TransformObjectCreateExpression(value);
			}

			/// <summary>
			/// First tries the nullable patterns on the expression as written. A match is
			/// transformed again, so patterns inside the result are reduced too.
			/// </summary>
			public override IExpression TransformBinaryExpression(IBinaryExpression value)
			{
				// nullable = null
				IExpression expression = this.TransformNullableExpression(value);
				if (expression != null)
					return this.TransformExpression(expression);

				// null != nullable
				IBinaryExpression inverse = Helper.InverseBooleanExpression(value) as IBinaryExpression;
				if (inverse != null)
				{
					expression = this.TransformNullableExpression(inverse);
					if (expression != null)
					{
						IUnaryExpression unaryExpression = new UnaryExpression { Operator = UnaryOperator.BooleanNot, Expression = expression, IlOffset = -2 };
						return this.TransformUnaryExpression(unaryExpression);
					}	
				}

				return base.TransformBinaryExpression(value);
			}

			/// <summary>
			/// Handles lifted comparisons whose Else is the null literal and whose Then is a
			/// one-argument nullable construction around a binary expression. The result is that
			/// bare binary expression, with the GetValueOrDefault() call replaced by the value
			/// assigned to the temporary.
			/// </summary>
			public override IExpression TransformConditionExpression(IConditionExpression value)
			{
				// nullable.HasValue ? nullable.Value == value : null
				IVariableReferenceExpression hasValueVariable = GetHasValueVariable(value.Condition);
				if (hasValueVariable != null && Helper.IsLiteral(value.Else, null))
				{
					IBinaryExpression binaryExpression = GetBinaryExpression(value.Then);
					if (binaryExpression != null)
					{
						// The HasValue temporary is matched against the left side first, then the
						// right, and only the matching side is replaced.
						if (hasValueVariable.Equals(GetValueOrDefaultVariable(binaryExpression.Left)))
						{
							IExpression[] expressions = this.TranslateTemporaryVariableList(new IVariableReferenceExpression[] { hasValueVariable }, value);
							if (expressions != null)
							{
								binaryExpression.Left = expressions[0];
								return binaryExpression;
							}
						}

						if (hasValueVariable.Equals(GetValueOrDefaultVariable(binaryExpression.Right)))
						{
							IExpression[] expressions = this.TranslateTemporaryVariableList(new IVariableReferenceExpression[] { hasValueVariable }, value);
							if (expressions != null)
							{
								binaryExpression.Right = expressions[0];
								return binaryExpression;
							}
						}
					}
				}

				// nullable1.HasValue & nullable2.HasValue ? nullable1.Value == nullable2.Value : null
				IBinaryExpression conditionBinaryExpression = value.Condition as IBinaryExpression;
				// Here both HasValue tests are joined by BitwiseAnd. The first temporary must be
				// on the comparison's left and the second on its right. Their assignments must be
				// the two statements just before the current one, in that order.
				if (conditionBinaryExpression != null && conditionBinaryExpression.Operator == BinaryOperator.BitwiseAnd && Helper.IsLiteral(value.Else, null))
				{
					IVariableReferenceExpression hasValue1Variable = GetHasValueVariable(conditionBinaryExpression.Left);
					IVariableReferenceExpression hasValue2Variable = GetHasValueVariable(conditionBinaryExpression.Right);
					if (hasValue1Variable != null && hasValue2Variable != null)
					{
						IBinaryExpression binaryExpression = GetBinaryExpression(value.Then);
						if (binaryExpression != null)
						{
							if (hasValue1Variable.Equals(GetValueOrDefaultVariable(binaryExpression.Left)) && 
								hasValue2Variable.Equals(GetValueOrDefaultVariable(binaryExpression.Right)))
							{
								IExpression[] expressions = this.TranslateTemporaryVariableList(new IVariableReferenceExpression[] { hasValue1Variable, hasValue2Variable }, value);
								if (expressions != null)
								{
									binaryExpression.Left = expressions[0];
									binaryExpression.Right = expressions[1];
									return binaryExpression;
								}
							}
						}
					}
				}

				// No pattern matched, or the temporaries' assignments were not found, so the
				// expression is left to the base transform.
				return base.TransformConditionExpression(value);
			}

			/// <summary>
			/// Returns the rewritten expression, or null when no pattern matches. A non-null result
			/// means the temporaries' assignment statements are already gone from the block.
			/// </summary>
			private IExpression TransformNullableExpression(IBinaryExpression value)
			{
				// nullable.HasValue && nullable.Value = value
				IVariableReferenceExpression hasValueVariable = this.GetHasValueVariable(value.Right);
				// With HasValue on the right, the left may be a comparison with
				// GetValueOrDefault() on either side, the bare GetValueOrDefault() call, or its
				// negation.
				if (hasValueVariable != null && value.Operator == BinaryOperator.BooleanAnd)
				{
					IBinaryExpression binaryExpression = value.Left as IBinaryExpression;
					if (binaryExpression != null)
					{
						if (hasValueVariable.Equals(GetValueOrDefaultVariable(binaryExpression.Left)))
						{
							IExpression[] expressions = this.TranslateTemporaryVariableList(new IVariableReferenceExpression[] { hasValueVariable }, value);
							if (expressions != null)
							{
								binaryExpression.Left = expressions[0];
								return binaryExpression;
							}
						}

						if (hasValueVariable.Equals(GetValueOrDefaultVariable(binaryExpression.Right)))
						{
							IExpression[] expressions = this.TranslateTemporaryVariableList(new IVariableReferenceExpression[] { hasValueVariable }, value);
							if (expressions != null)
							{
								binaryExpression.Right = expressions[0];
								return binaryExpression;
							}
						}
					}

					if (hasValueVariable.Equals(GetValueOrDefaultVariable(value.Left)))
					{
						IExpression[] expressions = this.TranslateTemporaryVariableList(new IVariableReferenceExpression[] { hasValueVariable }, value);
						if (expressions != null)
						{
							// A bare GetValueOrDefault() test becomes "value == true", and its
							// negation below becomes "value == false", both with IdentityEquality.
							IBinaryExpression result = new BinaryExpression { Operator = BinaryOperator.IdentityEquality, Left = expressions[0], Right = Helper.CreateLiteralExpression(true), IlOffset = -2 };
							return result;
						}
					}

					// !nullable.HasValue && nullable.Value = value
					IUnaryExpression unaryExpression = value.Left as IUnaryExpression;
					if (unaryExpression != null && unaryExpression.Operator == UnaryOperator.BooleanNot && hasValueVariable.Equals(GetValueOrDefaultVariable(unaryExpression.Expression)))
					{
						IExpression[] expressions = this.TranslateTemporaryVariableList(new IVariableReferenceExpression[] { hasValueVariable }, value);
						if (expressions != null)
						{
							IBinaryExpression result = new BinaryExpression { Operator = BinaryOperator.IdentityEquality, Left = expressions[0], Right = Helper.CreateLiteralExpression(false), IlOffset = -2 };
							return result;
						}
					}
				}

				// nullable.HasValue && value = nullable.Value
				hasValueVariable = this.GetHasValueVariable(value.Left);
				// With HasValue on the left, the comparison's other operand is also treated as a
				// temporary when it is a variable reference. The list therefore holds one or two
				// variables, and the Length checks choose whether one or both sides are replaced.
				// For example, "t.HasValue && t.GetValueOrDefault() == u" needs the two preceding
				// statements to assign t, then u.
				if (hasValueVariable != null && value.Operator == BinaryOperator.BooleanAnd)
				{
					IBinaryExpression binaryExpression = value.Right as IBinaryExpression;
					if (binaryExpression != null)
					{
						if (hasValueVariable.Equals(GetValueOrDefaultVariable(binaryExpression.Left)))
						{
							IExpression[] expressions = this.TranslateTemporaryVariableList(this.BuildTemporaryVariableList(hasValueVariable, binaryExpression.Right), value);
							if (expressions != null)
							{
								if (expressions.Length == 1)
								{
									binaryExpression.Left = expressions[0];
									return binaryExpression;
								}
								else if (expressions.Length == 2)
								{
									binaryExpression.Left = expressions[0];
									binaryExpression.Right = expressions[1];
									return binaryExpression;
								}
							}
						}

						if (hasValueVariable.Equals(GetValueOrDefaultVariable(binaryExpression.Right)))
						{
							// The list follows the comparison's side order, so a variable on the
							// Left must be assigned before the HasValue temporary.
							IExpression[] expressions = this.TranslateTemporaryVariableList(this.BuildTemporaryVariableList(binaryExpression.Left, hasValueVariable), value);
							if (expressions != null)
							{
								if (expressions.Length == 1)
								{
									binaryExpression.Right = expressions[0];
									return binaryExpression;
								}
								else if (expressions.Length == 2)
								{
									binaryExpression.Left = expressions[0];
									binaryExpression.Right = expressions[1];
									return binaryExpression;
								}
							}
						}
					}
				}
				
				// nullable1.HasValue & nullable2.HasValue && nullable1.Value == nullable2.Value || !nullable1.HasValue & !nullable2.HasValue && nullable1.Value == nullable2.Value
				IBinaryExpression binaryExpression1 = value.Left as IBinaryExpression;
				IBinaryExpression binaryExpression2 = value.Right as IBinaryExpression;
				// Two-temporary equality: both operands of && must be binary expressions. The
				// first form needs a ValueEquality of two HasValue tests on the right, and an
				// IdentityEquality of the matching GetValueOrDefault() calls on the left.
				if (value.Operator == BinaryOperator.BooleanAnd && binaryExpression1 != null && binaryExpression2 != null)
				{
					IVariableReferenceExpression hasValue21Variable = GetHasValueVariable(binaryExpression2.Left);
					IVariableReferenceExpression hasValue22Variable = GetHasValueVariable(binaryExpression2.Right);
					if (hasValue21Variable != null && hasValue22Variable != null && 
						binaryExpression2.Operator == BinaryOperator.ValueEquality && 
						hasValue21Variable.Equals(GetValueOrDefaultVariable(binaryExpression1.Left)) && 
						hasValue22Variable.Equals(GetValueOrDefaultVariable(binaryExpression1.Right)) && 
						binaryExpression1.Operator == BinaryOperator.IdentityEquality)
					{
						IExpression[] expressions = this.TranslateTemporaryVariableList(new IVariableReferenceExpression[] { hasValue21Variable, hasValue22Variable }, value);
						if (expressions != null)
						{
							binaryExpression1.Left = expressions[0];
							binaryExpression1.Right = expressions[1];
							return binaryExpression1;
						}
					}

					// The second form has the HasValue equality on the left. On the right it needs
					// an || of the first variable's negated HasValue with the GetValueOrDefault()
					// comparison, and that inner comparison becomes the result.
					hasValue21Variable = GetHasValueVariable(binaryExpression1.Left);
					hasValue22Variable = GetHasValueVariable(binaryExpression1.Right);
					if (hasValue21Variable != null && hasValue22Variable != null && 
						binaryExpression1.Operator == BinaryOperator.ValueEquality && 
						binaryExpression2.Operator == BinaryOperator.BooleanOr)
					{
						IUnaryExpression unaryExpression = binaryExpression2.Left as IUnaryExpression;
						IBinaryExpression binaryExpression = binaryExpression2.Right as IBinaryExpression;
						if (unaryExpression != null && unaryExpression.Operator == UnaryOperator.BooleanNot && 
							binaryExpression != null && hasValue21Variable.Equals(GetHasValueVariable(unaryExpression.Expression)) && 
							hasValue21Variable.Equals(GetValueOrDefaultVariable(binaryExpression.Left)) && 
							hasValue22Variable.Equals(GetValueOrDefaultVariable(binaryExpression.Right)) && 
							binaryExpression.Operator == BinaryOperator.IdentityEquality)
						{
							IExpression[] expressions = this.TranslateTemporaryVariableList(new IVariableReferenceExpression[] { hasValue21Variable, hasValue22Variable }, value);
							if (expressions != null)
							{
								binaryExpression.Left = expressions[0];
								binaryExpression.Right = expressions[1];
								return binaryExpression;
							}
						}
					}
				}

				// Null tells both callers to try their next alternative.
				return null;
            }

            /// <summary>
            /// Returns v from v.HasValue or (&amp;v).HasValue, or null for anything else. It
            /// requires v's type, per Helper.GetExpressionType against the current type
            /// declaration, to be nullable, and the property to be the Nullable`1 HasValue getter.
            /// </summary>
            private IVariableReferenceExpression GetHasValueVariable(IExpression expression)
			{
				// nullable.HasValue
				IPropertyReferenceExpression propertyReferenceExpression = expression as IPropertyReferenceExpression;
				if (propertyReferenceExpression != null)
				{
					IVariableReferenceExpression target = propertyReferenceExpression.Target as IVariableReferenceExpression;
					if (target == null)
					{
						IAddressOfExpression addressOfExpression = propertyReferenceExpression.Target as IAddressOfExpression;
						if (addressOfExpression != null)
							target = addressOfExpression.Expression as IVariableReferenceExpression;
					}

                    if (target != null)
					{
                        IType type = Helper.GetExpressionType(target, this.TypeDeclaration);
                        if (Helper.IsNullableType(type) && 
							Helper.IsProperty(propertyReferenceExpression.Property, "System.Nullable`1", "System.NullableType", 1, "HasValue", "System.Nullable`1", "get_HasValue"))
                        {
                            return target;
                        }
					}
				}

				return null;
			}

            /// <summary>
            /// Returns v from a zero-argument v.GetValueOrDefault() or (&amp;v).GetValueOrDefault()
            /// call on Nullable`1. Unlike GetHasValueVariable, it does not check the variable's
            /// type.
            /// </summary>
            private static IVariableReferenceExpression GetValueOrDefaultVariable(IExpression expression)
			{
				// nullable.GetValueOrDefault()
				IMethodInvokeExpression methodInvokeExpression = expression as IMethodInvokeExpression;
				if (methodInvokeExpression != null && methodInvokeExpression.Arguments.Count == 0)
				{
					IMethodReferenceExpression expressionEx = methodInvokeExpression.Method as IMethodReferenceExpression;
					if (expressionEx != null)
					{
						IVariableReferenceExpression target = expressionEx.Target as IVariableReferenceExpression;
						if (target == null)
						{
							IAddressOfExpression addressOfExpression = expressionEx.Target as IAddressOfExpression;
							if (addressOfExpression != null)
								target = addressOfExpression.Expression as IVariableReferenceExpression;
						}
						if (target != null && Helper.IsMethod(expressionEx.Method, "System.Nullable`1", "System.NullableType", 1, "GetValueOrDefault", 0))
						{
							return target;
						}
					}
				}
				return null;
			}

            /// <summary>
            /// Returns the binary expression wrapped by a one-argument constructor of a nullable
            /// type, or null.
            /// </summary>
            private static IBinaryExpression GetBinaryExpression(IExpression expression)
			{
				// new value?(nullable1.Value == nullable2.Value)
				IObjectCreateExpression objectCreateExpression = expression as IObjectCreateExpression;
				if (objectCreateExpression != null && objectCreateExpression.Arguments.Count == 1 && Helper.IsNullableType(objectCreateExpression.Constructor.DeclaringType))
				{
					IBinaryExpression binaryExpression = objectCreateExpression.Arguments[0] as IBinaryExpression;
					if (binaryExpression != null)
					{
						return binaryExpression;
					}
				}
				return null;
			}

			/// <summary>
			/// Swaps temporaries for the values assigned to them. The n given variables must be
			/// assigned, in list order, by the n statements directly before the current one. On
			/// success it returns the assigned expressions in the same order and deletes those
			/// statements. On any failure it returns null and leaves the block untouched.
			/// </summary>
			private IExpression[] TranslateTemporaryVariableList(IVariableReferenceExpression[] value, IExpression context)
			{
				IExpression[] result = new IExpression[value.Length];

				IMethodDeclaration method = this.MemberDeclaration as IMethodDeclaration;
				// Needs at least n statements before the current one. Outside any block index is
				// 0, so a non-empty list fails here before blockStatement is read.
				if (value.Length <= this.index)
				{
					for (int i = value.Length - 1; i >= 0; i--)
					{
						IAssignExpression expression = Helper.GetAssignExpression(this.blockStatement.Statements[this.index - value.Length + i]);
						// A statement that is not an assignment to value[i] also rejects the list.
						// So does a variable that VariableReferenceUsage.IsUsed reports as used,
						// given the matched expression as context and the method.
						if (expression == null || !expression.Target.Equals(value[i]) || UtilityVisitors.VariableReferenceUsage.IsUsed(value[i].Variable.Resolve(), context, method))
							return null;

						result[i] = expression.Expression;
					}

					// Removal starts only after every check passed. Each RemoveAt takes the
					// statement just before the current one. For example, index 5 with two
					// variables checks statements 3 and 4, removes 4 then 3, and leaves index 3.
					for (int i = 0; i < value.Length; i++)
					{
						this.blockStatement.Statements.RemoveAt(this.index - 1);
						this.index--;
					}

					return result;
				}

				return null;
			}

			/// <summary>
			/// Collects the operands that are variable references, in argument order. It returns an
			/// empty array when neither is one.
			/// </summary>
			private IVariableReferenceExpression[] BuildTemporaryVariableList(IExpression expression1, IExpression expression2)
			{
				IVariableReferenceExpression variable1 = expression1 as IVariableReferenceExpression;
				IVariableReferenceExpression variable2 = expression2 as IVariableReferenceExpression;
				if (variable1 != null && variable2 != null)
					return new IVariableReferenceExpression[] { variable1, variable2 };
				else if (variable1 != null)
					return new IVariableReferenceExpression[] { variable1 };
				else if (variable2 != null)
					return new IVariableReferenceExpression[] { variable2 };

				return new IVariableReferenceExpression[0];
			}
		}
	}
}

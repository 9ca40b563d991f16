/*
 * Rewrites method bodies in the code model into more readable forms by editing statement and
 * expression trees in place. The nested transformers handle different patterns: trailing or
 * guard-style empty returns, operator-style calls, getter-style calls, assignments that feed
 * returns, and conditional gotos. Most steps do their pattern work first and then pass the edited
 * node to the base transformer so the rest of the tree is still walked. One exception is
 * EmptyReturnStatementOptimizer's block handler, which recurses by itself. Several rewrites depend
 * on Helper to invert conditions and to see through labels; a rewrite is skipped when the
 * condition cannot be inverted.
 */
using System;
using System.Collections.Generic;
using App.Resources;
using Reflector.CodeModel;
using Reflector.CodeModel.Visitor;
using Reflector.CodeModel.Memory;

namespace Reflector.Disassembler
{
	partial class Optimizer : Transformer
	{
		/// <summary>
		/// Removes empty returns that are redundant because they sit at the end of a block, and
		/// restructures conditions whose branch ends in an empty return.
		/// </summary>
		private class EmptyReturnStatementOptimizer : ContextTransformer
		{
			/// <summary>
			/// Returns the same block after editing it. It does not call the base transformer, so
			/// nested blocks are visited only through the recursion on the block's last statement
			/// further down.
			/// </summary>
			public override IStatement TransformBlockStatement(IBlockStatement value)
			{
				// A final `return;` with no value is dropped from the block.
				if (value.Statements.Count > 0)
				{
					IStatement statement = value.Statements[value.Statements.Count - 1];
					IMethodReturnStatement methodReturnStatement = statement as IMethodReturnStatement;
					if (methodReturnStatement != null && methodReturnStatement.Expression == null)
                        value.Statements.RemoveAt(value.Statements.Count - 1);
                }
				// Scanning backward, the first `if (c) { A; B; return; }` that has no else and
				// more than one Then statement is handled. Its return is removed and every
				// statement after it moves into its Else. For example, `[if (c) { A; return; }, D,
				// E]` becomes `[if (c) { A; } else { D; E; }]`. Only one such rewrite is done, and
				// the scan stops at a labeled statement.
				for (int i = value.Statements.Count - 1; i >= 0; i--)
				{
					IConditionStatement conditionStatement = Helper.UnlabeledStatement(value, i) as IConditionStatement;
					if (conditionStatement != null && conditionStatement.Then.Statements.Count > 1 && conditionStatement.Else.Statements.Count == 0)
					{
						IMethodReturnStatement methodReturnStatement2 = conditionStatement.Then.Statements[conditionStatement.Then.Statements.Count - 1] as IMethodReturnStatement;
						if (methodReturnStatement2 != null && methodReturnStatement2.Expression == null)
						{
							conditionStatement.Then.Statements.RemoveAt(conditionStatement.Then.Statements.Count - 1);
							// Statements are taken from the end and inserted at index 0, so they
							// keep their original order in Else.
							for (int j = value.Statements.Count - 1; j > i; j--)
							{
								conditionStatement.Else.Statements.Insert(0, value.Statements[j]);
								value.Statements.RemoveAt(j);
							}
							break;
						}
					}
					// A label can be the target of a jump, so statements before it are not
					// restructured past it.
					ILabeledStatement labeledStatement = value.Statements[i] as ILabeledStatement;
					if (labeledStatement != null)
						break;
				}
				// Turns each `if (c) return;` into `if (!c) { rest of block }`, working from the
				// end and stopping at a label. After each rewrite the block ends at index i, so
				// earlier guards wrap the already-nested ones.
				for (int i = value.Statements.Count - 1; i >= 0; i--)
				{
					ILabeledStatement conditionStatement5 = value.Statements[i] as ILabeledStatement;
					if (conditionStatement5 != null)
						break;
					IConditionStatement conditionStatement = value.Statements[i] as IConditionStatement;
					if (conditionStatement != null && conditionStatement.Then.Statements.Count == 1 && conditionStatement.Else.Statements.Count == 0)
					{
						IMethodReturnStatement methodReturnStatement2 = conditionStatement.Then.Statements[0] as IMethodReturnStatement;
						if (methodReturnStatement2 != null && methodReturnStatement2.Expression == null)
						{
							IExpression expression = Helper.InverseBooleanExpression(conditionStatement.Condition);
							// If the condition cannot be inverted, the guard is left unchanged.
							if (expression != null)
							{
								conditionStatement.Condition = expression;
								conditionStatement.Then.Statements.Clear();
								for (int j = value.Statements.Count - 1; j > i; j--)
								{
									conditionStatement.Then.Statements.Insert(0, value.Statements[j]);
									value.Statements.RemoveAt(j);
								}
							}
						}
					}
				}
				// Only the last statement's nested blocks can end at the same point as this block,
				// so only they are recursed into with the same rules.
				if (value.Statements.Count > 0)
				{
					IConditionStatement conditionStatement10 = value.Statements[value.Statements.Count - 1] as IConditionStatement;
					if (conditionStatement10 != null)
					{
						conditionStatement10.Then = (IBlockStatement)TransformBlockStatement((IBlockStatement)conditionStatement10.Then);
						conditionStatement10.Else = (IBlockStatement)TransformBlockStatement((IBlockStatement)conditionStatement10.Else);
					}
					ITryCatchFinallyStatement tryCatchFinallyStatement = value.Statements[value.Statements.Count - 1] as ITryCatchFinallyStatement;
					if (tryCatchFinallyStatement != null)
					{
						tryCatchFinallyStatement.Try = (IBlockStatement)TransformBlockStatement((IBlockStatement)tryCatchFinallyStatement.Try);
						tryCatchFinallyStatement.Finally = (IBlockStatement)TransformBlockStatement((IBlockStatement)tryCatchFinallyStatement.Finally);
						tryCatchFinallyStatement.Fault = (IBlockStatement)TransformBlockStatement((IBlockStatement)tryCatchFinallyStatement.Fault);
					}
					ILockStatement lockStatement = value.Statements[value.Statements.Count - 1] as ILockStatement;
					if (lockStatement != null)
						lockStatement.Body = (IBlockStatement)TransformBlockStatement((IBlockStatement)lockStatement.Body);
					IUsingStatement usingStatement = value.Statements[value.Statements.Count - 1] as IUsingStatement;
					if (usingStatement != null)
						usingStatement.Body = (IBlockStatement)TransformBlockStatement((IBlockStatement)usingStatement.Body);
				}
				return value;
			}
		}

		/// <summary>
		/// Replaces calls that stand for operators, nested two-argument calls and getter-style
		/// calls with binary expressions, three-argument calls and property expressions.
		/// </summary>
		private class MethodInvokeExpressionOptimizer : ContextTransformer
		{
			/// <summary>
			/// Checks are tried in order on the same call. A call that matches none of them, or
			/// whose method is not a method reference, goes to the base transformer.
			/// </summary>
			public override IExpression TransformMethodInvokeExpression(IMethodInvokeExpression value)
			{
				IMethodReferenceExpression mre = value.Method as IMethodReferenceExpression;
				if (mre != null)
				{
					IMethodReference mr = mre.Method;
					// Flattens a nested call: `f(f(a, b), c)` becomes `f(a, b, c)`. A new static
					// reference is built with three parameters, each typed like the first
					// parameter of the outer call. The inner call's two arguments replace it at
					// positions 0 and 1.
					if (IsStringConcatInvokeExpression(value) && IsStringConcatInvokeExpression(value.Arguments[0]))
					{
						IType declaringType = mr.DeclaringType;
						IType parameterType = mr.Parameters[0].ParameterType;
						MethodReference newMethodReference = new MethodReference();
						newMethodReference.DeclaringType = declaringType;
						newMethodReference.HasThis = false;
						newMethodReference.Name = mr.Name;
						newMethodReference.ReturnType = mr.ReturnType;
						newMethodReference.Token = mr.Token;
						for (int i = 0; i < 3; i++)
						{
							ParameterDeclaration declaration = new ParameterDeclaration();
							declaration.ParameterType = parameterType;
							newMethodReference.Parameters.Add(declaration);
						}
						mre.Method = newMethodReference;
						IMethodInvokeExpression expression = (IMethodInvokeExpression)value.Arguments[0];
						value.Arguments.RemoveAt(0);
						value.Arguments.Insert(0, expression.Arguments[0]);
						value.Arguments.Insert(1, expression.Arguments[1]);
					}
					// Only the method name and the argument count are compared here. A call whose
					// name matches one string-table entry becomes the binary operator paired with
					// that entry. The merged three-argument call above never reaches this check.
					if (value.Arguments.Count == 2)
					{
						string sw = mr.Name;
						if (sw == (string)StringTable2.ReadSegment215806x22())
							return DecodeBinaryExpression(BinaryOperator.IdentityEquality, value.Arguments);
						if (sw == (string)StringTable2.ReadSegment215236x26())
							return DecodeBinaryExpression(BinaryOperator.IdentityInequality, value.Arguments);
						if (sw == (string)StringTable2.ReadSegment225290x22())
							return DecodeBinaryExpression(BinaryOperator.Add, value.Arguments);
						if (sw == (string)StringTable2.ReadSegment223796x28())
							return DecodeBinaryExpression(BinaryOperator.Subtract, value.Arguments);
						if (sw == (string)StringTable2.ReadSegment222776x22())
							return DecodeBinaryExpression(BinaryOperator.Multiply, value.Arguments);
						if (sw == (string)StringTable2.ReadSegment221828x22())
							return DecodeBinaryExpression(BinaryOperator.Divide, value.Arguments);
						if (sw == (string)StringTable2.ReadSegment104796x22())
							return DecodeBinaryExpression(BinaryOperator.LessThan, value.Arguments);
						if (sw == (string)StringTable2.ReadSegment212486x28())
							return DecodeBinaryExpression(BinaryOperator.GreaterThan, value.Arguments);
						if (sw == (string)StringTable2.ReadSegment214296x42())
							return DecodeBinaryExpression(BinaryOperator.GreaterThanOrEqual, value.Arguments);
						if (sw == (string)StringTable2.ReadSegment104796x36())
							return DecodeBinaryExpression(BinaryOperator.LessThanOrEqual, value.Arguments);
						if (sw == (string)StringTable2.ReadSegment219862x24())
							return DecodeBinaryExpression(BinaryOperator.BitwiseOr, value.Arguments);
						if (sw == (string)StringTable2.ReadSegment220752x26())
							return DecodeBinaryExpression(BinaryOperator.BitwiseAnd, value.Arguments);
						if (sw == (string)StringTable2.DecodeAt116108Len42())
							return DecodeBinaryExpression(BinaryOperator.BitwiseExclusiveOr, value.Arguments);
						if (sw == (string)StringTable2.ReadSegment115772x26())
							return DecodeBinaryExpression(BinaryOperator.BooleanAnd, value.Arguments);
						if (sw == (string)StringTable2.ReadSegment115680x24())
							return DecodeBinaryExpression(BinaryOperator.BooleanOr, value.Arguments);
					}
					// A one-argument call with the matching name is replaced by its transformed
					// argument.
					if (value.Arguments.Count == 1)
					{
						string s1 = mr.Name;
						if (s1 == (string)StringTable2.ReadSegment156234x22())
							return base.TransformExpression(value.Arguments[0]);
					}
					// Getter-style calls are handled here. The method must resolve to a
					// special-name method, and the property is looked up by the name left after
					// the first four characters, together with the parameter types.
					if (mr.Name.StartsWith((string)StringTable2.ReadFragment29074Len8()))
					{
						IMethodDeclaration methodInfo = mr.Resolve();
						if (methodInfo != null && methodInfo.SpecialName)
						{
							string name = mr.Name.Substring(4);
							IParameterDeclarationCollection parameterInfos = mr.Parameters;
							IType[] requiredModifiers = Helper.GetMethodSignature(parameterInfos);
							IPropertyDeclaration propertyDeclaration = Helper.GetPropertyDeclaration(mr.DeclaringType as ITypeReference, name, requiredModifiers);
							if (propertyDeclaration != null)
							{
								// With parameters, only the type's default-member property becomes
								// an indexer, with the call's arguments as the indices. A
								// non-default property with parameters falls through to the base
								// transformer.
								if (parameterInfos.Count > 0)
								{
									if (Helper.IsDefaultMember(propertyDeclaration))
									{
										IPropertyIndexerExpression propertyIndexer = new PropertyIndexerExpression();
										propertyIndexer.Indices.AddRange(value.Arguments);
										propertyIndexer.IlOffset = value.IlOffset;
										IPropertyReferenceExpression propertyReference = new PropertyReferenceExpression();
										propertyReference.Property = propertyDeclaration;
										propertyReference.Target = mre.Target;
										propertyReference.IlOffset = mre.IlOffset;
										propertyIndexer.Target = propertyReference;
										return propertyIndexer;
									}
								}
								else
								{
									IPropertyReferenceExpression propertyReference = new PropertyReferenceExpression();
									propertyReference.Property = propertyDeclaration;
									propertyReference.Target = mre.Target;
									propertyReference.IlOffset = mre.IlOffset;
									return propertyReference;
								}
							}
						}
					}
				}
				return base.TransformMethodInvokeExpression(value);
			}

			/// <summary>
			/// Simplifies `F(x, y, false) == 0` or `!= 0`, where F is a specific static
			/// three-argument method named by string-table entries, to `x == y` or `x != y`,
			/// keeping the original operator.
			/// </summary>
			public override IExpression TransformBinaryExpression(IBinaryExpression value)
			{
				if (value.Operator == BinaryOperator.ValueEquality || value.Operator == BinaryOperator.ValueInequality)
					if (Helper.IsLiteral(value.Right, 0))
					{
						IMethodInvokeExpression a = value.Left as IMethodInvokeExpression;
						if (a != null && Helper.IsStaticMethodInvokeExpression(a, (string)StringTable2.DecodeAt115018Len76(), (string)StringTable2.DecodeAt97202Len18(), 0, (string)StringTable2.DecodeAt114378Len26(), 0, 3) && Helper.IsLiteral(a.Arguments[2], false))
						{
							value.Left = a.Arguments[0];
							value.Right = a.Arguments[1];
						}
					}

				return base.TransformBinaryExpression(value);
			}

			/// <summary>
			/// Builds `left op right` from the first two arguments. It then runs the base
			/// transformer on the new node so both operands are also transformed.
			/// </summary>
			private IExpression DecodeBinaryExpression(BinaryOperator binaryOperator, IExpressionCollection value)
			{
				IBinaryExpression result = new BinaryExpression();
				result.Operator = binaryOperator;
				result.Left = value[0];
				result.Right = value[1];
				result.IlOffset = -2;
				return base.TransformExpression(result);
			}

			/// <summary>
			/// True only for a call through a method reference to a static method with exactly two
			/// parameters, whose name and declaring type match string-table entries.
			/// </summary>
			private static bool IsStringConcatInvokeExpression(IExpression value)
			{
				IMethodInvokeExpression methodInvokeExpression = value as IMethodInvokeExpression;
				if (methodInvokeExpression != null)
				{
					IMethodReferenceExpression methodReferenceExpression = methodInvokeExpression.Method as IMethodReferenceExpression;
					if (methodReferenceExpression != null)
					{
						IMethodReference methodReference = methodReferenceExpression.Method;
						if (methodReference.Name == (string)StringTable2.ReadSegment99124x12() &&
							Helper.IsType(methodReference.DeclaringType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment22370Len12()) &&
							!methodReference.HasThis && methodReference.Parameters.Count == 2)
							return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Moves values into return statements, removes returns that can never run, and merges
		/// conditional returns into boolean expressions.
		/// </summary>
		private class MethodReturnStatementOptimizer : ContextTransformer
		{
			/// <summary>
			/// For methods with a void return type only, turns each top-level `if (c) return;` into
			/// `if (!c) { following statements }`, scanning back to the first label. For example,
			/// `[A, if (c1) return;, B, if (c2) return;, C]` becomes `[A, if (!c1) { B; if (!c2) {
			/// C; } }]`.
			/// </summary>
			public override IMethodDeclaration TransformMethodDeclaration(IMethodDeclaration value)
			{
				IBlockStatement body = (IBlockStatement)value.Body;
				if (body != null)
				{
					for (int i = body.Statements.Count - 1; i >= 0; i--)
					{
						ILabeledStatement labeledStatement = body.Statements[i] as ILabeledStatement;
						if (labeledStatement != null)
							break;
						IConditionStatement conditionStatement = Helper.UnlabeledStatement(body, i) as IConditionStatement;
						if (conditionStatement != null && conditionStatement.Then.Statements.Count == 1 && conditionStatement.Else.Statements.Count == 0)
						{
							IMethodReturnStatement methodReturnStatement = conditionStatement.Then.Statements[0] as IMethodReturnStatement;
							if (methodReturnStatement != null && methodReturnStatement.Expression == null && Helper.IsVoid(value.ReturnType.Type))
							{
								IExpression expression = Helper.InverseBooleanExpression(conditionStatement.Condition);
								if (expression != null)
								{
									conditionStatement.Condition = expression;
									conditionStatement.Then.Statements.Clear();
									for (int j = body.Statements.Count - 1; j > i; j--)
									{
										conditionStatement.Then.Statements.Insert(0, body.Statements[j]);
										body.Statements.RemoveAt(j);
									}
								}
							}
						}
					}
				}
				return base.TransformMethodDeclaration(value);
			}

			/// <summary>
			/// The context member must be a method, because goto targets are resolved against its
			/// body. The steps run in a fixed order, and later ones see the results of earlier
			/// ones.
			/// </summary>
			public override IStatement TransformBlockStatement(IBlockStatement value)
			{
				IMethodDeclaration method = (IMethodDeclaration)MemberDeclaration;
				IBlockStatement methodBlockStatement = (IBlockStatement)method.Body;
				// `using (...) { ...; x = F(); } return x;` becomes `using (...) { ...; return
				// F(); }`, and the same applies to lock. This only happens when the assignment
				// target is a variable that equals the returned expression.
				for (int i = 0; i < value.Statements.Count - 1; i++)
				{
					IBlockStatement blockStatement = null;
					IUsingStatement usingStatement = Helper.UnlabeledStatement(value, i) as IUsingStatement;
					if (usingStatement != null)
						blockStatement = usingStatement.Body;
					ILockStatement lockStatement = Helper.UnlabeledStatement(value, i) as ILockStatement;
					if (lockStatement != null)
						blockStatement = lockStatement.Body;
					IMethodReturnStatement methodReturnStatement2 = value.Statements[i + 1] as IMethodReturnStatement;
					if (blockStatement != null && blockStatement.Statements.Count > 0 && methodReturnStatement2 != null && methodReturnStatement2.Expression != null)
					{
						IAssignExpression assignExpression = Helper.GetAssignExpression(blockStatement.Statements[blockStatement.Statements.Count - 1]);
						if (assignExpression != null && assignExpression.Target.Equals(methodReturnStatement2.Expression))
						{
							IVariableReferenceExpression variableReferenceExpression = assignExpression.Target as IVariableReferenceExpression;
							if (variableReferenceExpression != null)
							{
								methodReturnStatement2.Expression = assignExpression.Expression;
								blockStatement.Statements[blockStatement.Statements.Count - 1] = methodReturnStatement2;
								value.Statements.RemoveAt(i + 1);
							}
						}
					}
				}
				// A return directly after another return can never run, so it is removed. Labels
				// are looked through only on the earlier statement.
				for (int i = value.Statements.Count - 1; i >= 1; i--)
				{
					IMethodReturnStatement methodReturnStatement = value.Statements[i] as IMethodReturnStatement;
					IMethodReturnStatement methodReturnStatement3 = Helper.UnlabeledStatement(value, i - 1) as IMethodReturnStatement;
					if (methodReturnStatement != null && methodReturnStatement3 != null)
						value.Statements.RemoveAt(i);
				}
				if (value.Statements.Count > 0)
				{
					// A top-level goto whose label, searched across the whole method body, marks
					// `return v;` is replaced by its own return. This only applies when v is a
					// local variable or an argument.
					for (int i = 0; i < value.Statements.Count; i++)
					{
						IGotoStatement gotoStatement = value.Statements[i] as IGotoStatement;
						if (gotoStatement != null)
						{
							ILabeledStatement labeledStatement = Helper.ResolveGotoStatement(gotoStatement, methodBlockStatement);
							if (labeledStatement != null)
							{
								IMethodReturnStatement methodReturnStatement = labeledStatement.Statement as IMethodReturnStatement;
								if (methodReturnStatement != null)
								{
									IVariableReferenceExpression variable = methodReturnStatement.Expression as IVariableReferenceExpression;
									if (variable != null)
									{
										IMethodReturnStatement newMethodReturnStatement = new MethodReturnStatement();
										// The expression is cloned so the new return does not
										// share nodes with the labeled one.
										newMethodReturnStatement.Expression = new Cloner().TransformExpression(methodReturnStatement.Expression);
										newMethodReturnStatement.IlOffset = methodReturnStatement.IlOffset;
										value.Statements[i] = newMethodReturnStatement;
									}
									IArgumentReferenceExpression parameter = methodReturnStatement.Expression as IArgumentReferenceExpression;
									if (parameter != null)
									{
										IMethodReturnStatement newMethodReturnStatement = new MethodReturnStatement();
										newMethodReturnStatement.Expression = new Cloner().TransformExpression(methodReturnStatement.Expression);
										newMethodReturnStatement.IlOffset = methodReturnStatement.IlOffset;
										value.Statements[i] = newMethodReturnStatement;
									}
								}
							}
						}
					}
				}
				for (int i = 0; i < value.Statements.Count - 1; i++)
				{
					ITryCatchFinallyStatement tryCatchFinallyStatement = value.Statements[i] as ITryCatchFinallyStatement;
					IMethodReturnStatement methodReturnStatement = value.Statements[i + 1] as IMethodReturnStatement;
					// When try, finally, fault and every non-empty catch all end by assigning the
					// variable returned right after the statement, each assignment becomes a
					// return and the trailing return is removed.
					if (tryCatchFinallyStatement != null && methodReturnStatement != null && methodReturnStatement.Expression != null)
					{
						IVariableReferenceExpression exitVariable = methodReturnStatement.Expression as IVariableReferenceExpression;
						if (exitVariable != null)
						{
							// IsVariableAssignment accepts empty blocks, so an absent or empty
							// finally or fault does not block the rewrite.
							if (IsVariableAssignment(tryCatchFinallyStatement.Try, exitVariable) && IsVariableAssignment(tryCatchFinallyStatement.Finally, exitVariable) && IsVariableAssignment(tryCatchFinallyStatement.Fault, exitVariable))
							{
								bool replace = true;
								foreach (ICatchClause catchClause in tryCatchFinallyStatement.CatchClauses)
								{
									if (catchClause.Body.Statements.Count == 0)
										continue;
									if (IsVariableAssignment(catchClause.Body, exitVariable))
										continue;
									replace = false;
									break;
								}
								if (replace)
								{
									ReplaceVariableAssignment(tryCatchFinallyStatement.Try);
									// Fault is rewritten too, as it is part of the check above.
									ReplaceVariableAssignment(tryCatchFinallyStatement.Fault);
									ReplaceVariableAssignment(tryCatchFinallyStatement.Finally);
									foreach (ICatchClause catchClause in tryCatchFinallyStatement.CatchClauses)
									{
										ReplaceVariableAssignment(catchClause.Body);
									}
									value.Statements.RemoveAt(i + 1);
								}
							}
						}
					}
				}
				// Repeats until a full pass removes nothing. Each change breaks out because
				// indices shift. For example, `[x = a; y = x; return y;]` becomes `[x = a; return
				// x;]` on the first pass and `[return a;]` on the second; the third pass finds
				// nothing to change.
				int count = 0;
				while (count != value.Statements.Count)
				{
					count = value.Statements.Count;
					for (int i = value.Statements.Count - 1; i >= 1; i--)
					{
						IMethodReturnStatement methodReturnStatement = value.Statements[i] as IMethodReturnStatement;
						if (methodReturnStatement != null)
						{
							IAssignExpression assignExpression = Helper.GetAssignExpression(Helper.UnlabeledStatement(value, i - 1));
							if (assignExpression != null && methodReturnStatement.Expression != null &&
								(assignExpression.Target is IVariableReferenceExpression || assignExpression.Target is IVariableDeclarationExpression) &&
								methodReturnStatement.Expression.Equals(assignExpression.Target))
							{
								methodReturnStatement.Expression = assignExpression.Expression;
								Helper.SetStatement(value, i - 1, methodReturnStatement);
								value.Statements.RemoveAt(i);
								break;
							}
							// A return right after a throw can never run.
							IThrowExceptionStatement throwExceptionStatement = Helper.UnlabeledStatement(value, i - 1) as IThrowExceptionStatement;
							if (throwExceptionStatement != null)
							{
								value.Statements.RemoveAt(i);
								break;
							}
						}
					}
				}
				// `[if (c) return e; return false;]` becomes `return c && e;`. This happens only
				// when e's computed type matches the type named by string-table entries.
				if (value.Statements.Count > 1)
				{
					IMethodReturnStatement lastReturnStatement = Helper.GetLastStatement(value) as IMethodReturnStatement;
					IConditionStatement conditionStatement = value.Statements[value.Statements.Count - 2] as IConditionStatement;
					if (lastReturnStatement != null && Helper.IsLiteral(lastReturnStatement.Expression, false) && conditionStatement != null && conditionStatement.Then.Statements.Count == 1 && conditionStatement.Else.Statements.Count == 0)
					{
						IMethodReturnStatement thenReturnStatement = conditionStatement.Then.Statements[0] as IMethodReturnStatement;
						if (thenReturnStatement != null && thenReturnStatement.Expression != null)
						{
							IType expressionType = Helper.GetExpressionType(thenReturnStatement.Expression, TypeDeclaration);
							if (Helper.IsType(expressionType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment115686Len14()))
							{
								lastReturnStatement.Expression = Helper.CreateBinaryExpression(BinaryOperator.BooleanAnd, conditionStatement.Condition, thenReturnStatement.Expression);
								value.Statements.RemoveAt(value.Statements.Count - 2);
							}
						}
					}
				}
				// `[if (c) return true; return e;]` becomes `return c || e;`.
				if (value.Statements.Count > 1)
				{
					IMethodReturnStatement lastReturnStatement = value.Statements[value.Statements.Count - 1] as IMethodReturnStatement;
					IConditionStatement conditionStatement = value.Statements[value.Statements.Count - 2] as IConditionStatement;
					if (lastReturnStatement != null && lastReturnStatement.Expression != null && conditionStatement != null && conditionStatement.Then.Statements.Count == 1 && conditionStatement.Else.Statements.Count == 0)
					{
						IMethodReturnStatement thenReturnStatement = conditionStatement.Then.Statements[0] as IMethodReturnStatement;
						if (thenReturnStatement != null && Helper.IsLiteral(thenReturnStatement.Expression, true))
						{
							lastReturnStatement.Expression = Helper.CreateBinaryExpression(BinaryOperator.BooleanOr, conditionStatement.Condition, lastReturnStatement.Expression);
							value.Statements.RemoveAt(value.Statements.Count - 2);
						}
					}
				}
				return base.TransformBlockStatement(value);
			}

			/// <summary>
			/// True when the block is empty, or when its last statement assigns to the given
			/// variable.
			/// </summary>
			private bool IsVariableAssignment(IBlockStatement value, IVariableReferenceExpression variable)
			{
				IStatement statement;
				if (value.Statements.Count > 0)
				{
					statement = value.Statements[value.Statements.Count - 1];
					IAssignExpression assignExpression = Helper.GetAssignExpression(statement);
					if (assignExpression != null && assignExpression.Target.Equals(variable))
						return true;
					else
						return false;
				}
				else
				{
					return true;
				}
			}

			/// <summary>
			/// Replaces a trailing assignment with a return of the assigned value. The assignment
			/// target is not checked here, so callers check it first with IsVariableAssignment.
			/// </summary>
			private void ReplaceVariableAssignment(IBlockStatement value)
			{
				if (value.Statements.Count > 0)
				{
					IExpressionStatement expressionStatement = value.Statements[value.Statements.Count - 1] as IExpressionStatement;
					if (expressionStatement != null)
					{
						IAssignExpression assignExpression = expressionStatement.Expression as IAssignExpression;
						if (assignExpression != null)
						{
							MethodReturnStatement methodReturnStatement = new MethodReturnStatement();
							methodReturnStatement.Expression = assignExpression.Expression;
							methodReturnStatement.IlOffset = -2;
							value.Statements[value.Statements.Count - 1] = methodReturnStatement;
						}
					}
				}
			}
		}

		private partial class VariableInlineOptimizer : ContextTransformer
		{
			/// <summary>
			/// If the body ends with `if (c) { ...; goto L; }` and has no else, the Then
			/// statements, including the goto, are moved to the end of the body. The condition
			/// becomes `if (!c) return;`, or `yield break` in an iterator. The rewritten method is
			/// then run through a new IterationStatementOptimizer before the base walk.
			/// </summary>
			public override IMethodDeclaration TransformMethodDeclaration(IMethodDeclaration value)
			{
				IBlockStatement block = value.Body as IBlockStatement;
				if (block != null && block.Statements.Count > 0)
				{
					IConditionStatement conditionStatement = block.Statements[block.Statements.Count - 1] as IConditionStatement;
					if (conditionStatement != null && conditionStatement.Then.Statements.Count > 0 && conditionStatement.Else.Statements.Count == 0)
					{
						IGotoStatement gotoStatement = conditionStatement.Then.Statements[conditionStatement.Then.Statements.Count - 1] as IGotoStatement;
						if (gotoStatement != null)
						{
							IExpression expression = Helper.InverseBooleanExpression(conditionStatement.Condition);
							if (expression != null)
							{
								// The statements are copied out before Then is cleared. Clearing
								// first would leave nothing to move.
								block.Statements.AddRange(conditionStatement.Then.Statements);
								conditionStatement.Then.Statements.Clear();
								IMethodIsIterator methodIsIterator = value as IMethodIsIterator;
								if (methodIsIterator != null && methodIsIterator.MethodIsIterator)
								{
									MethodYieldBreakStatement methodYieldBreakStatement = new MethodYieldBreakStatement();
									methodYieldBreakStatement.IlOffset = -2;
									conditionStatement.Then.Statements.Add(methodYieldBreakStatement);
								}
								else
								{
									MethodReturnStatement methodReturnStatement = new MethodReturnStatement();
									methodReturnStatement.IlOffset = -2;
									conditionStatement.Then.Statements.Add(methodReturnStatement);
								}
								conditionStatement.Condition = expression;
								value = new IterationStatementOptimizer().TransformMethodDeclaration(value);
							}
						}
					}
				}
				return base.TransformMethodDeclaration(value);
			}
		}
	}
}

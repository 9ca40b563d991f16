using System;
using System.Resources;
using Reflector;
using Reflector.CodeModel;
using Reflector.CodeModel.Memory;
using Reflector.CodeModel.Visitor;

namespace Reflector.Disassembler
{
	partial class Optimizer : Transformer
	{
		/// <summary>
		/// Reshapes goto-based control flow in each block into if/else forms; every pass works only
		/// on the block's direct statements and later passes see the results of earlier ones.
		/// </summary>
		class IfElseStatementOptimizer : ContextTransformer
		{
			/// <summary>
			/// The passes run in a fixed order, and the base call comes last, so statements moved
			/// into new else-branches are still visited when the walk descends into child blocks.
			/// </summary>
			public override IStatement TransformBlockStatement(IBlockStatement value)
			{
				// First pass: `if (c) { ...; goto L; } S1..Sn L: ...` becomes `if (c) { ... } else
				// { S1..Sn }`. The label itself stays in the block, so other jumps to L still have
				// a target.
				for( int index = 0; index < value.Statements.Count; index++ )
				{
					IConditionStatement conditionStatement = Helper.UnlabeledStatement( value , index ) as ConditionStatement;
					// The then-branch needs more than one statement so it is not left empty once
					// the trailing goto is removed.
					if( (conditionStatement != null) && (conditionStatement.Else.Statements.Count == 0) && (conditionStatement.Then.Statements.Count > 1))
					{
						IGotoStatement thenLastGotoStatement = GetLastGotoStatement( conditionStatement.Then );
						if( thenLastGotoStatement != null )
						{
							// The result is used as an index of a labeled statement, and -1 means
							// no label was found after the if.
							int labelStatementIndex = Helper.IndexOfLabelStatement( value, index + 1);
							if (labelStatementIndex != -1)
							{
								ILabeledStatement labelStatement = (ILabeledStatement) value.Statements[labelStatementIndex];
								if (labelStatement.Name == thenLastGotoStatement.Name)
								{
									RemoveLastGotoStatement(conditionStatement.Then, thenLastGotoStatement);

									// Moving statements from the back and inserting each at the
									// front keeps their order. Example: if at 0, label at 4:
									// statements 3, 2, 1 are inserted at position 0 in turn,
									// giving Else = [1, 2, 3]. Removing from the end leaves the
									// lower indices valid.
									for (int i = labelStatementIndex - 1; i > index; i--)
									{
										conditionStatement.Else.Statements.Insert(0, value.Statements[i]);
										value.Statements.RemoveAt(i);
									}
								}
							}
						}
					}
				}

				// Second pass: for each labeled while loop, ifs in its body that jump back to the
				// loop's own label are rewritten by ReplaceIfGoto.
				foreach (IStatement statement in value.Statements)
				{
					ILabeledStatement itemAsLabeled = statement as ILabeledStatement;
					if (itemAsLabeled != null)
					{
						IWhileStatement whileStatement = itemAsLabeled.Statement as IWhileStatement;
						if ((whileStatement != null) && (whileStatement.Body.Statements.Count > 0))
							ReplaceIfGoto(whileStatement.Body, itemAsLabeled);
					}
				}

				// Third pass: `if (a) { if (b) { ...; goto L; } X Y } L:` becomes `if (a) { if (b)
				// { ... } else { X Y } }`. The bound stops one short because index + 1 is read.
				for (int index = 0; index < value.Statements.Count - 1; index++)
				{
					ConditionStatement itemAsCondition = Helper.UnlabeledStatement(value, index) as ConditionStatement;
					LabeledStatement labeledStatement = value.Statements[index + 1] as LabeledStatement;
					if ((itemAsCondition != null) && (labeledStatement != null) && (itemAsCondition.Then.Statements.Count > 0))
					{
						ConditionStatement conditionStatement = itemAsCondition.Then.Statements[0] as ConditionStatement;
						if (conditionStatement != null && conditionStatement.Else.Statements.Count == 0 && conditionStatement.Then.Statements.Count > 0)
						{
							GotoStatement gotoStatement = conditionStatement.Then.Statements[conditionStatement.Then.Statements.Count - 1] as GotoStatement;
							if (gotoStatement != null && labeledStatement.Name == gotoStatement.Name)
							{
								conditionStatement.Then.Statements.RemoveAt(conditionStatement.Then.Statements.Count - 1);

								// Stops at i > 0 so the nested if at position 0 stays. Example:
								// outer Then = [inner, X, Y] gives inner.Else = [X, Y] and outer
								// Then = [inner].
								for (int i = itemAsCondition.Then.Statements.Count - 1; i > 0; i--)
								{
									conditionStatement.Else.Statements.Insert(0, itemAsCondition.Then.Statements[i]);
									itemAsCondition.Then.Statements.RemoveAt(i);
								}
							}
						}
					}
				}

				// Fourth pass: `if (c) {} else { S }` becomes `if (!c) { S }`. It is skipped when
				// InverseBooleanExpression returns null.
				for (int i = 0; i < value.Statements.Count; i++)
				{
					IConditionStatement statement = Helper.UnlabeledStatement(value, i) as IConditionStatement;
					if ((statement != null) && (statement.Then.Statements.Count == 0) && (statement.Else.Statements.Count != 0))
					{
						IExpression condition = Helper.InverseBooleanExpression(statement.Condition);
						if (condition != null)
						{
							// A fresh block is used so that Then and Else never share one block
							// instance.
							IBlockStatement emptyBlock = new BlockStatement();
							statement.Condition = condition;
							
							statement.Then = statement.Else;
							statement.Else = emptyBlock;
						}
					}
				}

				// Fifth pass: `if (a) { if (b) { S } }` with no else on either becomes `if (a &&
				// b) { S }`. Each statement is checked once, so a third nested level is not merged
				// in the same call.
				for (int i = 0; i < value.Statements.Count; i++)
				{
					IConditionStatement statement = value.Statements[i] as IConditionStatement;
					if ((statement != null) && (statement.Then.Statements.Count == 1) && (statement.Else.Statements.Count == 0))
					{
						IConditionStatement statement2 = statement.Then.Statements[0] as IConditionStatement;
						if ((statement2 != null) && (statement2.Else.Statements.Count == 0))
						{
							BinaryExpression expression = new BinaryExpression();
							expression.Operator = BinaryOperator.BooleanAnd;
							expression.Left = statement.Condition;
							expression.Right = statement2.Condition;
							expression.IlOffset = -2;
							statement.Condition = expression;
							statement.Then.Statements.Clear();
							statement.Then.Statements.AddRange(statement2.Then.Statements);
						}
					}
				}

				// Sixth pass turns `if (c) { T } else throw e;` into a guard clause: `if (!c)
				// throw e;` followed by T in the enclosing block.
				for (int i = 0; i < value.Statements.Count; i++)
				{
					IConditionStatement statement = value.Statements[i] as IConditionStatement;
					if ((statement != null) && (statement.Then.Statements.Count > 0) && (statement.Else.Statements.Count == 1))
					{
						IThrowExceptionStatement statement2 = statement.Else.Statements[0] as IThrowExceptionStatement;
						if (statement2 != null)
						{
							IExpression condition = Helper.InverseBooleanExpression(statement.Condition);
							if (condition != null)
							{
								statement.Condition = condition;
								// Inserting from the last statement at i + 1 keeps the order.
								// Example: Then = [A, B]: B is inserted at i + 1, then A at i + 1,
								// giving [if, A, B]. The loop then goes on to inspect the hoisted
								// statements.
								for (int j = statement.Then.Statements.Count - 1; j >= 0; j--)
								{
									value.Statements.Insert(i + 1, statement.Then.Statements[j]);
									statement.Then.Statements.RemoveAt(j);
								}
								statement.Then.Statements.Add(statement.Else.Statements[0]);
								statement.Else.Statements.Clear();
							}
						}
					}
				}

				// Seventh pass: `if (c) { ...; goto L; } S1..Sk goto L;` drops the then-branch
				// goto and moves S1..Sk into the else-branch. The standalone `goto L` stays after
				// the if, so both paths still reach L.
				for (int index = 0; index < value.Statements.Count - 1; index++)
				{
					IConditionStatement statement =  Helper.UnlabeledStatement( value , index) as IConditionStatement;
					if (statement != null)
					{
						if ((statement.Then.Statements.Count > 0) && (statement.Else.Statements.Count == 0))
						{
							IGotoStatement gotoStatement = Helper.GetLastStatement( statement.Then ) as IGotoStatement;
							if( gotoStatement != null )
							{
								int num2 = index + 1;
								while( num2 < value.Statements.Count)
								{
									IStatement item = value.Statements[num2];

									IGotoStatement itemAsGoto = item as IGotoStatement;
									if ( itemAsGoto != null && itemAsGoto.Name == gotoStatement.Name )
									{
										statement.Then.Statements.RemoveAt( statement.Then.Statements.Count - 1 );

										// Always removing at index + 1 moves num2 - index - 1
										// statements in order. Example: if at 2 and matching goto
										// at 5 moves the statements at 3 and 4.
										int num4 = index + 1;
										while (num4 < num2)
										{
											statement.Else.Statements.Add(value.Statements[index + 1]);
											value.Statements.RemoveAt(index + 1);
											num4++;
										}

										break;
									}

									// Scanning stops at a label, a branch, a break or a continue.
									// Statements past such a point are never moved into the
									// else-branch.
									if ((! ( item is ILabeledStatement ) ) &&
										(((! Helper.IsBranchStatement( item )) &&
										(!( item is IBreakStatement ))) &&
										(!( item is IContinueStatement )))) // no other stop conditions
                                    {
										num2++;
									}

									else
									{
										break;
									}
								}
							}
						}
					}
				}

				return base.TransformBlockStatement(value);
			}

			/// <summary>
			/// Inside the body of a while labeled L, `if (c) { ...; goto L; } rest` loses the goto
			/// and takes every following body statement as its else-branch. Falling off the end of
			/// the body re-enters the loop just as jumping to L does.
			/// </summary>
			private void ReplaceIfGoto(IBlockStatement blockStatement, ILabeledStatement labeledStatement)
			{
				for (int i = 0; i < blockStatement.Statements.Count; i++)
				{
					ConditionStatement conditionStatement = Helper.UnlabeledStatement(blockStatement, i) as ConditionStatement;
					if ((conditionStatement != null) && (conditionStatement.Else.Statements.Count == 0) && (conditionStatement.Then.Statements.Count > 1))
					{
						GotoStatement lastThenStatement = conditionStatement.Then.Statements[conditionStatement.Then.Statements.Count - 1] as GotoStatement;
						if ((lastThenStatement != null) && lastThenStatement.Name.Equals(labeledStatement.Name))
						{
							int index = Helper.IndexOfLabelStatement(blockStatement, i + 1);
							// This rewrite runs only when no labeled statement follows the if in
							// the body.
							if (index == -1)
							{
								conditionStatement.Then.Statements.RemoveAt(conditionStatement.Then.Statements.Count - 1);
								for (int j = blockStatement.Statements.Count - 1; j > i; j--)
								{
									conditionStatement.Else.Statements.Insert(0, blockStatement.Statements[j]);
									blockStatement.Statements.RemoveAt(j);
								}
							}
						}
					}
				}

				// Recursing into a trailing if's then-branch applies the same rewrite to nested
				// conditions that end the body.
				if (blockStatement.Statements.Count > 0)
				{
					IConditionStatement conditionStatement = blockStatement.Statements[blockStatement.Statements.Count - 1] as IConditionStatement;
					if ((conditionStatement != null) && (conditionStatement.Then.Statements.Count > 0) && (conditionStatement.Else.Statements.Count == 0))
						ReplaceIfGoto(conditionStatement.Then, labeledStatement);
				}
			}

			/// <summary>
			/// Returns the trailing goto of a block. It also looks inside a trailing try that has
			/// no catch clauses, an empty fault block and a non-empty try block. It returns null
			/// for an empty block or any other last statement.
			/// </summary>
			private IGotoStatement GetLastGotoStatement(IBlockStatement blockStatement)
			{
				if (blockStatement.Statements.Count > 0)
				{
					int index = blockStatement.Statements.Count - 1;

					IGotoStatement statement = blockStatement.Statements[index] as IGotoStatement;
					if (statement != null)
						return statement;

					ITryCatchFinallyStatement statement2 = blockStatement.Statements[index] as ITryCatchFinallyStatement;
					if ((statement2 != null) && (statement2.CatchClauses.Count == 0) && (statement2.Fault.Statements.Count == 0) && (statement2.Try.Statements.Count > 0))
						return GetLastGotoStatement(statement2.Try);
				}

				return null;
			}

			/// <summary>
			/// Follows the same path as GetLastGotoStatement and removes only the very instance it
			/// found. It is called only after that lookup succeeded, which keeps each block on the
			/// path non-empty, so the index is never -1.
			/// </summary>
			private void RemoveLastGotoStatement(IBlockStatement blockStatement, IGotoStatement statement)
			{
				int index = blockStatement.Statements.Count - 1;

				IGotoStatement statement2 = blockStatement.Statements[index] as IGotoStatement;
				if ((statement2 != null) && (statement2 == statement))
				{
					blockStatement.Statements.RemoveAt(index);
					return;
				}

				ITryCatchFinallyStatement statement3 = blockStatement.Statements[index] as ITryCatchFinallyStatement;
				if ((statement3 != null) && (statement3.CatchClauses.Count == 0) && (statement3.Fault.Statements.Count == 0) && (statement3.Try.Statements.Count > 0))
					RemoveLastGotoStatement(statement3.Try, statement);
			}
		}

		/// <summary>
		/// Turns `a = (t = e); b = t;` into `b = (a = e);` and drops the second statement. This
		/// happens only when t is a variable and VariableReferenceUsage.IsUsed reports false for it
		/// with respect to the second assignment and the method.
		/// </summary>
		class AssignExpressionOptimizer : ContextTransformer
		{
			public override IStatement TransformBlockStatement(IBlockStatement value)
			{
				// The cast throws if the member being transformed is not a method declaration.
				IMethodDeclaration methodDeclaration = (IMethodDeclaration) MemberDeclaration;

				for (int i = 0; i < value.Statements.Count - 1; i++)
				{
					IAssignExpression assignment1 = Helper.GetAssignExpression( value.Statements[ i ] );
					IAssignExpression assignment2 = Helper.GetAssignExpression( value.Statements[ i + 1 ] );

					if( ( assignment1 != null ) && ( assignment2 != null ) )
					{
						IAssignExpression assignment3 = assignment1.Expression as IAssignExpression;
						if (assignment3 != null)
						{
							IVariableReferenceExpression variableReferenceExpression = assignment3.Target as IVariableReferenceExpression;
							if ((variableReferenceExpression != null) && (assignment3.Target.Equals(assignment2.Expression)) && (!UtilityVisitors.VariableReferenceUsage.IsUsed(variableReferenceExpression.Variable.Resolve(), assignment2, methodDeclaration)))
							{
								// Trace: assignment3 becomes `a = e`, then assignment1 becomes `b
								// = (a = e)`. The loop then compares this merged statement with
								// its new neighbour.
								assignment3.Target = assignment1.Target;
								assignment1.Target = assignment2.Target;
								value.Statements.RemoveAt(i + 1);
							}
						}
					}
				}

				return base.TransformBlockStatement(value);
			}
		}

		/// <summary>
		/// Adds casts so a value matches the type its context expects. The contexts are assignment
		/// targets, constructor, method and indexer parameters, array indices and return values. It
		/// also shortens x = x ± 1 to ++x or --x.
		/// </summary>
		class AssignStatementOptimizer : ContextTransformer
		{
			/// <summary>
			/// Holds the declared return type of the method, or of the anonymous method, whose body
			/// is being walked; return statements are coerced to it.
			/// </summary>
			private IType returnType;

			public override IMethodDeclaration TransformMethodDeclaration(IMethodDeclaration value)
			{
				this.returnType = value.ReturnType.Type;
				return base.TransformMethodDeclaration( value );
			}

			public override IExpression TransformAssignExpression(IAssignExpression value)
			{
				IAddressDereferenceExpression addressDereferenceExpression = value.Target as IAddressDereferenceExpression;
				if( addressDereferenceExpression == null )
				{
					// A dereferenced target such as `*p = e` is left out of the coercion step.
					IType expressionType = Helper.GetExpressionType( value.Target , TypeDeclaration );

					value.Expression = TransformExpression(
						value.Expression,
						expressionType);
				}

				IBinaryExpression binaryExpression = value.Expression as IBinaryExpression;
				if (binaryExpression != null)
				{
					if ((binaryExpression.Operator == BinaryOperator.Add) || (binaryExpression.Operator == BinaryOperator.Subtract))
					{
						// Only `x = x + 1` is matched; `x = 1 + x` is not, because the target must
						// equal the left operand.
						if (value.Target.Equals(binaryExpression.Left))
						{
							ILiteralExpression right = binaryExpression.Right as ILiteralExpression;
							if ((right != null) && (right.Value != null))
							{
								// The boxed literal is compared with int, uint, float, double and
								// char ones. A long 1L never equals a boxed int 1, so `x = x + 1L`
								// is not rewritten.
								if (right.Value.Equals(1) || right.Value.Equals(1u) || right.Value.Equals(1f) || right.Value.Equals(1d) || right.Value.Equals('\x0001'))
								{
									UnaryExpression unaryExpression = new UnaryExpression();
									unaryExpression.Expression = binaryExpression.Left;
									unaryExpression.IlOffset = binaryExpression.IlOffset;
									switch (binaryExpression.Operator)
									{
										case BinaryOperator.Add:
											unaryExpression.Operator = UnaryOperator.PreIncrement;
											break;

										case BinaryOperator.Subtract:
											unaryExpression.Operator = UnaryOperator.PreDecrement;
											break;
									}

									// If the target type has no ++ or -- support, control falls
									// through and the original assignment is kept.
									if (SupportsUnaryOperator(unaryExpression.Expression, unaryExpression.Operator))
										return unaryExpression;
								}
							}
						}
					}
				}

				return base.TransformAssignExpression(value);
			}

			public override IExpression TransformObjectCreateExpression(IObjectCreateExpression value)
			{
				if (value.Arguments.Count > 0)
				{
					IMethodReference constructor = value.Constructor;
					IParameterDeclarationCollection parameters = constructor.Parameters;
					// Arguments are coerced only when their count matches the parameter count;
					// otherwise they are left untouched. The same rule holds for indexer indices
					// and method arguments below.
					if (value.Arguments.Count == parameters.Count)
					{
						for (int i = 0; i < value.Arguments.Count; i++)
							value.Arguments[i] = TransformExpression( value.Arguments[i] , parameters[i].ParameterType );
					}
				}

				return base.TransformObjectCreateExpression(value);
			}

			public override IExpression TransformPropertyIndexerExpression(IPropertyIndexerExpression expression)
			{
				IParameterDeclarationCollection parameters = expression.Target.Property.Parameters;
				if (expression.Indices.Count == parameters.Count)
				{
					for (int i = 0; i < expression.Indices.Count; i++)
						expression.Indices[i] = TransformExpression( expression.Indices[i] , parameters[i].ParameterType );
				}

				return base.TransformPropertyIndexerExpression(expression);
			}

			public override IExpression TransformMethodInvokeExpression(IMethodInvokeExpression expression)
			{
				IMethodReferenceExpression targetExpression = expression.Method as IMethodReferenceExpression;
				if (targetExpression != null)
				{
					IMethodReference method = targetExpression.Method;
					if (expression.Arguments.Count == method.Parameters.Count)
					{
						for (int i = 0; i < expression.Arguments.Count; i++)
							expression.Arguments[i] = TransformExpression( expression.Arguments[i] , method.Parameters[i].ParameterType );
					}
				}

				return base.TransformMethodInvokeExpression(expression);
			}

			/// <summary>
			/// Each index is judged by its own type, or by the operand of an (int) cast, with
			/// references unwrapped. Short and ushort indices are kept, with that int cast dropped,
			/// for example `(int)s` becomes `s`. Any other index, cast included, is coerced to
			/// Int32.
			/// </summary>
			public override IExpression TransformArrayIndexerExpression(IArrayIndexerExpression value)
			{
				for (int i = 0; i < value.Indices.Count; i++)
				{
					IExpression index = value.Indices[i];

					IType indexType = Helper.GetExpressionType( index , TypeDeclaration );
					IExpression indexExpression = index;
					ICastExpression indexAsCast = index as ICastExpression;
					if ((indexAsCast != null) && (Helper.IsType(indexAsCast.TargetType, "mscorlib", "System.Int32")))
					{
						indexType = Helper.GetExpressionType( indexAsCast.Expression , TypeDeclaration );
						indexExpression = indexAsCast.Expression;
					}

					IReferenceType referenceType = indexType as IReferenceType;
					if (referenceType != null)
						indexType = referenceType.ElementType;

					if ((!Helper.IsType(indexType, "mscorlib", "System.Int16")) && (!Helper.IsType(indexType, "mscorlib", "System.UInt16")))
						indexExpression = TransformExpression(index, Helper.GetType(TypeDeclaration, "mscorlib", "System.Int32"));

					value.Indices[i] = indexExpression;
				}

				return base.TransformArrayIndexerExpression(value);
			}

			public override IStatement TransformMethodReturnStatement(IMethodReturnStatement statement)
			{
				IMethodDeclaration methodDeclaration = (IMethodDeclaration) MemberDeclaration;

				// A bare `return;` has a null expression, which TransformExpression hands back
				// unchanged.
				statement.Expression = TransformExpression(statement.Expression, returnType);
				return base.TransformMethodReturnStatement(statement);
			}

			public override IExpression TransformAnonymousMethodExpression(IAnonymousMethodExpression value)
			{
				// Saves the outer return type and restores it afterwards, so return statements
				// inside a lambda use the lambda's type and later ones use the method's type
				// again.
				IType returnType = this.returnType;
				this.returnType = value.ReturnType.Type;
				IExpression expression = base.TransformAnonymousMethodExpression(value);
				this.returnType = returnType;

				return expression;
			}

			/// <summary>
			/// Leaves null expressions, a null target and literals unchanged. A dereference `*p`
			/// whose type does not fit has its pointer cast retargeted to `T*` rather than being
			/// cast as a value. Otherwise, references on both sides are unwrapped and a cast is
			/// added when the target is not void, the expression's type resolves and it is not
			/// assignable.
			/// </summary>
			private IExpression TransformExpression(IExpression expression, IType targetType)
			{
				if (expression != null)
				{
					if (targetType != null)
					{
						ILiteralExpression expressionAsLiteral = expression as ILiteralExpression;
						if (expressionAsLiteral != null)
							return expression;

						IAddressDereferenceExpression expressionAsAddressDereference = expression as IAddressDereferenceExpression;
						if (expressionAsAddressDereference != null)
						{
							IType expressionType = Helper.GetExpressionType(expression, TypeDeclaration);
							if (CanResolve(expressionType) && !Helper.IsAssignable(targetType, expressionType))
							{
								ICastExpression asCastExpression = expressionAsAddressDereference.Expression as ICastExpression;
								if (asCastExpression == null) // cast not exists
								{
									asCastExpression = new CastExpression();
									asCastExpression.Expression = expressionAsAddressDereference.Expression;
									asCastExpression.IlOffset = -2;
									expressionAsAddressDereference.Expression = asCastExpression;
								}

								IPointerType pointerType = new PointerType();
								pointerType.ElementType = targetType;
								asCastExpression.TargetType = pointerType;
								return expression;
							}
						}

						IReferenceType targetReferenceType = targetType as IReferenceType;
						if (targetReferenceType != null)
							targetType = targetReferenceType.ElementType;

						if (!Helper.IsVoid(targetType))
						{
							IType expressionType = Helper.GetExpressionType(expression, TypeDeclaration);

							IReferenceType expressionReferenceType = expressionType as IReferenceType;
							if (expressionReferenceType != null)
								expressionType = expressionReferenceType.ElementType;

							if (( targetType != null ) && CanResolve( expressionType ) && !Helper.IsAssignable( targetType , expressionType ) )
								return Helper.CreateCastExpression(targetType, expression);
						}
					}
				}

				return expression;
			}

			/// <summary>
			/// Allows ++ and -- on char, the signed and unsigned integer types from byte to 64
			/// bits, float and double, with references unwrapped, and on pointers. Every other type
			/// returns false.
			/// </summary>
			private bool SupportsUnaryOperator(IExpression expression, UnaryOperator unaryOperator)
			{
				IType expressionType = Helper.GetExpressionType(expression, TypeDeclaration);

				IReferenceType referenceType = expressionType as IReferenceType;
				if (referenceType != null)
					expressionType = referenceType.ElementType;

				if (Helper.IsType(expressionType, "mscorlib", "System.Char") ||
					Helper.IsType(expressionType, "mscorlib", "System.Byte") ||
					Helper.IsType(expressionType, "mscorlib", "System.SByte") ||
					Helper.IsType(expressionType, "mscorlib", "System.Int16") ||
					Helper.IsType(expressionType, "mscorlib", "System.UInt16") ||
					Helper.IsType(expressionType, "mscorlib", "System.Int32") ||
					Helper.IsType(expressionType, "mscorlib", "System.UInt32") ||
					Helper.IsType(expressionType, "mscorlib", "System.Int64") ||
					Helper.IsType(expressionType, "mscorlib", "System.UInt64") ||
					Helper.IsType(expressionType, "mscorlib", "System.Single") ||
					Helper.IsType(expressionType, "mscorlib", "System.Double"))
				{
					return true;
				}

				if (expressionType is IPointerType)
					return true;

				return false;
			}

			/// <summary>
			/// A type reference counts as resolvable only if it resolves and so do its whole
			/// base-type chain and all its interfaces. A pointer depends on its element type, and
			/// any other kind of type returns false.
			/// </summary>
			private bool CanResolve(IType type)
			{
				ITypeReference reference = type as ITypeReference;
				if (reference != null)
				{
					ITypeDeclaration typeDeclaration = reference.Resolve();
					if (typeDeclaration != null)
					{
						if (typeDeclaration.BaseType != null)
						{
							if (!CanResolve(typeDeclaration.BaseType))
								return false;
						}

						foreach (ITypeReference interfaceReference in typeDeclaration.Interfaces)
						{
							if (!CanResolve(interfaceReference))
								return false;
						}

						return true;
					}
				}

				IPointerType pointerType = type as IPointerType;
				if (pointerType != null)
					return CanResolve(pointerType.ElementType);

				return false;
			}
		}

		/// <summary>
		/// Removes casts made redundant by assignability from binary operands, from the operands of
		/// other casts and from the right side of assignments.
		/// </summary>
		class RemoveCastExpressionOptimizer : ContextTransformer
		{
			public override IExpression TransformBinaryExpression(IBinaryExpression value)
			{
                switch (value.Operator)
                {
                    // Division and modulus operands keep their casts. In C#, removing (double)
                    // from `(double)a / b` with int a and b would turn it into integer division.
                    case BinaryOperator.Divide:
                    case BinaryOperator.Modulus:
                        break;
                    case BinaryOperator.ShiftLeft:
                    case BinaryOperator.ShiftRight:
                        
                        // A shifted left operand loses its cast only when that cast wraps a
                        // non-literal, so `(long)1 << n` keeps it. The shift count is always
                        // processed.
                        ICastExpression left = value.Left as ICastExpression;
                        if ((left != null) && (!Helper.IsLiteral(left.Expression)))
                            value.Left = ProcessExpression(value.Left);
                        value.Right = ProcessExpression(value.Right);
                        break;

                    default:
                        value.Left = ProcessExpression(value.Left);
                        value.Right = ProcessExpression(value.Right);
                        break;
                }
				return base.TransformBinaryExpression(value);
			}

			public override IExpression TransformCastExpression(ICastExpression value)
			{
				value.Expression = ProcessExpression(value.Expression);

				// A pointer cast over a cast to void* or to Int32 keeps only the inner operand, so
				// `(T*)(void*)p` becomes `(T*)p`.
				IPointerType targetType = value.TargetType as IPointerType;
				if (targetType != null)
				{
					ICastExpression expression = value.Expression as ICastExpression;
					if (expression != null)
					{
						IPointerType pointerType = expression.TargetType as IPointerType;
						if ((pointerType != null) && Helper.IsVoid(pointerType.ElementType))
							value.Expression = expression.Expression;

						if (Helper.IsType(expression.TargetType, "mscorlib", "System.Int32"))
							value.Expression = expression.Expression;
					}
				}

				return base.TransformCastExpression(value);
			}

			public override IExpression TransformAssignExpression(IAssignExpression value)
			{
				value.Expression = ProcessExpression(value.Expression);
				return base.TransformAssignExpression(value);
			}

			/// <summary>
			/// Looks only at the outermost cast and removes at most one layer, and only when its
			/// target type is assignable from the operand's type.
			/// </summary>
			private IExpression ProcessExpression(IExpression value)
			{
				ICastExpression asCast = value as ICastExpression;

				if (asCast != null)
				{
					if (Helper.IsAssignable(asCast.TargetType, Helper.GetExpressionType(asCast.Expression, TypeDeclaration)))
						return asCast.Expression;
				}

				return value;
			}
		}
	}
}

/*
 * Removes a temporary that holds an array in an element update. A statement (t = e)[i] = t[i] op x
 * becomes e[i] = e[i] op x when t is not used anywhere else. Within the same match, a temporary
 * index variable that is assigned under casts in the target index is removed in the same way.
 * TransformBlockStatement makes these checks on each direct statement of the block before the base
 * transform runs, and IsSimpleExpression and IsAtomicExpression decide which operands qualify.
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
		private class ArrayIndexerExpressionOptimizer : ContextTransformer
		{
			public override IStatement TransformBlockStatement(IBlockStatement value)
			{
				// The member is cast to a method declaration because the usage check for both
				// temporaries takes it as an argument.
				IMethodDeclaration method = (IMethodDeclaration) MemberDeclaration;
				for (int i = 0; i < value.Statements.Count; i++)
				{
					IExpressionStatement expressionStatement = Helper.UnlabeledStatement(value, i) as IExpressionStatement;
					if (expressionStatement != null)
					{
						IAssignExpression assignExpression = expressionStatement.Expression as IAssignExpression;
						if (assignExpression != null)
						{
							IArrayIndexerExpression targetIndex = assignExpression.Target as IArrayIndexerExpression;
							IBinaryExpression binaryExpression = assignExpression.Expression as IBinaryExpression;
							// The assigned value must be a binary expression whose left operand is
							// a single-index element read and whose right operand passes
							// IsAtomicExpression.
							if (targetIndex != null && targetIndex.Indices.Count == 1 && binaryExpression != null)
							{
								IArrayIndexerExpression left = binaryExpression.Left as IArrayIndexerExpression;
								if (left != null && left.Indices.Count == 1 && IsAtomicExpression(binaryExpression.Right))
								{
									// The array being written must be the inline assignment t = e,
									// where e is a variable, argument or field reference and t is
									// the same variable that the right side indexes.
									IAssignExpression leftAssign = targetIndex.Target as IAssignExpression;
									if (leftAssign != null && IsSimpleExpression(leftAssign.Expression))
									{
										IVariableReferenceExpression variableReference = leftAssign.Target as IVariableReferenceExpression;
										if (variableReference != null && variableReference.Equals(left.Target))
										{
											// The two references to t in the statement are its
											// assignment and the read. If there are exactly two
											// and VariableReferenceUsage.IsUsed also returns
											// false, both array operands become e. Example: (t =
											// arr)[k] = t[k] + 1 gives arr[k] = arr[k] + 1.
											UtilityVisitors.VariableReferenceCounter counter = new UtilityVisitors.VariableReferenceCounter();
											counter.VisitStatement(expressionStatement);
											int references = counter.GetVariableReferenceCount(variableReference.Variable.Resolve());
											if (references == 2 && !UtilityVisitors.VariableReferenceUsage.IsUsed(variableReference.Variable.Resolve(), expressionStatement, method))
											{
												// After this step both indexers share the same node
												// e.
												targetIndex.Target = leftAssign.Expression;
												left.Target = leftAssign.Expression;

												// The target index is either the index assignment
												// itself or that assignment under a cast to the
												// ReadFragment90410Len10 type.
												IAssignExpression indexAssignExpression = targetIndex.Indices[0] as IAssignExpression;
												if (indexAssignExpression == null)
												{
													ICastExpression indexCastExpression = targetIndex.Indices[0] as ICastExpression;
													if (indexCastExpression != null && Helper.IsType(indexCastExpression.TargetType, StringTable2.TextAt448Len12(), StringTable2.ReadFragment90410Len10()))
														indexAssignExpression = indexCastExpression.Expression as IAssignExpression;
												}

												// The index rewrite needs three things. The read
												// index must be a ReadFragment90410Len10 cast of an
												// index variable j of the TextAt80446Len12 type. The
												// variable j must be assigned a TextAt80446Len12
												// cast of a simple expression k whose type is the
												// ReadFragment90410Len10 type. Finally, j must pass
												// the same two-reference and usage test as t.
												// Example: (t = arr)[(j = (U)k)] = t[(V)j] + 1 ends
												// as arr[k] = arr[k] + 1.
												ICastExpression leftIndexCastExpression = left.Indices[0] as ICastExpression;
												if (leftIndexCastExpression != null && indexAssignExpression != null && Helper.IsType(leftIndexCastExpression.TargetType, StringTable2.TextAt448Len12(), StringTable2.ReadFragment90410Len10()))
												{
													IVariableReferenceExpression indexVariable = indexAssignExpression.Target as IVariableReferenceExpression;
													if (indexVariable != null && Helper.IsType(indexVariable.Variable.Resolve().VariableType, StringTable2.TextAt448Len12(), StringTable2.TextAt80446Len12()) &&
															indexVariable.Equals(leftIndexCastExpression.Expression))
													{
														ICastExpression indexValueExpression = indexAssignExpression.Expression as ICastExpression;
														if (indexValueExpression != null && Helper.IsType(indexValueExpression.TargetType, StringTable2.TextAt448Len12(), StringTable2.TextAt80446Len12()) &&
															Helper.IsType(Helper.GetExpressionType(indexValueExpression.Expression, TypeDeclaration), StringTable2.TextAt448Len12(), StringTable2.ReadFragment90410Len10()) &&
															IsSimpleExpression(indexValueExpression.Expression))
														{
															UtilityVisitors.VariableReferenceCounter counter2 = new UtilityVisitors.VariableReferenceCounter();
															counter2.VisitStatement(expressionStatement);
															int references2 = counter2.GetVariableReferenceCount(indexVariable.Variable.Resolve());
															if (references2 == 2 && !UtilityVisitors.VariableReferenceUsage.IsUsed(indexVariable.Variable.Resolve(), expressionStatement, method))
															{
																targetIndex.Indices[0] = indexValueExpression.Expression;
																left.Indices[0] = indexValueExpression.Expression;
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}

				return base.TransformBlockStatement(value);
			}

			/// <summary>
			/// Returns true only for variable, argument and field references.
			/// </summary>
			private static bool IsSimpleExpression(IExpression expression)
			{
				IVariableReferenceExpression variableReferenceExpression = expression as IVariableReferenceExpression;
				if (variableReferenceExpression != null)
					return true;

				IArgumentReferenceExpression argumentReferenceExpression = expression as IArgumentReferenceExpression;
				if (argumentReferenceExpression != null)
					return true;

				IFieldReferenceExpression fieldReferenceExpression = expression as IFieldReferenceExpression;
				if (fieldReferenceExpression != null)
					return true;

				return false;
			}

			/// <summary>
			/// Checks recursively. Simple expressions and literals qualify, a binary expression
			/// qualifies when both operands do, and an array indexer qualifies when its target and
			/// every index do. Example: a[i] + 1 qualifies, but f() + 1 does not.
			/// </summary>
			private static bool IsAtomicExpression(IExpression expression)
			{
				if (IsSimpleExpression(expression))
					return true;

				ILiteralExpression literalExpression = expression as ILiteralExpression;
				if (literalExpression != null)
					return true;

				IBinaryExpression binaryExpression = expression as IBinaryExpression;
				if (binaryExpression != null)
					if (IsAtomicExpression(binaryExpression.Left) && IsAtomicExpression(binaryExpression.Right))
						return true;

				IArrayIndexerExpression arrayIndexerExpression = expression as IArrayIndexerExpression;
				if (arrayIndexerExpression != null)
					if (IsAtomicExpression(arrayIndexerExpression.Target))
					{
						for (int i = 0; i < arrayIndexerExpression.Indices.Count; i++)
							if (!IsAtomicExpression(arrayIndexerExpression.Indices[i]))
								return false;

						return true;
					}

				return false;
			}
		}
	}
}

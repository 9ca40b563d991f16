/*
 * Folds statements that follow an object creation into that creation's initializer, working on
 * each block's direct statements. The first pass turns property and field assignments on the new
 * variable into member initializers. The second pass appends the single argument of each matching
 * method call on a variable whose type Helper reports as a generic collection. Each pass takes
 * only the unbroken run of matching statements right after the creation and stops at the first
 * statement that does not match. Taken statements are removed before the base transform runs.
 */
using System;

using Reflector.CodeModel;
using Reflector.CodeModel.Visitor;
using Reflector.CodeModel.Memory;

using App.Resources;

namespace Reflector.Disassembler
{
	internal partial class Optimizer : Transformer
	{
		private class ObjectCreateInitializerExpressionOptimizer : ContextTransformer
		{
			public override IStatement TransformBlockStatement(IBlockStatement value)
			{
				for(int i = 0; i < value.Statements.Count; i++)
				{
					IExpressionStatement statement = value.Statements[i] as IExpressionStatement;
					if (statement != null)
					{
						IAssignExpression assign = statement.Expression as IAssignExpression;
						if (assign != null)
						{
							IVariableReferenceExpression variable = assign.Target as IVariableReferenceExpression;
							IObjectCreateExpression objCreateExpression = assign.Expression as IObjectCreateExpression;
							if (variable != null && objCreateExpression != null)
							{
								// Every v = new T(...) gets an initializer block here, even when
								// no assignment follows it; an existing block is appended to.
								if (objCreateExpression.Initializer == null)
								{
									objCreateExpression.Initializer = new BlockExpression();
									objCreateExpression.Initializer.IlOffset = -2;
								}
								// Example: v = new T(); v.A = 1; v.B = 2; f(); ends as v = new T()
								// with member initializers A = 1 and B = 2, followed by f().
								for(int j = i + 1; j < value.Statements.Count; j++)
								{
									bool match = false;

									IExpressionStatement nextStatement = value.Statements[j] as IExpressionStatement;
									if (nextStatement != null)
									{
										IAssignExpression nextAssign = nextStatement.Expression as IAssignExpression;
										if (nextAssign != null)
										{
											IPropertyReferenceExpression propertyReference = nextAssign.Target as IPropertyReferenceExpression;
											if (propertyReference != null && variable.Equals(propertyReference.Target))
											{
												IMemberInitializerExpression memberInit = new MemberInitializerExpression();
												memberInit.Member = propertyReference.Property;
												memberInit.Value = nextAssign.Expression;
												memberInit.IlOffset = -2;

												objCreateExpression.Initializer.Expressions.Add(memberInit);
												// After RemoveAt the next statement moves into slot
												// j, so j is stepped back so that the loop examines
												// that statement next.
												value.Statements.RemoveAt(j);
												j--;
												match = true;
											}
											else
											{
												IFieldReferenceExpression fieldReference = nextAssign.Target as IFieldReferenceExpression;
												if (fieldReference != null && variable.Equals(fieldReference.Target))
												{
													IMemberInitializerExpression memberInit = new MemberInitializerExpression();
													memberInit.Member = fieldReference.Field;
													memberInit.Value = nextAssign.Expression;
													memberInit.IlOffset = -2;

													objCreateExpression.Initializer.Expressions.Add(memberInit);
													value.Statements.RemoveAt(j);
													j--;
													match = true;
												}
											}
										}
									}
									if (!match)
										break;
								}
							}
						}
					}
				}

				// The bound stops one short of the end because a creation needs a following
				// statement to fold. This pass runs after the first one, so element entries come
				// after any member initializers in the same block.
				for(int i = 0; i < value.Statements.Count - 1; i++)
				{
					IExpressionStatement statement = value.Statements[i] as IExpressionStatement;
					if (statement != null)
					{
						IAssignExpression assign = statement.Expression as IAssignExpression;
						if (assign != null)
						{
							IVariableReferenceExpression variable = assign.Target as IVariableReferenceExpression;
							IObjectCreateExpression objCreateExpression = assign.Expression as IObjectCreateExpression;
							if (variable != null && objCreateExpression != null)
							{
								for(int j = i + 1; j < value.Statements.Count; j++)
								{
									bool match = false;

									IExpressionStatement nextStatement = value.Statements[j] as IExpressionStatement;
									if (nextStatement != null)
									{
										IMethodInvokeExpression methodInvoke = nextStatement.Expression as IMethodInvokeExpression;
										if (methodInvoke != null && methodInvoke.Arguments.Count == 1)
										{
											IMethodReferenceExpression propertyReference = methodInvoke.Method as IMethodReferenceExpression;
											// A call matches when it has exactly one argument, is
											// made on the same variable and has the name given by
											// StringTable2.ReadSegment1994x6. The variable's
											// declared type must also have a GenericType that
											// Helper reports as a generic collection. Example: v =
											// new L(); v.M(1); v.M(2); gives an initializer
											// holding 1 and 2.
											if (propertyReference != null && variable.Equals(propertyReference.Target) && propertyReference.Method.Name == StringTable2.ReadSegment1994x6())
											{
												ITypeReference type = variable.Variable.Resolve().VariableType as ITypeReference;
												if (type != null && Helper.IsGenericCollectionType(type.GenericType))
												{
													if (objCreateExpression.Initializer == null)
													{
														objCreateExpression.Initializer = new BlockExpression();
														objCreateExpression.Initializer.IlOffset = -2;
													}
													objCreateExpression.Initializer.Expressions.Add(methodInvoke.Arguments[0]);

													value.Statements.RemoveAt(j);
													j--;
													match = true;
												}
											}
										}
									}
									if (!match)
										break;
								}
							}
						}
					}
				}

				return base.TransformBlockStatement(value);
			}
		}
	}
}

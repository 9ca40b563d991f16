/*
 * Moves a constructor's chained call out of its body. In a constructor, the first direct statement
 * that invokes a method named by StringTable2.ReadFragment74750Len10 on base or this becomes the
 * constructor's Initializer and is removed from the block.
 */
using Reflector.CodeModel;
using Reflector.CodeModel.Visitor;
using Reflector.CodeModel.Memory;

using App.Resources;

namespace Reflector.Disassembler
{
	internal partial class Optimizer : Transformer
	{
		private class ConstructorInitializerOptimizer : ContextTransformer
		{
			public override IStatement TransformBlockStatement(IBlockStatement statement)
			{
				// For any member that is not a constructor, the block is returned as it is.
				IConstructorDeclaration constructorDeclaration = MemberDeclaration as IConstructorDeclaration;
				if (constructorDeclaration != null)
				{
					for (int i = 0; i < statement.Statements.Count; ++i)
					{
						IExpressionStatement expressionStatement = statement.Statements[i] as IExpressionStatement;
						if (expressionStatement != null)
						{
							IMethodInvokeExpression methodInvokeExpression = expressionStatement.Expression as IMethodInvokeExpression;
							if (methodInvokeExpression != null)
							{
								IMethodReferenceExpression methodReferenceExpression = methodInvokeExpression.Method as IMethodReferenceExpression;
								if (methodReferenceExpression != null)
								{
									IMethodReference methodReference = methodReferenceExpression.Method;
									if (methodReference.Name == StringTable2.ReadFragment74750Len10())
									{
										IBaseReferenceExpression baseReferenceExpression = methodReferenceExpression.Target as IBaseReferenceExpression;
										if (baseReferenceExpression != null)
										{
											constructorDeclaration.Initializer = methodInvokeExpression;
											// Because the statement is removed and the method
											// returns at once, only the first matching call is
											// moved. Any later matching calls stay in the body,
											// and the block is returned without the base
											// transform.
											statement.Statements.RemoveAt(i);
											return statement;
										}
										else
										{
											IThisReferenceExpression thisReferenceExpression = methodReferenceExpression.Target as IThisReferenceExpression;
											if (thisReferenceExpression != null)
											{
												constructorDeclaration.Initializer = methodInvokeExpression;
												statement.Statements.RemoveAt(i);
												return statement;
											}
										}
									}
								}
							}
						}
					}
				}

				return statement;
			}
		}
	}
}

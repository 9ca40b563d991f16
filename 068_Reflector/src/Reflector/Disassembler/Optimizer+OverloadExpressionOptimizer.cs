/*
 * Helper methods for overload handling: one decides whether any argument of a call could select a
 * different overload, one collects the other methods on the declaring type that could compete with
 * the called method, and one lists a single parameter's type across those overloads. The overload
 * list contains only methods with the same name, the same parameter count and the same generic
 * argument count as the call, so each entry can be indexed by any parameter position of the call.
 */
using System;
using System.Collections.Generic;
using App.Resources;
using Reflector.CodeModel;

namespace Reflector.Disassembler
{
	partial class Optimizer
	{
		private partial class OverloadExpressionOptimizer : ContextTransformer
		{
			private bool IsCheckRequired(IExpressionCollection value, IMethodReference methodReference)
			{
				// Iterates over the method's parameters and indexes the arguments by the same
				// position, so value must hold at least as many expressions as there are
				// parameters; the first argument needing a check ends the loop.
				for (int i = 0; i < methodReference.Parameters.Count; i++)
				{
					if (this.IsCheckRequired(value[i], methodReference.Parameters[i].ParameterType))
					{
						return true;
					}
				}

				return false;
			}

			private bool IsCheckRequired(IExpression value, IType parameterType)
			{
				ILiteralExpression literalExpression = value as ILiteralExpression;
				if (literalExpression != null)
				{
					// A null literal always needs a check, since it fits any reference-typed
					// overload.
					if (literalExpression.Value == null)
						return true;

					// A numeric literal needs a check unless the parameter's type is the pair with
					// ReadFragment90410Len10.
					if (!Helper.IsType(parameterType, StringTable2.TextAt448Len12(), StringTable2.ReadFragment90410Len10()) && Helper.IsNumberType(parameterType))
						return true;
				}

				IBinaryExpression binaryExpression = value as IBinaryExpression;
				// Any binary expression passed to a numeric parameter needs a check, whatever its
				// operands.
				if ((binaryExpression != null) && Helper.IsNumberType(parameterType))
					return true;

				// Without a current type declaration the expression type cannot be worked out, so
				// this last test is skipped and false is returned.
				if (this.TypeDeclaration != null)
				{
					IType expressionType = Helper.GetExpressionType(value, this.TypeDeclaration);
					if ((expressionType != null) && !expressionType.Equals(parameterType))
						return true;
				}

				return false;
			}

			private static IType[] GetParameterTypeOverloadList(IMethodDeclaration[] value, int parameterIndex)
			{
				IType[] result = new IType[value.Length];
				for (int i = 0; i < value.Length; i++)
				{
					// Takes a column: parameter parameterIndex's type from each overload, in array
					// order; every overload needs more than parameterIndex parameters.
					result[i] = value[i].Parameters[parameterIndex].ParameterType;
				}
				return result;
			}

			private static IMethodDeclaration[] GetMethodDeclarationOverloadList(IMethodReference methodReference)
			{
				// Overloads are looked up from the generic method definition rather than a
				// constructed instance.
				if (methodReference.GenericMethod != null)
					methodReference = methodReference.GenericMethod;

				ITypeReference typeReference = methodReference.DeclaringType as ITypeReference;
				if (typeReference != null)
				{
					ITypeDeclaration typeDeclaration = typeReference.Resolve();
					if (typeDeclaration != null)
					{
						List<IMethodDeclaration> result = new List<IMethodDeclaration>();
						for (int i = 0; i < typeDeclaration.Methods.Count; i++)
						{
							IMethodDeclaration methodDeclaration = typeDeclaration.Methods[i];
							if ((methodDeclaration.Name == methodReference.Name) &&
								(methodDeclaration.Parameters.Count == methodReference.Parameters.Count) &&
								(methodDeclaration.GenericArguments.Count == methodReference.GenericArguments.Count))
							{
								// A candidate is added only if at least one parameter type
								// differs, so the called method, whose types match exactly, is
								// excluded; the break adds each candidate once.
								for (int j = 0; j < methodReference.Parameters.Count; j++)
								{
									if (!methodDeclaration.Parameters[j].ParameterType.Equals(methodReference.Parameters[j].ParameterType))
									{
										result.Add(methodDeclaration);
										break;
									}
								}
							}
						}

						if (result.Count > 0)
						{
							IMethodDeclaration[] declarations = new IMethodDeclaration[result.Count];
							result.CopyTo(declarations, 0);
							return declarations;
						}
					}
				}

				// An unresolved declaring type or no competing overloads both give an empty array,
				// never null.
				return new IMethodDeclaration[0];
			}
		}
	}
}

/*
 * Rewrites a call as an object creation when the method's name matches
 * StringTable2.ReadFragment74750Len10 and the target is neither this nor base. The call becomes an
 * assignment of a new object to that target. Example: x.M(1, 2), where M is such a method declared
 * on D, becomes x = new D(1, 2).
 */
using System;
using System.Collections.Generic;

using Reflector.CodeModel;
using Reflector.CodeModel.Visitor;
using Reflector.CodeModel.Memory;

using App.Resources;

using UtilityVisitors = Reflector.Disassembler.Optimizer.UtilityVisitors;

namespace Reflector.Disassembler
{
	internal partial class Optimizer : Transformer
	{
		private class ExpressionStatementOptimizer : Transformer
		{
			public override IStatement TransformExpressionStatement(IExpressionStatement value)
			{
                // check for object initializations
				IMethodInvokeExpression methodInvokeExpression = value.Expression as IMethodInvokeExpression;
				if (methodInvokeExpression != null)
				{
					IMethodReferenceExpression methodReferenceExpression = methodInvokeExpression.Method as IMethodReferenceExpression;
					if (methodReferenceExpression != null)
					{
						IThisReferenceExpression thisReferenceExpression = methodReferenceExpression.Target as IThisReferenceExpression;
						IBaseReferenceExpression baseReferenceExpression = methodReferenceExpression.Target as IBaseReferenceExpression;
						if (thisReferenceExpression == null && baseReferenceExpression == null)
						{
							IMethodReference methodReference = methodReferenceExpression.Method;
							if (methodReference.Name == StringTable2.ReadFragment74750Len10())
							{
								IObjectCreateExpression objectCreateExpression = new ObjectCreateExpression();
								objectCreateExpression.Type = methodReference.DeclaringType;
								objectCreateExpression.Constructor = methodReference;
								// The object creation keeps the call's arguments and IlOffset. The
								// new statement goes through TransformStatement again, and its
								// expression is now an assignment, so this rule does not match it
								// a second time.
								objectCreateExpression.Arguments.AddRange(methodInvokeExpression.Arguments);
								objectCreateExpression.IlOffset = value.IlOffset;

								IAssignExpression assignExpression = new AssignExpression();
								assignExpression.Target = methodReferenceExpression.Target;
								assignExpression.Expression = objectCreateExpression;
								assignExpression.IlOffset = -2;

								IExpressionStatement expressionStatement = new ExpressionStatement();
								expressionStatement.Expression = assignExpression;

								return this.TransformStatement(expressionStatement);
							}
						}
					}
				}

                // pass through
				return base.TransformExpressionStatement(value);
			}
		}
	}
}

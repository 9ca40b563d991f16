using System;
using System.Collections;
using App.Resources;
using Reflector.CodeModel;
using Reflector.CodeModel.Memory;
using Reflector.CodeModel.Visitor;

namespace Reflector.Disassembler
{
	internal partial class Optimizer : Transformer
	{
		#region FixedStatementOptimizer class

		private partial class FixedStatementOptimizer : ContextTransformer
		{
			private readonly ArrayList variableStatements = new ArrayList();

			#region RemoveIntPtrOptimizer class

			/// <summary>
			/// Replaces a cast with a bare reference to the tracked variable, but only when the
			/// cast's target matches the type named by the two StringTable2 strings and its operand
			/// resolves to that exact declaration; every other cast goes to the base transform.
			/// </summary>
			private class RemoveIntPtrOptimizer : Transformer
			{
				private readonly IVariableDeclaration variable;

				public RemoveIntPtrOptimizer(IVariableDeclaration variable)
				{
					this.variable = variable;
				}

				#region Transformer Members

				public override IExpression TransformCastExpression(ICastExpression expression)
				{
					if (Helper.IsType(expression.TargetType, StringTable2.TextAt448Len12(), StringTable2.TextAt80446Len12()))
					{
						IVariableReferenceExpression variableReference = expression.Expression as IVariableReferenceExpression;
						if (variableReference != null)
							if (variableReference.Variable.Resolve() == variable)
								return variableReference;
					}

					return base.TransformCastExpression(expression);
				}

				#endregion
			}

			#endregion

			#region Private Members

			/// <summary>
			/// Returns null for any variable that is not pinned. A pinned reference type becomes a
			/// pointer to its element type. A pinned variable of the type named by the StringTable2
			/// pair becomes a pointer to a type looked up from the current TypeDeclaration. Any
			/// other pinned type also returns null.
			/// </summary>
			private IType DecodePinnedType(IVariableDeclaration variableDeclaration)
			{
				if (variableDeclaration.Pinned)
				{
					// Array pinning
					IReferenceType referenceType = variableDeclaration.VariableType as IReferenceType;
					if (referenceType != null)
					{
						IPointerType result = new PointerType();
						result.ElementType = referenceType.ElementType;
						return result;
					}
					else if (Helper.IsType(variableDeclaration.VariableType, StringTable2.TextAt448Len12(), StringTable2.ReadFragment22370Len12()))
					{
						IPointerType result = new PointerType();
						result.ElementType = Helper.GetType(TypeDeclaration, StringTable2.TextAt448Len12(), StringTable2.ReadFragment60404Len8());
						return result;
					}
				}

				return null;
			}

			/// <summary>
			/// The cast throws if the method body is not a block. Only top-level statements are
			/// searched, and at most one statement is removed: the first one that declares the
			/// variable, either alone or as an assignment target.
			/// </summary>
			private static void RemoveVariableDeclaration(IVariableDeclaration variableDeclaration, IMethodDeclaration methodDeclaration)
			{
				IBlockStatement bodyBlock = (IBlockStatement)methodDeclaration.Body;
				for (int statementIndex = 0; statementIndex < bodyBlock.Statements.Count; statementIndex++)
				{
					IExpressionStatement expressionStatement = bodyBlock.Statements[statementIndex] as IExpressionStatement;
					if (expressionStatement != null)
					{
						IVariableDeclarationExpression variableDeclarationExpression = expressionStatement.Expression as IVariableDeclarationExpression;
						if (variableDeclarationExpression != null)
						{
							if (variableDeclaration == variableDeclarationExpression.Variable)
							{
								// Remove this statement, cause we remove the variable. There
								// will be no expression to initialize it anyway
								bodyBlock.Statements.RemoveAt(statementIndex);
								// Stopping right after RemoveAt keeps the loop from indexing past
								// the shifted list. It also keeps the assignment check below from
								// reading a different statement.
								break;
							}
						}
					}

					IAssignExpression assignExpression = Helper.GetAssignExpression(bodyBlock.Statements[statementIndex]);
					if (assignExpression != null)
					{
						IVariableDeclarationExpression variableReferenceExpression = assignExpression.Target as IVariableDeclarationExpression;
						if (variableReferenceExpression != null)
						{
							if (variableDeclaration == variableReferenceExpression.Variable)
							{
								// Remove this statement, cause we remove the variable. There
								// will be no expression to initialize it anyway
								bodyBlock.Statements.RemoveAt(statementIndex);
								break;
							}
						}
					}
				}
			}

			#endregion
		}

		#endregion

		#region UsingStatementOptimizer class

		private class UsingStatementOptimizer : ContextTransformer
		{
			#region Transformer Members

			public override IStatement TransformBlockStatement(IBlockStatement value)
			{
				// The bound is Count - 1 because each pass also reads statement i + 1. Count is
				// read again on every pass, because a rewrite removes a statement.
				for (int statementIndex = 0; statementIndex < value.Statements.Count - 1; statementIndex++)
				{
					int statementOffset = 0;
					IAssignExpression assignExpression = Helper.GetAssignExpression(Helper.UnlabeledStatement(value, statementIndex));
					ITryCatchFinallyStatement tryCatchFinallyStatement = value.Statements[statementIndex + 1] as ITryCatchFinallyStatement;
					// The second shape, a try whose first inner statement is the assignment, is
					// tried only when neither part of the first shape matched.
					if (assignExpression == null && tryCatchFinallyStatement == null)
					{
						tryCatchFinallyStatement = Helper.UnlabeledStatement(value, statementIndex) as ITryCatchFinallyStatement;
						if (tryCatchFinallyStatement != null && tryCatchFinallyStatement.Try.Statements.Count > 0)
						{
							assignExpression = Helper.GetAssignExpression(tryCatchFinallyStatement.Try.Statements[0]);
							statementOffset = 1;
						}
					}
					if (assignExpression != null && tryCatchFinallyStatement != null)
					{
						// Only a plain try/finally qualifies: no catch clauses and an empty fault
						// block.
						if (tryCatchFinallyStatement.CatchClauses.Count == 0 && tryCatchFinallyStatement.Fault.Statements.Count == 0)
						{
							IExpression target = assignExpression.Target;
							IExpression source = assignExpression.Expression;
							// The target must declare a variable, and the finally block must be a
							// dispose handler for that target. For example, x = new T(); try {
							// A(); } finally { dispose x } becomes using (x = new T()) { A(); }.
							if (Helper.GetVariableDeclaration(target) != null && Helper.IsFinallyDisposeHandler(tryCatchFinallyStatement.Finally, target))
							{
								IUsingStatement usingStatement = new UsingStatement();
								usingStatement.Expression = assignExpression;
								usingStatement.Body = tryCatchFinallyStatement.Try;
								usingStatement.IlOffset = source.IlOffset;
								// In the second shape the assignment sits inside the try body, so
								// it is dropped there to keep it from appearing twice.
								if (statementOffset == 1)
									usingStatement.Body.Statements.RemoveAt(0);

								// Replace the current statements with a using statement
								ILabeledStatement labeled = value.Statements[statementIndex] as ILabeledStatement;
								if (labeled != null)
								{
									labeled.Statement = usingStatement;
								}
								else
								{
									// In the first shape, the try at i + 1 is removed right after
									// this assignment (see the existing comment below).
									value.Statements[statementIndex] = usingStatement;
								}

								// If we haven't got to the try statement yet, then we need to remove it.
								// Otherwise, we would process it next time through the loop and create an
								// odd nested structure
								if (statementOffset == 0)
									value.Statements.RemoveAt(statementIndex + 1);
							}
						}
					}
				}

				// Nested blocks, including the new using bodies, are rewritten by the base
				// traversal after this block's own rewrite.
				return base.TransformBlockStatement(value);
			}

			#endregion
		}

		#endregion

		#region SwitchStatementOptimizer class

		private partial class SwitchStatementOptimizer : ContextTransformer
		{
			/// <summary>
			/// Holds the table for the most recent method only. Each method transform replaces it
			/// before the base transform visits that method's body.
			/// </summary>
			private IDictionary stringTable;

			#region Transformer Members

			public override IMethodDeclaration TransformMethodDeclaration(IMethodDeclaration value)
			{
				StringTableTransformer stringTableTransformer = new StringTableTransformer();
				stringTableTransformer.TransformMethodDeclaration(value);
				stringTable = stringTableTransformer.StringTable;

				return base.TransformMethodDeclaration(value);
			}

			#endregion
		}

		#endregion
	}
}

/*
 * Nested passes of the Optimizer that rewrite a method's statement tree in place. They fold a
 * temporary assignment into the following condition, drop case-less switches on plain operands,
 * count gotos per label, rename locals that clash with fixed names, remove a goto that targets the
 * label right after its block, and strip a trailing yield break. Most passes edit a block's
 * statement list first and then call the base transformer to recurse into the children.
 */
using System;
using System.Collections;
using Reflector;
using Reflector.CodeModel;
using Reflector.Disassembler;

namespace Reflector.Disassembler
{
	partial class Optimizer : Reflector.CodeModel.Visitor.Transformer
	{
		private partial class StatementExpressionOptimizer : Reflector.CodeModel.Visitor.Transformer
		{
			private UtilityVisitors.VariableReferenceCounter visitor = new UtilityVisitors.VariableReferenceCounter();

			/// <summary>
			/// Rewrites the pattern x = (v = e); if (v op y) into if ((x = e) op y). The inner
			/// assignment is retargeted to x and then placed as the comparison's left operand, and
			/// the condition statement takes over the first slot. The loop bound is re-read on each
			/// pass, so removing the second statement stays in range.
			/// </summary>
			public override IStatement TransformBlockStatement(IBlockStatement statement)
			{
				for (int index = 0; index < statement.Statements.Count - 1; index++)
				{
					IAssignExpression firstExpression = Helper.GetAssignExpression(Helper.UnlabeledStatement(statement, index));
					IConditionStatement secondStatement = statement.Statements[index + 1] as IConditionStatement;

					if (firstExpression == null || secondStatement == null)
						continue;

					IAssignExpression assignExpression = firstExpression.Expression as IAssignExpression;
					if (assignExpression == null)
						continue;

					IBinaryExpression binaryExpression = secondStatement.Condition as IBinaryExpression;
					if (binaryExpression == null || !binaryExpression.Left.Equals(assignExpression.Target))
						continue;

					IVariableReferenceExpression variableReferenceExpression = assignExpression.Target as IVariableReferenceExpression;
					// The fold applies only when v is a local and the counter reports exactly two
					// references to it.
					if (variableReferenceExpression == null || visitor.GetVariableReferenceCount(variableReferenceExpression.Variable.Resolve()) != 2)
						continue;

					assignExpression.Target = firstExpression.Target;
					binaryExpression.Left = firstExpression.Expression;

					// A label on the first statement is kept by wrapping the condition in it, so
					// gotos to that label still resolve.
					ILabeledStatement labeledStatement = statement.Statements[index] as ILabeledStatement;
					if (labeledStatement != null)
					{
						labeledStatement.Statement = secondStatement;
						statement.Statements.RemoveAt(index + 1);
					}
					else
					{
						statement.Statements[index] = secondStatement;
						statement.Statements.RemoveAt(index + 1);
					}
				}
				return base.TransformBlockStatement(statement);
			}
		}

		private class EmptyStatementOptimizer : Reflector.CodeModel.Visitor.Transformer
		{
			/// <summary>
			/// A case-less switch does nothing except evaluate its operand, so it is removed only
			/// when that operand is a local, an argument or a literal.
			/// </summary>
			public override IStatement TransformBlockStatement(IBlockStatement value)
			{
				for (int index = 0; index < value.Statements.Count; index++)
				{
					ISwitchStatement switchStatement = value.Statements[index] as ISwitchStatement;
					if (switchStatement != null && switchStatement.Cases.Count == 0)
					{
						IVariableReferenceExpression variableReferenceExpression = switchStatement.Expression as IVariableReferenceExpression;
						IArgumentReferenceExpression argumentReferenceExpression = switchStatement.Expression as IArgumentReferenceExpression;
						ILiteralExpression literalExpression = switchStatement.Expression as ILiteralExpression;
						if (variableReferenceExpression != null || argumentReferenceExpression != null || literalExpression != null)
						{
							value.Statements.RemoveAt(index);
							// Steps back so the statement shifted into this slot is checked too.
							index--;
						}
					}
				}
				
				return base.TransformBlockStatement(value);
			}
		}

		/// <summary>
		/// Must visit a tree before it is queried, because counts build up only in
		/// VisitGotoStatement. A label that no goto names yields 0.
		/// </summary>
		private class GotoStatementCounter : Reflector.CodeModel.Visitor.Visitor
		{
			private Hashtable table = new Hashtable();
			private int totalCount;


			public int GetGotoCount(ILabeledStatement statement)
			{
				if (!table.Contains(statement.Name))
					return 0;

				return (int) table[statement.Name];
			}

			public int GetGotoCount(string name)
			{
				if (!table.Contains(name))
					return 0;

				return (int) table[name];
			}

			public int TotalCount
			{
				get { return totalCount; }
			}

			public override void VisitGotoStatement(IGotoStatement value)
			{
				if (table.Contains(value.Name))
				{
					int count = (int) table[value.Name];
					table[value.Name] = count + 1;
				}
				else
				{
					table.Add(value.Name, 1);
				}

				totalCount++;
			}

		}

		private class VariableRenameTransformer : Reflector.CodeModel.Visitor.Transformer
		{
			ArrayList fixedNameList = new ArrayList();
			ArrayList existingNameList = new ArrayList();

			public VariableRenameTransformer(ICollection fixedVariableNames)
			{
				fixedNameList.AddRange(fixedVariableNames);
			}

			/// <summary>
			/// Before any declaration is transformed, records parameter names and every declared
			/// local name as reserved, so a new name cannot collide with one declared later in the
			/// method.
			/// </summary>
			public override IMethodDeclaration TransformMethodDeclaration(IMethodDeclaration value)
			{
				foreach (IParameterDeclaration parameter in value.Parameters)
					existingNameList.Add(parameter.Name);

				new VariableNameVisitor(existingNameList).VisitMethodDeclaration(value);

				return base.TransformMethodDeclaration(value);
			}

			public override IVariableDeclaration TransformVariableDeclaration(IVariableDeclaration value)
			{
				// Example: with fixed names {a} and existing names {p, a}, a local named a gets a
				// new name from VariableName.Create that avoids a and p. Adding the new name stops
				// a later rename from reusing it.
				if (fixedNameList.Contains(value.Name))
				{
					string[] localReservedNames = new string[fixedNameList.Count + existingNameList.Count];
					fixedNameList.CopyTo(localReservedNames, 0);
					existingNameList.CopyTo(localReservedNames, fixedNameList.Count);
					string newName = VariableName.Create(value.VariableType, localReservedNames);
					existingNameList.Add(newName);
					value.Name = newName;
				}

				return base.TransformVariableDeclaration(value);
			}

			private class VariableNameVisitor : Reflector.CodeModel.Visitor.Visitor
			{
				/// <summary>
				/// The constructor replaces this list with the caller's list, so names are added
				/// directly to the transformer's reserved list. Duplicates are skipped.
				/// </summary>
				private IList list = new ArrayList();

				public VariableNameVisitor(IList list)
				{
					this.list = list;
				}

				public override void VisitVariableDeclaration(IVariableDeclaration value)
				{
					if (!list.Contains(value.Name))
						list.Add(value.Name);

					base.VisitVariableDeclaration(value);
				}
			}
		}

		class CallingFromPreviousBlockToNextLabelOptimizer : ContextTransformer
		{
			override public IStatement TransformBlockStatement(IBlockStatement value)
			{
				if (value.Statements.Count > 0)
				{
					// Starts at 1 because each labeled statement is compared with the statement
					// before it.
					for (int i = 1; i < value.Statements.Count; i++)
					{
						ILabeledStatement statement = value.Statements[i] as ILabeledStatement;
						if (statement != null)
						{
							IBlockStatement previousBlock = value.Statements[i-1] as IBlockStatement;
							if (previousBlock != null && previousBlock.Statements.Count > 0)
							{
								IGotoStatement gotoStatement = previousBlock.Statements[previousBlock.Statements.Count - 1] as IGotoStatement;
								if (gotoStatement != null && gotoStatement.Name == statement.Name)
								{
									// The goto is removed because control falls through to this
									// label anyway.
									previousBlock.Statements.RemoveAt(previousBlock.Statements.Count - 1);
								}
							}
						}
					}
				}
				return  base.TransformBlockStatement(value);
			}
		}


		class KillTrailingYieldBreak : ContextTransformer
		{
			/// <summary>
			/// Follows only the last statement, through nested blocks, and removes a yield break
			/// found there, since ending the iterator body does the same. It does not call the base
			/// transformer, so no other part of the tree is visited.
			/// </summary>
			override public IStatement TransformBlockStatement(IBlockStatement value)
			{
				if (value.Statements.Count > 0)
				{
					int i = value.Statements.Count - 1;
					if (value.Statements[i] is IMethodYieldBreakStatement)
					{
						value.Statements.RemoveAt(i);
						return value;
					}
					else if (value.Statements[i] is IBlockStatement)
					{
						if (i == 0)
						{
							// When the nested block is the only statement, the transformed inner
							// block is returned in place of the outer one, which removes a level
							// of nesting.
							return TransformBlockStatement((IBlockStatement) value.Statements[i]);
						}
						else
						{
							value.Statements[i] = TransformBlockStatement((IBlockStatement) value.Statements[i]);
							return value;
						}
					}
				}
				return value;
			}
		}
	}
}

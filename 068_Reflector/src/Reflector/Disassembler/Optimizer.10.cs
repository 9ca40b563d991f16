namespace Reflector.Disassembler
{
	using Reflector;
	using Reflector.CodeModel;
	using Reflector.CodeModel.Memory;
	using System;
	using System.Collections;

	internal partial class Optimizer : Transformer
	{
		private partial class LiteralSwitchStatementOptimizer : ContextTransformer
		{
			private partial class LiteralConditionListOptimizer : ContextTransformer
			{
				/// <summary>
				/// Works in two passes over the block: the first replaces qualifying condition
				/// statements at this level with switch statements, and the second descends into
				/// every child with the context fields describing this block, so nested blocks can
				/// consult their nearest enclosing condition and loop.
				/// </summary>
				public override IStatement TransformBlockStatement(IBlockStatement value)
				{
					// The member is assumed to be a method; its declaration is needed by
					// VariableReferenceUsage.IsUsed in the else-branch case below.
					IMethodDeclaration methodDeclaration = (IMethodDeclaration)this.MemberDeclaration;

					for (int statementIndex = 0; statementIndex < value.Statements.Count; statementIndex++)
					{
						IConditionStatement statement = Helper.UnlabeledStatement(value, statementIndex) as IConditionStatement;
						// A condition with an empty Then has no body to become a case, so it is
						// skipped.
						if ((statement != null) && (statement.Then.Statements.Count > 0))
						{
							// Without a case variable from Helper.GetConditionCaseVariable the
							// statement is left unchanged.
							IVariableReferenceExpression variableReferenceExpression = Helper.GetConditionCaseVariable(statement.Condition, false);
							if (variableReferenceExpression != null)
							{
								IType variableType = Helper.GetExpressionType(variableReferenceExpression, this.TypeDeclaration);
								// The variable's type must be literal or enum so that case labels
								// can be constants. The enclosing condition must not use it, apart
								// from a plain variable <= literal bound. The previous sibling
								// must not use it; index -1 for the first statement is out of
								// range and counts as unused. The block must contain no break
								// statement and no goto to the loop's break label, because inside
								// a switch a break would change meaning.
								if ((Helper.IsLiteralType(variableType) || Helper.IsEnumeration(variableType)) && (!this.IsVariableUsedByParentCondition(variableReferenceExpression)) && (!Optimizer.LiteralSwitchStatementOptimizer.LiteralConditionListOptimizer.IsVariableUsedByStatement(value, statementIndex - 1, variableReferenceExpression)) && (!this.IsBodyBreakLabel(value)))
								{
									// No else branch: the condition supplies the first case, and
									// later siblings may be absorbed as further cases.
									if (statement.Else.Statements.Count == 0)
									{
										SwitchStatement switchStatement = new SwitchStatement();
										switchStatement.Expression = variableReferenceExpression;

										bool cached;
										// TranslateConditionCase sets cached; the sibling loop
										// below runs only while it stays false.
										if (Optimizer.LiteralSwitchStatementOptimizer.TranslateConditionCase(switchStatement, variableReferenceExpression, statement, true, null, out cached))
										{
											IBinaryExpression binaryExpression = statement.Condition as IBinaryExpression;
											// An || condition already yields several cases from
											// one statement, so it is replaced directly without
											// scanning siblings.
											if ((binaryExpression != null) && (binaryExpression.Operator == BinaryOperator.BooleanOr))
											{
												Helper.SetStatement(value, statementIndex, switchStatement);
											}
											else
											{
												// The index never advances, because each absorbed
												// statement is removed and the next one shifts into
												// the same slot. Scanning stops at the first
												// rejected statement, at the end of the block, or
												// when cached becomes true.
												for (int firstSearchStatementIndex = statementIndex + 1; (firstSearchStatementIndex < value.Statements.Count) && !cached; )
												{
													ILabeledStatement caseStatement = null;
													// The statement after the candidate is passed along
													// when it is labeled; for the last statement in the
													// block there is none.
													if (firstSearchStatementIndex < (value.Statements.Count - 1))
													{
														caseStatement = value.Statements[firstSearchStatementIndex + 1] as ILabeledStatement;
													}
													if (Optimizer.LiteralSwitchStatementOptimizer.TranslateConditionCase(switchStatement, variableReferenceExpression, value.Statements[firstSearchStatementIndex], true, caseStatement, out cached))
													{
														// The switch replaces the original condition only
														// once at least one sibling has been absorbed, so a
														// lone non-|| condition with no matching siblings
														// stays an if.
														value.Statements.RemoveAt(firstSearchStatementIndex);
														Helper.SetStatement(value, statementIndex, switchStatement);
													}
													else
													{
														break;
													}
												}
											}
										}
									}

									// Exactly one else statement: the whole if/else is translated
									// as a unit by the overload without the cached flag.
									if (statement.Else.Statements.Count == 1)
									{
										// The variable must not be referenced within the enclosing
										// condition statement, or within this statement when there
										// is no enclosing one, as judged by
										// VariableReferenceUsage.IsUsed; otherwise no switch is
										// built.
										bool isReferencedByParent = false;
										if (this.conditionStatement != null)
										{
											isReferencedByParent = UtilityVisitors.VariableReferenceUsage.IsUsed(variableReferenceExpression.Variable.Resolve(), this.conditionStatement, methodDeclaration);
										}
										else
										{
											isReferencedByParent = UtilityVisitors.VariableReferenceUsage.IsUsed(variableReferenceExpression.Variable.Resolve(), statement, methodDeclaration);
										}

										if (!isReferencedByParent)
										{
											SwitchStatement switchStatement = new SwitchStatement();
											switchStatement.Expression = variableReferenceExpression;
											if (Optimizer.LiteralSwitchStatementOptimizer.TranslateConditionCase(switchStatement, variableReferenceExpression, statement, true, null))
											{
												Helper.SetStatement(value, statementIndex, switchStatement);
											}
										}
									}
								}
							}
						}
					}

					// For each child, the four context fields are saved, pointed at this level,
					// and restored after recursion, so siblings and the caller always see their
					// own context.
					for (int statementIndex = 0; statementIndex < value.Statements.Count; statementIndex++)
					{
						IConditionStatement parentConditionStatement = this.conditionStatement;
						IBlockStatement parentBlockStatement = this.blockStatement;
						int parentIndex = this.index;
						string parentBreakLabel = this.breakLabel;

						IConditionStatement statement = Helper.UnlabeledStatement(value, statementIndex) as IConditionStatement;
						// Only a condition child updates the condition, block and index context;
						// for any other child, nested blocks keep the values inherited from
						// further out.
						if (statement != null)
						{
							this.conditionStatement = statement;
							this.blockStatement = value;
							this.index = statementIndex;
						}

						IWhileStatement whileStatement = Helper.UnlabeledStatement(value, statementIndex) as IWhileStatement;
						// A while loop directly followed by a labeled statement treats that label
						// as its break label; IsBodyBreakLabel uses it to detect gotos that leave
						// the loop.
						if ((whileStatement != null) && (statementIndex < (value.Statements.Count - 1)))
						{
							ILabeledStatement labeledStatement = value.Statements[statementIndex + 1] as ILabeledStatement;
							if (labeledStatement != null)
							{
								this.breakLabel = labeledStatement.Name;
							}
						}

						// The result is discarded: changes to the child are made in place.
						this.TransformStatement(value.Statements[statementIndex]);

						this.conditionStatement = parentConditionStatement;
						this.blockStatement = parentBlockStatement;
						this.index = parentIndex;
						this.breakLabel = parentBreakLabel;
					}
					return value;
				}

				/// <summary>
				/// Returns true when the enclosing condition references the variable anywhere. The
				/// one exception is a condition that is exactly variable &lt;= literal: a parent if
				/// (x &lt;= 5) still allows inner tests on x to become a switch, while a parent if
				/// (x == 5 || y) blocks it. With no enclosing condition, the result is false.
				/// </summary>
				private bool IsVariableUsedByParentCondition(IVariableReferenceExpression variable)
				{
					if (this.conditionStatement != null)
					{
						if (LiteralConditionListOptimizer.IsLessThanOrEqualLiteralComparison(this.conditionStatement.Condition, variable))
						{
							return false;
						}
						else
						{
							UtilityVisitors.VariableReferenceCounter conditionVisitor = new UtilityVisitors.VariableReferenceCounter();
							conditionVisitor.VisitExpression(this.conditionStatement.Condition);
							return conditionVisitor.GetVariableReferenceCount(variable.Variable.Resolve()) != 0;
						}
					}
					return false;
				}

				/// <summary>
				/// Inspects a single sibling, and returns false for an out-of-range index. It
				/// returns true when that sibling is an assignment that IsStringInternedConversion
				/// matches for the variable. A condition sibling is exempt if it is a variable
				/// &lt;= literal or variable &gt; literal comparison. Any other condition sibling
				/// counts as a use when the variable appears anywhere in it, including its Then and
				/// Else. Any other statement returns false.
				/// </summary>
				private static bool IsVariableUsedByStatement(IBlockStatement blockStatement, int index, IVariableReferenceExpression variable)
				{
					if ((index >= 0) && (index < blockStatement.Statements.Count))
					{
						IStatement statement = blockStatement.Statements[index];

						if (Optimizer.LiteralSwitchStatementOptimizer.IsStringInternedConversion(Helper.GetAssignExpression(statement), variable))
						{
							return true;
						}

						IConditionStatement conditionStatement = statement as IConditionStatement;
						if (conditionStatement != null)
						{
							if (LiteralConditionListOptimizer.IsLessThanOrEqualLiteralComparison(conditionStatement.Condition, variable))
							{
								return false;
							}
							if (LiteralConditionListOptimizer.IsGreatedThanComparison(conditionStatement.Condition, variable))
							{
								return false;
							}
							else
							{
								UtilityVisitors.VariableReferenceCounter conditionVisitor = new UtilityVisitors.VariableReferenceCounter();
								conditionVisitor.VisitStatement(statement);
								return conditionVisitor.GetVariableReferenceCount(variable.Variable.Resolve()) != 0;
							}
						}
					}
					return false;
				}

				/// <summary>
				/// Returns true if the block contains a goto to the current break label, or any
				/// break statement found by BreakStatementCounter; when breakLabel is null only
				/// breaks are counted.
				/// </summary>
				private bool IsBodyBreakLabel(IStatement value)
				{
					if (this.breakLabel != null)
					{
						GotoStatementCounter gotoStatementVisitor = new GotoStatementCounter();
						gotoStatementVisitor.VisitStatement(value);
						if (gotoStatementVisitor.GetGotoCount(this.breakLabel) > 0)
						{
							return true;
						}
					}
					UtilityVisitors.BreakStatementCounter breakStatementVisitor = new UtilityVisitors.BreakStatementCounter();
					breakStatementVisitor.VisitStatement(value);
					if (breakStatementVisitor.Count > 0)
					{
						return true;
					}
					return false;
				}

				/// <summary>
				/// Matches only the form variable &lt;= literal with the variable on the left;
				/// literal &gt;= variable does not match.
				/// </summary>
				private static bool IsLessThanOrEqualLiteralComparison(IExpression expression, IVariableReferenceExpression variable)
				{
					IBinaryExpression binaryExpression = expression as IBinaryExpression;
					if ((binaryExpression != null) && (binaryExpression.Operator == BinaryOperator.LessThanOrEqual) && (binaryExpression.Left.Equals(variable)) && Helper.IsLiteral(binaryExpression.Right))
					{
						return true;
					}
					return false;
				}

				/// <summary>
				/// Matches only variable &gt; literal with the variable on the left.
				/// </summary>
				private static bool IsGreatedThanComparison(IExpression expression, IVariableReferenceExpression variable)
				{
					IBinaryExpression binaryExpression = expression as IBinaryExpression;
					if ((binaryExpression != null) && (binaryExpression.Operator == BinaryOperator.GreaterThan) && (binaryExpression.Left.Equals(variable)) && Helper.IsLiteral(binaryExpression.Right))
					{
						return true;
					}
					return false;
				}
			}
		}

		/// <summary>
		/// Folds v = expr; if (v) or v = expr; if (!v) into a condition on expr when v is read
		/// nowhere else later in the traversal. For example, flag = a &gt; b; if (!flag) return;
		/// becomes if (!(a &gt; b)) return; while leaving the ! operator in place.
		/// </summary>
		private class AssignConditionStatementOptimizer : ContextTransformer
		{
			/// <summary>
			/// Candidate variable; it is cleared if the variable is reassigned before any further
			/// reference is counted.
			/// </summary>
			private IVariableDeclaration variableDeclaration = null;
			private IBlockStatement blockStatement = null;
			private int index = 0;
			/// <summary>
			/// Counts references to the candidate seen after it was recorded; the one reference in
			/// the condition itself is subtracted, so zero means the variable is read nowhere else.
			/// </summary>
			private int variableReferenceCount = 0;

			/// <summary>
			/// Each walk of the body may record one candidate; after a walk the candidate is
			/// folded, the fields are reset and the body is walked again, until a walk ends with no
			/// usable candidate.
			/// </summary>
			public override IMethodDeclaration TransformMethodDeclaration(IMethodDeclaration value)
			{
				if (value.Body != null)
				{
					do
					{
						value.Body = (IBlockStatement)this.TransformBlockStatement((IBlockStatement)value.Body);
						if ((this.blockStatement != null) && (this.variableDeclaration != null) && (this.variableReferenceCount == 0))
						{
							IAssignExpression assignExpression = Helper.GetAssignExpression(Helper.UnlabeledStatement(this.blockStatement, this.index));
							// The statement after the assignment is known to be a condition,
							// because a candidate is recorded only in that shape and folding
							// happens after the walk has finished mutating the block.
							IConditionStatement conditionStatement = this.blockStatement.Statements[this.index + 1] as IConditionStatement;
							IUnaryExpression expression = conditionStatement.Condition as IUnaryExpression;
							if (expression != null)
							{
								// A negated condition keeps its ! and only its operand is replaced
								// by the assigned expression.
								expression.Expression = assignExpression.Expression;
							}
							else
							{
								conditionStatement.Condition = assignExpression.Expression;
							}
							// If the assignment carried a label, the label is kept and now wraps
							// the condition; in both cases the separate condition at index + 1 is
							// removed.
							ILabeledStatement labeledStatement = this.blockStatement.Statements[this.index] as ILabeledStatement;
							if (labeledStatement != null)
							{
								labeledStatement.Statement = conditionStatement;
								this.blockStatement.Statements.RemoveAt(this.index + 1);
							}
							else
							{
								this.blockStatement.Statements[this.index] = conditionStatement;
								this.blockStatement.Statements.RemoveAt(this.index + 1);
							}

							this.variableDeclaration = null;
							this.blockStatement = null;
							this.index = 0;
							this.variableReferenceCount = 0;
						}
						else
						{
							break;
						}
					}
					while (true);
				}
				return value;
			}

			public override IStatement TransformBlockStatement(IBlockStatement value)
			{
				for (int statementIndex = 0; statementIndex < value.Statements.Count; statementIndex++)
				{
					value.Statements[statementIndex] = this.TransformStatement(value.Statements[statementIndex]);

					// A new candidate is considered only when none is pending and at least one
					// statement follows.
					if ((this.variableDeclaration == null) && (this.variableReferenceCount == 0) && (statementIndex <= (value.Statements.Count - 2)))
					{
						IAssignExpression assignExpression = Helper.GetAssignExpression(Helper.UnlabeledStatement(value, statementIndex));
						IConditionStatement conditionStatement = value.Statements[statementIndex + 1] as IConditionStatement;
						if ((assignExpression != null) && (conditionStatement != null))
						{
							IUnaryExpression unaryExpression = conditionStatement.Condition as IUnaryExpression;
							// The condition must be exactly the assigned target or !target; any
							// other use of the variable in the condition does not qualify.
							if (conditionStatement.Condition.Equals(assignExpression.Target) || ((unaryExpression != null) && (unaryExpression.Operator == UnaryOperator.BooleanNot) && (unaryExpression.Expression.Equals(assignExpression.Target))))
							{
								IVariableReferenceExpression variableReferenceExpression = assignExpression.Target as IVariableReferenceExpression;
								if (variableReferenceExpression != null)
								{
									this.variableDeclaration = variableReferenceExpression.Variable.Resolve();
									this.blockStatement = value;
									this.index = statementIndex;
									this.variableReferenceCount = 0;
									// The condition is transformed here so its references are
									// counted; the decrement discounts the condition's own
									// reference, and skipping the index stops the condition being
									// transformed a second time. Any reference in its Then or Else
									// keeps the count above zero and prevents the fold.
									value.Statements[statementIndex + 1] = this.TransformStatement(value.Statements[statementIndex + 1]);
									this.variableReferenceCount--;
									statementIndex++;
								}
							}
						}
					}
				}
				return value;
			}

			public override IExpression TransformAssignExpression(IAssignExpression value)
			{
				// Reassigning the candidate before any further reference ends tracking, which lets
				// a later assignment in the same walk become the candidate instead.
				if ((this.variableDeclaration != null) && (this.variableReferenceCount == 0))
				{
					IVariableReferenceExpression variableReferenceExpression = value.Target as IVariableReferenceExpression;
					if ((variableReferenceExpression != null) && (variableReferenceExpression.Variable.Equals(this.variableDeclaration)))
					{
						this.variableDeclaration = null;
					}
				}
				return base.TransformAssignExpression(value);
			}

			public override IVariableReference TransformVariableReference(IVariableReference value)
			{
				// Every reference equal to the candidate is counted, including those inside nested
				// blocks visited later in the walk.
				if ((this.variableDeclaration != null) && value.Equals(this.variableDeclaration))
				{
					this.variableReferenceCount++;
				}
				return base.TransformVariableReference(value);
			}
		}

		private class IfStatementOptimizer : ContextTransformer
		{
			public override IStatement TransformBlockStatement(IBlockStatement value)
			{
				// The block is handed to Translator.OptimizeConditionStatement before recursion,
				// so outer blocks are rewritten before inner ones.
				Translator.OptimizeConditionStatement(value, (IMethodDeclaration)this.MemberDeclaration);
				return base.TransformBlockStatement(value);
			}
		}

		private class DeMorganConditionStatementOptimizer : ContextTransformer
		{
			public override IStatement TransformBlockStatement(IBlockStatement value)
			{
				// Pass 1 matches if (c) { ...; jumpA } followed by jumpB, where both are branch
				// statements per Helper.IsBranchStatement and c is a negated can-cast or an && of
				// such tests. It becomes if (inverse of c) { jumpB } followed by the former Then
				// statements.
				for (int statementIndex = 0; statementIndex < (value.Statements.Count - 1); statementIndex++)
				{
					IConditionStatement conditionStatement = value.Statements[statementIndex] as IConditionStatement;
					if ((conditionStatement != null) && (conditionStatement.Then.Statements.Count > 0) && (conditionStatement.Else.Statements.Count == 0))
					{
						IStatement nextStatement = value.Statements[statementIndex + 1];
						IStatement lastStatement = conditionStatement.Then.Statements[conditionStatement.Then.Statements.Count - 1];
						if (Helper.IsBranchStatement(nextStatement) && Helper.IsBranchStatement(lastStatement) && DeMorganConditionStatementOptimizer.IsCanCastDeMorganExpression(conditionStatement.Condition))
						{
							IExpression expression = Helper.InverseBooleanExpression(conditionStatement.Condition);
							if (expression != null)
							{
								conditionStatement.Condition = expression;

								value.Statements.RemoveAt(statementIndex + 1);
								// Walking Then from last to first and inserting each statement at
								// statementIndex + 1 keeps the original order. When the index
								// drops below zero, Then is replaced by the single removed next
								// statement.
								for (int index = conditionStatement.Then.Statements.Count - 1; ; index--)
								{
									if (index < 0)
									{
										conditionStatement.Then.Statements.Clear();
										conditionStatement.Then.Statements.Add(nextStatement);
										break;
									}
									value.Statements.Insert(statementIndex + 1, conditionStatement.Then.Statements[index]);
								}
							}
						}
					}
				}

				// Pass 2 handles if/else statements with such a condition: the condition is
				// inverted and the branches are swapped, so the meaning is preserved.
				for (int index = 0; index < (value.Statements.Count - 1); index++)
				{
					IConditionStatement conditionStatement = value.Statements[index] as IConditionStatement;
					if ((conditionStatement != null) && (conditionStatement.Then.Statements.Count > 0) && (conditionStatement.Else.Statements.Count > 0) && DeMorganConditionStatementOptimizer.IsCanCastDeMorganExpression(conditionStatement.Condition))
					{
						IExpression expression = Helper.InverseBooleanExpression(conditionStatement.Condition);
						if (expression != null)
						{
							conditionStatement.Condition = expression;
							IBlockStatement temporaryStatement = conditionStatement.Then;
							conditionStatement.Then = conditionStatement.Else;
							conditionStatement.Else = temporaryStatement;
						}
					}
				}
				return base.TransformBlockStatement(value);
			}

			/// <summary>
			/// Returns true for a negated can-cast expression, or for an &amp;&amp; whose two sides
			/// both qualify recursively, such as !(a can-cast X) &amp;&amp; !(b can-cast Y); an ||
			/// or a can-cast without negation returns false.
			/// </summary>
			private static bool IsCanCastDeMorganExpression(IExpression value)
			{
				IUnaryExpression unaryExpression = value as IUnaryExpression;
				if ((unaryExpression != null) && (unaryExpression.Operator == UnaryOperator.BooleanNot))
				{
					ICanCastExpression canCastExpression = unaryExpression.Expression as ICanCastExpression;
					if (canCastExpression != null)
					{
						return true;
					}
				}

				IBinaryExpression binaryExpression = value as IBinaryExpression;
				if ((binaryExpression != null) && (binaryExpression.Operator == BinaryOperator.BooleanAnd) && DeMorganConditionStatementOptimizer.IsCanCastDeMorganExpression(binaryExpression.Left) && DeMorganConditionStatementOptimizer.IsCanCastDeMorganExpression(binaryExpression.Right))
				{
					return true;
				}

				return false;
			}
		}

		private class IfThenStatementOptimizer : ContextTransformer
		{
			/// <summary>
			/// Nesting depth of the blocks being transformed: it is raised on entry and lowered
			/// after recursion, and a value above 1 makes goto-ended branches eligible for swapping
			/// in SwapBranchInBlockStatement.
			/// </summary>
			private int level = 0;

			public override IStatement TransformBlockStatement(IBlockStatement value)
			{
				this.level++;
				// Pass 1 rewrites if (c) goto L; s1; s2; L: as if (inverse of c) { s1; s2 } L:
				// when the label found after the condition is L; moving in reverse and inserting
				// at 0 keeps the order of s1 and s2.
				for (int statementIndex = 0; statementIndex < value.Statements.Count; statementIndex++)
				{
					IConditionStatement conditionStatement = Helper.UnlabeledStatement(value, statementIndex) as ConditionStatement;
					if ((conditionStatement != null) && (conditionStatement.Then.Statements.Count == 1) && (conditionStatement.Else.Statements.Count == 0))
					{
						GotoStatement gotoStatement = conditionStatement.Then.Statements[0] as GotoStatement;
						if (gotoStatement != null)
						{
							int labelIndex = Helper.IndexOfLabelStatement(value, statementIndex + 1);
							if (labelIndex != -1)
							{
								ILabeledStatement labelStatement = (ILabeledStatement)value.Statements[labelIndex];
								if ((labelStatement != null) && (labelStatement.Name == gotoStatement.Name))
								{
									IExpression conditionExpression = Helper.InverseBooleanExpression(conditionStatement.Condition);
									if (conditionExpression != null)
									{
										conditionStatement.Condition = conditionExpression;
										conditionStatement.Then.Statements.Remove(gotoStatement);
										for (int index = labelIndex - 1; index > statementIndex; index--)
										{
											conditionStatement.Then.Statements.Insert(0, value.Statements[index]);
											value.Statements.RemoveAt(index);
										}
									}
								}
							}
						}
					}
				}

				// Pass 2: for each labeled while loop, any if (c) goto to the loop's own label
				// inside its body is replaced by an if wrapping the rest of the body.
				for (int statementIndex = 0; statementIndex < value.Statements.Count; statementIndex++)
				{
					ILabeledStatement labeledStatement = value.Statements[statementIndex] as ILabeledStatement;
					if (labeledStatement != null)
					{
						IWhileStatement cycleStatement = labeledStatement.Statement as IWhileStatement;
						if ((cycleStatement != null) && (cycleStatement.Body.Statements.Count > 0))
						{
							IfThenStatementOptimizer.ReplaceIfGoto(cycleStatement.Body, labeledStatement);
						}
					}
				}

				// Pass 3 rewrites if (a) { if (b) goto L; rest } L: as if (a && inverse of b) {
				// rest }, since rest runs only when a holds and b does not.
				for (int statementIndex = 0; statementIndex < (value.Statements.Count - 1); statementIndex++)
				{
					IConditionStatement conditionStatement = Helper.UnlabeledStatement(value, statementIndex) as ConditionStatement;
					ILabeledStatement labeledStatement = value.Statements[statementIndex + 1] as LabeledStatement;
					if ((conditionStatement != null) && (conditionStatement.Else.Statements.Count == 0) && (conditionStatement.Then.Statements.Count > 0) && (labeledStatement != null))
					{
						IConditionStatement branchStatement = conditionStatement.Then.Statements[0] as ConditionStatement;
						if ((branchStatement != null) && (branchStatement.Else.Statements.Count == 0) && (branchStatement.Then.Statements.Count == 1))
						{
							GotoStatement gotoStatement = branchStatement.Then.Statements[0] as GotoStatement;
							if ((gotoStatement != null) && (labeledStatement.Name == gotoStatement.Name))
							{
								IExpression expression = Helper.InverseBooleanExpression(branchStatement.Condition);
								if (expression != null)
								{
									BinaryExpression binaryExpression = new BinaryExpression();
									binaryExpression.Operator = BinaryOperator.BooleanAnd;
									binaryExpression.Left = conditionStatement.Condition;
									binaryExpression.Right = expression;
									binaryExpression.IlOffset = -2;

									conditionStatement.Condition = binaryExpression;
									conditionStatement.Then.Statements.RemoveAt(0);
								}
							}
						}
					}
				}

				// Pass 4 handles if (a) { ...; if (b) goto L; t1; t2 } L:. Scanning Then backwards
				// from its second-last statement, and stopping at any label, it rewrites each such
				// inner goto as if (inverse of b) { t1; t2 } and moves every later Then statement
				// into it.
				for (int statementIndex = 0; statementIndex < (value.Statements.Count - 1); statementIndex++)
				{
					ConditionStatement conditionStatement = Helper.UnlabeledStatement(value, statementIndex) as ConditionStatement;
					LabeledStatement labeledStatement = value.Statements[statementIndex + 1] as LabeledStatement;
					if ((conditionStatement != null) && (conditionStatement.Else.Statements.Count == 0) && (labeledStatement != null))
					{
						for (int innerIndex = conditionStatement.Then.Statements.Count - 2; innerIndex >= 0; innerIndex--)
						{
							if (conditionStatement.Then.Statements[innerIndex] is LabeledStatement)
							{
								break;
							}

							ConditionStatement innerStatement = conditionStatement.Then.Statements[innerIndex] as ConditionStatement;
							if ((innerStatement != null) && (innerStatement.Then.Statements.Count == 1) && (innerStatement.Else.Statements.Count == 0))
							{
								GotoStatement gotoStatement = innerStatement.Then.Statements[0] as GotoStatement;
								if ((gotoStatement != null) && (labeledStatement.Name == gotoStatement.Name))
								{
									IExpression expression = Helper.InverseBooleanExpression(innerStatement.Condition);
									if (expression != null)
									{
										innerStatement.Condition = expression;
										innerStatement.Then.Statements.Clear();
										for (int movedIndex = conditionStatement.Then.Statements.Count - 1; movedIndex > innerIndex; movedIndex--)
										{
											innerStatement.Then.Statements.Insert(0, conditionStatement.Then.Statements[movedIndex]);
											conditionStatement.Then.Statements.RemoveAt(movedIndex);
										}
									}
								}
							}
						}
					}
				}

				// The block itself is swapped only when nested, while the Then blocks of no-else
				// conditions with at least two statements are always swapped with gotos allowed.
				IfThenStatementOptimizer.SwapBranchInBlockStatement(value, this.level > 1);
				for (int statementIndex = 0; statementIndex < (value.Statements.Count - 1); statementIndex++)
				{
					IConditionStatement conditionStatement = Helper.UnlabeledStatement(value, statementIndex) as IConditionStatement;
					if ((conditionStatement != null) && (conditionStatement.Then.Statements.Count >= 2) && (conditionStatement.Else.Statements.Count == 0))
					{
						IfThenStatementOptimizer.SwapBranchInBlockStatement(conditionStatement.Then, true);
					}
				}

				// Pass 6 rewrites if (c) break; s1; s2; break; as if (inverse of c) { s1; s2 }
				// break;, and does the same for an identical goto. Returns match when both lack an
				// expression or their expressions are Equal. At least two statements must follow
				// the condition.
				for (int statementIndex = 0; statementIndex < (value.Statements.Count - 2); statementIndex++)
				{
					IConditionStatement conditionStatement = Helper.UnlabeledStatement(value, statementIndex) as IConditionStatement;
					if ((conditionStatement != null) && (conditionStatement.Then.Statements.Count == 1) && (conditionStatement.Else.Statements.Count == 0))
					{
						IBreakStatement breakStatement = conditionStatement.Then.Statements[0] as IBreakStatement;
						IGotoStatement gotoStatement = conditionStatement.Then.Statements[0] as IGotoStatement;
						IMethodReturnStatement methodReturnStatement = conditionStatement.Then.Statements[0] as IMethodReturnStatement;

						if ((breakStatement != null) || (gotoStatement != null) || (methodReturnStatement != null))
						{
							// Scanning stops at a label, or at the first jump that is not a match,
							// since statements beyond it are not reached in sequence.
							for (int internalStatementIndex = statementIndex + 1; internalStatementIndex < value.Statements.Count; internalStatementIndex++)
							{
								ILabeledStatement labeledStatement = value.Statements[internalStatementIndex] as ILabeledStatement;
								if (labeledStatement != null)
								{
									break;
								}
								if (((breakStatement != null) && (value.Statements[internalStatementIndex] is IBreakStatement)) || ((gotoStatement != null) && (value.Statements[internalStatementIndex] is IGotoStatement) && (gotoStatement.Equals(value.Statements[internalStatementIndex]))) || ((methodReturnStatement != null) && (value.Statements[internalStatementIndex] is IMethodReturnStatement) && ((methodReturnStatement.Expression == null) && (((IMethodReturnStatement)value.Statements[internalStatementIndex]).Expression == null) || methodReturnStatement.Expression.Equals(((IMethodReturnStatement)value.Statements[internalStatementIndex]).Expression))))
								{
									IExpression conditionExpression = Helper.InverseBooleanExpression(conditionStatement.Condition);
									if (conditionExpression != null)
									{
										conditionStatement.Then.Statements.Clear();
										conditionStatement.Condition = conditionExpression;
										// Only the statements strictly between the condition and
										// the matching jump move into Then; the matching jump
										// stays in the block and serves both paths.
										for (int oldIndex = internalStatementIndex - 1; oldIndex > statementIndex; oldIndex--)
										{
											conditionStatement.Then.Statements.Insert(0, value.Statements[oldIndex]);
											value.Statements.RemoveAt(oldIndex);
										}
										break;
									}
								}
								if ((value.Statements[internalStatementIndex] is IGotoStatement) || (value.Statements[internalStatementIndex] is IBreakStatement) || (value.Statements[internalStatementIndex] is IContinueStatement) || (value.Statements[internalStatementIndex] is IMethodReturnStatement))
								{
									break;
								}
							}
						}
					}
				}

				// Pass 7 rewrites if (a) { ...; if (b) goto L; break } as if (a) { ...; if
				// (inverse of b) break; goto L }, and likewise when the last statement is a
				// return, swapping the two jumps.
				for (int statementIndex = 0; statementIndex < (value.Statements.Count - 1); statementIndex++)
				{
					IConditionStatement conditionStatement = Helper.UnlabeledStatement(value, statementIndex) as IConditionStatement;
					if ((conditionStatement != null) && (conditionStatement.Then.Statements.Count >= 2) && (conditionStatement.Else.Statements.Count == 0))
					{
						int lastStatementIndex = conditionStatement.Then.Statements.Count - 1;
						IConditionStatement conditionLeftStatement = conditionStatement.Then.Statements[lastStatementIndex - 1] as IConditionStatement;
						if ((conditionLeftStatement != null) && (conditionLeftStatement.Then.Statements.Count == 1) && (conditionLeftStatement.Else.Statements.Count == 0))
						{
							IStatement leftStatement = conditionStatement.Then.Statements[lastStatementIndex];
							IStatement rightStatement = conditionLeftStatement.Then.Statements[0];
							if ((rightStatement is IGotoStatement) && ((leftStatement is IBreakStatement) || (leftStatement is IMethodReturnStatement)))
							{
								IExpression expression = Helper.InverseBooleanExpression(conditionLeftStatement.Condition);
								if (expression != null)
								{
									conditionLeftStatement.Condition = expression;
									conditionLeftStatement.Then.Statements[0] = leftStatement;
									conditionStatement.Then.Statements[lastStatementIndex] = rightStatement;
								}
							}
						}
					}
				}

				IStatement result = base.TransformBlockStatement(value);
				this.level--;
				return result;
			}

			/// <summary>
			/// In a loop body, an if (c) goto to the loop label with no label after it becomes if
			/// (inverse of c) { rest of body }. It then recurses into the last statement when that
			/// is a non-empty, no-else condition. The body must not be empty, because its last
			/// statement is read unconditionally.
			/// </summary>
			private static void ReplaceIfGoto(IBlockStatement blockStatement, ILabeledStatement labeledStatement)
			{
				for (int index = 0; index < blockStatement.Statements.Count; index++)
				{
					ConditionStatement branchStatement = Helper.UnlabeledStatement(blockStatement, index) as ConditionStatement;
					if ((branchStatement != null) && (branchStatement.Then.Statements.Count == 1) && (branchStatement.Else.Statements.Count == 0))
					{
						GotoStatement gotoStatement = branchStatement.Then.Statements[0] as GotoStatement;
						if ((gotoStatement != null) && (gotoStatement.Name.Equals(labeledStatement.Name)))
						{
							// Only when no label follows is the rest of the body moved, so no jump
							// target ends up inside the new if.
							int labeledStatementIndex = Helper.IndexOfLabelStatement(blockStatement, index + 1);
							if (labeledStatementIndex == -1)
							{
								IExpression expression = Helper.InverseBooleanExpression(branchStatement.Condition);
								if (expression != null)
								{
									branchStatement.Condition = expression;
									branchStatement.Then.Statements.Remove(gotoStatement);
									for (int labeledStatementEnumerator = blockStatement.Statements.Count - 1; labeledStatementEnumerator > index; labeledStatementEnumerator--)
									{
										branchStatement.Then.Statements.Insert(0, blockStatement.Statements[labeledStatementEnumerator]);
										blockStatement.Statements.RemoveAt(labeledStatementEnumerator);
									}
								}
							}
						}
					}
				}

				IConditionStatement lastBranchStatement = blockStatement.Statements[blockStatement.Statements.Count - 1] as IConditionStatement;
				if ((lastBranchStatement != null) && (lastBranchStatement.Then.Statements.Count > 0) && (lastBranchStatement.Else.Statements.Count == 0))
				{
					IfThenStatementOptimizer.ReplaceIfGoto(lastBranchStatement.Then, labeledStatement);
				}
			}

			/// <summary>
			/// For a block ending in return or throw, a no-else if whose Then ends in goto or
			/// return is inverted: if (c) { X; jump } rest becomes if (inverse of c) { rest } X;
			/// jump. A goto qualifies after a throw, or after a return when gotoReturnContext is
			/// set. A return qualifies only after a throw and only when the throw directly follows:
			/// if (c) { return r; } throw e; becomes if (inverse of c) { throw e; } return r;.
			/// </summary>
			private static void SwapBranchInBlockStatement(IBlockStatement value, bool gotoReturnContext)
			{
				IStatement blockLastStatement = Helper.GetLastStatement(value);
				bool isBlockReturnStatementFound = blockLastStatement is IMethodReturnStatement;
				bool isBlockThrowStatementFound = blockLastStatement is IThrowExceptionStatement;

				for (int statementIndex = 0; statementIndex < (value.Statements.Count - 1); statementIndex++)
				{
					IConditionStatement conditionStatement = Helper.UnlabeledStatement(value, statementIndex) as IConditionStatement;
					if ((conditionStatement != null) && (conditionStatement.Then.Statements.Count > 0) && (conditionStatement.Else.Statements.Count == 0))
					{
						IStatement statement = Helper.GetLastStatement(conditionStatement.Then);
						bool isReturnStatementFound = statement is IMethodReturnStatement;
						bool isGotoStatementFound = statement is IGotoStatement;
						if ((isBlockReturnStatementFound && isGotoStatementFound && gotoReturnContext) || (isBlockThrowStatementFound && isGotoStatementFound) || (isBlockThrowStatementFound && isReturnStatementFound && (statementIndex + 1) == (value.Statements.Count - 1)))
						{
							// Labels must not appear after the condition in the block or anywhere
							// in its Then, so that no jump target changes its enclosing block.
							if ((Helper.IndexOfLabelStatement(value, statementIndex + 1) == -1) && (Helper.IndexOfLabelStatement(conditionStatement.Then, 0) == -1))
							{
								IExpression expression = Helper.InverseBooleanExpression(conditionStatement.Condition);
								if (expression != null)
								{
									conditionStatement.Condition = expression;
									// Then is copied out before being cleared, because it is
									// refilled with the block's trailing statements and its old
									// contents are appended after the condition.
									ArrayList statements = new ArrayList();
									statements.AddRange(conditionStatement.Then.Statements);
									conditionStatement.Then.Statements.Clear();
									for (int index = value.Statements.Count - 1; index > statementIndex; index--)
									{
										conditionStatement.Then.Statements.Insert(0, value.Statements[index]);
										value.Statements.RemoveAt(index);
									}
									value.Statements.AddRange(statements);
								}
							}
						}
					}
				}
			}
		}
	}
}

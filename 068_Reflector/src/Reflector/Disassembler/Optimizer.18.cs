/*
 * These nested transformers rewrite a method's statement tree in place so that goto statements and
 * labels turn into structured control flow. Depending on the pattern, a goto becomes a return, a
 * break or a continue. It may also be dropped because falling through reaches the same place, or
 * replaced by the labeled run it jumps to. A separate pass adds interface casts for members
 * reached through private interface overrides, and another collapses assignments to variables
 * referenced once. Several passes edit statement collections while iterating over them. They also
 * rely on goto counts that GotoStatementCounter recomputes over the whole method.
 */
namespace Reflector.Disassembler
{
	using System;
	using System.Collections;
	using Reflector;
	using Reflector.CodeModel;
	using Reflector.CodeModel.DocumentationComments;
	using Reflector.CodeModel.Memory;
	using Reflector.CodeModel.Visitor;

	internal partial class Optimizer : Visitor.Transformer
	{
		private partial class GotoStatementOptimizer : ContextTransformer
		{
			private partial class LabeledStatementInlineTransformer : Visitor.Transformer
			{
				/// <summary>
				/// Only a goto whose name matches the held label is replaced, and it is replaced by
				/// the label's inner statement. The label keeps its name, but its Statement is set
				/// to null so the moved statement does not stay in two places.
				/// </summary>
				public override IStatement TransformGotoStatement(IGotoStatement value)
				{
					if ((this.labeledStatement != null) && (value.Name == this.labeledStatement.Name))
					{
						IStatement result = this.labeledStatement.Statement;
						this.labeledStatement.Statement = null;
						return result;
					}
					else
					{
						return base.TransformGotoStatement(value);
					}
				}
			}
		}

		/// <summary>
		/// Turns gotos whose target is a return statement into that return, so the goto disappears
		/// from the output.
		/// </summary>
		private class GotoReturnStatementOptimizer : ContextTransformer
		{
			/// <summary>
			/// There are two cases. In the first, the target label wraps a return with no value,
			/// and the goto is replaced by a fresh return with IlOffset -2. In the second, the body
			/// has more than three statements, the target is the last statement, and that statement
			/// is a labeled return. The statement before it must also be a return, so the final
			/// label is reached only by gotos. If this goto is the only one to it, the return moves
			/// into the goto's place. For example, [a, b, return x;, L: return y;] with one goto L
			/// inside a yields return y inside a.
			/// </summary>
			public override IStatement TransformGotoStatement(IGotoStatement statement)
			{
				// Both casts assume the transformer runs on a method declaration whose body is a
				// block. Anything else throws InvalidCastException.
				IMethodDeclaration methodDeclaration = (IMethodDeclaration)this.MemberDeclaration;
				IBlockStatement blockStatement = (IBlockStatement)methodDeclaration.Body;
				ILabeledStatement labeledStatement = Helper.ResolveGotoStatement(statement, blockStatement);

				if ( labeledStatement != null )
				{
					IMethodReturnStatement methodStatement = labeledStatement.Statement as IMethodReturnStatement;

					if (( methodStatement != null ) && ( methodStatement.Expression == null ))
					{
						return new MethodReturnStatement { IlOffset = -2 };
					}
				}

				if ( blockStatement.Statements.Count > 3 )
				{
					ILabeledStatement gotoStatement = Helper.ResolveGotoStatement(statement, blockStatement);
					ILabeledStatement returnStatement = blockStatement.Statements[blockStatement.Statements.Count - 1] as ILabeledStatement;

					// The two labeled statements are compared as references, so the goto must
					// resolve to exactly the final statement object.
					if (( gotoStatement != null ) && ( returnStatement != null ) && ( gotoStatement == returnStatement ))
					{
						IStatement previousStatement = Helper.UnlabeledStatement(blockStatement, blockStatement.Statements.Count - 2);
						IMethodReturnStatement methodReturnStatement = previousStatement as IMethodReturnStatement;

						if ( methodReturnStatement != null )
						{
							IMethodReturnStatement returnReturnStatement = returnStatement.Statement as IMethodReturnStatement;

							// A count of 1 across the whole method means no other goto still needs
							// the label's return once it has been moved.
							if (( returnReturnStatement != null ) && ( this.GetGotoStatementCount(returnStatement, methodDeclaration) == 1 ))
							{
								// The label is emptied rather than removed, so the block keeps its
								// shape and the return exists only at the goto's position.
								returnStatement.Statement = null;
								return returnReturnStatement;
							}
						}
					}
				}

				return statement;
			}

			/// <summary>
			/// Counts gotos over the entire method on every call. The cost therefore grows with
			/// method size for each goto examined.
			/// </summary>
			private int GetGotoStatementCount(ILabeledStatement labeledStatement, IMethodDeclaration methodDeclaration)
			{
				GotoStatementCounter gotoStatementCounter = new GotoStatementCounter();
				gotoStatementCounter.VisitMethodDeclaration(methodDeclaration);
				return gotoStatementCounter.GetGotoCount(labeledStatement);
			}
		}

		/// <summary>
		/// Removes gotos that jump to the point directly after a try, if, using, fixed or lock
		/// statement, since leaving that statement normally already arrives there.
		/// </summary>
		private class GotoBranchStatementOptimizer : Visitor.Transformer
		{
			/// <summary>
			/// The block is scanned from its end down to index 1. Statement i gives a destination
			/// name when it is a labeled statement (its own name) or a goto (its target). Falling
			/// off the end of statement i-1 reaches that destination, so gotos to it at the ends of
			/// i-1's inner blocks can be dropped. For example, [if (c) { x; goto L; } else { y; },
			/// L: z] becomes [if (c) { x; } else { y; }, L: z].
			/// </summary>
			public override IStatement TransformBlockStatement(IBlockStatement statement)
			{
				for (int i = statement.Statements.Count - 1; i >= 1; i--)
				{
					string label = null;

					ILabeledStatement labeled = statement.Statements[i] as ILabeledStatement;

					if ( labeled != null )
					{
						label = labeled.Name;
					}

					if (( label == null ) && ( statement.Statements[i] is IGotoStatement ))
					{
						IGotoStatement gotoStatement = (IGotoStatement)statement.Statements[i];
						label = gotoStatement.Name;
					}

					if ( label != null )
					{
						ITryCatchFinallyStatement tryStatement = Helper.UnlabeledStatement(statement, i - 1) as ITryCatchFinallyStatement;

						if ( tryStatement != null )
						{
							this.TransformBlockStatement(tryStatement.Try, label);
							this.TransformBlockStatement(tryStatement.Finally, label);
							this.TransformBlockStatement(tryStatement.Fault, label);

							foreach ( ICatchClause catchClause in tryStatement.CatchClauses )
							{
								this.TransformBlockStatement(catchClause.Body, label);
							}
						}

						IConditionStatement conditionStatement = Helper.UnlabeledStatement(statement, i - 1) as IConditionStatement;

						if ( conditionStatement != null )
						{
							this.TransformBlockStatement(conditionStatement.Then, label);
							this.TransformBlockStatement(conditionStatement.Else, label);
						}

						IUsingStatement usingStatement = Helper.UnlabeledStatement(statement, i - 1) as IUsingStatement;

						if ( usingStatement != null )
						{
							this.TransformBlockStatement(usingStatement.Body, label);
						}

						IFixedStatement fixedStatement = Helper.UnlabeledStatement(statement, i - 1) as IFixedStatement;

						if ( fixedStatement != null )
						{
							this.TransformBlockStatement(fixedStatement.Body, label);
						}

						ILockStatement lockStatement = Helper.UnlabeledStatement(statement, i - 1) as ILockStatement;

						if ( lockStatement != null )
						{
							this.TransformBlockStatement(lockStatement.Body, label);
						}
					}
				}

				// The base transform runs after this block has been rewritten, so nested blocks
				// get the same treatment with their own neighbouring statements.
				return base.TransformBlockStatement(statement);
			}

			/// <summary>
			/// Works on one inner block that falls through to the given label. A trailing goto to
			/// that label is removed outright. Otherwise the last statement's own inner blocks are
			/// processed, because their ends also fall through to the label. The tail of the block
			/// is then searched for an if with an empty else whose Then ends in a goto to the
			/// label.
			/// </summary>
			private void TransformBlockStatement(IBlockStatement statement, string label)
			{
				if ( statement.Statements.Count > 0 )
				{
					IStatement last = statement.Statements[statement.Statements.Count - 1];

					if ( last is IGotoStatement )
					{
						IGotoStatement gotoStatement = (IGotoStatement)last;

						if ( gotoStatement.Name == label )
						{
							// Once the trailing goto is gone, the block reaches the label by plain
							// fall-through, so there is nothing more to do.
							statement.Statements.RemoveAt(statement.Statements.Count - 1);
							return;
						}
					}

					if ( last is IConditionStatement )
					{
						IConditionStatement conditionStatement = (IConditionStatement)last;
						this.TransformBlockStatement(conditionStatement.Then, label);
						this.TransformBlockStatement(conditionStatement.Else, label);
					}

					if ( last is IUsingStatement )
					{
						IUsingStatement usingStatement = (IUsingStatement)last;
						this.TransformBlockStatement(usingStatement.Body, label);
					}

					if ( last is ILockStatement )
					{
						ILockStatement lockStatement = (ILockStatement)last;
						this.TransformBlockStatement(lockStatement.Body, label);
					}

					if ( last is IFixedStatement )
					{
						IFixedStatement fixedStatement = (IFixedStatement)last;
						this.TransformBlockStatement(fixedStatement.Body, label);
					}

					if ( last is ITryCatchFinallyStatement )
					{
						ITryCatchFinallyStatement tryStatement = (ITryCatchFinallyStatement)last;
						this.TransformBlockStatement(tryStatement.Try, label);
						this.TransformBlockStatement(tryStatement.Finally, label);
						this.TransformBlockStatement(tryStatement.Fault, label);

						foreach ( ICatchClause cachClause in tryStatement.CatchClauses )
						{
							this.TransformBlockStatement(cachClause.Body, label);
						}
					}

					// The search runs backwards and stops at the first labeled statement, so
					// statements are never moved across a label that other gotos may enter.
					for (int i = statement.Statements.Count - 1; i >= 0; i--)
					{
						IConditionStatement conditionStatement = Helper.UnlabeledStatement(statement, i) as IConditionStatement;

						if ( ( conditionStatement != null ) && ( conditionStatement.Then.Statements.Count > 0 ) && ( conditionStatement.Else.Statements.Count == 0 ) )
						{
							IGotoStatement gotoStatement = conditionStatement.Then.Statements[conditionStatement.Then.Statements.Count - 1] as IGotoStatement;

							if ( ( gotoStatement != null ) && ( gotoStatement.Name == label ) )
							{
								// For example, [if (c) { a; goto L; }, b, d] becomes [if (c) { a;
								// } else { b; d; }], and both paths then fall out to L.
								conditionStatement.Then.Statements.Remove(gotoStatement);

								// Taking statements from the end and inserting each at position 0
								// keeps them in their original order inside the else.
								for (int j = statement.Statements.Count - 1; j > i; j--)
								{
									conditionStatement.Else.Statements.Insert(0, statement.Statements[j]);
									statement.Statements.RemoveAt(j);
								}

								return;
							}
						}

						if ( statement.Statements[i] is ILabeledStatement )
						{
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Moves a labeled run of statements that ends in a control-flow statement to the single
		/// goto that targets it, repeating until a pass changes nothing that would need another
		/// pass.
		/// </summary>
		private class GotoBlockOptimizer : ContextTransformer
		{
			/// <summary>
			/// Replaces the first matching goto it meets anywhere in the method with the saved
			/// statements, then clears both fields so no further replacement happens.
			/// </summary>
			private class LabeledStatementInlineTransformer : Visitor.Transformer
			{
				private ILabeledStatement labeledStatement;
				private IStatementCollection statements;

				public LabeledStatementInlineTransformer(ILabeledStatement labeledStatement, IStatementCollection statements)
				{
					this.labeledStatement = labeledStatement;
					this.statements = statements;
				}

				public override IStatement TransformBlockStatement(IBlockStatement value)
				{
					if (( this.labeledStatement != null ) && ( this.statements != null ))
					{
						for (int i = 0; i < value.Statements.Count; i++)
						{
							IGotoStatement gotoStatement = value.Statements[i] as IGotoStatement;

							if ( ( gotoStatement != null ) && ( gotoStatement.Name == this.labeledStatement.Name ) )
							{
								// The goto is removed and the saved statements are inserted at its
								// index in reverse, which leaves them in their original order.
								value.Statements.RemoveAt(i);

								for (int j = this.statements.Count - 1; j >= 0; j--)
								{
									value.Statements.Insert(i, this.statements[j]);
								}

								this.labeledStatement = null;
								this.statements = null;

								break;
							}
						}
					}

					return base.TransformBlockStatement(value);
				}
			}

			/// <summary>
			/// A statement after a control-flow statement (return, throw, goto, continue) can only
			/// be reached by a jump. If such a statement is itself control flow and not a label, it
			/// is unreachable and is removed. If it is a label, the code scans forward for the end
			/// of its run. When the run ends in control flow and the label has one outside caller,
			/// the run is cut out and inlined at that goto.
			/// </summary>
			public override IStatement TransformBlockStatement(IBlockStatement value)
			{
				IMethodDeclaration methodDeclaration = (IMethodDeclaration)this.MemberDeclaration;
				bool loop = false;
				// labels maps a moved label's name to the target of the goto that ended its run.
				// labelsUsed holds the names of labels that received a synthesized goto.
				Hashtable labels = new Hashtable();
				Hashtable labelsUsed = new Hashtable();

				// Repeat until there is nothing else to optimize
				do
				{
					loop = false;

					for (int i = 1; i < value.Statements.Count; i++)
					{
						// If the statement is a breaking flow statement, it is a good indicator that the next label can be moved up
						if ( this.IsControlFlow(value.Statements[i - 1]) )
						{
							ILabeledStatement label = value.Statements[i] as ILabeledStatement;

							if ( label == null )
							{
								if ( this.IsControlFlow(value.Statements[i]) )
								{
									value.Statements.RemoveAt(i);
								}
							}
							else
							{
								for (int j = i; j < value.Statements.Count; j++)
								{
									if ( j != i )
									{
										ILabeledStatement otherLabel = value.Statements[j] as ILabeledStatement;

										if ( otherLabel != null )
										{
											// If a label cannot be moved up then abort
											if ( !this.HasOneCaller(label, value, i, j, methodDeclaration) )
											{
												break;
											}
											else
											{
												// An explicit goto is inserted before the inner
												// label, so the run ends in control flow and keeps
												// its fall-through behaviour once it has been moved.
												GotoStatement gotoStmt = new GotoStatement();
												gotoStmt.Name = otherLabel.Name;
												labelsUsed[otherLabel.Name] = true;
												value.Statements.Insert(j, gotoStmt);
											}
										}
									}

									bool isControlFlow = this.IsControlFlow(value.Statements[j]);

									// In a void method, a run that reaches the end of the block
									// without control flow would fall off the method. A return is
									// appended so that the run can be moved without changing what
									// happens.
									if ( !isControlFlow && j == value.Statements.Count - 1 && Helper.IsVoid(methodDeclaration.ReturnType.Type) && this.HasOneCaller(label, value, i, j, methodDeclaration) )
									{
										MethodReturnStatement returnStmt = new MethodReturnStatement();
										returnStmt.IlOffset = -2;
										value.Statements.Add(returnStmt);
										// j is advanced to the appended return, so the run
										// includes it and the move below applies.
										j++;
										isControlFlow = true;
									}

									// If this is a break flow statement and this label is only being referenced once then move the label up alongwith
									// all the statments between the label and the break statements.
									// We don't need to worry about the label for this break statement as it will be deleted when the break flow statement is evaluated.
									if ( isControlFlow && this.HasOneCaller(label, value, i, j, methodDeclaration) )
									{
										bool convertToReferenceLabel = true;

										IGotoStatement gotoStatement = value.Statements[j] as IGotoStatement;

										if ( gotoStatement != null )
										{
											string fromLabel = label.Name;
											string toLabel = gotoStatement.Name;

											// If this label was already moved with a run ending in
											// a goto to the same target, it is not moved again.
											// Without this check the do-while could keep
											// recreating the same pattern.
											if ( labels.ContainsKey(fromLabel) )
											{
												string toTestLabel = (string)labels[fromLabel];
												if ( toTestLabel == toLabel )
												{
													convertToReferenceLabel = false;
												}
												else
												{
													labels[fromLabel] = toLabel;
												}
											}
											else
											{
												labels[fromLabel] = toLabel;
											}
										}

										if ( !convertToReferenceLabel )
										{
											break;
										}

										IStatementCollection statements = new StatementCollection();

										// The run i..j, including the label itself, is taken out
										// from the end and inserted at position 0, so its order is
										// preserved.
										for (int k = j; k >= i; k--)
										{
											statements.Insert(0, value.Statements[k]);
											value.Statements.RemoveAt(k);
										}

										// The goto may sit in any nested block, so the inline pass
										// walks the whole method.
										new LabeledStatementInlineTransformer(label, statements).TransformMethodDeclaration(methodDeclaration);

										// Another full pass is requested only when the moved label
										// is not one that received a synthesized goto.
										if ( !labelsUsed.ContainsKey(label.Name) )
										{
											loop = true;
										}

										// Combined with the loop's i++, this revisits the same
										// index, which now holds the statement that followed the
										// removed run.
										i -= 1;

										break;
									}
								}
							}
						}
					}
				}
				while ( loop );

				return value;
			}

			/// <summary>
			/// Takes every goto to the label in the method and subtracts those lying inside
			/// statements startIndex..endIndex-1, which are jumps from within the run itself. For
			/// example, 3 gotos in total with 2 inside the run leaves 1, so the result is true.
			/// Note that the statement at endIndex is not subtracted.
			/// </summary>
			private bool HasOneCaller(ILabeledStatement labeledStatement, IBlockStatement blockStatement, int startIndex, int endIndex, IMethodDeclaration methodDeclaration)
			{
				GotoStatementCounter gotoStatementCounter = new GotoStatementCounter();
				gotoStatementCounter.VisitMethodDeclaration(methodDeclaration);
				int count = gotoStatementCounter.GetGotoCount(labeledStatement);

				for (int i = startIndex; i < endIndex; i++)
				{
					gotoStatementCounter = new GotoStatementCounter();
					gotoStatementCounter.VisitStatement(blockStatement.Statements[i]);
					count -= gotoStatementCounter.GetGotoCount(labeledStatement);
				}

				return (count == 1);
			}

			/// <summary>
			/// Looks through one level of label. Break statements are not counted as control flow
			/// here.
			/// </summary>
			private bool IsControlFlow(IStatement statement)
			{
				ILabeledStatement labeledStatement = statement as ILabeledStatement;

				if ( labeledStatement !=null)
				{
					statement =  labeledStatement.Statement;
				}

				if ( statement is IMethodReturnStatement )
				{
					return true;
				}

				if ( statement is IThrowExceptionStatement )
				{
					return true;
				}

				if ( statement is IGotoStatement )
				{
					return true;
				}

				if ( statement is IContinueStatement )
				{
					return true;
				}

				return false;
			}
		}

		/// <summary>
		/// When a member is referenced through an expression whose type declares a private method
		/// overriding exactly that interface member, the target is wrapped in a cast to the
		/// interface. A private method with a single override is how an explicit interface
		/// implementation appears in metadata.
		/// </summary>
		private class TargetExpressionOptimizer : ContextTransformer
		{
			public override IExpression TransformMethodReferenceExpression(IMethodReferenceExpression expression)
			{
				// The result is null when the target's type is not a type reference or cannot be
				// resolved. In that case the expression passes through unchanged.
				ITypeDeclaration typeDeclaration = this.GetTargetTypeDeclaration(expression.Target);

				if ( typeDeclaration != null )
				{
					// Only members declared on an interface qualify, because GetInterfaceType
					// returns null for classes and for unresolved types.
					ITypeReference typeReference = this.GetInterfaceType(expression.Method);

					if ( typeReference != null )
					{
						foreach ( IMethodDeclaration methodDeclaration in typeDeclaration.Methods )
						{
							// The first private method with a single override equal to the
							// referenced member triggers the cast, and the search then stops.
							if (( methodDeclaration.Visibility == MethodVisibility.Private ) && ( methodDeclaration.Overrides.Count == 1 ) && ( expression.Method.Equals(methodDeclaration.Overrides[0] ) ))
							{
								expression.Target = Helper.CreateCastExpression(typeReference, expression.Target);
								break;
							}
						}
					}
				}

				return base.TransformMethodReferenceExpression(expression);
			}

			/// <summary>
			/// Properties are matched through their accessors. When the referenced property has a
			/// getter, any getter mismatch skips to the next property before the setter is checked.
			/// The setter comparison therefore decides only for properties without a getter.
			/// </summary>
			public override IExpression TransformPropertyReferenceExpression(IPropertyReferenceExpression expression)
			{
				ITypeDeclaration typeDeclaration = this.GetTargetTypeDeclaration(expression.Target);

				if ( typeDeclaration != null )
				{
					ITypeReference typeReference = this.GetInterfaceType(expression.Property);

					if ( typeReference != null )
					{
						IPropertyDeclaration propertyDeclaration = expression.Property.Resolve();

						if ( propertyDeclaration != null )
						{
							IMethodReference getMethodReference = propertyDeclaration.GetMethod;
							IMethodReference setMethodReference = propertyDeclaration.SetMethod;

							foreach ( IPropertyDeclaration otherPropertyDeclaration in typeDeclaration.Properties )
							{
								if ( getMethodReference != null )
								{
									IMethodReference otherGetMethodReference = otherPropertyDeclaration.GetMethod;
									IMethodDeclaration otherGetMethodDeclaration = otherGetMethodReference == null ? null : otherGetMethodReference.Resolve ();

									if ( otherGetMethodDeclaration == null )
									{
										continue;
									}

									if ( otherGetMethodDeclaration.Visibility != MethodVisibility.Private )
									{
										continue;
									}

									if ( otherGetMethodDeclaration.Overrides.Count != 1)
									{
										continue;
									}

									if ( !otherGetMethodDeclaration.Overrides[0].Equals( getMethodReference ) )
									{
										continue;
									}

									expression.Target = Helper.CreateCastExpression(typeReference, expression.Target);
									break;
								}

								if ( setMethodReference != null )
								{
									IMethodReference otherSetMethodReference = otherPropertyDeclaration.SetMethod;
									IMethodDeclaration otherSetMethodDeclaration = otherSetMethodReference == null ? null : otherSetMethodReference.Resolve ();

									if ( otherSetMethodDeclaration == null )
									{
										continue;
									}

									if ( otherSetMethodDeclaration.Visibility != MethodVisibility.Private)
									{
										continue;
									}

									if ( otherSetMethodDeclaration.Overrides.Count != 1)
									{
										continue;
									}

									if ( !otherSetMethodDeclaration.Overrides[0].Equals( setMethodReference ) )
									{
										continue;
									}

									expression.Target = Helper.CreateCastExpression(typeReference, expression.Target);
									break;
								}
							}
						}
					}
				}

				return base.TransformPropertyReferenceExpression(expression);
			}

			public override IExpression TransformEventReferenceExpression(IEventReferenceExpression expression)
			{
				ITypeDeclaration typeDeclaration = this.GetTargetTypeDeclaration(expression.Target);

				if ( typeDeclaration != null )
				{
					ITypeReference typeReference = this.GetInterfaceType(expression.Event);
				}

				return base.TransformEventReferenceExpression(expression);
			}

			private ITypeDeclaration GetTargetTypeDeclaration(IExpression value)
			{
				// The target's type is computed in the context of the type currently being
				// transformed.
				ITypeReference typeReference = Helper.GetExpressionType(value, this.TypeDeclaration) as ITypeReference;

				if ( typeReference != null )
				{
					return typeReference.Resolve();
				}

				return null;
			}

			private ITypeReference GetInterfaceType(IMemberReference memberReference)
			{
				ITypeReference declaringType = memberReference.DeclaringType as ITypeReference;

				if ( declaringType != null )
				{
					ITypeDeclaration typeDeclaration = declaringType.Resolve();

					if (( typeDeclaration != null ) && ( typeDeclaration.Interface ))
					{
						return declaringType;
					}
				}

				return null;
			}
		}

		/// <summary>
		/// Holds the labels that currently mean "continue" and "break", and turns gotos to them
		/// into continue and break statements.
		/// </summary>
		private class BreakContinueStatementOptimizer : ContextTransformer
		{
			private string continueLabel;
			private string breakLabel;

			/// <summary>
			/// For each statement, a continue label is chosen from, in order, its own label name or
			/// a trailing empty label in a for, foreach or while body. The break label is the name
			/// of the next statement if it is a label, or the target of the next statement if it is
			/// a goto, since that is where leaving the loop leads. For example, while(c) { goto L2;
			/// L2: } followed by L3: x maps goto L2 to continue and goto L3 to break.
			/// </summary>
			public override IStatement TransformBlockStatement(IBlockStatement value)
			{
				for (int i = 0; i < value.Statements.Count; i++)
				{
					string continueLabel = null;
					string breakLabel = null;

					ILabeledStatement labeledStatement = value.Statements[i] as ILabeledStatement;

					if ( labeledStatement != null )
					{
						continueLabel = labeledStatement.Name;
					}

					if ( continueLabel == null )
					{
						IForStatement forStatement = value.Statements[i] as IForStatement;

						if (( forStatement != null ) && ( forStatement.Body.Statements.Count > 0 ))
						{
							ILabeledStatement forInernalLabeledStatement = Helper.GetLastStatement(forStatement.Body) as ILabeledStatement;

							if (( forInernalLabeledStatement != null ) && ( forInernalLabeledStatement.Statement == null ))
							{
								continueLabel = forInernalLabeledStatement.Name;
							}
						}
					}

					if ( continueLabel == null )
					{
						IForEachStatement forEachStatement = value.Statements[i] as IForEachStatement;

						if (( forEachStatement != null ) && ( forEachStatement.Body.Statements.Count > 0 ))
						{
							ILabeledStatement forEachInernalLabeledStatement = Helper.GetLastStatement(forEachStatement.Body) as ILabeledStatement;

							if (( forEachInernalLabeledStatement != null ) && ( forEachInernalLabeledStatement.Statement == null ))
							{
								continueLabel = forEachInernalLabeledStatement.Name;
							}
						}
					}

					if ( continueLabel == null )
					{
						IWhileStatement whileStatement = value.Statements[i] as IWhileStatement;

						if (( whileStatement != null ) && ( whileStatement.Body.Statements.Count > 0 ))
						{
							ILabeledStatement whileInernalLabeledStatement = Helper.GetLastStatement(whileStatement.Body) as ILabeledStatement;

							if (( whileInernalLabeledStatement != null ) && ( whileInernalLabeledStatement.Statement == null ))
							{
								continueLabel = whileInernalLabeledStatement.Name;
							}
						}
					}

					if ( i + 1 < value.Statements.Count )
					{
						IStatement nextStatement = value.Statements[i + 1];
						ILabeledStatement nextLabeledStatement = nextStatement as ILabeledStatement;

						if ( nextLabeledStatement != null )
						{
							breakLabel = nextLabeledStatement.Name;
						}

						if ( breakLabel == null )
						{
							IGotoStatement nextGotoStatement = nextStatement as IGotoStatement;

							if ( nextGotoStatement != null )
							{
								breakLabel = nextGotoStatement.Name;
							}
						}
					}

					IStatement statement = Helper.UnlabeledStatement(value, i);

					// Loops, switches and ifs ending in them are handled by the overload with the
					// chosen labels. Other statements are transformed with the labels already in
					// effect.
					if ( !this.TransformBlockStatement(statement, continueLabel, breakLabel) )
					{
						value.Statements[i] = this.TransformStatement(value.Statements[i]);
					}
				}

				return value;
			}

			public override IStatement TransformGotoStatement(IGotoStatement statement)
			{
				if ( this.continueLabel != null && this.continueLabel == statement.Name )
				{
					ContinueStatement continueStatement = new ContinueStatement{ IlOffset = statement.IlOffset };
					return continueStatement;
				}

				if ( this.breakLabel != null && this.breakLabel == statement.Name )
				{
					BreakStatement breakStatement = new BreakStatement{ IlOffset = statement.IlOffset };
					return breakStatement;
				}

				return base.TransformGotoStatement(statement);
			}

			/// <summary>
			/// Inside a nested switch a break leaves the switch, not the enclosing loop. The break
			/// label is therefore cleared while the switch is transformed, and restored afterwards.
			/// </summary>
			public override IStatement TransformSwitchStatement(ISwitchStatement value)
			{
				string previousBreakLabel = this.breakLabel;
				this.breakLabel = null;
				IStatement result = base.TransformSwitchStatement(value);
				this.breakLabel = previousBreakLabel;
				return result;
			}

			/// <summary>
			/// Returns true when it transformed a loop or switch body itself. For an if, it
			/// recurses into the last statement of each branch with no continue label, keeping the
			/// break label. The while and switch bodies see both labels, a do body sees only the
			/// break label, and for and foreach bodies see both again. The fields are restored on
			/// exit, so labels never leak to sibling statements.
			/// </summary>
			private bool TransformBlockStatement(IStatement statement, string continueLabel, string breakLabel)
			{
				bool flag = false;
				string previousContinueLabel = this.continueLabel;
				string previousBreakLabel = this.breakLabel;

				IConditionStatement conditionStatement = statement as IConditionStatement;

				if ( conditionStatement != null )
				{
					if ( conditionStatement.Then.Statements.Count > 0 )
					{
						flag = this.TransformBlockStatement(conditionStatement.Then.Statements[conditionStatement.Then.Statements.Count - 1], null, breakLabel);
					}

					if ( conditionStatement.Else.Statements.Count > 0 )
					{
						flag = this.TransformBlockStatement(conditionStatement.Else.Statements[conditionStatement.Else.Statements.Count - 1], null, breakLabel);
					}
				}

				this.continueLabel = continueLabel;
				this.breakLabel = breakLabel;

				IWhileStatement whileStatement = statement as IWhileStatement;

				if ( whileStatement != null )
				{
					whileStatement.Body = (IBlockStatement)this.TransformStatement(whileStatement.Body);
					flag = true;
				}

				ISwitchStatement switchStatement = statement as ISwitchStatement;

				if ( switchStatement != null )
				{
					for (int i = 0; i < switchStatement.Cases.Count; i++)
					{
						switchStatement.Cases[i] = this.TransformSwitchCase(switchStatement.Cases[i]);
					}

					flag = true;
				}

				this.breakLabel = breakLabel;
				this.continueLabel = null;

				IDoStatement doStatement = statement as IDoStatement;

				if ( doStatement != null )
				{
					doStatement.Body = (IBlockStatement)this.TransformStatement(doStatement.Body);
					flag = true;
				}

				this.continueLabel = continueLabel;

				IForStatement forStatement = statement as IForStatement;

				if ( forStatement != null )
				{
					forStatement.Body = (IBlockStatement)this.TransformStatement(forStatement.Body);
					flag = true;
				}

				IForEachStatement forEachStatement = statement as IForEachStatement;

				if ( forEachStatement != null )
				{
					forEachStatement.Body = (IBlockStatement)this.TransformStatement(forEachStatement.Body);
					flag = true;
				}

				this.continueLabel = previousContinueLabel;
				this.breakLabel = previousBreakLabel;

				return flag;
			}
		}

		/// <summary>
		/// Inside each loop body, rewrites "if (c) continue; rest" as "if (!c) { rest }" and drops
		/// a trailing continue.
		/// </summary>
		private class ContinueStatementOpimitzer : Visitor.Transformer
		{
			public override IStatement TransformForEachStatement(IForEachStatement statement)
			{
				this.ProcessBlockStatement(statement.Body);
				return base.TransformForEachStatement(statement);
			}

			public override IStatement TransformForStatement(IForStatement statement)
			{
				this.ProcessBlockStatement(statement.Body);
				return base.TransformForStatement(statement);
			}

			public override IStatement TransformWhileStatement(IWhileStatement statement)
			{
				this.ProcessBlockStatement(statement.Body);
				return base.TransformWhileStatement(statement);
			}

			public override IStatement TransformDoStatement(IDoStatement statement)
			{
				this.ProcessBlockStatement(statement.Body);
				return base.TransformDoStatement(statement);
			}

			/// <summary>
			/// The body is scanned backwards from its last statement, stopping at a label. The
			/// first if without an else whose Then is only a continue is handled, provided its
			/// condition can be inverted. For example, [a, if (c) continue;, b, d] becomes [a, if
			/// (!c) { b; d; }, continue;], and the final step removes the continue.
			/// </summary>
			private void ProcessBlockStatement(IBlockStatement statement)
			{
				if ( statement.Statements.Count >= 2 )
				{
					for (int i = statement.Statements.Count - 1; i > 0; i--)
					{
						IConditionStatement conditionStatement = Helper.UnlabeledStatement(statement, i) as IConditionStatement;

						if (( conditionStatement != null ) && ( conditionStatement.Then.Statements.Count == 1 ) && ( conditionStatement.Else.Statements.Count == 0 ))
						{
							IContinueStatement continueStatement = conditionStatement.Then.Statements[0] as IContinueStatement;

							if ( continueStatement != null )
							{
								IExpression condition = Helper.InverseBooleanExpression(conditionStatement.Condition);

								if ( condition != null )
								{
									conditionStatement.Condition = condition;
									conditionStatement.Then.Statements.Clear();

									// Statements after the if move into its Then in their original
									// order. The continue is then re-added at the end of the body.
									for (int j = statement.Statements.Count - 1; j > i; j--)
									{
										conditionStatement.Then.Statements.Insert(0, statement.Statements[j]);
										statement.Statements.RemoveAt(j);
									}

									statement.Statements.Add(continueStatement);
									break;
								}
							}
						}

						ILabeledStatement labeledStatement = statement.Statements[i] as ILabeledStatement;

						if ( labeledStatement != null )
						{
							break;
						}
					}
				}

				// A continue as the last statement of a loop body changes nothing, because the
				// body ends there anyway.
				if (statement.Statements.Count > 0)
				{
					int lastStatementIndex = statement.Statements.Count - 1;
					IContinueStatement lastContinueStatement = statement.Statements[lastStatementIndex] as IContinueStatement;

					if (lastContinueStatement != null)
					{
						statement.Statements.RemoveAt(lastStatementIndex);
					}
				}
			}
		}

		private partial class StatementExpressionOptimizer : Visitor.Transformer
		{
			/// <summary>
			/// The visitor runs over the whole method before any rewriting, so the reference counts
			/// used below describe the method as it was before this pass.
			/// </summary>
			public override IMethodDeclaration TransformMethodDeclaration(IMethodDeclaration methodDeclaration)
			{
				this.visitor.VisitMethodDeclaration(methodDeclaration);

				return base.TransformMethodDeclaration(methodDeclaration);
			}

			/// <summary>
			/// For an assignment used as a statement, only its target and value are transformed. A
			/// top-level assignment is therefore never replaced by its value, and only nested
			/// assignments can collapse.
			/// </summary>
			public override IStatement TransformExpressionStatement(IExpressionStatement value)
			{
				IAssignExpression assignExpression = value.Expression as IAssignExpression;

				if ( assignExpression != null )
				{
					assignExpression.Target = this.TransformExpression(assignExpression.Target);
					assignExpression.Expression = this.TransformExpression(assignExpression.Expression);

					return value;
				}
				else
				{
					return base.TransformExpressionStatement(value);
				}
			}

			/// <summary>
			/// An assignment nested inside another expression is replaced by its value when its
			/// variable is referenced only once and the value is not a lambda parameter. For
			/// example, x = (y = f()) with y referenced once becomes x = f().
			/// </summary>
			public override IExpression TransformAssignExpression(Reflector.CodeModel.IAssignExpression value)
			{
				IVariableReferenceExpression variableReferenceExpression = value.Target as IVariableReferenceExpression;

				if ( variableReferenceExpression != null )
				{
					IVariableDeclaration variableDeclaration = variableReferenceExpression.Variable.Resolve();

					if (( this.visitor.GetVariableReferenceCount(variableDeclaration) == 1 ) && ( ! Helper.IsLambdaParameter(value.Expression) ))
					{
						return this.TransformExpression(value.Expression);
					}
				}

				return base.TransformAssignExpression(value);
			}
		}
	}
}

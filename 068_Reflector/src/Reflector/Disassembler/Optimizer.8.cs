/*
 * Reshapes the code-model trees of methods so that goto-based branching turns into switch
 * statements with proper cases, default cases and breaks. SwitchStatementOptimizer moves labeled
 * runs of statements into the switch cases that jump to them. Its helpers read case values,
 * compare case lists, and recognise dictionary fields used to switch on a table.
 * StringTableTransformer finds the code that fills such a dictionary, keeps the key/value pairs in
 * StringTable keyed by field, and removes that code from the block. SwitchBreakOptimizer works
 * block by block: it adds default cases, drops redundant cases and hands statements before labels
 * to TranslateGotoToBreak. Both count gotos over the whole method before removing a label.
 */
#pragma warning disable 1591

using System;
using System.Collections;
using Reflector.CodeModel;
using Reflector.CodeModel.Memory;
using Reflector.CodeModel.Visitor;

namespace Reflector.Disassembler
{
	partial class Optimizer : Transformer
	{
		partial class SwitchStatementOptimizer : ContextTransformer
		{
			/// <summary>
			/// For each switch in the block, a case whose body is a single goto may receive the
			/// labeled run that the goto targets. The run starts at that label and ends at the next
			/// goto, return or throw, or at the block's end when lastLabelStatement is given. The
			/// block is edited in place, so later loops see the shortened statement list.
			/// </summary>
			void LiftSwitchCaseBlockStatement(IBlockStatement value, ILabeledStatement lastLabelStatement)
			{
				// MemberDeclaration must be a method, since goto counts are taken over the whole
				// method body.
				IMethodDeclaration method = (IMethodDeclaration)this.MemberDeclaration;

				for (int i1 = 0; i1 < value.Statements.Count; i1++)
				{
					ISwitchStatement switchStatement = Helper.UnlabeledStatement(value, i1) as ISwitchStatement;

					if (switchStatement != null)
					{
						for (int i2 = 0; i2 < switchStatement.Cases.Count; i2++)
						{
							ISwitchCase switchCase = switchStatement.Cases[i2];

							// Only cases whose body is exactly one goto are candidates; that body
							// is cleared and replaced by the code it jumps to.
							if (switchCase.Body.Statements.Count == 1)
							{
								IGotoStatement @goto = switchCase.Body.Statements[0] as IGotoStatement;

								if (@goto != null)
								{
									// The target label is searched only after the switch.
									for (int i3 = i1 + 1; i3 < value.Statements.Count; i3++)
									{
										ILabeledStatement label = value.Statements[i3] as ILabeledStatement;
										IGotoStatement prevgoto = Helper.UnlabeledStatement(value, i3 - 1) as IGotoStatement;
										IMethodReturnStatement prevreturn = Helper.UnlabeledStatement(value, i3 - 1) as IMethodReturnStatement;
										IThrowExceptionStatement prevthrow = Helper.UnlabeledStatement(value, i3 - 1) as IThrowExceptionStatement;

										// && binds tighter than ||, so the search skips on: no
										// goto, return or throw before the label, or not a label,
										// or the wrong name. Requiring a flow-ending statement
										// before the label means moving the labeled run cannot
										// change what the preceding code falls into.
										if (prevgoto == null && prevreturn == null && prevthrow == null || label == null || label.Name != @goto.Name)
											continue;

										// Scans forward from the statement after the label,
										// looking for the end of the labeled run.
										for (int i4 = i3 + 1; i4 < value.Statements.Count; i4++)
										{
											// the next label
											ILabeledStatement nextLabel = value.Statements[i4] as ILabeledStatement;

											// the statement following the switch (this may be null)
											IGotoStatement preGoto = value.Statements[i1 + 1] as IGotoStatement;
											// If the next label is the target of the goto right
											// after the switch, or of some case's final goto, then
											// the moved run must end by jumping to it. Otherwise
											// the case would lose its exit.
											if (nextLabel != null)
											{
												if (preGoto != null && preGoto.Name == nextLabel.Name || HasSwitchCaseBreak(switchStatement, nextLabel))
												{
													// check to see if the previous statement is a break
													// if not we have to add one
													IGotoStatement stmt = value.Statements[i4-1] as IGotoStatement;

													// An existing goto to nextLabel is reused. Otherwise
													// a new one is inserted at i4, so
													// value.Statements[i4] becomes that goto. It then
													// passes the label check below and ends the run at
													// the flow-ending test.
													if (stmt == null || stmt.Name != nextLabel.Name)
													{
														stmt = new GotoStatement();
														stmt.Name = nextLabel.Name;
														stmt.IlOffset = -2;
														value.Statements.Insert(i4, stmt);
													}
												}
											}

											// Reaching another label before any goto, return or
											// throw ends the search for this label without moving
											// anything.
											if (value.Statements[i4] is ILabeledStatement)
												break;

											IGotoStatement returnGoto = value.Statements[i4] as IGotoStatement;
											IMethodReturnStatement returnStatement = value.Statements[i4] as IMethodReturnStatement;
											IThrowExceptionStatement throwException = value.Statements[i4] as IThrowExceptionStatement;

											if (returnGoto != null || returnStatement != null || throwException != null)
											{
												// The label is moved only when the case's own goto
												// is the one jump to it in the whole method; other
												// jumps would lose their target.
												if (GetGotoStatementCount(label, method) == 1)
												{
													switchCase.Body.Statements.Clear();

													// A run made of a (labeled) return followed by an
													// unlabeled goto moves only the return; the goto
													// after it can never run, so both entries are
													// removed from the block.
													if (i4 - i3 == 1 && Helper.UnlabeledStatement(value, i3) is IMethodReturnStatement && value.Statements[i3 + 1] is IGotoStatement)
													{
														switchCase.Body.Statements.Insert(0, value.Statements[i3]);
														value.Statements.RemoveAt(i3);
														value.Statements.RemoveAt(i3);
														break;
													}
													else
													{
														// Moves statements i3..i4 inclusive, walking
														// backwards and inserting at 0 so their order is
														// kept. For example, i3=5 and i4=7 inserts 7, then
														// 6, then 5, giving the body [5,6,7].
														for (int i5 = i4; i5 >= i3; i5--)
														{
															switchCase.Body.Statements.Insert(0, value.Statements[i5]);
															value.Statements.RemoveAt(i5);
														}
														break;
													}
												}
											}

											// A run that reaches the block's last statement
											// without a flow-ending statement is still moved when
											// lastLabelStatement is given, and then ends in a jump
											// to that label.
											if (i4 == value.Statements.Count - 1 && lastLabelStatement != null)
											{
												if (GetGotoStatementCount(label, method) == 1)
												{
													switchCase.Body.Statements.Clear();

													for (int i5 = i4; i5 >= i3; i5--)
													{
														switchCase.Body.Statements.Insert(0, value.Statements[i5]);
														value.Statements.RemoveAt(i5);
													}
												
													IGotoStatement returnLastGotoStatement = new GotoStatement()
													{
														Name = lastLabelStatement.Name,
														IlOffset = -2
													};
	
													switchCase.Body.Statements.Add(returnLastGotoStatement);
												
													break;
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

			/// <summary>
			/// Returns true when any non-empty case ends with a goto to the given label, meaning
			/// that label serves as an exit of the switch. Empty cases are skipped.
			/// </summary>
			static bool HasSwitchCaseBreak(ISwitchStatement switchStatement, ILabeledStatement labeledStatement)
			{
				foreach (ISwitchCase switchCase in switchStatement.Cases)
				{
					if (switchCase.Body.Statements.Count > 0)
					{
						IGotoStatement @goto = Helper.GetLastStatement(switchCase.Body) as IGotoStatement;

						if (@goto != null && @goto.Name == labeledStatement.Name)
							return true;
					}
				}
				return false;
			}

			/// <summary>
			/// Walks a chain of BooleanOr expressions, rewriting Left and Right in place. Each leaf
			/// found as a key in dictionary is replaced by its mapped value; other leaves are
			/// returned unchanged. Lookup uses the expressions' Equals and GetHashCode. Example: "a
			/// || b" with {a→1} becomes "1 || b", and the same Or node is returned.
			/// </summary>
			IExpression TransformCondition(IExpression expression, IDictionary dictionary)
			{
				IBinaryExpression binaryExpression = expression as IBinaryExpression;

				if (binaryExpression != null && binaryExpression.Operator == BinaryOperator.BooleanOr)
				{
					binaryExpression.Left = TransformCondition(binaryExpression.Left, dictionary);
					binaryExpression.Right = TransformCondition(binaryExpression.Right, dictionary);
				}
				else if (dictionary.Contains(expression))
				{
					return (IExpression)dictionary[expression];
				}

				return expression;
			}

			/// <summary>
			/// Collects the right-hand values of "expression != v" tests joined by BooleanAnd. For
			/// example, x != 1 &amp;&amp; x != 2 gives [1, 2]. The result is all or nothing: if
			/// either side of an And yields nothing, the And itself yields an empty collection. So
			/// x != 1 &amp;&amp; y != 2, checked against x, gives [].
			/// </summary>
			ICollection DecodeSwitchCondition(IExpression condition, IExpression expression)
			{
				IBinaryExpression binaryExpression = condition as IBinaryExpression;
				if (binaryExpression != null)
				{
					if (binaryExpression.Operator == BinaryOperator.BooleanAnd)
					{
						ICollection switchLeft = DecodeSwitchCondition(binaryExpression.Left, expression);
						ICollection switchRight = DecodeSwitchCondition(binaryExpression.Right, expression);

						if (switchLeft.Count != 0 && switchRight.Count != 0)
						{
							ArrayList aggregation = new ArrayList();

							aggregation.AddRange(switchLeft);
							aggregation.AddRange(switchRight);

							return aggregation;
						}
					}
					if (binaryExpression.Operator == BinaryOperator.ValueInequality)
					{
						// Only the left operand is matched against expression, so "1 != x" is not
						// recognised.
						if (binaryExpression.Left.Equals(expression))
						{
							return new IExpression[] { binaryExpression.Right };
						}
					}
				}
				return new IExpression[0];
			}

			/// <summary>
			/// Returns true if any value listed in a case of switch1 also appears in a case of
			/// switch2, compared with Equals through Array.IndexOf. Any case that is not a
			/// condition case, such as a default case, also returns true. If switch1 has no cases,
			/// the result is false.
			/// </summary>
			static bool HasDuplicateCase(ISwitchStatement switch1, ISwitchStatement switch2)
			{
				for (int i1 = 0; i1 < switch1.Cases.Count; i1++)
				{
					IConditionCase conditionCase1 = switch1.Cases[i1] as IConditionCase;
					if (conditionCase1 == null)
						return true;

					for (int i2 = 0; i2 < switch2.Cases.Count; i2++)
					{
						IConditionCase conditionCase2 = switch2.Cases[i2] as IConditionCase;
						if (conditionCase2 == null)
							return true;

						IExpression[] conditionList1 = BuildConditionList(conditionCase1.Condition);
						IExpression[] conditionList2 = BuildConditionList(conditionCase2.Condition);

						for (int i = 0; i < conditionList1.Length; i++)
						{
							if (Array.IndexOf(conditionList2, conditionList1[i]) != -1)
								return true;
						}
					}
				}
				return false;
			}

			/// <summary>
			/// Returns true when every case value is comparable, has exactly the same runtime type
			/// as expression's value, and is not greater than it. Equal values pass. For example,
			/// cases 1,2,3 with literal 3 give true; with literal 2 they give false, and an int
			/// case against a long literal gives false. Any non-condition case gives false. When
			/// expression has no comparable value, the cases are not examined and the result is
			/// true.
			/// </summary>
			static bool IsConditionCaseListLessThanLiteral(ISwitchStatement switchStatement, IExpression expression)
			{
				IComparable comparable = GetComparable(expression);
				if (comparable != null){
				for (int i1 = 0; i1 < switchStatement.Cases.Count; i1++)
				{
					IConditionCase conditionCase = switchStatement.Cases[i1] as IConditionCase;
					if (conditionCase == null)
						return false;

					IExpression[] conditionList = BuildConditionList(conditionCase.Condition);
					for (int i2 = 0; i2 < conditionList.Length; i2++)
					{
						IComparable condition = GetComparable(conditionList[i2]);
						if (condition == null)
							return false;

						// types must be the same
						if (!condition.GetType().Equals(comparable.GetType()))
							return false;

						if (condition.CompareTo(comparable) > 0)
							return false;
					}
				}
				}
				return true;
			}
			/// <summary>
			/// Yields a comparable constant for a non-null literal, for an enumeration element
			/// (through its declared initializer, recursively), or for a BitwiseOr that GetValue
			/// can fold to an int. Otherwise it returns null.
			/// </summary>
			internal static IComparable GetComparable(IExpression value)
			{
				ILiteralExpression literalExpression = value as ILiteralExpression;
				if (literalExpression != null && literalExpression.Value != null)
					return literalExpression.Value as IComparable;

				
				IFieldReferenceExpression field = value as IFieldReferenceExpression;
				if (field != null && Helper.IsEnumerationElement(field))
				{
					// Reflector does not treat enumeration constants as constant fields.
					IFieldDeclaration fieldDeclaration = field.Field.Resolve();
					if (fieldDeclaration != null)
						return GetComparable(fieldDeclaration.Initializer);
				}

				IBinaryExpression binaryExpression = value as IBinaryExpression;
				if (binaryExpression != null && binaryExpression.Operator == BinaryOperator.BitwiseOr)
				{
					IComparable combination = GetValue(binaryExpression) as IComparable;
					if (combination != null)
						return combination;
				}

				return null;
			}
			/// <summary>
			/// Folds only int values: int literals, enumeration elements through their
			/// initializers, and | combinations of these. For example, elements initialised to 1
			/// and 4 combined with | give 5. If any part is not an int, the result is null.
			/// </summary>
			internal static object GetValue(IExpression expression)
			{
				IBinaryExpression binaryExpression = expression as IBinaryExpression;
				if (binaryExpression != null && binaryExpression.Operator == BinaryOperator.BitwiseOr)
				{
					object left = GetValue(binaryExpression.Left);
					object right = GetValue(binaryExpression.Right);
					if (left != null && left is int && right != null && right is int)
						return (int)left | (int)right;
				}

				ILiteralExpression literalExpression = expression as ILiteralExpression;
				if (literalExpression != null && literalExpression.Value != null)
				{
					if (literalExpression.Value is int)
						return literalExpression.Value;
				}

				IFieldReferenceExpression field = expression as IFieldReferenceExpression;
				if (field != null && Helper.IsEnumerationElement(field))
				{
					// Reflector does not treat enumeration constants as constant fields.
					IFieldDeclaration fieldDeclaration = field.Field.Resolve();
					if (fieldDeclaration != null)
						return GetValue(fieldDeclaration.Initializer);
				}

				return null;
			}

			/// <summary>
			/// Flattens a BooleanOr tree into its leaves, from left to right. For example, (1 || 2)
			/// || 3 gives [1,2,3], and any other expression gives a one-element array.
			/// </summary>
			static IExpression[] BuildConditionList(IExpression value)
			{
				IBinaryExpression binaryExpression = value as IBinaryExpression;

				if (binaryExpression != null && binaryExpression.Operator == BinaryOperator.BooleanOr)
				{
					IExpression[] leftConditionList = BuildConditionList(binaryExpression.Left);
					IExpression[] rightConditionList = BuildConditionList(binaryExpression.Right);

					IExpression[] conditionList = new IExpression[leftConditionList.Length + rightConditionList.Length];

					Array.Copy(leftConditionList, 0, conditionList, 0, leftConditionList.Length);
					Array.Copy(rightConditionList, 0, conditionList, leftConditionList.Length, rightConditionList.Length);

					return conditionList;
				}

				return new IExpression[] { value };
			}

			/// <summary>
			/// Recognises two ways of reading the switch value from a dictionary field:
			/// "switchExpression = field[tempExpression]" and "field.TryGetValue(tempExpression,
			/// out or ref switchExpression)". In both cases the field must pass
			/// IsPrivateImplementationField. It returns that field, or null.
			/// </summary>
			static IFieldReferenceExpression GetPrivateImplementationField(IExpression expression, IExpression switchExpression, IExpression tempExpression)
			{
				IAssignExpression assign = expression as IAssignExpression;

				if (assign != null && switchExpression.Equals(assign.Target))
				{
					IPropertyIndexerExpression index = assign.Expression as IPropertyIndexerExpression;
					// The indexer must take exactly one index, equal to tempExpression.
					if (index != null && index.Indices.Count == 1 && tempExpression.Equals(index.Indices[0]))
					{
						IPropertyReferenceExpression property = index.Target;
						if (property != null)
						{
							IFieldReferenceExpression field = property.Target as IFieldReferenceExpression;
							if (field != null && IsPrivateImplementationField(field.Field))
								return field;
						}
					}
				}

				IMethodInvokeExpression invoke = expression as IMethodInvokeExpression;
				if (invoke != null && invoke.Arguments.Count == 2)
				{
					IMethodReferenceExpression method = invoke.Method as IMethodReferenceExpression;
					if (method != null && method.Method.Name == "TryGetValue")
					{
						IFieldReferenceExpression field = method.Target as IFieldReferenceExpression;
						if (field != null && IsPrivateImplementationField(field.Field))
						{
							if (
								tempExpression.Equals(invoke.Arguments[0])
							)
							{
								IAddressOutExpression arg1 = invoke.Arguments[1] as IAddressOutExpression;
								if (arg1 != null && switchExpression.Equals(arg1.Expression))
									return field;

								IAddressReferenceExpression arg1b = invoke.Arguments[1] as IAddressReferenceExpression;
								if (arg1b != null && switchExpression.Equals(arg1b.Expression))
									return field;


							}
						}
					}
				}

				return null;
			}

			/// <summary>
			/// Requires all four conditions: a declaring type in the empty namespace, a type name
			/// starting with "&lt;PrivateImplementationDetails&gt;", a field name starting with
			/// "$$method0x", and a field type accepted by IsDictionaryType.
			/// </summary>
			static bool IsPrivateImplementationField(IFieldReference fieldReference)
			{
				ITypeReference declaringType = fieldReference.DeclaringType as ITypeReference;
				if (declaringType != null && declaringType.Namespace.Length == 0 && declaringType.Name.StartsWith("<PrivateImplementationDetails>") && fieldReference.Name.StartsWith("$$method0x") && IsDictionaryType(fieldReference.FieldType))
					return true;
				return false;
			}

			/// <summary>
			/// Accepts the non-generic IDictionary, or the generic IDictionary with two type
			/// arguments only when both are Int32.
			/// </summary>
			static bool IsDictionaryType(IType type)
			{
				// both generic and non-generic dictionaries
				if (Helper.IsType(type, "System.Collections", "IDictionary"))
					return true;
				if (Helper.IsType(type, "System.Collections.Generic", "IDictionary", 2))
				{
					// to match I want the types as well
					ITypeReference typeReference = (ITypeReference)type;
					if (Helper.IsType(typeReference.GenericArguments[0], "System", "Int32") && Helper.IsType(typeReference.GenericArguments[1], "System", "Int32"))
						return true;
				}
				return false;
			}

			/// <summary>
			/// Two statements branch the same way only if both are gotos to the same label or both
			/// are returns without a value. Throws, or returns with values, never match.
			/// </summary>
			static bool IsSameBranchStatement(IStatement statement1, IStatement statement2)
			{
				IGotoStatement gotoStatement1 = statement1 as IGotoStatement;
				IGotoStatement gotoStatement2 = statement2 as IGotoStatement;

				if (gotoStatement1 != null && gotoStatement2 != null && gotoStatement1.Name.Equals(gotoStatement2.Name))
					return true;


				IMethodReturnStatement methodReturnStatement1 = statement1 as IMethodReturnStatement;
				IMethodReturnStatement methodReturnStatement2 = statement2 as IMethodReturnStatement;

				if (methodReturnStatement1 != null && methodReturnStatement2 != null && methodReturnStatement1.Expression == null && methodReturnStatement2.Expression == null)
					return true;

				return false;
			}

			/// <summary>
			/// True only when every leaf of a BooleanOr chain is an int literal; the right side is
			/// checked only if the left passes.
			/// </summary>
			bool IsLiteralCondition(IExpression condition)
			{
				IBinaryExpression binaryExpression = condition as IBinaryExpression;
				if (binaryExpression != null && binaryExpression.Operator == BinaryOperator.BooleanOr)
				{
					if (IsLiteralCondition(binaryExpression.Left))
						return IsLiteralCondition(binaryExpression.Right);
					return false;
				}

				ILiteralExpression literalExpression = condition as ILiteralExpression;
				if (literalExpression != null)
					return literalExpression.Value is int;

				return false;
			}

			/// <summary>
			/// Adds value to every literal leaf in place, so a negative value subtracts. For
			/// example, 3 || 5 with -2 becomes 1 || 3. It recurses through any binary operator, so
			/// every leaf must be an int literal; any other leaf makes the cast fail.
			/// </summary>
			void SubtractCondition(IExpression condition, int value)
			{
				IBinaryExpression binaryExpression = condition as IBinaryExpression;
				if (binaryExpression != null)
				{
					SubtractCondition(binaryExpression.Left, value);
					SubtractCondition(binaryExpression.Right, value);
					return;
				}

				ILiteralExpression literalExpression = (ILiteralExpression)condition;
				literalExpression.Value = (int)literalExpression.Value + value;
			}

			/// <summary>
			/// Replaces the statement at index. If that entry is labeled, only the inner statement
			/// is replaced, so gotos to the label still have a target.
			/// </summary>
			void SetStatement(IBlockStatement value, int index, IStatement statement)
			{
				ILabeledStatement label = value.Statements[index] as ILabeledStatement;
				if (label != null)
					label.Statement = statement;
				else
					value.Statements[index] = statement;
			}

			/// <summary>
			/// Walks the whole method on every call.
			/// </summary>
			int GetGotoStatementCount(ILabeledStatement labeledStatement, IMethodDeclaration value)
			{
				GotoStatementCounter counter = new GotoStatementCounter();
				counter.VisitMethodDeclaration(value);
				return counter.GetGotoCount(labeledStatement);
			}

			/// <summary>
			/// Finds this shape: "if (field != null) goto L; temp = new dictionary; calls with two
			/// arguments...; field = temp; L:". The pairs from those calls are stored under the
			/// field, and the fill code is removed from the block.
			/// </summary>
			class StringTableTransformer : ContextTransformer
			{
				readonly IDictionary stringTable = new Hashtable();
				public IDictionary StringTable
				{
					get { return stringTable; }
				}

				public override IStatement TransformBlockStatement(IBlockStatement value)
				{
					// The bound leaves room after the condition for the statements the pattern
					// needs.
					for (int i0 = 0; i0 < value.Statements.Count - 4; i0++)
					{
						IConditionStatement condition = value.Statements[i0] as IConditionStatement;
						if (condition == null || condition.Then.Statements.Count != 1 || condition.Else.Statements.Count != 0)
							continue;
						IGotoStatement gotoStatement0 = condition.Then.Statements[0] as IGotoStatement;
						if (gotoStatement0 == null)
							continue;
						IBinaryExpression binary = condition.Condition as IBinaryExpression;
						if (binary == null || binary.Operator != BinaryOperator.IdentityInequality)
							continue;
						ILiteralExpression right = binary.Right as ILiteralExpression;
						if (right == null || right.Value != null)
							continue;
						IFieldReferenceExpression left = binary.Left as IFieldReferenceExpression;
						if (left == null || !IsPrivateImplementationField(left.Field))
							continue;

						// Unlabeled statements are skipped. The first label found must be the
						// goto's target, or this condition is abandoned.
						for (int i1 = i0 + 1; i1 < value.Statements.Count - 1; i1++)
						{
							ILabeledStatement labeled = value.Statements[i1] as ILabeledStatement;
							if (labeled == null)
								continue;
							if (labeled.Name != gotoStatement0.Name)
								break;

							IAssignExpression assign0 = Helper.GetAssignExpression(value.Statements[i0 + 1]);
							// The statement after the condition must create the temporary, and the
							// statement before the label must assign that temporary to the field
							// tested in the condition.
							IAssignExpression assign1 = Helper.GetAssignExpression(value.Statements[i1 - 1]);
							if (assign0 == null || assign1 == null || !assign1.Target.Equals(binary.Left) || !assign0.Target.Equals(assign1.Expression))	
								break;
							
							IObjectCreateExpression obj = assign0.Expression as IObjectCreateExpression;
							if (obj == null || !IsDictionaryType(obj.Constructor.DeclaringType))
								break;
							
							IDictionary indexTable = new Hashtable();
							
							// Every statement in between must be a call with two arguments; any
							// other statement abandons the match. Hashtable.Add throws if two
							// calls share the same second argument.
							for (int i2 = i0 + 2; i2 < i1 - 1; i2++)
							{
								IExpressionStatement testStatement = value.Statements[i2] as IExpressionStatement;
								if (testStatement == null)
								{
									indexTable = null;
									break;
								}
								IMethodInvokeExpression testAdd = testStatement.Expression as IMethodInvokeExpression;
								if (testAdd == null || testAdd.Arguments.Count != 2)
								{
									indexTable = null;
									break;
								}
								indexTable.Add(testAdd.Arguments[1], testAdd.Arguments[0]);
							}
							
							if (indexTable == null)
								break;
							
							// The table maps each call's second argument to its first.
							// stringTable.Add throws if the same field is matched twice.
							stringTable.Add(left.Field, indexTable);
							
							// Removes statements from the back so the remaining indexes stay
							// valid.
							for (int i2 = i1 - 1; i2 >= i0 + 1; i2--)
								value.Statements.RemoveAt(i2);

							// if this is a labeled statement make the statement null as we don't
							// want to delete the labeled statement.
							ILabeledStatement label = value.Statements[i0] as ILabeledStatement;
							// A labeled condition keeps its label with a null statement, because
							// other gotos may target it.
							if (label != null)
								label.Statement = null;
							else
								value.Statements.RemoveAt(i0);

							// This section of code makes sure the goto which is now in the wrong
							// place is removed correctly.

							// Is the condition contained within a labled statement, if so we need
							// to resolve the new target for it.
							ILabeledStatement gotoLabled = value.Statements[i0] as ILabeledStatement;
							// Statements[i0] is now either the condition's kept label or, when the
							// condition was removed, the former target label L.
							if (gotoLabled == null)
								break;

							// Counting happens after the removals, so the deleted goto no longer
							// counts.
							IMethodDeclaration method = (IMethodDeclaration)this.MemberDeclaration;
							GotoStatementCounter counter = new GotoStatementCounter();
							counter.VisitMethodDeclaration(method);

							// if there are other goto's still pointing to this label, we can't
							// remove the label or the statement that follows it.
							if (counter.GetGotoCount(gotoLabled) != 0)
								break;

							// the method now has one less label
							value.Statements[i0] = gotoLabled.Statement;

							// Only one match is tried per condition; the outer loop goes on from
							// i0 + 1 over the shortened list.
							break;
						}

						
					}
			
					return base.TransformBlockStatement(value);
				}
			}
		}

		partial class SwitchBreakOptimizer : ContextTransformer
		{
			/// <summary>
			/// Runs four passes in order over this block, then lets the base transformer continue.
			/// First, a switch with no default and no break gets a default case built from the
			/// statements up to the next label. Second, cases that only repeat the default's goto
			/// are dropped. Third, each statement before a label goes to TranslateGotoToBreak.
			/// Fourth, in switches without a default, cases that only break are dropped.
			/// </summary>
			public override IStatement TransformBlockStatement(IBlockStatement value)
			{

				for (int i1 = 0; i1 < value.Statements.Count - 2; i1++)
				{
					ISwitchStatement switchStatement = Helper.UnlabeledStatement(value, i1) as ISwitchStatement;
					ILabeledStatement labelStatement = value.Statements[i1 + 1] as ILabeledStatement;

					// If a label directly follows the switch, there is nothing to move into a
					// default case.
					if (switchStatement != null && labelStatement == null && !Helper.HasDefaultCase(switchStatement) && !HasBreakStatement(switchStatement))
					{
						// -1 means no label was found, and the switch is left alone. Example: a
						// switch at 3 and a label at 6 moves statements 4 and 5, giving the
						// default body [4, 5, goto label].
						int offset = Helper.IndexOfLabelStatement(value, i1 + 2);
						if (offset != -1)
						{
							ILabeledStatement label = (ILabeledStatement)value.Statements[offset];

							IDefaultCase defaultCase = new DefaultCase
							{
								Body = new BlockStatement(),
							};

							// Inserting at 0 while walking backwards keeps the original order.
							for (int i2 = offset - 1; i2 > i1; i2--)
							{
								defaultCase.Body.Statements.Insert(0, value.Statements[i2]);
								value.Statements.RemoveAt(i2);
							}

							IGotoStatement gotoStatement = new GotoStatement
							{
								Name = label.Name,
								IlOffset = -2,
							};

							defaultCase.Body.Statements.Add(gotoStatement);						
							switchStatement.Cases.Add(defaultCase);
						}
					}
				}

				for (int i1 = 0; i1 < value.Statements.Count - 2; i1++)
				{
					ISwitchStatement switchStatement = Helper.UnlabeledStatement(value, i1) as ISwitchStatement;
					if (switchStatement != null)
					{
						IDefaultCase defaultCase = Helper.GetDefaultCase(switchStatement);
						if (defaultCase != null && defaultCase.Body.Statements.Count == 1)
						{
							IGotoStatement gotoStatement = defaultCase.Body.Statements[0] as IGotoStatement;
							if (gotoStatement != null)
							{
								// Walks cases backwards so RemoveAt does not skip the case after a
								// removed one. Statements are compared with Equals.
								for (int i3 = switchStatement.Cases.Count - 1; i3 >= 0; i3--)
								{
									IConditionCase conditionCase = switchStatement.Cases[i3] as IConditionCase;
									if (conditionCase != null && conditionCase.Body.Statements.Count == 1 && conditionCase.Body.Statements[0].Equals(gotoStatement))
										switchStatement.Cases.RemoveAt(i3);
								}
							}
						}
					}
				}

				// Each statement is passed along with the label that directly follows it.
				for (int i1 = 0; i1 < value.Statements.Count - 1; i1++)
				{
					ILabeledStatement label = value.Statements[i1 + 1] as ILabeledStatement;
					if (label != null)
						TranslateGotoToBreak(value.Statements[i1], label);
				}

				for (int i1 = 0; i1 < value.Statements.Count; i1++)
				{
					ISwitchStatement switchStatement = Helper.UnlabeledStatement(value, i1) as ISwitchStatement;
					// With a default present, removing a case that only breaks would send its
					// values to the default, so such switches are skipped.
					if (switchStatement != null && !Helper.HasDefaultCase(switchStatement))
					{
						for (int i2 = 0; i2 < switchStatement.Cases.Count; i2++)
						{
							IConditionCase conditionCase = switchStatement.Cases[i2] as IConditionCase;
							if (conditionCase != null && conditionCase.Body.Statements.Count == 1)
							{
								IBreakStatement breakStatement = conditionCase.Body.Statements[0] as IBreakStatement;
								if (breakStatement != null)
								{
									// i2-- re-examines the case that shifted into the removed
									// slot.
									switchStatement.Cases.RemoveAt(i2);
									i2--;
								}
							}
						}
					}
				}

				return base.TransformBlockStatement(value);
			}

			/// <summary>
			/// In a labeled while loop, a final goto to the loop's own label re-enters the loop
			/// just as reaching the end of the body does, so it is removed. The new last statement
			/// is then passed to TranslateGotoToBreak.
			/// </summary>
			public override IStatement TransformLabeledStatement(ILabeledStatement value)
			{
				IWhileStatement whileStatement = value.Statement as IWhileStatement;
				if (whileStatement != null && whileStatement.Body.Statements.Count > 0)
				{
					IGotoStatement @goto = Helper.GetLastStatement(whileStatement.Body) as IGotoStatement;
					if (@goto != null && @goto.Name == value.Name)
						whileStatement.Body.Statements.RemoveAt(whileStatement.Body.Statements.Count - 1);
					if (whileStatement.Body.Statements.Count > 0)
						TranslateGotoToBreak(Helper.GetLastStatement(whileStatement.Body), value);
				}
				return base.TransformLabeledStatement(value);
			}

			/// <summary>
			/// Counts break statements found by visiting the switch; any break at all makes this
			/// true.
			/// </summary>
			static bool HasBreakStatement(ISwitchStatement statement)
			{
				UtilityVisitors.BreakStatementCounter counter = new UtilityVisitors.BreakStatementCounter();
				counter.VisitStatement(statement);
				return counter.Count != 0;
			}

			/// <summary>
			/// One overload counts gotos within a single statement, the other within the whole
			/// method.
			/// </summary>
			static int GetGotoStatementCount(ILabeledStatement labeledStatement, IStatement value)
			{
				GotoStatementCounter counter = new GotoStatementCounter();
				counter.VisitStatement(value);
				return counter.GetGotoCount(labeledStatement);
			}

			static int GetGotoStatementCount(ILabeledStatement labeledStatement, IMethodDeclaration value)
			{
				GotoStatementCounter counter = new GotoStatementCounter();
				counter.VisitMethodDeclaration(value);
				return counter.GetGotoCount(labeledStatement);
			}
		}
	}
}

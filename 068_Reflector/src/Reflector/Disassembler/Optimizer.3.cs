using System;
using System.Collections;
using App.Resources;
using Reflector.CodeModel;

namespace Reflector.Disassembler
{
	partial class Optimizer : Reflector.CodeModel.Visitor.Transformer
	{
		/// <summary>
		/// Tables filled while a block is scanned are read later by the field-reference and
		/// expression-statement overrides, which run when the base walk descends into the same
		/// block.
		/// </summary>
		class AnonymousMethodOptimizer : ContextTransformer
		{
			/// <summary>
			/// Next free variable identifier: taken from Helper.AllocateVariableIdentifier at
			/// method start, bumped for each closure-field local created here, and moved past the
			/// identifiers handed out to each translated anonymous method body so numbers stay
			/// distinct across them.
			/// </summary>
			int lastIdentifier = -1;
			/// <summary>
			/// Keys are field references whose target is a closure local (or a copy of it); values
			/// are the expressions that replace them. Lookups go through the keys' Equals and
			/// GetHashCode, so a reference met later in the tree matches only if those compare the
			/// expressions by content.
			/// </summary>
			Hashtable outerFieldToVariableTable = new Hashtable();
			/// <summary>
			/// Same mapping as the outer table, but keyed by this.field, the form the reference
			/// takes inside the generated method body.
			/// </summary>
			Hashtable innerFieldToVariableTable = new Hashtable();
			Hashtable innerGenericArgumentTable = new Hashtable();
			/// <summary>
			/// Every closure local found, added once per field of its class; Contains is all that
			/// is asked of it, so the repeats do no harm.
			/// </summary>
			ArrayList delegateTargetList = new ArrayList();
			/// <summary>
			/// Names of the locals made from closure fields; passed to VariableRenameTransformer so
			/// translated anonymous method bodies keep using these names.
			/// </summary>
			ArrayList fixedVariableNameList = new ArrayList();

			public override IMethodDeclaration TransformMethodDeclaration(IMethodDeclaration value)
			{
				// Both field tables are cleared before and after the walk so that mappings from
				// one method never rewrite references in another.
				lastIdentifier = Helper.AllocateVariableIdentifier(value);
				innerFieldToVariableTable.Clear();
				outerFieldToVariableTable.Clear();

				IMethodDeclaration result = base.TransformMethodDeclaration(value);

				innerFieldToVariableTable.Clear();
				outerFieldToVariableTable.Clear();

				return result;
			}

			/// <summary>
			/// Two passes over the statement list. The first expands closure creations into locals
			/// and collapses copies of closure locals. The second folds cached delegate
			/// initialisations into anonymous methods. The base walk then visits the rewritten
			/// list.
			/// </summary>
			public override IStatement TransformBlockStatement(IBlockStatement value)
			{
				for (int index = 0; index < value.Statements.Count; index++)
				{
					// Helper.GetAssignExpression yields the assignment a statement holds, or null,
					// in which case the statement is skipped by this pass.
					IAssignExpression assignExpression = Helper.GetAssignExpression(value.Statements[index]);
					if (assignExpression != null)
					{
						IVariableReferenceExpression targetLeft = assignExpression.Target as IVariableReferenceExpression;
						IObjectCreateExpression objectCreateExpression = assignExpression.Expression as IObjectCreateExpression;

						// Only a variable assigned a no-argument object creation with an object
						// initializer qualifies; other creations fall through to the later checks.
						if ((targetLeft != null) && (objectCreateExpression != null) && (objectCreateExpression.Arguments.Count == 0) && Helper.IsObjectInitializer(objectCreateExpression.Initializer))
						{
							ITypeReference delegateTypeReference = objectCreateExpression.Type as ITypeReference;
							// Null unless the created type's name passes the generated-class name
							// test, so ordinary object creations are left alone.
							ITypeDeclaration delegateTypeDeclaration = GetDelegateTypeDeclaration(delegateTypeReference);
							if (delegateTypeDeclaration != null)
							{
								// Initializer
								if ((objectCreateExpression.Initializer != null) && (objectCreateExpression.Initializer.Expressions.Count > 0))
								{
									// Each member initializer becomes its own assignment statement
									// on the closure variable, inserted right after the creation
									// in source order: with two initializers they land at index +
									// 1 and index + 2.
									for (int j = 0; j < objectCreateExpression.Initializer.Expressions.Count; j++)
									{
										IMemberInitializerExpression memberInitializerExpression = (IMemberInitializerExpression) objectCreateExpression.Initializer.Expressions[j];

										IAssignExpression newAssignExpression = new Reflector.CodeModel.Memory.AssignExpression();
										newAssignExpression.Expression = memberInitializerExpression.Value;
										newAssignExpression.IlOffset = -2;

										if (memberInitializerExpression.Member is IPropertyReference)
										{
											IPropertyReferenceExpression propertyReferenceExpression = new Reflector.CodeModel.Memory.PropertyReferenceExpression();
											propertyReferenceExpression.Property = (IPropertyReference) memberInitializerExpression.Member;
											propertyReferenceExpression.Target = assignExpression.Target;
											propertyReferenceExpression.IlOffset = memberInitializerExpression.IlOffset;
											newAssignExpression.Target = propertyReferenceExpression;
										}

										if (memberInitializerExpression.Member is IFieldReference)
										{
											IFieldReferenceExpression fieldReferenceExpression = new Reflector.CodeModel.Memory.FieldReferenceExpression();
											fieldReferenceExpression.Field = (IFieldReference) memberInitializerExpression.Member;
											fieldReferenceExpression.Target = assignExpression.Target;

											fieldReferenceExpression.IlOffset = -2;
											newAssignExpression.Target = fieldReferenceExpression;
										}

										IExpressionStatement newExpressionStatement = new Reflector.CodeModel.Memory.ExpressionStatement();
										newExpressionStatement.Expression = newAssignExpression;
										value.Statements.Insert(index + j + 1, newExpressionStatement);
									}
									// The initializer is dropped because its values now live in
									// the inserted statements.
									objectCreateExpression.Initializer = null;
								}
								// The creation itself goes; the first inserted assignment now sits
								// at index, ahead of which the field locals are inserted below.
								value.Statements.RemoveAt(index);

								// Create locals
								for (int j = delegateTypeDeclaration.Fields.Count - 1; j >= 0; j--)
								{
									IFieldDeclaration fieldDeclaration = delegateTypeDeclaration.Fields[j];

									fixedVariableNameList.Add(fieldDeclaration.Name);

									IVariableDeclaration variableDeclaration = new Reflector.CodeModel.Memory.VariableDeclaration();
									variableDeclaration.Name = fieldDeclaration.Name;
									variableDeclaration.VariableType = fieldDeclaration.FieldType;
									// Post-increment: this local takes the current value and
									// lastIdentifier moves one past it.
									variableDeclaration.Identifier = lastIdentifier++;
									variableDeclaration.Symbol = true;
									variableDeclaration.IntroducedViaAnonymousMethod = true;

									IVariableDeclarationExpression variableDeclarationExpression = new Reflector.CodeModel.Memory.VariableDeclarationExpression();
									variableDeclarationExpression.Variable = variableDeclaration;
									variableDeclarationExpression.IlOffset = -2;
									IExpressionStatement newStatement = new Reflector.CodeModel.Memory.ExpressionStatement();
									newStatement.Expression = variableDeclarationExpression;
									value.Statements.Insert(index, newStatement);

									IVariableReferenceExpression variableReferenceExpression = Helper.CreateVariableReferenceExpression(variableDeclaration);

									IFieldReferenceExpression outerFieldReferenceExpression = new Reflector.CodeModel.Memory.FieldReferenceExpression();
									outerFieldReferenceExpression.Target = targetLeft;
									outerFieldReferenceExpression.Field = fieldDeclaration;
									outerFieldReferenceExpression.IlOffset = -2;
									// Later closure.field references outside the generated methods
									// resolve through this entry to the new local; a second
									// creation with an equal key would make Hashtable.Add throw.
									outerFieldToVariableTable.Add(outerFieldReferenceExpression, variableReferenceExpression);

									IFieldReferenceExpression innerFieldReferenceExpression = new Reflector.CodeModel.Memory.FieldReferenceExpression();
									innerFieldReferenceExpression.Target = new Reflector.CodeModel.Memory.ThisReferenceExpression();
									innerFieldReferenceExpression.Field = fieldDeclaration;
									innerFieldReferenceExpression.IlOffset = -2;
									// Inside a generated method the same field is reached through
									// this, so a second key in that form points at the same local.
									innerFieldToVariableTable.Add(innerFieldReferenceExpression, variableReferenceExpression);

									delegateTargetList.Add(targetLeft);
								}
							}
						}

						// Handles a declared variable initialised from a closure local, such as T
						// v = closure: references made through v must map exactly as those made
						// through closure.
						IVariableReferenceExpression variableReferenceExpressionValue = assignExpression.Expression as IVariableReferenceExpression;
						if ((variableReferenceExpressionValue != null) && (delegateTargetList.Contains(variableReferenceExpressionValue)))
						{
							IVariableDeclarationExpression variableDeclarationExpression = assignExpression.Target as IVariableDeclarationExpression;
							if (variableDeclarationExpression != null)
							{
								IVariableReferenceExpression variableReferenceExpression = new Reflector.CodeModel.Memory.VariableReferenceExpression();
								variableReferenceExpression.Variable = new Reflector.CodeModel.Memory.VariableReference(variableDeclarationExpression.Variable);
								variableReferenceExpression.IlOffset = variableDeclarationExpression.IlOffset;

								// A fresh table is built because adding keys to a Hashtable while
								// enumerating its Keys throws InvalidOperationException.
								var collection = new Hashtable();

								foreach (IFieldReferenceExpression key in outerFieldToVariableTable.Keys)
								{
									collection.Add(key, outerFieldToVariableTable[key]);

									if (key.Target.Equals(variableReferenceExpressionValue))
									{
										// The key is cloned so the original entry, still targeting
										// the closure local, stays valid; the copy targets the new
										// variable and maps to the same value.
										IFieldReferenceExpression clonedKey = (IFieldReferenceExpression) new Reflector.CodeModel.Visitor.Cloner().TransformFieldReferenceExpression(key);
										clonedKey.Target = variableReferenceExpression;
										
										collection.Add(clonedKey, outerFieldToVariableTable[key]);
									}
								}

								outerFieldToVariableTable = collection;
								// The copy statement is removed and index is stepped back so the
								// statement that moved into this slot is examined next.
								value.Statements.RemoveAt(index);
								index--;
								continue;
							}
						}

						// A declaration whose type resolves to a class with the prefix taken from
						// the string table is an alias: when its source, with any cast stripped,
						// is this or a variable the inner table holds as key, the variable is
						// replaced by that source.
						IVariableDeclarationExpression valueAsVariableDeclarationExpression = assignExpression.Target as IVariableDeclarationExpression;
						if (valueAsVariableDeclarationExpression != null)
						{
							ITypeReference delegateTypeReference = valueAsVariableDeclarationExpression.Variable.VariableType as ITypeReference;
							ITypeDeclaration delegateTypeDeclaration = null;

							if (delegateTypeReference != null)
							{
								delegateTypeDeclaration = delegateTypeReference.Resolve();
							}

							if ((delegateTypeDeclaration != null) && (delegateTypeDeclaration.Name.StartsWith((string) StringTable2.DecodeAt133654Len34())))
							{
								IExpression sourceExpression = assignExpression.Expression is ICastExpression ? ((ICastExpression) assignExpression.Expression).Expression : assignExpression.Expression;

								if (((sourceExpression is IVariableReferenceExpression) && innerFieldToVariableTable.Contains(sourceExpression)) || (sourceExpression is IThisReferenceExpression))
								{
									// The rewrite starts at the declaration itself and runs to the
									// end of the block; the declaration is then removed and index
									// is stepped back.
									for (int j = index; j < value.Statements.Count; j++)
									{
										value.Statements[j] = new UtilityVisitors.VariableReferenceTransformer(Helper.CreateVariableReferenceExpression(valueAsVariableDeclarationExpression.Variable), sourceExpression).TransformStatement(value.Statements[j]);
									}

									value.Statements.RemoveAt(index);
									index--;
								}
							}
						}
					}
				}

				// Second pass: matches if (temp == null) temp = new Delegate(...); with a
				// one-statement then-branch and an empty else-branch, where temp is a generated
				// delegate cache field or variable.
				for (int index = 0; index < value.Statements.Count; index++)
				{
					IConditionStatement conditionStatement = value.Statements[index] as IConditionStatement;
					if ((conditionStatement != null) && (conditionStatement.Then.Statements.Count == 1) && (conditionStatement.Else.Statements.Count == 0))
					{
						IBinaryExpression condition = conditionStatement.Condition as IBinaryExpression;
						if ((condition != null) && (condition.Operator == BinaryOperator.IdentityEquality))
						{
							ILiteralExpression literalExpression = condition.Right as ILiteralExpression;
							if ((literalExpression != null) && (literalExpression.Value == null) && IsTempVariable(condition.Left))
							{
								IAssignExpression assignExpression = Helper.GetAssignExpression(conditionStatement.Then.Statements[0]);
								if ((assignExpression != null) && condition.Left.Equals(assignExpression.Target))
								{
									IDelegateCreateExpression delegateCreateExpression = assignExpression.Expression as IDelegateCreateExpression;
									// The cache must be used exactly once in the rest of the
									// block; at a count of 2 the cached form is kept, since
									// inlining would create the delegate twice.
									if ((delegateCreateExpression != null) && (GetExpressionCount(value, index + 1, value.Statements.Count, condition.Left) == 1))
									{
										IAnonymousMethodExpression anonymousMethodExpression = TranslateDelegateCreateExpression(delegateCreateExpression);
										if (anonymousMethodExpression != null)
										{
											// The if is removed and the single later use of the
											// cache is replaced by the anonymous method; index is
											// stepped back to revisit the slot.
											value.Statements.RemoveAt(index);
											ProcessExpression(value, index, value.Statements.Count, condition.Left, anonymousMethodExpression);
											index--;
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
			/// Matches temp != null ? temp : (temp = new Delegate(...)), the inline form of the
			/// cached delegate.
			/// </summary>
			public override IExpression TransformConditionExpression(IConditionExpression value)
			{
				IBinaryExpression condition = value.Condition as IBinaryExpression;
				if ((condition != null) && (condition.Operator == BinaryOperator.IdentityInequality) && Helper.IsLiteral(condition.Right, null) && IsTempVariable(condition.Left))
				{
					IAssignExpression falseAssignExpression = value.Else as IAssignExpression;
					if ((falseAssignExpression != null) && condition.Left.Equals(falseAssignExpression.Target) && condition.Left.Equals(value.Then))
					{
						IDelegateCreateExpression delegateCreateExpression = falseAssignExpression.Expression as IDelegateCreateExpression;
						// A count of 3 over the whole method covers the condition's left side, the
						// then-branch and the assignment target, so the cache appears nowhere else
						// and can be replaced by the anonymous method.
						if ((delegateCreateExpression != null) && GetExpressionCount(condition.Left) == 3)
						{
							IAnonymousMethodExpression anonymousMethodExpression = TranslateDelegateCreateExpression(delegateCreateExpression);
							if (anonymousMethodExpression != null)
							{
								return TransformAnonymousMethodExpression(anonymousMethodExpression);
							}
						}
					}
				}

				return base.TransformConditionExpression(value);
			}

			/// <summary>
			/// Any other delegate creation that points at a generated method is turned into an
			/// anonymous method, which is then walked so its body also gets the table mappings.
			/// </summary>
			public override IExpression TransformDelegateCreateExpression(IDelegateCreateExpression value)
			{
				IAnonymousMethodExpression anonymousMethodExpression = TranslateDelegateCreateExpression(value);
				if (anonymousMethodExpression != null)
				{
					return TransformAnonymousMethodExpression(anonymousMethodExpression);
				}

				return base.TransformDelegateCreateExpression(value);
			}

			/// <summary>
			/// Drops assignments that only fill closure fields, recording the assigned value as the
			/// replacement for every later reference to that field.
			/// </summary>
			public override IStatement TransformExpressionStatement(IExpressionStatement value)
			{
				var assignExpression = value.Expression as IAssignExpression;

				if (assignExpression != null)
				{ 
					var fieldReferenceExpressionLeft = assignExpression.Target as IFieldReferenceExpression;

					if (fieldReferenceExpressionLeft != null)
					{
						// Remove all assignments from the form: a.$000f\u0024__43 = local: $
						var isAssignFromTemporaryVariable = fieldReferenceExpressionLeft.Field.Name.StartsWith((string) StringTable2.ReadSegment19624x4()) && fieldReferenceExpressionLeft.Field.Name.IndexOf((string) StringTable2.ReadTextAt1672Len4()) != -1;

						var argumentReferenceExpressionRight = assignExpression.Expression as IArgumentReferenceExpression;

						// Matches closure.x = x where the value is a parameter of the same name.
						var isAssignFromEqualName = argumentReferenceExpressionRight != null && fieldReferenceExpressionLeft.Field.Name == argumentReferenceExpressionRight.Parameter.Name;

						var variableReferenceExpressionRight = assignExpression.Expression as IVariableReferenceExpression;

						var isAssignFromDelegate = variableReferenceExpressionRight != null && delegateTargetList.Contains(variableReferenceExpressionRight);

						if (isAssignFromTemporaryVariable || isAssignFromEqualName || isAssignFromDelegate)
						{
							// Only fields registered when a closure creation was expanded are
							// handled; assignments to other fields are kept.
							if (outerFieldToVariableTable.Contains(fieldReferenceExpressionLeft))
							{
								// For closure.x = x with parameter x, every later closure.x
								// becomes x, and the this.x entry added next makes the body of the
								// anonymous method use x as well.
								outerFieldToVariableTable[fieldReferenceExpressionLeft] = assignExpression.Expression;

								var newOuterFieldReferenceExpression2 = new Reflector.CodeModel.Memory.FieldReferenceExpression();
								newOuterFieldReferenceExpression2.Target = new Reflector.CodeModel.Memory.ThisReferenceExpression();
								newOuterFieldReferenceExpression2.Field = fieldReferenceExpressionLeft.Field;
								newOuterFieldReferenceExpression2.IlOffset = -2;

								innerFieldToVariableTable[newOuterFieldReferenceExpression2] = assignExpression.Expression;

								// Returns null instead of a statement once the value is recorded.
								return null;
							}
						}

						// Remove:
						//		type.$000E\u0024__12 = (?) this
						var castExpressionRight = assignExpression.Expression as ICastExpression;
						// closure.field = (T)this is mapped to the uncast this, so references to
						// that field read as this.
						if ((castExpressionRight != null) && (castExpressionRight.Expression is IThisReferenceExpression))
						{
							if (outerFieldToVariableTable.Contains(fieldReferenceExpressionLeft))
							{
								outerFieldToVariableTable[fieldReferenceExpressionLeft] = castExpressionRight.Expression;

								var newOuterFieldReferenceExpression2 = new Reflector.CodeModel.Memory.FieldReferenceExpression();
								newOuterFieldReferenceExpression2.Target = new Reflector.CodeModel.Memory.ThisReferenceExpression();
								newOuterFieldReferenceExpression2.Field = fieldReferenceExpressionLeft.Field;
								newOuterFieldReferenceExpression2.IlOffset = -2;

								innerFieldToVariableTable[newOuterFieldReferenceExpression2] = castExpressionRight.Expression;

								return null;
							}
						}
					}
				}

				return base.TransformExpressionStatement(value);
			}

			public override IExpression TransformFieldReferenceExpression(IFieldReferenceExpression value)
			{
				// The target is rewritten first so that a nested reference such as a.b.c, where
				// a.b maps to a local, is looked up in its rewritten form.
				value.Target = this.TransformExpression(value.Target);
				var expression = (IExpression) outerFieldToVariableTable[value];
				if (expression != null)
				{
					// The stored value is cloned because it may replace many references, and each
					// copy takes the IL offset of the reference it replaces. The result is walked
					// again so that mappings inside it also apply.
					expression = (IExpression)new Reflector.CodeModel.Visitor.Cloner().TransformExpression(expression);
					expression.IlOffset = value.StartIlOffset;

					return TransformExpression(expression);
				}

				// Inner replacements are reached only if no outer entry matched, and they are
				// returned without cloning.
				var variableExpression = (IExpression)innerFieldToVariableTable[value];
				if (variableExpression != null)
				{
					return TransformExpression(variableExpression);
				}

				return base.TransformFieldReferenceExpression(value);
			}

			public override IExpression TransformMethodInvokeExpression(IMethodInvokeExpression value)
			{
				// Matches a call to the expression-tree helper named in the string table, taking
				// two arguments, whose first argument is a one-argument helper call on a variable
				// and whose second is a fieldof expression.
				if (Helper.IsLinqExpressionMethodExpression(value, (string) StringTable2.ReadSegment316x20(), 0, (string) StringTable2.DecodeAt7284Len10(), 0, 2))
				{
					var methodInvokeExpression = value.Arguments[0] as IMethodInvokeExpression;
					var fieldOfExpression = value.Arguments[1] as IFieldOfExpression;
					if ((methodInvokeExpression != null) && (fieldOfExpression != null))
					{
						if (Helper.IsLinqExpressionMethodExpression(methodInvokeExpression, (string) StringTable2.ReadSegment316x20(), 0, (string) StringTable2.DecodeAt19478Len16(), 0, 1))
						{
							var variableReferenceExpression = methodInvokeExpression.Arguments[0] as IVariableReferenceExpression;
							if (variableReferenceExpression != null)
							{
								var fieldReferenceExpression = new Reflector.CodeModel.Memory.FieldReferenceExpression();
								fieldReferenceExpression.Target = variableReferenceExpression;
								fieldReferenceExpression.Field = fieldOfExpression.Field;
								fieldReferenceExpression.IlOffset = -2;

								// The pair is rebuilt as variable.field and sent through the
								// field-reference override. Whenever that yields an expression,
								// the inner call with this argument replaces the outer one, even
								// if no table entry matched.
								var newExpression = TransformFieldReferenceExpression(fieldReferenceExpression);
								if (newExpression != null)
								{
									methodInvokeExpression.Arguments[0] = newExpression;
									value = methodInvokeExpression;
								}
							}
						}
					}
				}

				return base.TransformMethodInvokeExpression(value);
			}

			/// <summary>
			/// Recognises three delegate targets. With this, the method is an instance method of
			/// the current type. With a closure local, the method's generic definition is used when
			/// there is one. With a type reference, the method is static and must belong to the
			/// current type, whose generic form is compared. Any other target yields null.
			/// </summary>
			private IAnonymousMethodExpression TranslateDelegateCreateExpression(IDelegateCreateExpression value)
			{
				if (value.Target is IThisReferenceExpression)
				{
					IAnonymousMethodExpression anonymousMethodExpression = TranslateAnonymousMethodExpression(value.DelegateType, value.Method, value.IlOffset);
					if (anonymousMethodExpression != null)
						return anonymousMethodExpression;
				}
				else if (value.Target is IVariableReferenceExpression)
				{
					if (delegateTargetList.Contains(value.Target))
					{
						IMethodReference methodReference = value.Method.GenericMethod;
						if (methodReference == null)
							methodReference = value.Method;

						IAnonymousMethodExpression anonymousMethodExpression = TranslateAnonymousMethodExpression(value.DelegateType, methodReference, value.IlOffset);
						if (anonymousMethodExpression != null)
							return anonymousMethodExpression;
					}
				}
				else if (value.Target is ITypeReferenceExpression)
				{
					ITypeReferenceExpression targetTypeReferenceExpression = (ITypeReferenceExpression) value.Target;
					ITypeReference targetTypeReference = targetTypeReferenceExpression.Type;
					if ((targetTypeReference != null) && (targetTypeReference.GenericType != null))
						targetTypeReference = targetTypeReference.GenericType;

					if (TypeDeclaration.Equals(targetTypeReference))
					{
						IAnonymousMethodExpression anonymousMethodExpression = TranslateAnonymousMethodExpression(value.DelegateType, value.Method, value.IlOffset);
						if (anonymousMethodExpression != null)
							return anonymousMethodExpression;
					}
				}

				return null;
			}

			private IAnonymousMethodExpression TranslateAnonymousMethodExpression(ITypeReference delegateType, IMethodReference methodReference, int ilOffset)
			{
				// Helper.IsAnonymousDelegateMethod decides, relative to the method being walked,
				// whether the target is a generated delegate method; an unresolvable declaration
				// also yields null.
				if (Helper.IsAnonymousDelegateMethod(methodReference, (IMethodDeclaration) MemberDeclaration))
				{
					IMethodDeclaration methodDeclaration = methodReference.Resolve();
					if (methodDeclaration != null)
					{
                        var configuration = new Configuration();
                        configuration.OptimizeQueryExpression = false;

						// The body is taken before cloning and passed to Translator as the source,
						// while the clone receives the translated statements, leaving the resolved
						// declaration itself untouched.
						IMethodBody methodBody = methodDeclaration.Body as IMethodBody;
						methodDeclaration = (IMethodDeclaration) new Reflector.CodeModel.Visitor.Cloner().TransformMethodDeclaration(methodDeclaration);
						new Translator(configuration).TranslateMethodDeclaration(methodDeclaration, methodBody);
						// A full Optimizer runs on the clone, so anonymous methods nested inside
						// this body are handled by the same process.
						methodDeclaration = new Optimizer(configuration).TransformMethodDeclaration(methodDeclaration);
						new VariableRenameTransformer(fixedVariableNameList).TransformMethodDeclaration(methodDeclaration);

						VariableIdentifierTransformer variableIdentifierTransformer = new VariableIdentifierTransformer(lastIdentifier);
						methodDeclaration = (IMethodDeclaration) variableIdentifierTransformer.TransformMethodDeclaration(methodDeclaration);
						// Numbering of the body's variables starts at lastIdentifier; the
						// transformer's next free number is stored back so the next body or local
						// continues after it.
						lastIdentifier = variableIdentifierTransformer.Identifier;

						IAnonymousMethodExpression anonymousMethodExpression = new Reflector.CodeModel.Memory.AnonymousMethodExpression();
						anonymousMethodExpression.DelegateType = delegateType;
						anonymousMethodExpression.Body = (IBlockStatement) methodDeclaration.Body;
						anonymousMethodExpression.ReturnType = methodDeclaration.ReturnType;
						// Parameters, return type and body are copied from the optimized clone,
						// which is also kept as the captured declaration.
						anonymousMethodExpression.CapturedMethodDeclaration = methodDeclaration;
						anonymousMethodExpression.IlOffset = ilOffset;

						for (int j = 0; j < methodDeclaration.Parameters.Count; j++)
						{
							anonymousMethodExpression.Parameters.Add(methodDeclaration.Parameters[j]);
						}

						return anonymousMethodExpression;
					}
				}

				return null;
			}

			/// <summary>
			/// Counts occurrences of the expression in statements from startIndex up to, but not
			/// including, endIndex.
			/// </summary>
			private int GetExpressionCount(IBlockStatement blockStatement, int startIndex, int endIndex, IExpression expression)
			{
				UtilityVisitors.ExpressionCounter expressionCounter = new UtilityVisitors.ExpressionCounter(expression);

				for (int i = startIndex; i < endIndex; i++)
				{
					expressionCounter.VisitStatement(blockStatement.Statements[i]);
				}

				return expressionCounter.Count;
			}

			/// <summary>
			/// Counts occurrences across the whole method currently being walked.
			/// </summary>
			private int GetExpressionCount(IExpression expression)
			{
				IMethodDeclaration methodDeclaration = (IMethodDeclaration) MemberDeclaration;
				UtilityVisitors.ExpressionCounter expressionCounter = new UtilityVisitors.ExpressionCounter(expression);

				expressionCounter.VisitMethodDeclaration(methodDeclaration);

				return expressionCounter.Count;
			}

			/// <summary>
			/// Replaces each occurrence of source with target in statements from startIndex up to,
			/// but not including, endIndex.
			/// </summary>
			private void ProcessExpression(IBlockStatement blockStatement, int startIndex, int endIndex, IExpression source, IExpression target)
			{
				UtilityVisitors.ExpressionTransformer expressionTransformer = new UtilityVisitors.ExpressionTransformer(source, target);

				for (int i = startIndex; i < endIndex; i++)
				{
					expressionTransformer.TransformStatement(blockStatement.Statements[i]);
				}
			}

			/// <summary>
			/// True only for a field reference or variable reference whose name
			/// Helper.IsAnonymousDelegateName accepts; any other expression gives false.
			/// </summary>
			private bool IsTempVariable(IExpression value)
			{
				IFieldReferenceExpression fieldReferenceExpression = value as IFieldReferenceExpression;
				if (fieldReferenceExpression != null)
					return Helper.IsAnonymousDelegateName(fieldReferenceExpression.Field.Name);

				IVariableReferenceExpression variableReferenceExpression = value as IVariableReferenceExpression;
				if (variableReferenceExpression != null)
					return Helper.IsAnonymousDelegateName(variableReferenceExpression.Variable.Resolve().Name);

				return false;
			}

			/// <summary>
			/// Resolves a type only if its name starts with the prefix and contains the marker from
			/// the string table; null input or a non-matching name gives null. The same name test
			/// removes such nested types in CompilerGeneratedCodeOptimizer.
			/// </summary>
			private ITypeDeclaration GetDelegateTypeDeclaration(ITypeReference typeReference)
			{
				if (typeReference != null)
				{
					string name = typeReference.Name;
					if (name.StartsWith((string) StringTable2.ReadSegment19624x4()) && (name.IndexOf((string) StringTable2.DecodeAt51688Len28()) >= 0))
						return typeReference.Resolve();
				}
				return null;
			}
			#region Nested Types

			/// <summary>
			/// Gives every variable declared in a method a new declaration with consecutive
			/// identifiers, starting at the given value. Starting at 5 with three variables yields
			/// 5, 6 and 7, and Identifier then reads 8.
			/// </summary>
			class VariableIdentifierTransformer : ContextTransformer
			{
				int identifier;

				public VariableIdentifierTransformer(int startIdentifier)
				{
					this.identifier = startIdentifier;
				}

				public int Identifier
				{
					get { return identifier; }
				}

				public override IVariableDeclaration TransformVariableDeclaration(Reflector.CodeModel.IVariableDeclaration value)
				{
					IMethodDeclaration methodDeclaration = (IMethodDeclaration) MemberDeclaration;

					Reflector.CodeModel.Memory.VariableDeclaration variableDeclaration = new Reflector.CodeModel.Memory.VariableDeclaration();
					variableDeclaration.Name = value.Name;
					variableDeclaration.VariableType = value.VariableType;
					variableDeclaration.Pinned = value.Pinned;
					variableDeclaration.Identifier = identifier++;
					variableDeclaration.Symbol = value.Symbol;
					variableDeclaration.Token = value.Token;

					// Every reference to the old declaration anywhere in the method is redirected
					// to the replacement before the replacement is returned.
					new UtilityVisitors.VariableReferenceTransformer(Helper.CreateVariableReferenceExpression(value), Helper.CreateVariableReferenceExpression(variableDeclaration)).TransformMethodDeclaration(methodDeclaration);

					return variableDeclaration;
				}
			}

			#endregion
		}

		/// <summary>
		/// Strips generated members from a type before the base walk, using the compiler-generated
		/// attribute named in the string table together with name tests.
		/// </summary>
		class CompilerGeneratedCodeOptimizer : ContextTransformer
		{
			public override ITypeDeclaration TransformTypeDeclaration(ITypeDeclaration value)
			{
				// Remove compiler generated methods:
				for (int methodIndex = value.Methods.Count - 1; methodIndex >= 0; methodIndex--)
				{
					IMethodDeclaration methodDeclaration = value.Methods[methodIndex];

					bool remove = false;
					ICustomAttribute customAttribute = Helper.GetCustomAttribute(methodDeclaration, (string) StringTable2.ReadSegment80902x62(), (string) StringTable2.DecodeAt80106Len52());
					if (customAttribute != null)
					{
						string name = methodDeclaration.Name;
						if (name.StartsWith((string) StringTable2.TextAt2666Len2()))
						{
							int index = name.IndexOf((string) StringTable2.TextAt2680Len2());
							// The text between position 1 and the marker must name another method
							// of the type. If the marker is found at index 5, characters 1 to 4
							// are compared. If the marker is absent, IndexOf returns -1 and
							// Substring throws ArgumentOutOfRangeException.
							string name2 = name.Substring(1, index - 1);

							for (int j = 0; j < value.Methods.Count; j++)
							{
								IMethodDeclaration methodDeclaration2 = value.Methods[j];
								if (name2 == methodDeclaration2.Name)
								{
									remove = true;
									break;
								}
							}
						}
					}

					if (remove)
						value.Methods.RemoveAt(methodIndex);
				}

				// Remove compiler generated fields:
				for (int fieldIndex = value.Fields.Count - 1; fieldIndex >= 0; fieldIndex--)
				{
					IFieldDeclaration fieldDeclaration = value.Fields[fieldIndex];

					ICustomAttribute customAttribute = Helper.GetCustomAttribute(fieldDeclaration, (string) StringTable2.ReadSegment80902x62(), (string) StringTable2.DecodeAt80106Len52());
					// A field goes only when it has the attribute and a name
					// Helper.IsAnonymousDelegateName accepts.
					if ((customAttribute != null) && Helper.IsAnonymousDelegateName(fieldDeclaration.Name))
						value.Fields.RemoveAt(fieldIndex);
				}

				// Remove compiler generated delegate types:
				for (int nestedTypeIndex = value.NestedTypes.Count - 1; nestedTypeIndex >= 0; nestedTypeIndex--)
				{
					ITypeDeclaration nestedTypeDeclaration = value.NestedTypes[nestedTypeIndex];

					// A nested type with the attribute is removed when its name matches any of
					// three prefix-and-marker pairs from the string table.
					ICustomAttribute customAttribute = Helper.GetCustomAttribute(nestedTypeDeclaration, (string) StringTable2.ReadSegment80902x62(), (string) StringTable2.DecodeAt80106Len52());
					if (customAttribute != null)
					{
						string name = nestedTypeDeclaration.Name;
						if (name.StartsWith((string) StringTable2.ReadSegment19624x4()) && (name.IndexOf((string) StringTable2.DecodeAt51688Len28()) >= 0))
							value.NestedTypes.RemoveAt(nestedTypeIndex); // <delegate type>
						if (name.StartsWith((string) StringTable2.TextAt2666Len2()) && (name.IndexOf((string) StringTable2.DecodeAt132898Len30()) >= 0))
							value.NestedTypes.RemoveAt(nestedTypeIndex); // <delegate name>
						else if (name.StartsWith((string) StringTable2.DecodeAt137582Len24()) && (name.IndexOf((string) StringTable2.ReadTextAt1672Len4()) >= 0))
							value.NestedTypes.RemoveAt(nestedTypeIndex); // <local name> "CS$<>8__locals"
					}
				}

				// Pruning happens first so the base walk never visits the removed members.
				ITypeDeclaration result = base.TransformTypeDeclaration(value);
				return result;
			}
		}

		partial class LambdaExpressionOptimizer : ContextTransformer
		{
			/// <summary>
			/// The anonymous-function pass runs on the whole method before the base walk, so the
			/// lambda overrides below see its result.
			/// </summary>
			public override IMethodDeclaration TransformMethodDeclaration(IMethodDeclaration value)
			{
				// Recognise anonymous functions
				value = (new AnonymousMethodExpressionOptimizer()).TransformMethodDeclaration(value);

				// Recognise lambda expressions
				value = base.TransformMethodDeclaration(value);

				return value;
			}

			public override IExpression TransformMethodInvokeExpression(IMethodInvokeExpression value)
			{
				IMethodDeclaration methodDeclaration = (IMethodDeclaration) MemberDeclaration;

				// Matches a call to the expression-tree helper named in the string table, taking
				// two arguments. When DecodeExpression yields a lambda it replaces the call;
				// otherwise the default walk continues.
				if (Helper.IsLinqExpressionMethodExpression(value, (string) StringTable2.ReadSegment316x20(), 0, (string) StringTable2.ReadSegment132464x12(), 1, 2))
				{
					ILambdaExpression lambdaExpression = DecodeExpression(value) as ILambdaExpression;
					if (lambdaExpression != null)
						return lambdaExpression;
				}

				return base.TransformMethodInvokeExpression(value);
			}

			/// <summary>
			/// Accepts an expression-tree node with the given name and either 2 or 3 arguments, and
			/// builds a binary expression with the given operator. Returns null when the node does
			/// not match or the arguments cannot be decoded.
			/// </summary>
			private IExpression DecodeBinaryOperator(IMethodInvokeExpression methodInvokeExpression, string name, BinaryOperator binop)
			{
				if (Helper.IsExpressionTreeNode(methodInvokeExpression, name, 2) || Helper.IsExpressionTreeNode(methodInvokeExpression, name, 3))
				{
					IExpression binaryExpression = DecodeBinaryExpression(binop, methodInvokeExpression.Arguments);
					if (binaryExpression != null)
						return binaryExpression;
				}
				return null;
			}
		}
	}
}

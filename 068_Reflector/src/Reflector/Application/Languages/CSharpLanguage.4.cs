/*
 * Turns expression nodes from the code model into C# source text, with each WriteXxx method
 * handling one node kind and sending its text to an IFormatter. The methods recurse through
 * WriteExpression and share the instance field brackets. A caller sets brackets to say that a
 * composite child must wrap itself in parentheses. Most writers save that flag, set it for their
 * own children and restore it before returning, so the flag never leaks past one node. The
 * dynamic-aware writers use compile-time position arrays to decide where to insert dynamic casts.
 * Several writers also report elided offsets to the scoper before writing anything.
 */
namespace Reflector.Application.Languages
{
	#region Using Directives

	using System;
	using System.Collections.Generic;
	using System.Linq;

	using VsWebSite;
	using App.Resources;
	using Reflector.CodeModel;
	using Reflector.Application.Languages.Language;
	using Reflector.Gui;
	using Reflector.Gui.Controls;
	using Reflector.Plugin.ServiceInterfaces;

	using Helper = Reflector.Application.Languages.Language.Helper;

	#endregion

	internal partial class CSharpLanguage : ILanguage
	{
		/// <summary>
		/// Implementation of language writer.
		/// </summary>
		private partial class LanguageWriter : ILanguageWriter
		{
			/// <summary>
			/// Writes an array create expression.
			/// </summary>
			/// <param name="value">Expression to write.</param>
			/// <param name="formatter">Formatter to user for output.</param>
			private void WriteArrayCreateExpression(IArrayCreateExpression value, IFormatter formatter)
			{
				// new int[] {}
				formatter.WriteKeyword(CSharp.New);
				// A space follows new even when the element type is skipped, so an inferred array
				// comes out as new [] { ... }.
				formatter.Write(CSharp.Space);

				// Don't write arraytype for dynamically inferred array.
				if (!IsAnonymousType(value.Type))
				{
					this.WriteArrayElementType(value.Type, formatter);
				}

				// With an initializer, the brackets hold only rank commas: two dimensions give one
				// comma, as in [,]. Without an initializer, they hold the size expressions, as in
				// [3, 4].
				formatter.Write(CSharp.LeftSquareBracket);

				if (value.Initializer != null)
				{
					for (int i = 0; i < value.Dimensions.Count - 1; i++)
					{
						formatter.Write(CSharp.Comma);
					}
				}
				else
				{
					this.WriteExpressionList(value.Dimensions, formatter);
				}

				formatter.Write(CSharp.RightSquareBracket);

				// Whatever WriteArrayDimension derives from value.Type is added after the first
				// bracket pair, before any initializer.
				this.WriteArrayDimension(value.Type, formatter);

				if (value.Initializer != null)
				{
					formatter.Write(CSharp.Space);
					this.WriteExpression(value.Initializer, formatter);
				}
			}

			/// <summary>
			/// Writes the items between braces on one line. With more than 16 items, the list moves
			/// to its own indented block. For 40 items, the breaks fall before items 16 and 32
			/// (zero-based), so each line holds at most 16 items.
			/// </summary>
			private void WriteBlockExpression(IBlockExpression expression, IFormatter formatter)
			{
				formatter.Write(CSharp.LeftCurlyBracket);
				formatter.Write(CSharp.Space);

				if (expression.Expressions.Count > 16)
				{
					formatter.WriteLine();
					formatter.WriteIndent();
				}

				for (int i = 0; i < expression.Expressions.Count; i++)
				{
					if (i != 0)
					{
						// This string table fragment goes between items only, so there is nothing
						// before the first item.
						formatter.Write(StringTable2.ReadFragment932Len4());

						if (i % 16 == 0)
						{
							formatter.WriteLine();
						}
					}

					this.WriteExpression(expression.Expressions[i], formatter);
				}

				if (expression.Expressions.Count > 16)
				{
					formatter.WriteOutdent();
					formatter.WriteLine();
				}

				formatter.Write(CSharp.Space);
				formatter.Write(CSharp.RightCurlyBracket);
			}

			/// <summary>
			/// Writes only the base keyword; member access after it is added by the writer of the
			/// enclosing expression.
			/// </summary>
			private void WriteBaseReferenceExpression(IBaseReferenceExpression expression, IFormatter formatter)
			{
				formatter.WriteKeyword(CSharp.Base);
			}

			/// <summary>
			/// Brackets this as-expression only if the parent asked for it, then sets brackets for
			/// the operand so a composite operand gets its own parentheses. The saved flag is
			/// restored at the end so siblings are not affected.
			/// </summary>
			private void WriteTryCastExpression(ITryCastExpression expression, IFormatter formatter)
			{
				bool wasBracketPending = this.brackets;
				if (wasBracketPending)
				{
					formatter.Write(CSharp.LeftParenthesis);
				}
				this.brackets = true;
				this.WriteExpression(expression.Expression, formatter);
				formatter.Write(CSharp.Space);
				formatter.WriteKeyword(CSharp.As);
				formatter.Write(CSharp.Space);
				this.WriteType(expression.TargetType, formatter);
				if (wasBracketPending)
				{
					formatter.Write(CSharp.RightParenthesis);
				}
				this.brackets = wasBracketPending;
			}

			/// <summary>
			/// Follows the same bracket protocol as WriteTryCastExpression, but with the is
			/// keyword.
			/// </summary>
			private void WriteCanCastExpression(ICanCastExpression expression, IFormatter formatter)
			{
				bool wasBracketPending = this.brackets;
				if (wasBracketPending)
				{
					formatter.Write(CSharp.LeftParenthesis);
				}
				this.brackets = true;
				this.WriteExpression(expression.Expression, formatter);
				formatter.Write(CSharp.Space);
				formatter.WriteKeyword(CSharp.Is);
				formatter.Write(CSharp.Space);
				this.WriteType(expression.TargetType, formatter);
				if (wasBracketPending)
				{
					formatter.Write(CSharp.RightParenthesis);
				}
				this.brackets = wasBracketPending;
			}

			/// <summary>
			/// Writes (Type) operand, wrapped in an outer pair of parentheses when the parent has
			/// brackets pending.
			/// </summary>
			private void WriteCastExpression(ICastExpression value, IFormatter formatter)
			{
				EmitElidedPoints(value as IElidedOffsetInfo);

				bool wasBracketPending = this.brackets;
				if (wasBracketPending)
				{
					formatter.Write(CSharp.LeftParenthesis);
				}
				this.brackets = true;

				formatter.Write(CSharp.LeftParenthesis);
				this.WriteType(value.TargetType, formatter);
				formatter.Write(CSharp.RightParenthesis);

				formatter.Write(CSharp.Space);
				bool negativeNumber = IsNegativeNumber(value.Expression);
				bool lambdaNumber = value.Expression is ILambdaExpression;
				bool preUnary = IsPreUnaryExpression(value.Expression);
				bool preDunamicUnary = this.IsPreDynamicUnaryExpression(value.Expression);
				// Without these parentheses, a negative literal would read as subtraction, for
				// example (int) -1 against (int) (-1). Lambdas and prefix unary operands are
				// wrapped the same way so the cast binds to the whole operand.
				if (negativeNumber || lambdaNumber || preUnary || preDunamicUnary)
				{
					formatter.Write(CSharp.LeftParenthesis);
				}

				this.WriteExpression(value.Expression, formatter);

				if (negativeNumber || lambdaNumber || preUnary || preDunamicUnary)
				{
					formatter.Write(CSharp.RightParenthesis);
				}

				if (wasBracketPending)
				{
					formatter.Write(CSharp.RightParenthesis);
				}

				this.brackets = wasBracketPending;
			}

			/// <summary>
			/// Writes cond?then:else with brackets set for all three parts, so a binary condition
			/// or branch is parenthesized instead of depending on operator precedence.
			/// </summary>
			private void WriteConditionExpression(IConditionExpression value, IFormatter formatter)
			{
				bool wasBracketPending = this.brackets;
				if (wasBracketPending)
				{
					formatter.Write(CSharp.LeftParenthesis);
				}
				this.brackets = true;
				this.WriteExpression(value.Condition, formatter);
				formatter.Write(CSharp.QuestionMark);
				this.WriteExpression(value.Then, formatter);
				formatter.Write(CSharp.Colon);
				this.WriteExpression(value.Else, formatter);
				if (wasBracketPending)
				{
					formatter.Write(CSharp.RightParenthesis);
				}
				this.brackets = wasBracketPending;
			}

			/// <summary>
			/// Same bracket protocol as the conditional writer, for left ?? right.
			/// </summary>
			private void WriteNullCoalescingExpression(INullCoalescingExpression value, IFormatter formatter)
			{
				bool wasBracketPending = this.brackets;
				if (wasBracketPending)
				{
					formatter.Write(CSharp.LeftParenthesis);
				}
				this.brackets = true;
				this.WriteExpression(value.Condition, formatter);
				formatter.Write(CSharp.DoubleQuestionMark);
				this.WriteExpression(value.Expression, formatter);
				if (wasBracketPending)
				{
					formatter.Write(CSharp.RightParenthesis);
				}
				this.brackets = wasBracketPending;
			}

			/// <summary>
			/// The delegate target is written with WriteTargetExpression and always followed by a
			/// dot, so the method name is qualified as target.method.
			/// </summary>
			private void WriteDelegateCreateExpression(IDelegateCreateExpression value, IFormatter formatter)
			{
				// new EventHandler(type.method);

				formatter.WriteKeyword(CSharp.New);
				formatter.Write(CSharp.Space);
				this.WriteType(value.DelegateType, formatter);
				formatter.Write(CSharp.LeftParenthesis);
				this.WriteTargetExpression(value.Target, formatter);
				formatter.Write(CSharp.Dot);
				this.WriteMethodReference(value.Method, formatter);
				formatter.Write(CSharp.RightParenthesis);
			}

			private void WriteAnonymousMethodExpression(IAnonymousMethodExpression value, IFormatter formatter)
			{
				// The scoper scope opened by StartAnonymousMethod stays open until the closing
				// brace, so positions recorded inside the body belong to the anonymous method.
				using (IDisposable token = this.scoper.StartAnonymousMethod(value.CapturedMethodDeclaration))
				{
					// When no parameter has a name, the bare delegate form without a parameter
					// list is written; C# accepts that form for any delegate signature.
					var writeParameters = false;

					// check for named parameters, in which we have to write parameters
					for (var i = 0; i < value.Parameters.Count; ++i)
					{
						if (value.Parameters[i].Name != null && value.Parameters[i].Name.Length > 0)
						{
							writeParameters = true;
							break;
						}
					}
				
					formatter.WriteKeyword(CSharp.Delegate);
					formatter.Write(CSharp.Space);

					// for some reason the compiler handles lambda
					// parameters differently from anonymous method
					// parameters. for lambda parameters, the compiler
					// uses offset zeros for the parameter locations
					// whereas for anonymous methods, the compiler
					// identifes each parameter with consecutive numbers.
					// to preserve the mapping file compatibility with the
					// compiler, switch the scope until the end of parameters

					if (writeParameters)
					{
						formatter.Write(CSharp.LeftParenthesis);
						this.WriteParameterDeclarationList(value.Parameters, formatter, this.configuration);
						formatter.Write(CSharp.RightParenthesis);
						formatter.Write(CSharp.Space);
					}

					// Only the opening brace is written at IL offset zero; the weak scope ends
					// right after it.
					using (this.scoper.IlOffsetWeak(0))
					{
						formatter.Write(CSharp.LeftCurlyBracket);
					}

					formatter.WriteLine();
					formatter.WriteIndent();
					// A null body still yields an empty braced block.
					if (value.Body != null)
					{
						this.WriteStatement(value.Body);
					}
					formatter.WriteOutdent();

					// really we should wait until ".End" is written, but we can't pass that
					// function a statement that is passed around generically.
					this.scoper.DefinitionEnd();
					formatter.Write(CSharp.RightCurlyBracket);
				}
			}

			private void WriteTypeReferenceExpression(ITypeReferenceExpression value, IFormatter formatter)
			{
				this.WriteType(value.Type, formatter);
			}

			/// <summary>
			/// A parameter that resolves to the declaration held in valueParameterDeclaration is
			/// written as the value keyword, with no tooltip. Any other parameter is written as an
			/// identifier, and its tooltip is the parameter declaration's text followed by a
			/// period.
			/// </summary>
			private void WriteArgumentReferenceExpression(IArgumentReferenceExpression expression, IFormatter formatter)
			{
				if (this.valueParameterDeclaration != null && this.valueParameterDeclaration == expression.Parameter.Resolve())
				{
					formatter.WriteKeyword(CSharp.Value);
					return;
				}

				TextFormatter tooltipFormatter = new TextFormatter();
				this.WriteParameterDeclaration(expression.Parameter.Resolve(), tooltipFormatter, null);
				tooltipFormatter.Write(".");

				// For some compilers (like mscorlib) the name is missing from the instruction.
				// Therefore, we have to get the name from parameter declaration.

				if (expression.Parameter.Name != null)
				{
					this.WriteIdentifier(expression.Parameter.Name, tooltipFormatter.ToString(), null, formatter);
				}
				else
				{
					this.WriteIdentifier(expression.Parameter.Resolve().Name, tooltipFormatter.ToString(), null, formatter);
				}
			}

			/// <summary>
			/// Writes only the keyword held in CSharp.ArgumentList; the node has no operands.
			/// </summary>
			private void WriteArgumentListExpression(IArgumentListExpression value, IFormatter formatter)
			{
				formatter.WriteKeyword(CSharp.ArgumentList);
			}

			private void WriteVariableReferenceExpression(IVariableReferenceExpression value, IFormatter formatter)
			{
				this.WriteVariableReference(value.Variable, formatter);
			}

			/// <summary>
			/// The declaration is rendered into the tooltip first. That call must come before
			/// WriteVariableIdentifier, since it sets declaration.Identifier, which that method
			/// reads.
			/// </summary>
			private void WriteVariableReference(IVariableReference value, IFormatter formatter)
			{
				IVariableDeclaration declaration = value.Resolve();

				TextFormatter tooltipFormatter = new TextFormatter();
				this.WriteVariableDeclaration(declaration, tooltipFormatter);
				tooltipFormatter.Write(".");
				// For some compilers (like mscorlib) the name is missing from the instruction.
				// Therefore, we have to get the name from local variable declaration.

				// identifier is set by WriteVariableDeclaration
				this.WriteVariableIdentifier(declaration.Identifier, formatter);
				// The name always comes from the resolved declaration, never from the reference.
				this.WriteIdentifier(declaration.Name, tooltipFormatter.ToString(), null, formatter);
			}

			/// <summary>
			/// Writes target[indices]. The property itself is not named: value.Target.Target is the
			/// object the indexer property is called on.
			/// </summary>
			private void WritePropertyIndexerExpression(IPropertyIndexerExpression value, IFormatter formatter)
			{
				this.WriteTargetExpression(value.Target.Target, formatter);
				formatter.Write(CSharp.LeftSquareBracket);
				this.WriteExpressionList(value.Indices, formatter);
				formatter.Write(CSharp.RightSquareBracket);
			}

			/// <summary>
			/// Position 0 in CompileTimeTypePositions stands for the indexed object, and the
			/// indices take positions 1 and up.
			/// </summary>
			private void WriteDynamicPropertyIndexerExpression(IDynamicPropertyIndexerExpression value, IFormatter formatter)
			{
				EmitElidedPoints(value as IElidedOffsetInfo);

				var indexTarget = value.Target.Target;
				var indexTargetCompileTime = value.Target.CompileTimeTypePositions;

				// A cast is needed only when position data exists, position 0 is not listed as
				// compile-time, and the target is not a type name or a node that is already
				// dynamic.
				bool needCast = !(indexTarget is ITypeReferenceExpression)	// Casting TypeReferences to dynamic is an error CS0252
					&& !TargetAlreadyDynamic(indexTarget)					// No reason to cast if we know we already are dynamic
					&& DynamicCastNeeded(indexTargetCompileTime, 0);

				if (needCast)
				{
					formatter.Write(CSharp.DynamicCast);
				}

				this.WriteTargetExpression(indexTarget, formatter);

				if (needCast)
				{
					formatter.Write(CSharp.RightParenthesis);
				}

				formatter.Write(CSharp.LeftSquareBracket);
				this.WritePossiblyDynamicExpressionList(value.Indices, indexTargetCompileTime, formatter);
				formatter.Write(CSharp.RightSquareBracket);
			}

			/// <summary>
			/// Writes target[i, j] for array element access, with the indices as a plain expression
			/// list.
			/// </summary>
			private void WriteArrayIndexerExpression(IArrayIndexerExpression value, IFormatter formatter)
			{
				this.WriteTargetExpression(value.Target, formatter);
				formatter.Write(CSharp.LeftSquareBracket);
				this.WriteExpressionList(value.Indices, formatter);
				formatter.Write(CSharp.RightSquareBracket);
			}

			/// <summary>
			/// Chooses one of several C# forms for a call, depending on which method is invoked and
			/// whether the call is dynamic.
			/// </summary>
			private void WriteMethodInvokeExpression(IMethodInvokeExpression value, IFormatter formatter)
			{
				IMethodReferenceExpression methodReference = value.Method as IMethodReferenceExpression;
				if (methodReference != null)
				{
					IMethodReference method = methodReference.Method;
					// A SetValue call on a value type is written as an assignment from a
					// constructor call: target=new T(args).
					if (method.Name == Type.IdentifierSetValue && Helper.IsValueType(method.DeclaringType as ITypeReference))
					{
						this.WriteExpression(methodReference.Target, formatter);
						formatter.Write(CSharp.Equal);
						formatter.WriteKeyword(CSharp.New);
						formatter.Write(CSharp.Space);
						this.WriteType(method.DeclaringType, formatter);
						formatter.Write(CSharp.LeftParenthesis);
						this.WriteExpressionList(value.Arguments, formatter);
						formatter.Write(CSharp.RightParenthesis);
					}
					else if (method.Name == Type.IdentifierInvoke && Helper.IsDelegate(method.DeclaringType as ITypeReference))
					{
						// prevent numeric literals from getting brackets
						var originalValue = this.brackets;
						// With brackets set, a composite target such as a cast or conditional is
						// parenthesized before the argument list.
						this.brackets = true;

						this.WriteExpression(methodReference.Target, formatter);
						formatter.Write(CSharp.LeftParenthesis);
						this.WriteExpressionList(value.Arguments, formatter);
						formatter.Write(CSharp.RightParenthesis);

						this.brackets = originalValue;
					}
					else
					{
						// When the call is recognized as a string concatenation, each part is
						// joined with + instead. brackets is set for every part, so a part that is
						// itself binary gets parentheses, as in "a" + (x + y).
						var stringConcatArguments = GetStringConcatArgumentList(value);
						if (stringConcatArguments != null)
						{
							var pendingBrackets = this.brackets;
							if (pendingBrackets)
							{
								formatter.Write(CSharp.LeftParenthesis);
							}

							for (var i = 0; i < stringConcatArguments.Count; ++i)
							{
								if (i != 0)
								{
									formatter.Write(CSharp.Plus);
								}
								this.brackets = true;
								this.WriteExpression(stringConcatArguments[i], formatter);
							}

							if (pendingBrackets)
							{
								formatter.Write(CSharp.RightParenthesis);
							}

							this.brackets = pendingBrackets;
						}
						else if (this.Optimization35OrGreater && !method.HasThis && method.Parameters.Count > 0)
						{
							var methodDeclaration = method.Resolve();
							if (methodDeclaration != null)
							{
								var customAttribute = GetCustomAttribute(methodDeclaration, CSharp.SystemRuntimeCompilerServices, CSharp.ExtensionAttribute);
								if (customAttribute != null)
								{
									var pendingBrackets = this.brackets;
									// The receiver is written with brackets set, so a composite
									// first argument is parenthesized before the dot.
									this.brackets = true;
									this.WriteExpression(value.Arguments[0], formatter);
									this.brackets = pendingBrackets;
									formatter.Write(CSharp.Dot);
									this.WriteMethodReference(method, formatter);
									formatter.Write(CSharp.LeftParenthesis);
									// The loop starts at 1 because argument 0 is now the receiver;
									// the separator appears only between the remaining arguments.
									for (var i = 1; i < value.Arguments.Count; ++i)
									{
										if (i != 1)
										{
											formatter.Write(StringTable2.ReadFragment932Len4());
										}
										this.WriteExpression(value.Arguments[i], formatter);
									}
									formatter.Write(CSharp.RightParenthesis);
									return;
								}
							}
						}

						// This fallback is also reached when the extension check fails at any
						// step, for example when Resolve returns null.
						this.WriteMethodReferenceExpression(methodReference, formatter);
						formatter.Write(CSharp.LeftParenthesis);
						this.WriteExpressionList(value.Arguments, formatter);
						formatter.Write(CSharp.RightParenthesis);
					}
				}
				else
				{
					IDynamicMethodReferenceExpression dynamicReference = value.Method as IDynamicMethodReferenceExpression;
					if (dynamicReference != null)
					{
						this.WriteExpression(value.Method, formatter);
						formatter.Write(CSharp.LeftParenthesis);
						// Dynamic call arguments go through the position-aware list, so only
						// arguments of runtime-bound type get a dynamic cast.
						this.WritePossiblyDynamicExpressionList(value.Arguments, dynamicReference.CompileTimeTypePositions, formatter);
						formatter.Write(CSharp.RightParenthesis);
					}
					else
					{
						formatter.Write(CSharp.TODO);
						this.WriteExpression(value.Method, formatter);
						formatter.Write(CSharp.LeftParenthesis);
						this.WriteExpressionList(value.Arguments, formatter);
						formatter.Write(CSharp.RightParenthesis);
					}
				}
			}

			/// <summary>
			/// Returns false when no position data exists, so nodes without that data never get
			/// casts. Otherwise returns true when the index is not listed. For example, with
			/// positions {0, 2}, index 1 needs a cast and index 2 does not.
			/// </summary>
			private bool DynamicCastNeeded(int[] compileTimePositions, int index)
			{
				return compileTimePositions != null
					&& (Array.IndexOf(compileTimePositions, index) < 0);
			}

			/// <summary>
			/// Each element is written with brackets cleared, so arguments are never parenthesized
			/// just because of the list. The caller's flag is restored after the loop.
			/// </summary>
			private void WritePossiblyDynamicExpressionList(IExpressionCollection expressions, int[] compileTimePositions, IFormatter formatter)
			{
				var pendingBrackets = this.brackets;
				for (var i = 0; i < expressions.Count; ++i)
				{
					if (i != 0)
					{
						formatter.Write(StringTable2.ReadFragment932Len4());
					}

					this.brackets = false;

					// + 1 because the first index is 1, the target
					if (DynamicCastNeeded(compileTimePositions, i + 1)
						&& !TargetAlreadyDynamic(expressions[i]))
					{
						formatter.Write("(dynamic)");
					}

					this.WriteExpression(expressions[i], formatter);
				}

				this.brackets = pendingBrackets;
			}

			/// <summary>
			/// The target and its separator are left out when IsNullTarget says so, which leaves
			/// only the field name.
			/// </summary>
			private void WriteFieldReferenceExpression(IFieldReferenceExpression value, IFormatter formatter)
			{
				if (!this.IsNullTarget(value.Target, value.Field.Name))
				{
					this.WriteTargetExpression(value.Target, formatter);
					this.WriteTargetSeparator(value.Target, formatter);
				}

				this.WriteFieldReference(value.Field, formatter);
			}

			/// <summary>
			/// Registers each elided offset with the scoper as the start of a constituent
			/// expression. A null argument, as passed by a failed as-cast, does nothing.
			/// </summary>
			private void EmitElidedPoints(IElidedOffsetInfo elided)
			{
				if (elided != null)
				{
					foreach (var offset in elided.GetElidedOffsets())
					{
						this.scoper.AddConstituentExpressionStart(offset);
					}
				}
			}

			/// <summary>
			/// The member is written from its plain name string through WriteIdentifier, since a
			/// dynamic call has no method reference to link to.
			/// </summary>
			private void WriteDynamicMethodReferenceExpression(IDynamicMethodReferenceExpression value, IFormatter formatter)
			{
				EmitElidedPoints(value as IElidedOffsetInfo);

				var target = value.Target;
				var name = value.MethodName;
				bool needDynamicCast = !(target is ITypeReferenceExpression)
					&& !TargetAlreadyDynamic(target)
					&& DynamicCastNeeded(value.CompileTimeTypePositions, 0);

				this.WriteMethodReferenceExpressionShared(target, name, formatter, needDynamicCast);

				this.WriteIdentifier(name, formatter);
			}

			private void WriteMethodReferenceExpression(IMethodReferenceExpression value, IFormatter formatter)
			{
				EmitElidedPoints(value as IElidedOffsetInfo);

				var target = value.Target;
				var name = value.Method.Name;
				
				this.WriteMethodReferenceExpressionShared(target, name, formatter, false);

				this.WriteMethodReference(value.Method, formatter);
			}

			/// <summary>
			/// Reports whether an expression already has type dynamic. This is true for
			/// dynamic-declared variables, dynamic calls and the dynamic property, indexer, binary
			/// and unary nodes; any other node returns false.
			/// </summary>
			private static bool TargetAlreadyDynamic(IExpression target)
			{
				var variable = target as IVariableReferenceExpression;
				if (variable != null)
				{
					var declaration = variable.Variable.Resolve() as IDynamicVariableDeclaration;
					if (declaration != null
						&& declaration.Dynamic)
					{
						return true;
					}
				}

				var invoke = target as IMethodInvokeExpression;
				if (invoke != null
					&& invoke.Method is IDynamicMethodReferenceExpression)
				{
					return true;
				}

				if (target is IDynamicPropertyReferenceExpression) return true;
				if (target is IDynamicPropertyIndexerExpression) return true;
				if (target is IDynamicBinaryExpression) return true;
				if (target is IDynamicUnaryExpression) return true;

				return false;
			}

			/// <summary>
			/// Writes target. for a member access, or nothing when IsNullTarget drops the target.
			/// </summary>
			private void WriteMethodReferenceExpressionShared(IExpression target, string name, IFormatter formatter, bool wrapWithDynamic)
			{
				if (!this.IsNullTarget(target, name))
				{
					// A binary target is always put in parentheses, as in (a + b).ToString(). This
					// path returns early, so no dynamic cast is added even when wrapWithDynamic is
					// set.
					if ((target is IBinaryExpression))
					{
						formatter.Write(CSharp.LeftParenthesis);
						this.WriteExpression(target, formatter);
						formatter.Write(CSharp.RightParenthesis);
						formatter.Write(CSharp.Dot);
						return;
					}

					if (wrapWithDynamic)
					{
						formatter.Write(CSharp.DynamicCast);
					}

					this.WriteTargetExpression(target, formatter);

					if (wrapWithDynamic)
					{
						formatter.Write(CSharp.RightParenthesis);
					}

					formatter.Write(CSharp.Dot);
				}
			}

			/// <summary>
			/// Writes target.Event, or the event alone when IsNullTarget drops the target.
			/// </summary>
			private void WriteEventReferenceExpression(IEventReferenceExpression value, IFormatter formatter)
			{
				if (!this.IsNullTarget(value.Target, value.Event.Name))
				{
					this.WriteTargetExpression(value.Target, formatter);
					formatter.Write(CSharp.Dot);
				}

				this.WriteEventReference(value.Event, formatter);
			}

			/// <summary>
			/// Works like the method variant except that a binary target gets no special
			/// parentheses here.
			/// </summary>
			private void WritePropertyReferenceExpressionShared(IExpression target, string name, IFormatter formatter, bool wrapDynamicCast)
			{
				if (!this.IsNullTarget(target, name))
				{
					if (wrapDynamicCast)
					{
						formatter.Write(CSharp.DynamicCast);
					}

					this.WriteTargetExpression(target, formatter);

					if (wrapDynamicCast)
					{
						formatter.Write(CSharp.RightParenthesis);
					}

					formatter.Write(CSharp.Dot);
				}
			}

			private void WritePropertyReferenceExpression(IPropertyReferenceExpression value, IFormatter formatter)
			{
				this.WritePropertyReferenceExpressionShared(value.Target, value.Property.Name, formatter, false);

				this.WritePropertyReference(value.Property, formatter);
			}

			private void WriteDynamicPropertyReferenceExpression(IDynamicPropertyReferenceExpression value, IFormatter formatter)
			{
				EmitElidedPoints(value as IElidedOffsetInfo);

				var target = value.Target;
				// The same three cast conditions apply as for dynamic indexers and dynamic method
				// references, using position 0 for the target.
				bool wrapDynamicCast = !(target is ITypeReferenceExpression)
					&& !TargetAlreadyDynamic(target)
					&& this.DynamicCastNeeded(value.CompileTimeTypePositions, 0);
				this.WritePropertyReferenceExpressionShared(target, value.PropertyName, formatter, wrapDynamicCast);

				this.WriteIdentifier(value.PropertyName, formatter);
			}

			/// <summary>
			/// A null target means only the parenthesized argument list is written.
			/// </summary>
			private void WriteDelegateInvokeExpression(IDelegateInvokeExpression expression, IFormatter formatter)
			{
				if (expression.Target != null)
				{
					this.WriteTargetExpression(expression.Target, formatter);
				}

				formatter.Write(CSharp.LeftParenthesis);
				this.WriteExpressionList(expression.Arguments, formatter);
				formatter.Write(CSharp.RightParenthesis);
			}

			private void WriteObjectCreateExpression(IObjectCreateExpression value, IFormatter formatter)
			{
				WriteObjectCreateExpression(value, formatter, false);
			}

			/// <summary>
			/// statementContext is true only on the three-argument path; the two-argument overload
			/// passes false.
			/// </summary>
			private void WriteObjectCreateExpression(IObjectCreateExpression value, IFormatter formatter, bool statementContext)
			{
				// new type(arg1, ... argN)

				formatter.WriteKeyword(CSharp.New);
				var anonymous = IsAnonymousType(value.Type);
				var hasArguments = value.Arguments.Count > 0;
				var hasInitializers = value.Initializer != null && value.Initializer.Expressions.Count > 0;
				// The type name is left out only for an anonymous type that has initializers,
				// which gives new { A = 1 }.
				if (!anonymous || !hasInitializers)
				{
					formatter.Write(CSharp.Space);

					if (value.Constructor != null)
						this.WriteTypeReference(value.Type, formatter, this.GetMethodReferenceDescription(value.Constructor), value.Constructor);
					else
						this.WriteType(value.Type, formatter);
				}

				// Parentheses are left out only when there are initializers and no arguments. That
				// gives new List<int> { 1 } but new Foo(1) { X = 2 }, and new Foo() when there are
				// neither.
				if (!hasInitializers || hasArguments)
				{
					formatter.Write(CSharp.LeftParenthesis);
					this.WriteExpressionList(value.Arguments, formatter);
					formatter.Write(CSharp.RightParenthesis);
				}

				if (hasInitializers)
				{
					formatter.Write(CSharp.Space);

					// For initializers in statement context, formatting matters since this would affect the offsets.

					if (statementContext && (this.IsObjectInitializer(value) || !this.IsLiteralCollectionInitializer(value)))
					{
						formatter.Write(CSharp.LeftCurlyBracket);

						formatter.WriteLine();
						formatter.WriteIndent();

						for (int i = 0; i < value.Initializer.Expressions.Count; i++)
						{
							if (i != 0)
							{
								formatter.Write(CSharp.Comma);
								formatter.WriteLine();
							}

							this.WriteExpression(value.Initializer.Expressions[i], formatter);
						}

						formatter.WriteOutdent();
						formatter.WriteLine();

						formatter.Write(CSharp.RightCurlyBracket);
					}
					else
					{
						// For embedded initializers, formatting doesn't matter since this wouldn't affect the offsets.

						WriteExpression(value.Initializer, formatter);
					}
				}
			}

			private void WriteThisReferenceExpression(IThisReferenceExpression expression, IFormatter formatter)
			{
				formatter.WriteKeyword(CSharp.This);
			}

			private void WriteAddressOfExpression(IAddressOfExpression expression, IFormatter formatter)
			{
				// An array element operand is put in parentheses, giving &(a[0]).
				var opt = ((expression.Expression) is IArrayIndexerExpression);
				formatter.Write(CSharp.Ampersand);
				if (opt) formatter.Write(CSharp.LeftParenthesis);
				this.WriteExpression(expression.Expression, formatter);
				if (opt) formatter.Write(CSharp.RightParenthesis);
			}

			private void WriteAddressReferenceExpression(IAddressReferenceExpression expression, IFormatter formatter)
			{
				// first try to unwrap it in a dynamic load ref -> dynamic method call
				if (this.Optimization4OrGreater)
				{
					var varRef = expression.Expression as IVariableReferenceExpression;
					if (varRef != null)
					{
						var varDecl = varRef.Variable.Resolve();
						if (this.m_ComRefTable.ContainsKey(varDecl))
						{
							var opt = (IExpression)this.m_ComRefTable[varDecl];
							// The entry is removed once it has been used, so a second ref to the
							// same variable falls back to the plain ref form.
							this.m_ComRefTable.Remove(varDecl);

							this.WriteExpression(opt, formatter);
							return;
						}
					}
				}

				formatter.WriteKeyword(CSharp.Ref);
				formatter.Write(CSharp.Space);
				this.WriteExpression(expression.Expression, formatter);
			}

			private void WriteAddressOutExpression(IAddressOutExpression expression, IFormatter formatter)
			{
				formatter.WriteKeyword(CSharp.Out);
				formatter.Write(CSharp.Space);
				this.WriteExpression(expression.Expression, formatter);
			}

			private void WriteAddressDereferenceExpression(IAddressDereferenceExpression expression, IFormatter formatter)
			{
				// The string table prefix and the right parenthesis after the operand bracket the
				// dereferenced operand.
				formatter.Write(StringTable2.DecodeSpan84x4());
				this.WriteExpression(expression.Expression, formatter);
				formatter.Write(CSharp.RightParenthesis);
			}

			private void WriteSizeOfExpression(ISizeOfExpression expression, IFormatter formatter)
			{
				formatter.WriteKeyword(CSharp.Sizeof);
				formatter.Write(CSharp.LeftParenthesis);
				this.WriteType(expression.Type, formatter);
				formatter.Write(CSharp.RightParenthesis);
			}

			/// <summary>
			/// Writes stackalloc Type[count], with the count expression inside the brackets.
			/// </summary>
			private void WriteStackAllocateExpression(IStackAllocateExpression expression, IFormatter formatter)
			{
				formatter.WriteKeyword(CSharp.StackAlloc);
				formatter.Write(CSharp.Space);
				this.WriteType(expression.Type, formatter);
				formatter.Write(CSharp.LeftSquareBracket);
				this.WriteExpression(expression.Expression, formatter);
				formatter.Write(CSharp.RightSquareBracket);
			}

			/// <summary>
			/// Exactly one of before and after is set, because prefix and postfix operators differ
			/// only in where the token goes. An operator not listed throws NotSupportedException
			/// carrying the operator's name.
			/// </summary>
			private void GetOperatorString(UnaryOperator unaryOperator, out string before, out string after)
			{
				before = String.Empty;
				after = String.Empty;

				switch (unaryOperator)
				{
					case UnaryOperator.Negate:
						before = CSharp.Minus;
						break;
					case UnaryOperator.BooleanNot:
						before = CSharp.ExclamationMark;
						break;
					case UnaryOperator.BitwiseNot:
						before = CSharp.Tilde;
						break;
					case UnaryOperator.PreIncrement:
						before = CSharp.DoublePlus;
						break;
					case UnaryOperator.PreDecrement:
						before = CSharp.DoubleMinus;
						break;
					case UnaryOperator.PostIncrement:
						after = CSharp.DoublePlus;
						break;
					case UnaryOperator.PostDecrement:
						after = CSharp.DoubleMinus;
						break;
					default:
						throw new NotSupportedException(unaryOperator.ToString());
				}
			}

			/// <summary>
			/// Sets brackets for the operand without writing parentheses itself. A binary operand
			/// therefore brackets itself, which gives -(a + b) and not -a + b.
			/// </summary>
			private void WriteUnaryExpression(IUnaryExpression expression, IFormatter formatter)
			{
				EmitElidedPoints(expression as IElidedOffsetInfo);

				// (<operator><expression>)

				bool wasBracketPending = this.brackets;
				this.brackets = true;

				string before, after;
				this.GetOperatorString(expression.Operator, out before, out after);
				formatter.Write(before);
				this.WriteExpression(expression.Expression, formatter);
				formatter.Write(after);

				this.brackets = wasBracketPending;
			}

			private void WriteDynamicUnaryExpression(IDynamicUnaryExpression expression, IFormatter formatter)
			{
				EmitElidedPoints(expression as IElidedOffsetInfo);

				// (<operator><expression>)

				bool wasBracketPending = this.brackets;
				this.brackets = true;
				string before, after;
				this.GetOperatorString(expression.Operator, out before, out after);
				formatter.Write(before);

				// The cast goes between the operator and the operand, as in -(dynamic)x, and is
				// left out when position 0 is compile-time or the operand is already dynamic.
				bool castToDynamic = this.DynamicCastNeeded(expression.CompileTimeTypePositions, 0)
					&& !TargetAlreadyDynamic(expression.Expression);
				if (castToDynamic)
				{
					formatter.Write(CSharp.DynamicCast);
				}

				this.WriteExpression(expression.Expression, formatter);

				if (castToDynamic)
				{
					formatter.Write(CSharp.RightParenthesis);
				}

				formatter.Write(after);

				this.brackets = wasBracketPending;
			}

			/// <summary>
			/// Parenthesizes itself when the parent has brackets pending. It then sets brackets for
			/// both operands, so a nested binary operand is bracketed too: a + (b * c).
			/// </summary>
			private void WriteBinaryExpression(IBinaryExpression expression, IFormatter formatter)
			{
				EmitElidedPoints(expression as IElidedOffsetInfo);

				// ((<left> <operator> <right>))

				bool rightBrackets = true;

				IFieldReferenceExpression expressionLeft    = expression.Left  as IFieldReferenceExpression;
				IBinaryExpression         expressionRight   = expression.Right as IBinaryExpression;

				// For field | (x | y), the inner pair is not bracketed, which gives field | x | y.
				// Because | is associative, the value stays the same, and flag combinations read
				// naturally.
				if (expressionLeft != null
					&& expressionRight != null
					&& expression.Operator == BinaryOperator.BitwiseOr
					&& expressionRight.Operator == BinaryOperator.BitwiseOr)
				{
					rightBrackets = false;
				}

				// brackets still holds the parent's request here, which is the same value as
				// wasBracketPending.
				if (brackets)
				{
					formatter.Write(CSharp.LeftParenthesis);
				}

				bool wasBracketPending = this.brackets;
				this.brackets = rightBrackets;

				this.WriteExpression(expression.Left, formatter);
				formatter.Write(CSharp.Space);
				this.WriteBinaryOperator(expression.Operator, formatter);
				formatter.Write(CSharp.Space);
				this.WriteExpression(expression.Right, formatter);

				// The parent's flag is restored before the closing check, so the closing
				// parenthesis matches the opening one.
				this.brackets = wasBracketPending;

				if (brackets)
				{
					formatter.Write(CSharp.RightParenthesis);
				}
			}
		}
	}
}

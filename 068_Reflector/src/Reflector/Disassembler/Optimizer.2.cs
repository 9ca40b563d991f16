using System;
using System.Collections;
using System.Collections.Generic;
using Reflector;
using Reflector.CodeModel;
using Reflector.CodeModel.Memory;
using App.Resources;
using Visitor = Reflector.CodeModel.Visitor;


namespace Reflector.Disassembler
{
	internal partial class Optimizer : Visitor.Transformer
	{
		/// <summary>
		/// Translation and renaming act on the object the Cloner returns; when value is null the
		/// clone keeps the name of moveNextdefinition.
		/// </summary>
		private IMethodDeclaration GetClonedOptimizedMethod(IMethodDeclaration value, IMethodDeclaration moveNextdefinition)
		{
			IMethodDeclaration method = new Visitor.Cloner(false, false, false, true, false).TransformMethodDeclaration(moveNextdefinition);
			Translator translator = new Translator(this.configuration);
			// The cast requires the declaring type to be an ITypeDeclaration; any other kind of
			// reference throws InvalidCastException here.
			ITypeDeclaration declaringType = (ITypeDeclaration) method.DeclaringType;
			// A declaring type that is a generic instance is replaced by its generic definition
			// before translation.
			if (declaringType.GenericType != null)
				method.DeclaringType = declaringType.GenericType;
			// The body is passed as an IMethodBody, so a body of any other kind fails the cast.
			translator.TranslateMethodDeclaration(method, (IMethodBody) method.Body);
			if (value != null)
				method.Name = value.Name;
			// A separate Optimizer, built from the same configuration, runs the whole pass over
			// the translated clone, and its result is what the caller receives.
			return new Optimizer(this.configuration).TransformMethodDeclaration(method);
		}

		/// <summary>
		/// Each pass takes the previous pass's result, so later passes see earlier rewrites; the
		/// order is literal, object creation, overload, then automatic property. Every Start call
		/// is paired with a Stop call that uses the same label.
		/// </summary>
		public override IPropertyDeclaration TransformPropertyDeclaration(IPropertyDeclaration value)
		{
			Performance.Start(StringTable2.DecodeAt219006Len72());
			value = new LiteralExpressionOptimizer().TransformPropertyDeclaration(value);
			Performance.Stop(StringTable2.DecodeAt219006Len72());

			Performance.Start(StringTable2.DecodeAt218152Len64());
			value = new ObjectCreateExpressionOptimizer().TransformPropertyDeclaration(value);
			Performance.Stop(StringTable2.DecodeAt218152Len64());

			Performance.Start(StringTable2.DecodeAt217154Len74());
			value = new OverloadExpressionOptimizer().TransformPropertyDeclaration(value);
			Performance.Stop(StringTable2.DecodeAt217154Len74());

			// The automatic property pass runs only when the configuration flag is set; otherwise
			// the overload pass's result is returned.
			if (this.configuration.OptimizeAutomaticPropertyDeclaration)
			{
				Performance.Start(StringTable2.DecodeAt139548Len92());
				value = new AutomaticPropertyDeclarationOptimizer().TransformPropertyDeclaration(value);
				Performance.Stop(StringTable2.DecodeAt139548Len92());
			}

			return value;
		}

		/// <summary>
		/// Runs the same three passes, in the same order, as properties, but events have no fourth
		/// optional step.
		/// </summary>
		public override IEventDeclaration TransformEventDeclaration(IEventDeclaration value)
		{
			Performance.Start(StringTable2.DecodeAt219006Len72());
			value = new LiteralExpressionOptimizer().TransformEventDeclaration(value);
			Performance.Stop(StringTable2.DecodeAt219006Len72());

			Performance.Start(StringTable2.DecodeAt218152Len64());
			value = new ObjectCreateExpressionOptimizer().TransformEventDeclaration(value);
			Performance.Stop(StringTable2.DecodeAt218152Len64());

			Performance.Start(StringTable2.DecodeAt217154Len74());
			value = new OverloadExpressionOptimizer().TransformEventDeclaration(value);
			Performance.Stop(StringTable2.DecodeAt217154Len74());

			return value;
		}

		/// <summary>
		/// Returns true only when both operands have the same resolvable type and that type
		/// declares a static special-name method whose two parameters are exactly those types,
		/// whose return type passes Helper.IsType against the two string-table names, and whose
		/// name is the string-table entry for the operator. Operators other than the four equality
		/// and inequality kinds always yield false.
		/// </summary>
		private static bool HasOperatorImplementation(IBinaryExpression binaryExpression, ITypeDeclaration declaration)
		{
			ITypeReference leftType = Helper.GetExpressionType(binaryExpression.Left, declaration) as ITypeReference;
			ITypeReference rightType = Helper.GetExpressionType(binaryExpression.Right, declaration) as ITypeReference;
			// Operands of different types, or whose type cannot be worked out as an
			// ITypeReference, return false before any method lookup.
			if ((leftType != null) && (rightType != null) && leftType.Equals(rightType))
			{
				// Resolve can give null when the declaration is not available, which also leads to
				// false.
				ITypeDeclaration typeDeclaration = leftType.Resolve();
				if (typeDeclaration != null)
				{
					foreach (IMethodDeclaration methodDeclaration in typeDeclaration.Methods)
					{
						if (methodDeclaration.SpecialName && methodDeclaration.Static && (methodDeclaration.Parameters.Count == 2) && Helper.IsType(methodDeclaration.ReturnType.Type, StringTable2.TextAt448Len12(), StringTable2.ReadFragment115686Len14()) && leftType.Equals(methodDeclaration.Parameters[0].ParameterType) && rightType.Equals(methodDeclaration.Parameters[1].ParameterType))
						{
							// Identity and value equality share one method name, and both
							// inequality forms share another, so each pair is checked against a
							// single name.
							switch (binaryExpression.Operator)
							{
								case BinaryOperator.IdentityEquality:
								case BinaryOperator.ValueEquality:
									if (methodDeclaration.Name == StringTable2.ReadSegment215806x22())
									{
										return true;
									}
									break;

								case BinaryOperator.IdentityInequality:
								case BinaryOperator.ValueInequality:
									if (methodDeclaration.Name == StringTable2.ReadSegment215236x26())
									{
										return true;
									}
									break;
							}
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Links interface-implementing accessor methods to properties and events on the
		/// implementing type, creating those members when they are absent.
		/// </summary>
		private class ImplicitInterfaceOptimizer : Visitor.Transformer
		{
			/// <summary>
			/// Only the methods of this type are visited; nested types and other members are not
			/// walked, and the same declaration object is returned after in-place changes.
			/// </summary>
			public override ITypeDeclaration TransformTypeDeclaration(ITypeDeclaration value)
			{
				foreach (IMethodDeclaration methodDeclaration in value.Methods)
				{
					TranslateMethodDeclaration(methodDeclaration);
				}
				return value;
			}

			private static void TranslateMethodDeclaration(IMethodDeclaration methodDeclaration)
			{
				// Only special-name methods with exactly one override are considered; methods with
				// zero or several overrides are left alone.
				if (methodDeclaration.SpecialName && (methodDeclaration.Overrides.Count == 1))
				{
					IMethodReference methodReference = methodDeclaration.Overrides[0];
					ITypeReference interfaceTypeReference = methodReference.DeclaringType as ITypeReference;
					if (interfaceTypeReference != null)
					{
						ITypeDeclaration interfaceTypeDeclaration = interfaceTypeReference.Resolve();
						if (interfaceTypeDeclaration != null)
						{
							// Properties are searched before events, and the first property that
							// matches ends the method with return, so events are not checked for
							// that method.
							foreach (IPropertyDeclaration propertyDeclaration in interfaceTypeDeclaration.Properties)
							{
								if (methodReference.Equals(propertyDeclaration.GetMethod))
								{
									IPropertyDeclaration property = FindPropertyDeclaration(methodDeclaration, propertyDeclaration);
									// The accessor is assigned only when it differs, so a property
									// already pointing at this method is left as it is.
									if ((property != null) && !methodDeclaration.Equals(property.GetMethod))
										property.GetMethod = methodDeclaration;
									return;
								}
								else if (methodReference.Equals(propertyDeclaration.SetMethod))
								{
									IPropertyDeclaration property = FindPropertyDeclaration(methodDeclaration, propertyDeclaration);
									if ((property != null) && !methodDeclaration.Equals(property.SetMethod))
										property.SetMethod = methodDeclaration;
									return;
								}
							}
							// The break ends the event search at the first match; nothing follows
							// the loop, so it has the same effect as return.
							foreach (IEventDeclaration eventDeclaration in interfaceTypeDeclaration.Events)
							{
								if (methodReference.Equals(eventDeclaration.AddMethod))
								{
									IEventDeclaration myEvent = FindEventDeclaration(methodDeclaration, eventDeclaration);
									if ((myEvent != null) && !methodDeclaration.Equals(myEvent.AddMethod))
										myEvent.AddMethod = methodDeclaration;
									break;
								}
								else if (methodReference.Equals(eventDeclaration.RemoveMethod))
								{
									IEventDeclaration myEvent = FindEventDeclaration(methodDeclaration, eventDeclaration);
									if ((myEvent != null) && !methodDeclaration.Equals(myEvent.RemoveMethod))
										myEvent.RemoveMethod = methodDeclaration;
									break;
								}
								else if (methodReference.Equals(eventDeclaration.InvokeMethod))
								{
									IEventDeclaration myEvent = FindEventDeclaration(methodDeclaration, eventDeclaration);
									if ((myEvent != null) && !methodDeclaration.Equals(myEvent.InvokeMethod))
										myEvent.InvokeMethod = methodDeclaration;
									break;
								}
							}
						}
					}
				}
			}

			/// <summary>
			/// Looks for a property on the implementing type whose name is the interface's scoped
			/// name with '+' turned into '.', followed by the string-table separator and the
			/// property name, and whose type and parameter types match. If none exists, a clone of
			/// the interface property is retargeted, renamed, stripped of accessors, and added.
			/// Returns null when the method's declaring type is not a resolvable type reference.
			/// </summary>
			private static IPropertyDeclaration FindPropertyDeclaration(IMethodDeclaration methodDeclaration, IPropertyDeclaration overrideProperty)
			{
				ITypeReference declaringType = methodDeclaration.DeclaringType as ITypeReference;
				if (declaringType != null)
				{
					ITypeDeclaration typeDeclaration = declaringType.Resolve();
					if (typeDeclaration != null)
					{
						string name = Helper.GetNameWithResolutionScope((ITypeReference) overrideProperty.DeclaringType).Replace('+', '.') + StringTable2.TextAt480Len2() + overrideProperty.Name;
						foreach (IPropertyDeclaration propertyDeclaration in typeDeclaration.Properties)
						{
							if (name == propertyDeclaration.Name && PropertyReferenceEquals(overrideProperty, propertyDeclaration))
							{
								return propertyDeclaration;
							}
						}

						// Both accessors are cleared so that the caller sets only the one it is
						// attaching; the other stays null until its own method is processed.
						IPropertyDeclaration newProperty = new Visitor.Cloner(false, false, false, false, false).TransformPropertyDeclaration(overrideProperty);
						newProperty.DeclaringType = typeDeclaration;
						newProperty.Name = name;
						newProperty.SetMethod = null;
						newProperty.GetMethod = null;
						typeDeclaration.Properties.Add(newProperty);
						return newProperty;
					}
				}
				return null;
			}

			/// <summary>
			/// Compares property types and then parameter types by position; parameter names are
			/// ignored, and two parameterless properties of the same type are equal.
			/// </summary>
			internal static bool PropertyReferenceEquals(IPropertyReference propertyReference1, IPropertyReference propertyReference2)
			{
				if (!propertyReference1.PropertyType.Equals(propertyReference2.PropertyType))
				{
					return false;
				}
				IParameterDeclarationCollection parameters1 = propertyReference1.Parameters;
				IParameterDeclarationCollection parameters2 = propertyReference2.Parameters;
				if (parameters1.Count != parameters2.Count)
				{
					return false;
				}
				for (int i = 0; i < parameters1.Count; i++)
				{
					if (!parameters1[i].ParameterType.Equals(parameters2[i].ParameterType))
					{
						return false;
					}
				}
				return true;
			}

			/// <summary>
			/// Follows the same find-or-create approach as FindPropertyDeclaration, but it uses the
			/// default Cloner and clears all three event accessors on a new event.
			/// </summary>
			private static IEventDeclaration FindEventDeclaration(IMethodDeclaration methodDeclaration, IEventDeclaration overrideEvent)
			{
				ITypeReference declaringType = methodDeclaration.DeclaringType as ITypeReference;
				if (declaringType != null)
				{
					ITypeDeclaration typeDeclaration = declaringType.Resolve();
					if (typeDeclaration != null)
					{
						// As with properties, nested-type '+' separators become '.'.
						string name = Helper.GetNameWithResolutionScope((ITypeReference) overrideEvent.DeclaringType).Replace('+', '.') + StringTable2.TextAt480Len2() + overrideEvent.Name;
						foreach (IEventDeclaration eventDeclaration in typeDeclaration.Events)
						{
							if (name == eventDeclaration.Name && EventReferenceEquals(overrideEvent, eventDeclaration))
							{
								return eventDeclaration;
							}
						}

						IEventDeclaration newEvent = new Visitor.Cloner().TransformEventDeclaration(overrideEvent);
						newEvent.DeclaringType = typeDeclaration;
						newEvent.Name = name;
						newEvent.AddMethod = null;
						newEvent.RemoveMethod = null;
						newEvent.InvokeMethod = null;
						typeDeclaration.Events.Add(newEvent);
						return newEvent;
					}
				}
				return null;
			}

			/// <summary>
			/// Only the event type is compared, so any two events of the same type match when the
			/// names already agree.
			/// </summary>
			internal static bool EventReferenceEquals(IEventReference eventReference1, IEventReference eventReference2)
			{
				if (!eventReference1.EventType.Equals(eventReference2.EventType)) return false;
				return true;
			}
		}

		/// <summary>
		/// Tracks the current type and member while the base transformer walks the tree. Each
		/// override saves the old value, sets the new one, calls base, and restores the old value
		/// in finally, so nested types or members, and exceptions, leave the outer context intact.
		/// </summary>
		private class ContextTransformer : Visitor.Transformer
		{
			private ITypeDeclaration typeDeclaration;
			private IMemberDeclaration memberDeclaration;

			public override ITypeDeclaration TransformTypeDeclaration(ITypeDeclaration value)
			{
				// Saving before the walk and restoring in finally is what lets a nested type
				// declaration temporarily replace the outer one.
				ITypeDeclaration temp = this.typeDeclaration;
				try
				{
					this.typeDeclaration = value;
					value = base.TransformTypeDeclaration(value);
				}
				finally
				{
					this.typeDeclaration = temp;
				}
				return value;
			}

			public override IFieldDeclaration TransformFieldDeclaration(IFieldDeclaration value)
			{
				IMethodDeclaration temp = (IMethodDeclaration) this.memberDeclaration;
				try
				{
					this.memberDeclaration = value;
					value = base.TransformFieldDeclaration(value);
				}
				finally
				{
					this.memberDeclaration = temp;
				}
				return value;
			}

			public override IMethodDeclaration TransformMethodDeclaration(IMethodDeclaration value)
			{
				IMethodDeclaration temp = (IMethodDeclaration) this.memberDeclaration;
				try
				{
					this.memberDeclaration = value;
					value = base.TransformMethodDeclaration(value);
				}
				finally
				{
					this.memberDeclaration = temp;
				}
				return value;
			}

			public override IPropertyDeclaration TransformPropertyDeclaration(IPropertyDeclaration value)
			{
				IPropertyDeclaration temp = (IPropertyDeclaration) this.memberDeclaration;
				try
				{
					this.memberDeclaration = value;
					value = base.TransformPropertyDeclaration(value);
				}
				finally
				{
					this.memberDeclaration = temp;
				}
				return value;
			}

			public override IEventDeclaration TransformEventDeclaration(IEventDeclaration value)
			{
				IEventDeclaration temp = (IEventDeclaration) this.memberDeclaration;
				try
				{
					this.memberDeclaration = value;
					value = base.TransformEventDeclaration(value);
				}
				finally
				{
					this.memberDeclaration = temp;
				}
				return value;
			}

			/// <summary>
			/// Null outside any member walk.
			/// </summary>
			protected IMemberDeclaration MemberDeclaration
			{
				get { return this.memberDeclaration; }
			}

			/// <summary>
			/// Prefers the type being walked. When the walk started at a member instead of a type,
			/// it falls back to resolving that member's declaring type, and it gives null if
			/// neither is known.
			/// </summary>
			protected ITypeDeclaration TypeDeclaration
			{
				get
				{
					if (this.typeDeclaration != null)
					{
						return this.typeDeclaration;
					}
					if (this.memberDeclaration != null)
					{
						ITypeReference declaringType = this.memberDeclaration.DeclaringType as ITypeReference;
						if (declaringType != null) return declaringType.Resolve();
					}
					return null;
				}
			}
		}

		/// <summary>
		/// Wraps the target of a call to an interface method in a cast to that interface when the
		/// target's static type is a class that implements the method somewhere in its base chain.
		/// </summary>
		private class ImplicitInterfaceInvokeOptimizer : ContextTransformer
		{
			public override IExpression TransformMethodInvokeExpression(IMethodInvokeExpression value)
			{
				IMethodReferenceExpression item = value.Method as IMethodReferenceExpression;
				if (item != null)
				{
					IMethodReference methodReference = item.Method;
					ITypeReference interfaceTypeReference = methodReference.DeclaringType as ITypeReference;
					if (interfaceTypeReference != null)
					{
						// The expression type is worked out in the context of TypeDeclaration,
						// which can be null when no enclosing type or member is known.
						ITypeReference targetTypeReference = Helper.GetExpressionType(item.Target, TypeDeclaration) as ITypeReference;
						if (targetTypeReference != null)
						{
							ITypeDeclaration interfaceTypeDeclaration = interfaceTypeReference.Resolve();
							if ((interfaceTypeDeclaration != null) && interfaceTypeDeclaration.Interface)
							{
								ITypeDeclaration targetTypeDeclaration = targetTypeReference.Resolve();
								if (((targetTypeDeclaration != null) && !targetTypeDeclaration.Interface) && this.IsImplicitImplementation(targetTypeDeclaration, methodReference, interfaceTypeReference))
								{
									// The target is replaced on the existing reference expression,
									// and base then transforms the call including the new cast.
									item.Target = Helper.CreateCastExpression(interfaceTypeReference, item.Target);
								}
							}
						}
					}
				}
				// Base processing runs in every case, so arguments and nested calls are visited
				// whether or not a cast was added.
				return base.TransformMethodInvokeExpression(value);
			}

			/// <summary>
			/// A type counts when it lists the interface directly and one of its methods has the
			/// reference in its Overrides. Otherwise the search moves to the base type, stopping
			/// with false at a type that has no base or whose base cannot be resolved.
			/// </summary>
			private bool IsImplicitImplementation(ITypeDeclaration typeDeclaration, IMethodReference methodReference, ITypeReference interfaceTypeReference)
			{
				if (typeDeclaration.Interfaces.Contains(interfaceTypeReference))
				{
					foreach (IMethodDeclaration methodDeclaration in typeDeclaration.Methods)
					{
						if (methodDeclaration.Overrides.Contains(methodReference))
						{
							return true;
						}
					}
				}
				ITypeReference baseType = typeDeclaration.BaseType;
				if (baseType != null)
				{
					ITypeDeclaration external = baseType.Resolve();
					if (external != null)
					{
						return this.IsImplicitImplementation(external, methodReference, interfaceTypeReference);
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Returns the type declaration as given, without visiting any of its members.
		/// </summary>
		private class StaticConstructorOptimizer : ContextTransformer
		{
			public override ITypeDeclaration TransformTypeDeclaration(ITypeDeclaration value)
			{
				return value;
			}
		}

		/// <summary>
		/// Moves leading field assignments out of constructors into field initializers and removes
		/// constructors that this leaves empty.
		/// </summary>
		private class ConstructorDeclarationOptimizer : ContextTransformer
		{
			public override ITypeDeclaration TransformTypeDeclaration(ITypeDeclaration value)
			{
				// Value types are skipped entirely, so their constructors keep every assignment.
				if (!Helper.IsValueType(value))
				{
					// The static constructor is the first static, parameterless method with the
					// string-table name, and it is removed once all of its statements have been
					// lifted.
					IMethodDeclaration staticConstructor = GetStaticConstructor(value);
					if (staticConstructor != null)
					{
						IBlockStatement blockStatement = staticConstructor.Body as IBlockStatement;
						if (blockStatement != null)
						{
							LiftFieldInitializerList(value, blockStatement, staticConstructor.Token);
							if (blockStatement.Statements.Count == 0)
							{
								value.Methods.Remove(staticConstructor);
							}
						}
					}

					IConstructorDeclaration constructorDeclaration = GetSingleConstructor(value);
					// The instance constructor must be the type's only constructor, carry the
					// string-table name, and have HasThis set.
					if ((constructorDeclaration != null) && (constructorDeclaration.Name == StringTable2.ReadFragment74750Len10()) && constructorDeclaration.HasThis)
					{
						IBlockStatement blockStatement = constructorDeclaration.Body as IBlockStatement;
						if (blockStatement != null)
						{
							LiftFieldInitializerList(value, blockStatement, constructorDeclaration.Token);
							// An emptied constructor is removed only when it is also public and
							// parameterless; any other emptied constructor stays.
							if ((blockStatement.Statements.Count == 0) && (constructorDeclaration.Visibility == MethodVisibility.Public) && (constructorDeclaration.Parameters.Count == 0))
							{
								value.Methods.Remove(constructorDeclaration);
							}
						}
					}
				}
				return value;
			}

			/// <summary>
			/// Walks the statements from the first one and stops at the first statement that is not
			/// a liftable field assignment. For example, in [x = 1; y = 2; Foo(); z = 3], x and y
			/// get initializers and are removed, and the walk stops at Foo(), so z stays in the
			/// body.
			/// </summary>
			private static void LiftFieldInitializerList(ITypeDeclaration declaringType, IBlockStatement blockStatement, int token)
			{
				if (blockStatement.Statements.Count > 0)
				{
					for (int i = 0; i < blockStatement.Statements.Count; i++)
					{
						// Step(1): "ExpressionStatement" is a "AssignExpression" expression.
						IExpressionStatement expressionStatement = blockStatement.Statements[i] as IExpressionStatement;
						if (expressionStatement == null)
						{
							break;
						}
						IAssignExpression assignExpression = expressionStatement.Expression as IAssignExpression;
						if (assignExpression == null)
						{
							break;
						}

						// Step(2): "TargetExpression" is a "FieldReferenceExpression" expression.
						IFieldReferenceExpression fieldReferenceExpression = assignExpression.Target as IFieldReferenceExpression;
						if (fieldReferenceExpression == null)
						{
							break;
						}

						// Step(3): "FieldReferenceExpression" is accessed through the declaring type or the current instance.
						IFieldReference fieldReference = fieldReferenceExpression.Field;
						bool isActive = false;
						bool isPassive = false;
						ITypeReferenceExpression typeReferenceExpression = fieldReferenceExpression.Target as ITypeReferenceExpression;
						// Static access is recognized when the target is a type reference equal to
						// the field's declaring type, and instance access when the target is this.
						if ((typeReferenceExpression != null) && typeReferenceExpression.Type.Equals(fieldReference.DeclaringType))
							isActive = true;
						IThisReferenceExpression thisReferenceExpression = fieldReferenceExpression.Target as IThisReferenceExpression;
						if (thisReferenceExpression != null)
							isPassive = true;
						if (!isActive && !isPassive)
						{
							break;
						}

						// Step(4): "FieldReferenceExpression" is a run-time field of the declaring type.
						IFieldDeclaration fieldDeclaration = ResolveFieldReference(fieldReference, declaringType);
						// The walk stops when the field is not declared on this type, already has
						// an initializer (so a second assignment to the same field ends the lift),
						// is static but not reached through its type, is an instance field not
						// reached through this, or has a value that mentions this, base, or an
						// argument.
						if ((fieldDeclaration == null) || (fieldDeclaration.Initializer != null) || ((!fieldDeclaration.Static || !isActive) && (fieldDeclaration.Static || !isPassive)) || HasInstanceReference(assignExpression.Expression))
						{
							break;
						}

						fieldDeclaration.Initializer = assignExpression.Expression;
						// A negative IL offset means none is known, so no entry is stored under
						// this constructor's token.
						int ilOffset = assignExpression.Expression.IlOffset;
						if (ilOffset >= 0)
							fieldDeclaration.ConstructionIlOffset[token] = ilOffset;
						blockStatement.Statements.RemoveAt(i);
						// After RemoveAt the next statement shifts into index i, and stepping back
						// makes the loop increment land on it.
						i--;
					}
				}
			}

			/// <summary>
			/// True only for a call with no arguments, made through base, to an instance method
			/// with the constructor name.
			/// </summary>
			private static bool IsBaseConstructorInvocation(IMethodInvokeExpression value)
			{
				if (value.Arguments.Count == 0)
				{
					IMethodReferenceExpression methodReferenceExpression = value.Method as IMethodReferenceExpression;
					if ((methodReferenceExpression != null) && (methodReferenceExpression.Method.HasThis) && (methodReferenceExpression.Method.Name == StringTable2.ReadFragment74750Len10()))
					{
						IBaseReferenceExpression baseReferenceExpression = methodReferenceExpression.Target as IBaseReferenceExpression;
						if (baseReferenceExpression != null)
							return true;
					}
				}
				return false;
			}

			/// <summary>
			/// Returns null when the type has zero or several constructors, or when the single
			/// constructor chains to anything other than a parameterless base call.
			/// </summary>
			private static IConstructorDeclaration GetSingleConstructor(ITypeDeclaration value)
			{
				IConstructorDeclaration[] constructorList = GetConstructorList(value);
				// Step(1): The "ConstructorList.Count" property is equal to 1.
				if ((constructorList != null) && constructorList.Length == 1)
				{
					// Step(3): "ConstructorDeclaration.Initializer" is a base constructor invocation or does not exist.
					IConstructorDeclaration constructorDeclaration = constructorList[0];
					IMethodInvokeExpression constructorInvokeInitializer = constructorDeclaration.Initializer;
					if (constructorInvokeInitializer == null || IsBaseConstructorInvocation(constructorInvokeInitializer))
						return constructorDeclaration;
				}
				return null;
			}

			private static IMethodDeclaration GetStaticConstructor(ITypeDeclaration value)
			{
				foreach (IMethodDeclaration methodDeclaration in value.Methods)
				{
					// Step(2.1): "MethodDeclaration" is a "Static" method.
					// Step(2.2): "MethodDeclaration" has the name ".cctor".
					// Step(2.3): "MethodDeclaration" does not have any parameters.
					if (methodDeclaration.Static && (methodDeclaration.Name == StringTable2.ReadTextAt92896Len12() && methodDeclaration.Parameters.Count == 0))
					{
						// Step(3): Return "MethodDeclaration".
						return methodDeclaration;
					}
				}

				// Step(2): Return null.
				return null;
			}

			/// <summary>
			/// Keeps declaration order, and gives an empty array, not null, when the type declares
			/// no constructors.
			/// </summary>
			private static IConstructorDeclaration[] GetConstructorList(ITypeDeclaration value)
			{
				ArrayList list = new ArrayList();
				foreach (IMethodDeclaration methodDeclaration in value.Methods)
				{
					IConstructorDeclaration constructorDeclaration = methodDeclaration as IConstructorDeclaration;
					if (constructorDeclaration != null)
						list.Add(constructorDeclaration);
				}
				IConstructorDeclaration[] result = new IConstructorDeclaration[list.Count];
				list.CopyTo(result, 0);
				return result;
			}

			/// <summary>
			/// A linear search that compares each declared field to the reference with Equals; null
			/// when the field belongs to another type.
			/// </summary>
			private static IFieldDeclaration ResolveFieldReference(IFieldReference value, ITypeDeclaration declaringType)
			{
				foreach (IFieldDeclaration fieldDeclaration in declaringType.Fields)
				{
					if (fieldDeclaration.Equals(value))
						return fieldDeclaration;
				}
				return null;
			}

			/// <summary>
			/// Field initializers cannot refer to this, base, or constructor arguments, so a value
			/// that contains any of them must stay in the constructor.
			/// </summary>
			private static bool HasInstanceReference(IExpression value)
			{
				InstanceVisitor visitor = new InstanceVisitor();
				visitor.VisitExpression(value);
				return visitor.InstanceReference;
			}

			/// <summary>
			/// The flag is only ever set, never reset, which is why HasInstanceReference creates a
			/// new visitor for each check.
			/// </summary>
			private class InstanceVisitor : Visitor.Visitor
			{
				private bool instanceReference;

				public bool InstanceReference
				{
					get { return this.instanceReference; }
				}

				public override void VisitThisReferenceExpression(IThisReferenceExpression value)
				{
					this.instanceReference = true;
					base.VisitThisReferenceExpression(value);
				}

				public override void VisitBaseReferenceExpression(IBaseReferenceExpression value)
				{
					this.instanceReference = true;
					base.VisitBaseReferenceExpression(value);
				}

				public override void VisitArgumentReferenceExpression(IArgumentReferenceExpression value)
				{
					this.instanceReference = true;
					base.VisitArgumentReferenceExpression(value);
				}
			}
		}

		private partial class DynamicCallOptimizer : Optimizer.ContextTransformer
		{
			/// <summary>
			/// Gathers the indices of matching condition statements first and removes them from the
			/// highest index down. For indices [1, 3], reversing gives [3, 1], which removes the
			/// right two; going upward would remove the original 1 and then the original 4. Base
			/// then transforms the remaining statements, including nested blocks.
			/// </summary>
			public override IStatement TransformBlockStatement(IBlockStatement value)
			{
				ArrayList indexToBeRemovedList = new ArrayList();
				for (int i = 0; i < value.Statements.Count; i++)
				{
					IConditionStatement conditionStatement = value.Statements[i] as IConditionStatement;
					if (conditionStatement != null && RepresentsADynamicSite(conditionStatement))
						indexToBeRemovedList.Add(i);
				}

				if (indexToBeRemovedList.Count > 0)
				{
					indexToBeRemovedList.Reverse();
					foreach (int index in indexToBeRemovedList)
					{
						value.Statements.RemoveAt(index);
					}
				}

				return base.TransformBlockStatement(value);
			}

			/// <summary>
			/// Matches a statement of the form if (field == ...) { field = Call(initializer(...),
			/// ...); } in which the field name starts with the string-table prefix and the
			/// initializer is a method reference call with at least two arguments. It then hands
			/// the statement to the handler chosen by the initializer's name.
			/// </summary>
			private bool RepresentsADynamicSite(IConditionStatement value)
			{
				IBinaryExpression binaryCondition = value.Condition as IBinaryExpression;
				// Phase(I) - Checking the structure of the BinaryExpression
				if (binaryCondition != null && binaryCondition.Operator == BinaryOperator.IdentityEquality)
				{
					// (1): The LeftExpression of the BinaryExpression is a FieldReferenceExpression expression.
					IFieldReferenceExpression leftFieldReferenceExpression = binaryCondition.Left as IFieldReferenceExpression;
					if (leftFieldReferenceExpression != null && leftFieldReferenceExpression.Field.Name.StartsWith(StringTable2.DecodeAt138440Len18()))
					{
						// (2): The "Then" statement block contains only one Statement, and this is an ExpressionStatement.
						if (value.Then.Statements.Count == 1)
						{
							IExpressionStatement thenStatement = value.Then.Statements[0] as IExpressionStatement;
							if (thenStatement != null)
							{
								// (3): The ExpressionStatement contains a FieldAssignmentExpression.
								IAssignExpression fieldAssignmentExpression = thenStatement.Expression as IAssignExpression;
								if (fieldAssignmentExpression != null)
								{
									// (4): The Target of the FieldAssignmentExpression is equals to the LeftExpression of the BinaryExpression.
									if (fieldAssignmentExpression.Target.Equals(leftFieldReferenceExpression))
									{
										// (5): The Expression of the FieldAssignmentExpression is a MethodInvokationExpression.
										IMethodInvokeExpression anonymousMehodInvokeExpression = fieldAssignmentExpression.Expression as IMethodInvokeExpression;
										if (anonymousMehodInvokeExpression != null && anonymousMehodInvokeExpression.Arguments.Count >= 1)
										{
											// (6): The first argument of the MethodInvokationExpression is a MethodInvokationExpression,
											// which is the site-initializer MethodInvokeExpression of the DynamicSite.
											IMethodInvokeExpression siteInitializerMethodInvokeExpression = anonymousMehodInvokeExpression.Arguments[0] as IMethodInvokeExpression;
											if (siteInitializerMethodInvokeExpression != null)
											{
												IMethodReferenceExpression siteInitializerMethodReferenceExpression = siteInitializerMethodInvokeExpression.Method as IMethodReferenceExpression;

												// The site-initializer MethodInvokeExpression has at least 2 Arguments.
												if (siteInitializerMethodReferenceExpression != null &&
													siteInitializerMethodInvokeExpression.Arguments.Count >= 2)
												{
													string methodName = siteInitializerMethodReferenceExpression.Method.Name;
													if (methodName == StringTable2.DecodeAt138218Len24())
													{
														if (ProcessInvokeMemberCall(value, leftFieldReferenceExpression, siteInitializerMethodInvokeExpression))
															return true;
													}
													else if (methodName == StringTable2.DecodeAt137926Len18())
													{
														if (ProcessGetMemberCall(value, leftFieldReferenceExpression, siteInitializerMethodInvokeExpression))
															return true;
													}
													else if (methodName == StringTable2.DecodeAt137564Len18())
													{
														if (ProcessSetMemberCall(value, leftFieldReferenceExpression, siteInitializerMethodInvokeExpression))
															return true;
													}
													else if (methodName == StringTable2.DecodeAt137172Len16())
													{
														// The get-index and set-index handlers are called
														// without checking their result, so these sites are
														// always reported as matched and removed.
														ProcessGetIndexCall(value, leftFieldReferenceExpression, siteInitializerMethodInvokeExpression);
														return true;
													}
													else if (methodName == StringTable2.DecodeAt137028Len16())
													{
														ProcessSetIndexCall(value, leftFieldReferenceExpression, siteInitializerMethodInvokeExpression);
														return true;
													}
													else if (methodName == StringTable2.DecodeAt4912Len14())
													{
														if (ProcessConvertCall(value, leftFieldReferenceExpression, siteInitializerMethodInvokeExpression))
															return true;
													}
													else if (methodName == StringTable2.DecodeAt136772Len28() || methodName == StringTable2.DecodeAt55302Len30())
													{
														// Two different initializer names share the
														// operation handler; as with the other checked
														// handlers, a false result falls through to the
														// final return.
														if (ProcessOperationCall(value, leftFieldReferenceExpression, siteInitializerMethodInvokeExpression))
															return true;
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

				// Exit
				return false;
			}
		}
	}
}

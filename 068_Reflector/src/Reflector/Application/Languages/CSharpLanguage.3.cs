/*
 * Turns code-model parameter declarations, custom attributes, generic argument and constraint
 * lists, and expressions into C# text written through an IFormatter. WriteExpression is the
 * central dispatcher: it records the node's IL offset with the scoper, then hands the node to a
 * writer for its kind, and many of those writers call back into WriteExpression or WriteType for
 * their parts. Several writers save the shared brackets flag, clear it for nested expressions and
 * restore it afterwards, so callers see it unchanged. Keys in the writer configuration choose
 * version-dependent forms and whether parameter attributes are printed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Reflector.CodeModel;

namespace Reflector.Application.Languages
{
	internal partial class CSharpLanguage : ILanguage
	{
		private partial class LanguageWriter : ILanguageWriter
		{
			#region #### Internal methods ####

			#region ==== Properties ====

			/// <summary>
			/// True only when a configuration exists and has the "ExtensionMethodsReverseAccess"
			/// key with a value that passes the test below. The value is compared as a string with
			/// "3.5", so "4.0" passes and "2.0" fails.
			/// </summary>
			private bool Optimization35OrGreater
			{
				get
				{
					if (configuration == null)
						return false;

					string value = configuration["ExtensionMethodsReverseAccess"];
					return (value != null) ? (value == "" || value.CompareTo("3.5") >= 0) : false;
				}
			}

			#endregion

			/// <summary>
			/// Copies the parameter's attributes into a local list, drops the ones that are written
			/// as C# syntax instead, optionally prints the rest, and then writes any modifier
			/// keyword, the type, the name and a default value.
			/// </summary>
			private void WriteParameterDeclaration(IParameterDeclaration value, IFormatter formatter, ILanguageWriterConfiguration configuration)
			{
				// Write attributes
				ArrayList customAttributes = new ArrayList();
				// The copy lets the Remove calls below change only the local list and not
				// value.Attributes.
				customAttributes.AddRange(value.Attributes);

				ICustomAttribute isReadOnlyAttribute  = GetCustomAttribute(value, "IsReadOnly", "System.Runtime.CompilerServices");
				ICustomAttribute ifNotNullAttribute   = GetCustomAttribute(value, "IsReadOnly", "System.Runtime.CompilerServices");
				// This form needs both lookups to find an attribute and Optimization4OrGreater to
				// be true. When it applies, the two attributes are left out of the printed list
				// and the name is later followed by "= " and a value.
				bool isPointerReference               = (isReadOnlyAttribute != null) && (ifNotNullAttribute != null) && (this.Optimization4OrGreater);

				if (isPointerReference)
				{
					customAttributes.Remove(isReadOnlyAttribute);
					customAttributes.Remove(ifNotNullAttribute);
				}

				ICustomAttribute isOutAttribute     = GetCustomAttribute(value, "IsReadOnly", "System.Runtime.InteropServices");
				ICustomAttribute isReadOnlyOutAttribute = GetCustomAttribute(value, "IsReadOnly", "System.Runtime.InteropServices");
				ICustomAttribute requiredAttribute  = GetCustomAttribute(value, "System", "RequiredAttributeAttribute");
				bool isOutParameterReference        = false;

				// The out form and the removal of requiredAttribute are considered only when
				// isOutAttribute is not found.
				if (isOutAttribute == null)
				{
					if (isReadOnlyOutAttribute != null)
					{
						// The out form needs the parameter type to be an IReferenceType, because
						// its element type is written further down.
						IReferenceType referenceType = (value.ParameterType as IReferenceType);

						if (referenceType != null)
						{
							customAttributes.Remove(isReadOnlyOutAttribute);
							isOutParameterReference = true;
						}
					}

					if (requiredAttribute != null)
						customAttributes.Remove(requiredAttribute);
				}

				// Remaining attributes are printed only when the "ParameterAttributes" setting
				// equals "OnNewLine" and at least one attribute is left. They go in one bracket
				// pair, separated by commas, with a space after the closing bracket.
				if ((configuration != null) && (configuration["ParameterAttributes"] == "OnNewLine") && (customAttributes.Count > 0))
				{
					formatter.Write("[");
					for (int i = 0; i < customAttributes.Count; i++)
					{
						if (i != 0)
							formatter.Write(", ");

						ICustomAttribute attribute = (ICustomAttribute)customAttributes[i];
						WriteCustomAttribute(attribute, formatter);
					}
					formatter.Write("]");
					formatter.Write(" ");
				}

				// This check is independent of isOutAttribute, so the keyword is written whenever
				// requiredAttribute was found.
				if (requiredAttribute != null)
				{
					formatter.WriteKeyword("required");
					formatter.Write(" ");
				}


				if (isOutParameterReference)
				{
					IReferenceType referenceType = (value.ParameterType as IReferenceType);

					formatter.WriteKeyword("out");
					formatter.Write(" ");
					// Writing the element type instead of the reference type keeps the
					// by-reference wrapper from appearing in addition to "out".
					WriteType(referenceType.ElementType, formatter);
				}
				else
				{
					// When the parameter has no type, the literal text "name" goes in the type
					// position.
					if (value.ParameterType != null)
						WriteType(value.ParameterType, formatter);
					else
						formatter.Write("name");
				}

				string name = value.Name;
				// A parameter without a name gets no identifier and therefore no default value
				// either.
				if ((name != null) && (name.Length > 0))
				{
					formatter.Write(" ");
					this.WriteIdentifier(name, formatter);

					if (isPointerReference)
					{
						formatter.Write(" = ");

						// The default value comes from the first argument of ifNotNullAttribute,
						// so that attribute must have at least one argument.
						IExpression defaultValueExpression = ifNotNullAttribute.Arguments[0];
						ILiteralExpression defaultValueLiteralExpression = (defaultValueExpression as ILiteralExpression);

						// A null literal for a value-type parameter is written as default(T),
						// because null cannot be assigned to a value type. Any other default goes
						// through WriteExpression.
						if ((defaultValueLiteralExpression != null) && (defaultValueLiteralExpression.Value == null) && (value.ParameterType is ITypeReference && ((ITypeReference)value.ParameterType).ValueType))
						{
							formatter.Write("default(");
							WriteType(value.ParameterType, formatter);
							formatter.Write(")");
						}
						else
						{
							this.WriteExpression(defaultValueExpression, formatter);
						}
					}
				}
			}

			/// <summary>
			/// Writes the parameters separated by ", ". Only a last parameter with no type is
			/// skipped: with three parameters where the third is untyped, the output holds two.
			/// Untyped parameters in other positions are still written.
			/// </summary>
			private void WriteParameterDeclarationList(IParameterDeclarationCollection parameters, IFormatter formatter, ILanguageWriterConfiguration configuration)
			{
				for (int i = 0; i < parameters.Count; i++)
				{
					IParameterDeclaration parameter = parameters[i];

					if (parameter.ParameterType == null && i + 1 == parameters.Count)
						break;

					if (i != 0)
						formatter.Write(", ");

					this.WriteParameterDeclaration(parameter, formatter, configuration);
				}
			}

			/// <summary>
			/// Uses the name of the constructor's declaring type. The fully qualified name, with
			/// "/" turned into ".", replaces it when fullyQualifiedTypeNames is set or the short
			/// name is listed in ambiguousTypeNames.
			/// </summary>
			private void WriteCustomAttribute(ICustomAttribute customAttribute, IFormatter formatter)
			{
				ITypeReference customAttributeTypeReference = customAttribute.Constructor.DeclaringType as ITypeReference;
				string customAttributeName = customAttributeTypeReference.Name;

				if (this.fullyQualifiedTypeNames || (this.ambiguousTypeNames != null && this.ambiguousTypeNames.Contains(customAttributeName)))
					customAttributeName = (Helper.GetNameWithResolutionScope(customAttributeTypeReference).Replace("/", "."));

				// Drops the 9-character "Attribute" suffix, so "ObsoleteAttribute" is written as
				// "Obsolete".
				if (customAttributeName.EndsWith("Attribute"))
					customAttributeName = customAttributeName.Substring(0, customAttributeName.Length - 9);

				// The name is written as a reference tied to the constructor, with the
				// constructor's description attached.
				formatter.WriteReference(customAttributeName, GetMethodReferenceDescription(customAttribute.Constructor), customAttribute.Constructor);

				IExpressionCollection arguments = customAttribute.Arguments;
				// Parentheses appear only when the attribute has arguments, so an attribute with
				// no arguments is written as a bare name.
				if (arguments.Count != 0)
				{
					formatter.Write("(");
					this.WriteExpressionList(arguments, formatter);
					formatter.Write(")");
				}
			}

			/// <summary>
			/// Same as the three-argument overload with no target keyword.
			/// </summary>
			private void WriteCustomAttributeList(ICustomAttributeProvider value, IFormatter formatter)
			{
				this.WriteCustomAttributeList(value, formatter, null);
			}

			/// <summary>
			/// Any attribute provider other than an assembly or module gets all its attributes in a
			/// single bracket pair, with the target keyword first when one is given. An assembly or
			/// module gets one bracketed, targeted attribute per line, with no line break after the
			/// last: three attributes produce two line breaks.
			/// </summary>
			private void WriteCustomAttributeList(ICustomAttributeProvider value, IFormatter formatter, string target)
			{
				if (value == null)
					throw new ArgumentNullException("value");

				// Assembly-level and/or module-level attributes should be stand-alone.
				if (!(value is IAssembly || value is IModule))
				{
					formatter.Write("[");
					if (target != null)
					{
						formatter.WriteKeyword(target);
						formatter.Write(" ");
					}
					for (int i = 0; i < value.Attributes.Count; i++)
					{
						if (i != 0)
							formatter.Write(", ");

						this.WriteCustomAttribute(value.Attributes[i], formatter);
					}
					formatter.Write("]");
				}
				else
				{
					for (int i = 0; i < value.Attributes.Count; i++)
					{
						formatter.Write("[");
						formatter.WriteKeyword(target);
						formatter.Write(" ");
						this.WriteCustomAttribute(value.Attributes[i], formatter);
						formatter.Write("]");

						if (i != value.Attributes.Count - 1)
							formatter.WriteLine();
					}
				}
			}

			/// <summary>
			/// Maps the special constraint kinds to new(), class and struct. Any other constraint
			/// is written as an ordinary type.
			/// </summary>
			private void WriteGenericParameterConstraint(IType value, IFormatter formatter)
			{
				IDefaultConstructorConstraint defaultConstructorConstraint = (value as IDefaultConstructorConstraint);
				if (defaultConstructorConstraint != null)
				{
					formatter.WriteKeyword("new");
					formatter.Write("()");
					return;
				}

				IReferenceTypeConstraint referenceTypeConstraint = (value as IReferenceTypeConstraint);
				if (referenceTypeConstraint != null)
				{
					formatter.WriteKeyword("class");
					return;
				}

				IValueTypeConstraint valueTypeConstraint = (value as IValueTypeConstraint);
				if (valueTypeConstraint != null)
				{
					formatter.WriteKeyword("struct");
					return;
				}

				WriteType(value, formatter);
			}

			/// <summary>
			/// Writes a where clause for each generic parameter in the collection; entries that are
			/// not IGenericParameter produce no output. System.Object constraints are always left
			/// out. Once a value-type constraint has been seen, later new() and System.ValueType
			/// constraints are also left out. Order matters: [struct, ValueType] gives "where T :
			/// struct", but a ValueType constraint listed before struct is kept.
			/// </summary>
			private void WriteGenericParameterConstraintList(ICollection value, IFormatter formatter)
			{
				if (value.Count > 0)
				{
					foreach (IType genericParameterConstraint in value)
					{
			            // Reset for each element. It only becomes true after a where clause has
			            // been written for this parameter.
			            bool isInTypeConstraintList = false;
						IGenericParameter genericParameter = genericParameterConstraint as IGenericParameter;
						if (genericParameter != null)
						{
							bool inTypeConstraintList = false;

							ArrayList constraints = new ArrayList();
							foreach (IType constraint in genericParameter.Constraints)
							{
								if (constraint is IValueTypeConstraint)
									inTypeConstraintList = true;

								if (inTypeConstraintList)
								{
									if (constraint is IDefaultConstructorConstraint)
										continue;

									if (IsType(constraint, "System", "ValueType"))
										continue;
								}

								if (!IsType(constraint, "System", "Object"))
									constraints.Add(constraint);
							}

							if (constraints.Count > 0)
							{
								formatter.Write(" ");
								formatter.WriteKeyword("where");
								formatter.Write(" ");
								formatter.Write(genericParameter.Name);
								formatter.Write(" :");
								formatter.Write(" ");

								// Recording that a clause was written tells the
								// NewConstraintAttribute step below to put ", " before its new().
								// Without a clause, new() is written with no separator.
								isInTypeConstraintList = true;

								for (int i = 0; i < constraints.Count; i++)
								{
									if (i != 0)
										formatter.Write(", ");

									IType constraint = (IType)constraints[i];
									WriteGenericParameterConstraint(constraint, formatter);

								}
							}
						}

						if (genericParameter != null && genericParameter.Attributes.Count > 0)
						{
							for (int i = 0; i < genericParameter.Attributes.Count; i++)
							{
								ICustomAttribute attribute = genericParameter.Attributes[i];
								// Each attribute whose declaring type is NewConstraintAttribute
								// appends a new() constraint.
								if (IsType(attribute.Constructor.DeclaringType, "System.Runtime.CompilerServices", "NewConstraintAttribute"))
								{
									if (isInTypeConstraintList)
										formatter.Write(", ");

									formatter.WriteKeyword("new");
									formatter.Write("()");
								}
							}
						}
					}
				}
			}

			/// <summary>
			/// Same as the three-argument overload with no owning context.
			/// </summary>
			private void WriteGenericArgumentList(ICollection value, IFormatter formatter)
			{
				this.WriteGenericArgumentList(value, formatter, null);
			}

			/// <summary>
			/// Writes the arguments in angle brackets, or nothing for an empty collection. Generic
			/// parameters owned by context are left out. Covariant and contravariant parameters get
			/// "out " or "in " before them. A null entry is written as the comment "missing-type".
			/// </summary>
			private void WriteGenericArgumentList(ICollection value, IFormatter formatter, ITypeReference context)
			{
				if (value.Count > 0)
				{
					formatter.Write("<");

					int index = 0;
					foreach (IType type in value)
					{
						if (index != 0)
							formatter.Write(", ");

						IGenericParameter genericParameter = type as IGenericParameter;
						if (genericParameter != null && context != null && genericParameter.Owner != null && genericParameter.Owner.Equals(context))
						{
							// index counts every element, skipped ones included, and it decides
							// whether a separator is written.
							index++;
							continue;
						}

						if (genericParameter != null)
						{
							switch (genericParameter.Variance)
							{
								case GenericParameterVariance.Covariant:
									formatter.Write("out ");
									break;
								case GenericParameterVariance.Contravariant:
									formatter.Write("in ");
									break;
							}
						}

						if (type != null)
							this.WriteType(type, formatter);
						else
							formatter.WriteComment("missing-type");

						index++;
					}

					formatter.Write(">");
				}
			}

			#endregion

			/// <summary>
			/// Public entry point that writes to the writer's own formatter.
			/// </summary>
			public void WriteExpression(IExpression expression)
			{
				this.WriteExpression(expression, this.formatter);
			}

			/// <summary>
			/// Rejects null, records the expression's IL offset with the scoper before any text is
			/// written, then tests the node against each expression interface in turn. The first
			/// matching test wins, so a node implementing several of these interfaces goes to the
			/// earliest one listed. An unrecognised node type throws ArgumentException.
			/// </summary>
			private void WriteExpression(IExpression value, IFormatter formatter)
			{
				if (value == null)
					throw new ArgumentNullException("value");

				this.scoper.AddConstituentExpressionStart(value.IlOffset);

				if (value is ILiteralExpression)
				{
					this.WriteLiteralExpression(value as ILiteralExpression, formatter);
				}
				else if (value is IAssignExpression)
				{
					this.WriteAssignExpression(value as IAssignExpression, formatter);
				}
				else if (value is ITypeOfExpression)
				{
					this.WriteTypeOfExpression(value as ITypeOfExpression, formatter);
				}
				else if (value is IFieldOfExpression)
				{
					this.WriteFieldOfExpression(value as IFieldOfExpression, formatter);
				}
				else if (value is IMethodOfExpression)
				{
					this.WriteMethodOfExpression(value as IMethodOfExpression, formatter);
				}
				else if (value is IMemberInitializerExpression)
				{
					this.WriteMemberInitializerExpression(value as IMemberInitializerExpression, formatter);
				}
				else if (value is ITypeReferenceExpression)
				{
					this.WriteTypeReferenceExpression(value as ITypeReferenceExpression, formatter);
				}
				else if (value is IFieldReferenceExpression)
				{
					this.WriteFieldReferenceExpression(value as IFieldReferenceExpression, formatter);
				}
				else if (value is IEventReferenceExpression)
				{
					this.WriteEventReferenceExpression(value as IEventReferenceExpression, formatter);
				}
				else if (value is IMethodReferenceExpression)
				{
					this.WriteMethodReferenceExpression(value as IMethodReferenceExpression, formatter);
				}
				else if (value is IArgumentListExpression)
				{
					this.WriteArgumentListExpression(value as IArgumentListExpression, formatter);
				}
				else if (value is IStackAllocateExpression)
				{
					this.WriteStackAllocateExpression(value as IStackAllocateExpression, formatter);
				}
				else if (value is IPropertyReferenceExpression)
				{
					this.WritePropertyReferenceExpression(value as IPropertyReferenceExpression, formatter);
				}
				else if (value is IArrayCreateExpression)
				{
					this.WriteArrayCreateExpression(value as IArrayCreateExpression, formatter);
				}
				else if (value is IBlockExpression)
				{
					this.WriteBlockExpression(value as IBlockExpression, formatter);
				}
				else if (value is IBaseReferenceExpression)
				{
					this.WriteBaseReferenceExpression(value as IBaseReferenceExpression, formatter);
				}
				else if (value is IUnaryExpression)
				{
					this.WriteUnaryExpression(value as IUnaryExpression, formatter);
				}
				else if (value is IDynamicUnaryExpression)
				{
					this.WriteDynamicUnaryExpression(value as IDynamicUnaryExpression, formatter);
				}
				else if (value is IBinaryExpression)
				{
					this.WriteBinaryExpression(value as IBinaryExpression, formatter);
				}
				else if (value is IDynamicBinaryExpression)
				{
					this.WriteDynamicBinaryExpression(value as IDynamicBinaryExpression, formatter);
				}
				else if (value is ITryCastExpression)
				{
					this.WriteTryCastExpression(value as ITryCastExpression, formatter);
				}
				else if (value is ICanCastExpression)
				{
					this.WriteCanCastExpression(value as ICanCastExpression, formatter);
				}
				else if (value is ICastExpression)
				{
					this.WriteCastExpression(value as ICastExpression, formatter);
				}
				else if (value is IConditionExpression)
				{
					this.WriteConditionExpression(value as IConditionExpression, formatter);
				}
				else if (value is INullCoalescingExpression)
				{
					this.WriteNullCoalescingExpression(value as INullCoalescingExpression, formatter);
				}
				else if (value is IDelegateCreateExpression)
				{
					this.WriteDelegateCreateExpression(value as IDelegateCreateExpression, formatter);
				}
				else if (value is IAnonymousMethodExpression)
				{
					this.WriteAnonymousMethodExpression(value as IAnonymousMethodExpression, formatter);
				}
				else if (value is IArgumentReferenceExpression)
				{
					this.WriteArgumentReferenceExpression(value as IArgumentReferenceExpression, formatter);
				}
				else if (value is IVariableDeclarationExpression)
				{
					this.WriteVariableDeclarationExpression(value as IVariableDeclarationExpression, formatter);
				}
				else if (value is IVariableReferenceExpression)
				{
					this.WriteVariableReferenceExpression(value as IVariableReferenceExpression, formatter);
				}
				else if (value is IPropertyIndexerExpression)
				{
					this.WritePropertyIndexerExpression(value as IPropertyIndexerExpression, formatter);
				}
				else if (value is IArrayIndexerExpression)
				{
					this.WriteArrayIndexerExpression(value as IArrayIndexerExpression, formatter);
				}
				else if (value is IMethodInvokeExpression)
				{
					this.WriteMethodInvokeExpression(value as IMethodInvokeExpression, formatter);
				}
				else if (value is IDelegateInvokeExpression)
				{
					this.WriteDelegateInvokeExpression(value as IDelegateInvokeExpression, formatter);
				}
				else if (value is IObjectCreateExpression)
				{
					this.WriteObjectCreateExpression(value as IObjectCreateExpression, formatter);
				}
				else if (value is IThisReferenceExpression)
				{
					this.WriteThisReferenceExpression(value as IThisReferenceExpression, formatter);
				}
				else if (value is IAddressOfExpression)
				{
					this.WriteAddressOfExpression(value as IAddressOfExpression, formatter);
				}
				else if (value is IAddressOutExpression)
				{
					this.WriteAddressOutExpression(value as IAddressOutExpression, formatter);
				}
				else if (value is IAddressReferenceExpression)
				{
					this.WriteAddressReferenceExpression(value as IAddressReferenceExpression, formatter);
				}
				else if (value is IAddressDereferenceExpression)
				{
					this.WriteAddressDereferenceExpression(value as IAddressDereferenceExpression, formatter);
				}
				else if (value is ISizeOfExpression)
				{
					this.WriteSizeOfExpression(value as ISizeOfExpression, formatter);
				}
				else if (value is IGenericDefaultExpression)
				{
					this.WriteGenericDefaultExpression(value as IGenericDefaultExpression, formatter);
				}
				else if (value is ITypeOfTypedReferenceExpression)
				{
					this.WriteTypeOfTypedReferenceExpression(value as ITypeOfTypedReferenceExpression, formatter);
				}
				else if (value is IValueOfTypedReferenceExpression)
				{
					this.WriteValueOfTypedReferenceExpression(value as IValueOfTypedReferenceExpression, formatter);
				}
				else if (value is ITypedReferenceCreateExpression)
				{
					this.WriteTypedReferenceCreateExpression(value as ITypedReferenceCreateExpression, formatter);
				}
				else if (value is IQueryExpression)
				{
					this.WriteQueryExpression(value as IQueryExpression, formatter);
				}
				else if (value is ILambdaExpression)
				{
					this.WriteLambdaExpression(value as ILambdaExpression, formatter);
				}
				else if (value is ISnippetExpression)
				{
					this.WriteSnippetExpression(value as ISnippetExpression, formatter);
				}
				else if (value is IDynamicMethodReferenceExpression)
				{
					this.WriteDynamicMethodReferenceExpression(value as IDynamicMethodReferenceExpression, formatter);
				}
				else if (value is IDynamicPropertyReferenceExpression)
				{
					this.WriteDynamicPropertyReferenceExpression(value as IDynamicPropertyReferenceExpression, formatter);
				}
				else if (value is IDynamicPropertyIndexerExpression)
				{
					this.WriteDynamicPropertyIndexerExpression(value as IDynamicPropertyIndexerExpression, formatter);
				}
				else
				{
					throw new ArgumentException(R.UnexpectedCodeNodeType, "value");
				}
			}

			/// <summary>
			/// Writes the expressions separated by ", ". brackets is cleared before each element
			/// and restored to its outer value once the list is done.
			/// </summary>
			private void WriteExpressionList(IExpressionCollection expressions, IFormatter formatter)
			{
				bool outerBrackets = this.brackets;
				for (int i = 0; i < expressions.Count; i++)
				{
					if (i != 0)
						formatter.Write(", ");

					this.brackets = false;
					this.WriteExpression(expressions[i], formatter);
				}
				this.brackets = outerBrackets;
			}

			/// <summary>
			/// Written as reftype(expr), a keyword-call form.
			/// </summary>
			private void WriteTypeOfTypedReferenceExpression(ITypeOfTypedReferenceExpression expression, IFormatter formatter)
			{
				formatter.WriteKeyword("reftype");
				formatter.Write("(");
				this.WriteExpression(expression.Expression, formatter);
				formatter.Write(")");
			}

			/// <summary>
			/// Written as refval(expr, Type), with the target type as the second operand.
			/// </summary>
			private void WriteValueOfTypedReferenceExpression(IValueOfTypedReferenceExpression value, IFormatter formatter)
			{
				formatter.WriteKeyword("refval");
				formatter.Write("(");
				this.WriteExpression(value.Expression, formatter);
				formatter.Write(", ");
				this.WriteType(value.TargetType, formatter);
				formatter.Write(")");
			}

			/// <summary>
			/// Written as mkrefany(expr).
			/// </summary>
			private void WriteTypedReferenceCreateExpression(ITypedReferenceCreateExpression expression, IFormatter formatter)
			{
				formatter.WriteKeyword("mkrefany");
				formatter.Write("(");
				this.WriteExpression(expression.Expression, formatter);
				formatter.Write(")");
			}

			/// <summary>
			/// Writes member = value. Spaces around "=" are added only while methodBody is set, so
			/// outside a method body the result is "member=value". brackets is cleared for the
			/// value and restored afterwards.
			/// </summary>
			private void WriteMemberInitializerExpression(IMemberInitializerExpression expression, IFormatter formatter)
			{
				this.WriteMemberReference(expression.Member, formatter);
				if (this.methodBody)
					formatter.Write(" ");

				formatter.Write("=");
				if (this.methodBody)
					formatter.Write(" ");

				bool outerBrackets = this.brackets;
				this.brackets = false;
				this.WriteExpression(expression.Value, formatter);
				this.brackets = outerBrackets;
			}

			/// <summary>
			/// Each reference kind is tested on its own. A member that is none of field, method,
			/// property or event produces no output.
			/// </summary>
			private void WriteMemberReference(IMemberReference memberReference, IFormatter formatter)
			{
				IFieldReference fieldReference = memberReference as IFieldReference;
				if (fieldReference != null)
					this.WriteFieldReference(fieldReference, formatter);

				IMethodReference methodReference = memberReference as IMethodReference;
				if (methodReference != null)
					this.WriteMethodReference(methodReference, formatter);

				IPropertyReference propertyReference = memberReference as IPropertyReference;
				if (propertyReference != null)
					this.WritePropertyReference(propertyReference, formatter);

				IEventReference eventReference = memberReference as IEventReference;
				if (eventReference != null)
					this.WriteEventReference(eventReference, formatter);
			}

			private void WriteTypeOfExpression(ITypeOfExpression value, IFormatter formatter)
			{
				formatter.WriteKeyword("typeof");
				formatter.Write("(");
				this.WriteType(value.Type, formatter);

				ITypeReference typeReference = (value.Type as ITypeReference);
				// An unbound generic reference gets one comma fewer than its argument count inside
				// angle brackets. A type with two arguments gives typeof(Name<,>). References with
				// a GenericType, or owned by a type declaration, get no suffix here.
				if (typeReference != null && typeReference.GenericArguments.Count > 0 && typeReference.GenericType == null && !(typeReference.Owner is ITypeDeclaration))
				{
					formatter.Write("<");
					for (int i = 0; i < typeReference.GenericArguments.Count - 1; i++)
						formatter.Write(",");
					formatter.Write(">");
				}
				formatter.Write(")");
			}

			/// <summary>
			/// Written as fieldof(DeclaringType.Field), with ", Type" added before the closing
			/// parenthesis when value.Type is set. The field name is written as a reference to the
			/// field.
			/// </summary>
			private void WriteFieldOfExpression(IFieldOfExpression value, IFormatter formatter)
			{
				formatter.WriteKeyword("fieldof");
				formatter.Write("(");
				this.WriteType(value.Field.DeclaringType, formatter);
				formatter.Write(".");
				formatter.WriteReference(value.Field.Name, GetFieldReferenceDescription(value.Field), value.Field);
				if (value.Type != null)
				{
					formatter.Write(", ");
					this.WriteType(value.Type, formatter);
				}
				formatter.Write(")");
			}

			/// <summary>
			/// Same shape as fieldof, but for a method, and the name is linked to the method.
			/// </summary>
			private void WriteMethodOfExpression(IMethodOfExpression value, IFormatter formatter)
			{
				formatter.WriteKeyword("methodof");
				formatter.Write("(");
				this.WriteType(value.Method.DeclaringType, formatter);
				formatter.Write(".");
				formatter.WriteReference(value.Method.Name, GetMethodReferenceDescription(value.Method), value.Method);
				if (value.Type != null)
				{
					formatter.Write(", ");
					this.WriteType(value.Type, formatter);
				}
				formatter.Write(")");
			}

			/// <summary>
			/// Follows element types until it reaches one that is not an array, and writes that
			/// one. Both int[] and int[][] give int.
			/// </summary>
			private void WriteArrayElementType(IType type, IFormatter formatter)
			{
				IArrayType arrayType = (type as IArrayType);
				if (arrayType != null)
				{
					this.WriteArrayElementType(arrayType.ElementType, formatter);
				}
				else
				{
					this.WriteType(type, formatter);
				}
			}

			/// <summary>
			/// Recurses to the innermost array first and writes dimension lists as the calls
			/// return. The element type's dimensions therefore come before the outer array's own. A
			/// type that is not an array writes nothing.
			/// </summary>
			private void WriteArrayDimension(IType type, IFormatter formatter)
			{
				IArrayType arrayType = (type as IArrayType);
				if (arrayType != null)
				{
					this.WriteArrayDimension(arrayType.ElementType, formatter);
					this.WriteArrayDimensionList(arrayType.Dimensions, formatter);
				}
			}
		}
	}
}

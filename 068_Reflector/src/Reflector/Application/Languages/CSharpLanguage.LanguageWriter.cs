/*
 * Renders method, property and event declarations, and the types they mention, as C# source text
 * through the shared formatter. Each public Write*Declaration method saves the current
 * declaringType, points it at the member's type, writes documentation, attributes, modifiers,
 * signature and body, then writes the declaring type and restores the saved value, so nested
 * writes see the right context. Bodies go through WriteMethodBody inside a scope opened on scoper,
 * and WriteType recurses through pointer, reference, modifier, array and generic shapes until it
 * reaches a named type. Whether attributes are shown comes from the ViewAttributes configuration
 * value on each call.
 */
using System;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using App.Resources;
using Reflector;
using Reflector.CodeModel;

namespace Reflector.Application.Languages
{
	internal partial class CSharpLanguage
	{
		private partial class LanguageWriter : ILanguageWriter
		{
			#region Methods

			public void WriteMethodDeclaration(IMethodDeclaration value)
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}

				// Saved so the restore at the end puts back whatever an enclosing writer had set;
				// anything written in between resolves against this method's declaring type.
				IType oldDeclaringType = this.declaringType;
				this.declaringType = value.DeclaringType;

				// For a proxy method the scope below is opened on its Target rather than on the
				// proxy itself; otherwise realValue stays null and the ?? falls back to value.
				bool isReflected = (value is Reflector.CodeModel.IProxyMethod);
				IMethodDeclaration realValue = isReflected ? ((IProxyMethod)value).Target : null;
				
				// The disposable returned by StartMethod ends the method scope when the using
				// block exits, after the body has been written but before WriteDeclaringType runs.
				using (scoper.StartMethod(realValue ?? value))
				{
					this.statementLineBreak = true;

					// Attributes are shown only when the configuration value is exactly the True
					// constant; any other or missing value hides them.
					bool showAtts = (this.configuration[ConfigurationPropertyNames.ViewAttributes] == ConfigurationPropertyValues.True);
					bool hasAttributes = this.Optimization35OrGreater;

					WriteDocumentation(value, this.formatter);
					if (showAtts && (value.ReturnType.Attributes.Count > 0))
					{
						// Return-value attributes go on their own line with the "return: " target
						// prefix, above the method's own attribute list.
						WriteCustomAttributeList(value.ReturnType, this.formatter, "return: ");
						this.formatter.WriteLine();
					}

					// The extension marker is looked up only when Optimization35OrGreater is true;
					// when found, "this" is written before the first parameter further down.
					bool hasExtension = hasAttributes          &&
					                    (CSharpLanguage.GetCustomAttribute(value, SharedStrings.AssemblySystemRuntimeCompilerServicesExtensionAttribute, SharedStrings.TypeSystemRuntimeCompilerServicesExtensionAttribute) != null);

					if (showAtts && (value.Attributes.Count > 0))
					{
						// The attributes are copied into a separate list so entries can be dropped
						// from what is printed without touching the method's own collection.
						ArrayList attributes = new ArrayList();
						attributes.AddRange(value.Attributes);

						if (hasAttributes)
						{
							for (int i = 0; i < attributes.Count; i++)
							{
								ICustomAttribute attribute = value.Attributes[i];
								if (this.Optimization35OrGreater)
								{
									// The ExtensionAttribute is left out of the printed list
									// because its meaning is shown instead by the "this" keyword
									// on the first parameter.
									if (CSharpLanguage.IsType(attribute.Constructor.DeclaringType, SharedStrings.AssemblySystemRuntimeCompilerServicesExtensionAttribute, SharedStrings.TypeSystemRuntimeCompilerServicesExtensionAttribute))
									{
										attributes.RemoveAt(i);
									}
								}
							}
						}

						// Removal can empty the list, so the brackets are written only if
						// something is left; all remaining attributes share one bracket pair, e.g.
						// "[A, B]".
						if (attributes.Count > 0)
						{
							this.formatter.Write("[");
							for (int index = 0; index < attributes.Count; index++)
							{
								if (index != 0)
								{
									this.formatter.Write(", ");
								}
								ICustomAttribute customAttribute = (ICustomAttribute) attributes[index];
								WriteCustomAttribute(customAttribute, this.formatter);
							}
							this.formatter.Write("]");
							this.formatter.WriteLine();
						}
					}

					IBlockStatement bodyStatement = value.Body as IBlockStatement;
					// A non-null result means the method is a finalizer; it is then written in the
					// "~Type()" form in the else branch, with no visibility or modifiers.
					IBlockStatement finalizeStatement = TranslateFinalizeBody(bodyStatement, value);
					if (finalizeStatement == null)
					{
						WriteMethodVisibility(value, this.formatter);
						WriteMethodAttributes(value, this.formatter);

						// P/Invoke and internal-call methods get "extern", except on an interface
						// type, where the keyword is not written.
						if (this.IsDllImport(value) || this.IsInternalCall(value))
						{
							if (!this.IsInterface(value.DeclaringType))
							{
								this.formatter.WriteKeyword(SharedStrings.KeywordExtern);
								this.formatter.Write(" ");
							}
						}

						if (this.IsUnsafe(value))
						{
							this.formatter.WriteKeyword(SharedStrings.KeywordUnsafe);
							this.formatter.Write(" ");
						}

						string name = value.Name;
						// Constructors take the declaring type's name in place of the metadata
						// method name.
						if (this.IsConstructor(value))
						{
							ITypeReference declaringType = value.DeclaringType as ITypeReference;
							WriteDeclaration(declaringType.Name, value, this.formatter);
						}
						else if (value.SpecialName && specialMethodNames.Contains(name))
						{
							// A special-name method found in specialMethodNames is written as an
							// operator; the table gives the operator text that replaces the
							// metadata name.
							name = (string) specialMethodNames[name];
							// Conversion operators put the return type after the keyword, e.g.
							// "implicit operator T"; every other operator puts it before, e.g. "T
							// operator +".
							if ((name == SharedStrings.OperatorImplicit) || (name == SharedStrings.OperatorExplicit))
							{
								this.formatter.WriteDeclaration(name, value);
								this.formatter.Write(" ");
								this.formatter.WriteDeclaration(SharedStrings.KeywordOperator);
								this.formatter.Write(" ");
								WriteType(value.ReturnType.Type, this.formatter);
							}
							else
							{
								WriteType(value.ReturnType.Type, this.formatter);
								this.formatter.Write(" ");
								this.formatter.WriteDeclaration(SharedStrings.KeywordOperator);
								this.formatter.Write(" ");
								this.formatter.WriteDeclaration(name, value);
							}
						}
						else
						{
							WriteType(value.ReturnType.Type, this.formatter);
							this.formatter.Write(" ");

							if (this.IsInterfaceImplementation(value))
							{
								// An explicit interface implementation carries a qualified name;
								// e.g. "System.IDisposable.Dispose" is cut at the last dot to
								// "Dispose" and prefixed with the type from Overrides[0], written
								// as a reference, then ".".
								int anIndex = name.LastIndexOf('.');
								if (anIndex != -1)
								{
									name = name.Substring(anIndex + 1);

									WriteType(value.Overrides[0].DeclaringType, this.formatter);
									this.formatter.Write(".");
								}
							}

							WriteDeclaration(name, value, this.formatter);
						}

						WriteGenericArgumentList(value.GenericArguments, this.formatter);
						this.formatter.Write("(");

						// "this" is written only when at least one parameter exists, since it has
						// to attach to the first one.
						if (hasExtension && (value.Parameters.Count > 0))
						{
							this.formatter.WriteKeyword("this");
							this.formatter.Write(" ");
						}

						WriteParameterDeclarationList(value.Parameters, this.formatter, this.configuration);

						// For a variable-argument calling convention "__arglist" is appended,
						// preceded by ", " only when there are declared parameters, so a method
						// with none gets "(__arglist)".
						if (value.CallingConvention == MethodCallingConvention.VariableArguments)
						{
							if (value.Parameters.Count > 0)
							{
								this.formatter.Write(", ");
							}
							this.formatter.WriteKeyword("__arglist");
						}

						this.formatter.Write(")");
						WriteGenericParameterConstraintList(value.GenericArguments, this.formatter);
						IConstructorDeclaration constructor = value as IConstructorDeclaration;
						if (constructor != null)
						{
							if (constructor.Initializer != null)
							{
								IMethodReferenceExpression initializerMethod = constructor.Initializer.Method as IMethodReferenceExpression;
								if (initializerMethod != null)
								{
									IBaseReferenceExpression baseInitializer = initializerMethod.Target as IBaseReferenceExpression;
									// A call to base with no arguments is skipped, because C#
									// supplies "base()" by default; a this-call, or a base call
									// with arguments, is written out as ": this(...)" or ":
									// base(...)".
									if ((baseInitializer == null) || (constructor.Initializer.Arguments.Count != 0))
									{
										this.formatter.Write(" : ");
										// The keyword starts as "this" and becomes "base" only
										// when the call target is a base reference; the keyword is
										// written as a reference to the called constructor.
										string keyword = SharedStrings.KeywordThis;
										if (initializerMethod.Target is IBaseReferenceExpression)
										{
											keyword = SharedStrings.KeywordBase;
										}
										if (initializerMethod.Target is IThisReferenceExpression)
										{
											keyword = SharedStrings.KeywordThis;
										}
										this.formatter.WriteReference(keyword, GetMethodReferenceDescription(initializerMethod.Method), initializerMethod.Method);
										this.formatter.Write("(");
										WriteExpressionList(constructor.Initializer.Arguments, this.formatter);
										this.formatter.Write(")");
									}
								}
							}
						}

						WriteMethodBody(bodyStatement, value);
					}
					else
					{
						ITypeReference typeReference = (ITypeReference) value.DeclaringType;
						this.formatter.Write("~");
						WriteDeclaration(typeReference.Name, value, this.formatter);
						this.formatter.Write("(");
						this.formatter.Write(")");
						WriteMethodBody(finalizeStatement, value);
					}
				}

				// Runs after the scope has closed; the saved declaring type is restored only after
				// this, so the writer's context is back to its earlier state once the method
				// returns.
				WriteDeclaringType(value.DeclaringType as ITypeReference, this.formatter);
				this.declaringType = oldDeclaringType;
			}

			public void WritePropertyDeclaration(IPropertyDeclaration value)
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}

				IType oldDeclaringType = this.declaringType;
				this.declaringType = value.DeclaringType;

				bool showAtts = (this.configuration[ConfigurationPropertyNames.ViewAttributes] == ConfigurationPropertyValues.True);
				WriteDocumentation(value, this.formatter);
				if (showAtts && (value.Attributes.Count > 0))
				{
					WriteCustomAttributeList(value, this.formatter);
					this.formatter.WriteLine();
				}

				// Each accessor reference is resolved to its declaration; a missing accessor stays
				// null and is skipped throughout the rest of the method.
				IMethodDeclaration getMethodDeclaration = null;
				if (value.GetMethod != null)
				{
					getMethodDeclaration = value.GetMethod.Resolve();
				}

				IMethodDeclaration setMethodDeclaration = null;
				if (value.SetMethod != null)
				{
					setMethodDeclaration = value.SetMethod.Resolve();
				}

				MethodVisibility visibility = MethodVisibility.Public;
				// Copy the method with the greatest visibility
				IMethodDeclaration sameAttributesMethodDeclaration = null;
				// The accessor with the larger MethodVisibility value supplies the property-level
				// visibility; e.g. a private getter with a public setter makes the property take
				// the setter's visibility, and the getter later gets its own "private" prefix
				// because it differs.
				if (getMethodDeclaration != null)
				{
					visibility = getMethodDeclaration.Visibility;
					sameAttributesMethodDeclaration = getMethodDeclaration;
					
					if ((setMethodDeclaration != null) && (visibility < setMethodDeclaration.Visibility))
					{
						visibility = setMethodDeclaration.Visibility;
						sameAttributesMethodDeclaration = setMethodDeclaration;
					}
				}
				else if (setMethodDeclaration != null)
				{
					visibility = setMethodDeclaration.Visibility;
					sameAttributesMethodDeclaration = setMethodDeclaration;
				}

				// With only one accessor the flag stays true and that accessor's modifiers are
				// written for the whole property; with two, any mismatch in static, sealed,
				// virtual, abstract or new-slot moves the modifiers onto each accessor instead.
				bool sameAttributes = true;
				if ((getMethodDeclaration != null) && (setMethodDeclaration != null))
				{
					sameAttributes &= (getMethodDeclaration.Static == setMethodDeclaration.Static);
					sameAttributes &= (getMethodDeclaration.Final == setMethodDeclaration.Final);
					sameAttributes &= (getMethodDeclaration.Virtual == setMethodDeclaration.Virtual);
					sameAttributes &= (getMethodDeclaration.Abstract == setMethodDeclaration.Abstract);
					sameAttributes &= (getMethodDeclaration.NewSlot == setMethodDeclaration.NewSlot);
				}

				if (sameAttributesMethodDeclaration != null)
				{
					WriteMethodVisibility(sameAttributesMethodDeclaration, this.formatter);
				}

				if (sameAttributes)
				{
					if (getMethodDeclaration != null)
					{
						WriteMethodAttributes(getMethodDeclaration, this.formatter);
					}
					else if (setMethodDeclaration != null)
					{
						WriteMethodAttributes(setMethodDeclaration, this.formatter);
					}
				}

				ITypeReference interfaceReference = null;
				// The getter is checked first; the setter's interface is used only when the getter
				// is missing or is not an interface implementation.
				if ((getMethodDeclaration != null) && (this.IsInterfaceImplementation(getMethodDeclaration)))
				{
					interfaceReference = getMethodDeclaration.Overrides[0].DeclaringType as ITypeReference;
				}
				else if ((setMethodDeclaration != null) && (this.IsInterfaceImplementation(setMethodDeclaration)))
				{
					interfaceReference = setMethodDeclaration.Overrides[0].DeclaringType as ITypeReference;
				}

				WriteType(value.PropertyType, this.formatter);
				this.formatter.Write(" ");
				string name = value.Name;
				if (interfaceReference != null)
				{
					int index = name.LastIndexOf('.');
					if (index != -1)
					{
						name = name.Substring(index + 1);
						WriteType(interfaceReference, this.formatter);
						this.formatter.Write(".");
					}
				}

				IParameterDeclarationCollection parameters = value.Parameters;
				// Any parameters make the property an indexer, written as "this[...]" with the
				// parameter list, so the name and any interface prefix computed above are not used
				// as its name.
				if (parameters.Count > 0)
				{
					this.formatter.WriteDeclaration("this", value);
					this.formatter.Write("[");
					WriteParameterDeclarationList(parameters, this.formatter, this.configuration);
					this.formatter.Write("]");
				}
				else
				{
					WriteDeclaration(name, value, this.formatter);
				}

				if (value.Initializer != null)
				{
					this.formatter.Write(" = ");
					WriteExpression(value.Initializer, this.formatter);
				}

				// If either accessor has a block body the accessors go on separate indented lines
				// between braces; otherwise everything stays on one line, e.g. "{ get; set; }".
				bool blocks = ((getMethodDeclaration != null) && (getMethodDeclaration.Body is IBlockStatement)) ||
				              ((setMethodDeclaration != null) && ((setMethodDeclaration.Body as IBlockStatement) != null));
				if (blocks)
				{
					this.formatter.WriteLine();
					this.formatter.Write("{");
					this.formatter.WriteLine();
					this.formatter.WriteIndent();
				}
				else
				{
					this.formatter.Write(" ");
					this.formatter.Write("{");
				}

				if (getMethodDeclaration != null)
				{
					if (!blocks)
					{
						this.formatter.Write(" ");
					}

					// Per-accessor modifiers are written only when the two accessors disagree;
					// otherwise they were already written once before the property type.
					if (!sameAttributes)
					{
						WriteMethodAttributes(getMethodDeclaration, this.formatter);
					};
					if (showAtts && (getMethodDeclaration.ReturnType.Attributes.Count > 0))
					{     	
						WriteCustomAttributeList(getMethodDeclaration.ReturnType, this.formatter, "return: ");
						if (blocks)
						{
							this.formatter.WriteLine();
						}
						else
						{
							this.formatter.Write(" ");
						}
					}
					if (showAtts && (getMethodDeclaration.Attributes.Count > 0))
					{
						WriteCustomAttributeList(getMethodDeclaration, this.formatter);
						if (blocks)
						{
							this.formatter.WriteLine();
						}
						else
						{
							this.formatter.Write(" ");
						}
					}
					// An accessor writes its own visibility only when it differs from the
					// property-level visibility chosen above.
					if (visibility != getMethodDeclaration.Visibility)
					{
						WriteMethodVisibility(getMethodDeclaration, this.formatter);
					}
					this.formatter.WriteKeyword("get");

					// Each accessor body is written inside its own property scope, opened on the
					// accessor's declaration.
					using (scoper.StartProperty(getMethodDeclaration))
					{
						WriteMethodBody(getMethodDeclaration.Body as IBlockStatement, getMethodDeclaration);
					}
				}

				if (setMethodDeclaration != null)
				{
					// The setter's last parameter is held in a field while its body is written so
					// body writing can consult it; this assumes the setter has at least one
					// parameter, and the earlier value is restored afterwards for any enclosing
					// writer.
					IParameterDeclaration oldValueParameterDeclaration = this.valueParameterDeclaration;
					this.valueParameterDeclaration = setMethodDeclaration.Parameters[setMethodDeclaration.Parameters.Count - 1];

					if (!blocks)
					{
						this.formatter.Write(" ");
					}

					if (!sameAttributes)
					{
						WriteMethodAttributes(setMethodDeclaration, this.formatter);
					}
					if (showAtts && (setMethodDeclaration.ReturnType.Attributes.Count > 0))
					{
						WriteCustomAttributeList(setMethodDeclaration.ReturnType, this.formatter, "return: ");
						if (blocks)
						{
							this.formatter.WriteLine();
						}
						else
						{
							this.formatter.Write(" ");
						}
					}
					// Attributes on the setter's value parameter are written with the "value: "
					// target prefix, after the return-value attributes and before the setter's
					// own.
					if (showAtts && (this.valueParameterDeclaration.Attributes.Count > 0))
					{
						WriteCustomAttributeList(this.valueParameterDeclaration, this.formatter, "value: ");
						if (blocks)
						{
							this.formatter.WriteLine();
						}
						else
						{
							this.formatter.Write(" ");
						}
					}
					if (showAtts && (setMethodDeclaration.Attributes.Count > 0))
					{
						WriteCustomAttributeList(setMethodDeclaration, this.formatter);
						if (blocks)
						{
							this.formatter.WriteLine();
						}
						else
						{
							this.formatter.Write(" ");
						}
					}
					if (visibility != setMethodDeclaration.Visibility)
					{
						WriteMethodVisibility(setMethodDeclaration, this.formatter);
					}
					this.formatter.WriteKeyword("set");

					using (scoper.StartProperty(setMethodDeclaration))
					{
						WriteMethodBody(setMethodDeclaration.Body as IBlockStatement, setMethodDeclaration);
					}

					this.valueParameterDeclaration = oldValueParameterDeclaration;
				}

				// The closing form mirrors the opening: an outdent and "}" for block layout, or "
				// }" on the same line.
				if (blocks)
				{
					this.formatter.WriteOutdent();
					this.formatter.Write("}");
				}
				else
				{
					this.formatter.Write(" }");
				}

				WriteDeclaringType(value.DeclaringType as ITypeReference, this.formatter);
				this.declaringType = oldDeclaringType;
			}

			public void WriteEventDeclaration(IEventDeclaration value)
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}

				IType oldDeclaringType = this.declaringType;
				this.declaringType = value.DeclaringType;

				bool showAtts = (this.configuration[ConfigurationPropertyNames.ViewAttributes] == ConfigurationPropertyValues.True);
				WriteDocumentation(value, this.formatter);
				if (showAtts && (value.Attributes.Count > 0))
				{
					WriteCustomAttributeList(value, this.formatter);
					this.formatter.WriteLine();
				}

				// A non-null field reference marks an event backed by a field; that field's
				// attributes are written above the event, and further down the accessor block is
				// not written even if accessors have bodies.
				IFieldReference fieldReference = SharedBetweenWriters.GetUnderlyingFieldReference(value);
				if (fieldReference != null)
				{
					IFieldDeclaration fieldDeclaration = fieldReference.Resolve();
					if ((fieldDeclaration != null) && showAtts && (fieldDeclaration.Attributes.Count > 0))
					{
						WriteCustomAttributeList(fieldDeclaration, this.formatter, (string) StringTable2.fwp());
						this.formatter.WriteLine();
					}
				}

				IMethodDeclaration addMethodDeclaration = null;
				if (value.AddMethod != null)
				{
					addMethodDeclaration = value.AddMethod.Resolve();
				}

				IMethodDeclaration removeMethodDeclaration = null;
				if (value.RemoveMethod != null)
				{
					removeMethodDeclaration = value.RemoveMethod.Resolve();
				}

				IMethodDeclaration invokeMethodDeclaration = null;
				if (value.InvokeMethod != null)
				{
					invokeMethodDeclaration = value.InvokeMethod.Resolve();
				}

				// The first accessor, in the order add, remove, invoke, that implements an
				// interface supplies the interface prefix for the name.
				ITypeReference interfaceReference = null;
				if ((addMethodDeclaration != null) && (this.IsInterfaceImplementation(addMethodDeclaration)))
				{
					interfaceReference = addMethodDeclaration.Overrides[0].DeclaringType as ITypeReference;
				}
				else if ((removeMethodDeclaration != null) && (this.IsInterfaceImplementation(removeMethodDeclaration)))
				{
					interfaceReference = removeMethodDeclaration.Overrides[0].DeclaringType as ITypeReference;
				}
				else if ((invokeMethodDeclaration != null) && (this.IsInterfaceImplementation(invokeMethodDeclaration)))
				{
					interfaceReference = invokeMethodDeclaration.Overrides[0].DeclaringType as ITypeReference;
				}

				ITypeDeclaration declaringTypeDeclaration = (value.DeclaringType as ITypeReference).Resolve();
				// Visibility is written only for events on non-interface types that are not
				// explicit interface implementations; a visibility value outside the listed cases
				// throws NotSupportedException.
				if (!declaringTypeDeclaration.Interface && (interfaceReference == null))
				{
					switch (Helper.GetVisibility(value))
					{
						default:
							throw new NotSupportedException();

						case MethodVisibility.PrivateScope:
							this.formatter.WriteComment("privatescope");
							break;

						case MethodVisibility.Private:
							this.formatter.WriteKeyword(SharedStrings.KeywordPrivate);
							break;

						case MethodVisibility.FamilyAndAssembly:
							this.formatter.WriteKeyword(SharedStrings.KeywordInternal + " " + SharedStrings.KeywordProtected);
							break;

						case MethodVisibility.Assembly:
							this.formatter.WriteKeyword(SharedStrings.KeywordInternal);
							break;

						case MethodVisibility.Family:
							this.formatter.WriteKeyword(SharedStrings.KeywordProtected);
							break;

						case MethodVisibility.FamilyOrAssembly:
							this.formatter.WriteKeyword(SharedStrings.KeywordProtected + " " + SharedStrings.KeywordInternal);
							break;

						case MethodVisibility.Public:
							this.formatter.WriteKeyword(SharedStrings.KeywordPublic);
							break;
					}

					this.formatter.Write(" ");
				}

				if (Helper.IsStatic(value))
				{
					this.formatter.WriteKeyword((string) StringTable2.GetTextAt97224());
					this.formatter.Write(" ");
				}

				bool blocks = ((addMethodDeclaration != null) && (addMethodDeclaration.Body is IBlockStatement)) ||
				              ((removeMethodDeclaration != null) && (removeMethodDeclaration.Body is IBlockStatement)) ||
				              ((invokeMethodDeclaration != null) && (invokeMethodDeclaration.Body is IBlockStatement));

				// "abstract" is written only when no accessor has a block body and both add and
				// remove are abstract, and not when the accessor's declaring type is known to be
				// an interface.
				if (!blocks && (addMethodDeclaration != null) && addMethodDeclaration.Abstract && (removeMethodDeclaration != null) && removeMethodDeclaration.Abstract)
				{
					// The declaring type is taken from the add accessor, falling back to the
					// remove accessor when the add accessor's is not a type declaration.
					ITypeDeclaration accessorDeclaringType = addMethodDeclaration.DeclaringType as ITypeDeclaration;
					if (accessorDeclaringType == null)
					{
						accessorDeclaringType = removeMethodDeclaration.DeclaringType as ITypeDeclaration;
					}

					if ((accessorDeclaringType == null) || !accessorDeclaringType.Interface)
					{
						this.formatter.WriteKeyword(SharedStrings.KeywordAbstract);
						this.formatter.Write(" ");
					}
				}

				this.formatter.WriteKeyword((string) StringTable2.DecodeAt91948Len10());
				this.formatter.Write(" ");
				WriteType(value.EventType, this.formatter);
				this.formatter.Write(" ");

				string name = value.Name;
				if (interfaceReference != null)
				{
					int index = name.LastIndexOf('.');
					if (index != -1)
					{
						name = name.Substring(index + 1);
						WriteType(interfaceReference, this.formatter);
						this.formatter.Write(".");
					}
				}

				WriteDeclaration(name, value, this.formatter);

				// The accessor block is written only for events with block bodies and no backing
				// field; every other case ends with the short terminator from the else branch.
				if (blocks && (fieldReference == null))
				{
					this.formatter.WriteLine();
					this.formatter.Write("{");
					this.formatter.WriteLine();
					this.formatter.WriteIndent();

					if (addMethodDeclaration != null)
					{
						if (showAtts && (addMethodDeclaration.ReturnType.Attributes.Count > 0))
						{
							WriteCustomAttributeList(addMethodDeclaration.ReturnType, this.formatter, "return: ");
							this.formatter.Write(" ");
						}
						if (showAtts && (addMethodDeclaration.Attributes.Count > 0))
						{
							WriteCustomAttributeList(addMethodDeclaration, this.formatter);
							this.formatter.Write(" ");
						}
						this.formatter.WriteKeyword((string) StringTable2.TextAt8574Len6());

						// Each accessor body gets its own event scope, matching the per-accessor
						// property scopes above.
						using (scoper.StartEvent(addMethodDeclaration))
						{
							WriteMethodBody(addMethodDeclaration.Body as IBlockStatement, addMethodDeclaration);
						}
					}

					if (removeMethodDeclaration != null)
					{
						if (showAtts && (removeMethodDeclaration.ReturnType.Attributes.Count > 0))
						{
							WriteCustomAttributeList(removeMethodDeclaration.ReturnType, this.formatter, "return: ");
							this.formatter.Write(" ");
						}
						if (showAtts && (removeMethodDeclaration.Attributes.Count > 0))
						{
							WriteCustomAttributeList(removeMethodDeclaration, this.formatter);
							this.formatter.Write(" ");
						}
						this.formatter.WriteKeyword((string) StringTable2.fwq());

						using (scoper.StartEvent(removeMethodDeclaration))
						{
							WriteMethodBody(removeMethodDeclaration.Body as IBlockStatement, removeMethodDeclaration);
						}
					}

					if (invokeMethodDeclaration != null)
					{
						if (showAtts && (invokeMethodDeclaration.ReturnType.Attributes.Count > 0))
						{
							WriteCustomAttributeList(invokeMethodDeclaration.ReturnType, this.formatter, "return: ");
							this.formatter.Write(" ");
						}
						if (showAtts && (invokeMethodDeclaration.Attributes.Count > 0))
						{
							WriteCustomAttributeList(invokeMethodDeclaration, this.formatter);
							this.formatter.Write(" ");
						}
						this.formatter.WriteKeyword((string) StringTable2.fsl());

						using (scoper.StartEvent(invokeMethodDeclaration))
						{
							WriteMethodBody(invokeMethodDeclaration.Body as IBlockStatement, invokeMethodDeclaration);
						}
					}

					this.formatter.WriteOutdent();
					this.formatter.Write("}");
				}
				else
				{
					this.formatter.Write((string) StringTable2.ReadFragment1268Len2());
				}

				WriteDeclaringType(value.DeclaringType as ITypeReference, this.formatter);
				this.declaringType = oldDeclaringType;
			}

			/// <summary>
			/// Chooses output by the runtime kind of type and returns after the first match;
			/// modifiers, pointers, references and function pointers recurse into their element
			/// types, and a kind not listed throws NotSupportedException.
			/// </summary>
			private void WriteType(IType type, IFormatter formatter)
			{
				ITypeReference typeReference = type as ITypeReference;
				if (typeReference != null)
				{
					// Named types are written with their resolution scope in the name and passed
					// to WriteTypeReference as the reference target.
					string name = Helper.GetNameWithResolutionScope(typeReference);
					WriteTypeReference(typeReference, formatter, name, typeReference);
					return;
				}


				IArrayType arrayType = type as IArrayType;
				if (arrayType != null)
				{
					WriteArrayType(arrayType, formatter);
					return;
				}

				IPointerType pointerType = type as IPointerType;
				if (pointerType != null)
				{
					// The element type is written before the star, so a pointer to int becomes
					// "int*"; a pointer to a pointer recurses to "int**".
					WriteType(pointerType.ElementType, formatter);
					formatter.Write("*");
					return;
				}

				IReferenceType referenceType = type as IReferenceType;
				if (referenceType != null)
				{
					formatter.WriteKeyword("ref");
					formatter.Write(" ");
					WriteType(referenceType.ElementType, formatter);
					return;
				}

				IOptionalModifier optionalModifier = type as IOptionalModifier;
				if (optionalModifier != null)
				{
					// Optional modifiers follow the element type, e.g. "int modopt(T)".
					WriteType(optionalModifier.ElementType, formatter);
					formatter.Write(" ");
					formatter.WriteKeyword("modopt");
					formatter.Write("(");
					WriteType(optionalModifier.Modifier, formatter);
					formatter.Write(")");
					return;
				}

				IRequiredModifier requiredModifier = type as IRequiredModifier;
				if (requiredModifier != null)
				{
		    		ITypeReference marshalType = requiredModifier.Modifier;
		    		// A required modifier that matches the IsVolatile type is written as a
		    		// "volatile" prefix; any other required modifier is written as "T modreq(M)".
		    		if ((marshalType != null) && (CSharpLanguage.IsType(marshalType, SharedStrings.AssemblySystemRuntimeCompilerServicesExtensionAttribute, SharedStrings.TypeSystemRuntimeCompilerServicesIsVolatile)))
		    		{
		    			formatter.WriteKeyword(SharedStrings.KeywordVolatile);
		    			formatter.Write(" ");
		    			WriteType(requiredModifier.ElementType, formatter);
		    			return;
		    		}
		    		
					WriteType(requiredModifier.ElementType, formatter);
					formatter.Write(" ");
					formatter.WriteKeyword("modreq");
					formatter.Write("(");
					WriteType(requiredModifier.Modifier, formatter);
					formatter.Write(")");
					return;
				}

				IFunctionPointer functionPointer = type as IFunctionPointer;
				if (functionPointer != null)
				{
					// A function pointer is written as the return type followed by its parameter
					// types, e.g. "int *(int, string)"; parameter names are not written.
					WriteType(functionPointer.ReturnType.Type, formatter);
					formatter.Write(" *(");

					for (int i = 0; i < functionPointer.Parameters.Count; i++)
					{
						if (i != 0)
						{
							formatter.Write(", ");
						}

						WriteType(functionPointer.Parameters[i].ParameterType, formatter);
					}
					formatter.Write(")");
					return;
				}

				IGenericParameter genericParameter = type as IGenericParameter;
				if (genericParameter != null)
				{
					formatter.WriteDeclaration(genericParameter.Name);
					return;
				}

				IGenericArgument genericArgument = type as IGenericArgument;
				if (genericArgument != null)
				{
					// A generic argument is written through whatever it resolves to: a generic
					// parameter by its name with a " [metadata resolution]" description, any other
					// type by recursion, and an unresolved one as a "<?>" comment.
					IType suggestedType = genericArgument.Resolve();
					IGenericParameter genericParameterSuggestion = suggestedType as IGenericParameter;
					if (genericParameterSuggestion != null)
					{
						string genericName = genericParameterSuggestion.Name + " [metadata resolution]";
						formatter.WriteReference(genericParameterSuggestion.Name, genericName, null);
						return;
					}

					if (suggestedType != null)
					{
						WriteType(suggestedType, formatter);
						return;
					}

					formatter.WriteComment("<?>");

					return;
				}

				throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "Type {0} is not supported.", type));
			}

			/// <summary>
			/// Jagged arrays are written element type first and then one bracket group per array
			/// level from the outermost inward; e.g. an array of rank-2 arrays of int becomes
			/// "int[][,]".
			/// </summary>
			private void WriteArrayType(IArrayType value, IFormatter formatter)
			{
				IType typeReference = value.ElementType;
				// The first loop walks down to the innermost non-array element type so it is
				// written once before any brackets.
				while (true)
				{
					IArrayType arrayType = typeReference as IArrayType;
					if (arrayType == null)
					{
						break;
					}

					typeReference = arrayType.ElementType;
				}

				WriteType(typeReference, formatter);

				// The second loop restarts from the outermost array and writes each level's
				// dimensions, stopping when the element is no longer an array.
				while (true)
				{
					if (value == null)
					{
						break;
					}

					WriteArrayDimensionList(value.Dimensions, formatter);
					value = value.ElementType as IArrayType;
				}
			}

			private void WriteArrayDimensionList(IArrayDimensionCollection value, IFormatter formatter)
			{
				formatter.Write("[");
				IArrayDimensionCollection dimensions = value;
				// Separators go between dimensions only, so two dimensions without bounds give
				// "[,]".
				for (int i = 0; i < dimensions.Count; i++)
				{
					if (i != 0)
					{
						formatter.Write(SharedStrings.ListSeparator);
					}

					// Bounds are written as "lower...upper" under these checks; e.g. lower 1 and
					// upper 5 give "1...5", while a lower bound of 0 writes nothing for that
					// dimension.
					if ((dimensions[i].LowerBound != 0) && (dimensions[i].UpperBound != -1))
					{
						if ((dimensions[i].LowerBound != -1) || (dimensions[i].UpperBound != -1))
						{
							formatter.Write((dimensions[i].LowerBound != -1) ? dimensions[i].LowerBound.ToString(CultureInfo.InvariantCulture) : "");
							formatter.Write("...");
							formatter.Write((dimensions[i].UpperBound != -1) ? dimensions[i].UpperBound.ToString(CultureInfo.InvariantCulture) : "");
						}
					}
				}

				formatter.Write("]");
			}

			#endregion
		
			#region Method Helpers

			/// <summary>
			/// Writes the C# access keyword and a trailing space, but nothing at all for members of
			/// an interface, explicit interface implementations, or the static constructor
			/// ".cctor", where C# takes no access modifier.
			/// </summary>
			private void WriteMethodVisibility(IMethodDeclaration methodDeclaration, IFormatter formatter)
			{
				ITypeReference declaringTypeReference = methodDeclaration.DeclaringType as ITypeReference;
				ITypeDeclaration declaringType = declaringTypeReference.Resolve();
				if ((declaringType.Interface == false) && !this.IsInterfaceImplementation(methodDeclaration))
				{
					if (!methodDeclaration.SpecialName || (methodDeclaration.Name != ".cctor"))
					{
						switch (methodDeclaration.Visibility)
						{
							default:
								// A visibility value outside the listed cases throws rather than
								// producing output.
								throw new NotSupportedException();

							case MethodVisibility.PrivateScope:
								formatter.WriteComment("privatescope");
								break;

							case MethodVisibility.Private:
								formatter.WriteKeyword(SharedStrings.KeywordPrivate);
								break;

							case MethodVisibility.FamilyAndAssembly:
								formatter.WriteKeyword(SharedStrings.KeywordInternal + " " + SharedStrings.KeywordProtected);
								break;

							case MethodVisibility.Assembly:
								formatter.WriteKeyword(SharedStrings.KeywordInternal);
								break;

							case MethodVisibility.Family:
								formatter.WriteKeyword(SharedStrings.KeywordProtected);
								break;

							case MethodVisibility.FamilyOrAssembly:
								formatter.WriteKeyword(SharedStrings.KeywordProtected + " " + SharedStrings.KeywordInternal);
								break;

							case MethodVisibility.Public:
								formatter.WriteKeyword(SharedStrings.KeywordPublic);
								break;
						}

						formatter.Write(" ");
					}
				}
			}

			/// <summary>
			/// Writes static, sealed, abstract, virtual and override, each with a trailing space,
			/// skipping interface members and explicit interface implementations as
			/// WriteMethodVisibility does.
			/// </summary>
			private void WriteMethodAttributes(IMethodDeclaration methodDeclaration, IFormatter formatter)
			{
				ITypeReference declaringTypeReference = methodDeclaration.DeclaringType as ITypeReference;
				ITypeDeclaration declaringType = declaringTypeReference.Resolve();
				if ((declaringType.Interface == false) && !this.IsInterfaceImplementation(methodDeclaration))
				{
					if (methodDeclaration.Static)
					{
						formatter.WriteKeyword(SharedStrings.KeywordStatic);
						formatter.Write(" ");
					}

					// A final method that does not take a new slot is written as "sealed";
					// combined with the override check below this gives "sealed override".
					if (methodDeclaration.NewSlot == false)
					{
						if (methodDeclaration.Final == true)
						{
							formatter.WriteKeyword(SharedStrings.KeywordSealed);
							formatter.Write(" ");
						}
					}

					// Private methods never get abstract, virtual or override.
					if (methodDeclaration.Visibility != MethodVisibility.Private)
					{
						if (methodDeclaration.Virtual)
						{
							// An abstract method gets "abstract" only; a new-slot, non-final
							// virtual method gets "virtual"; a virtual method reusing a slot gets
							// "override", e.g. a non-final override gives just "override".
							if (methodDeclaration.Abstract)
							{
								formatter.WriteKeyword(SharedStrings.KeywordAbstract);
								formatter.Write(" ");
							}
							else if (methodDeclaration.NewSlot && !methodDeclaration.Final)
							{
								formatter.WriteKeyword(SharedStrings.KeywordVirtual);
								formatter.Write(" ");
							}

							if (!methodDeclaration.NewSlot)
							{
								formatter.WriteKeyword(SharedStrings.KeywordOverride);
								formatter.Write(" ");
							}
						}
					}
				}
			}

			#endregion
			
			#region Configuration

			/// <summary>
			/// Reads the LanguageVersion configuration value: no configuration or no value gives
			/// false, an empty value gives true, and anything else is compared with "4" as a
			/// string, so "4.0" gives true and "3.5" gives false.
			/// </summary>
			private bool Optimization4OrGreater
			{
				get
				{
					if (this.configuration == null)
					{
						return false;
					}

					string value = configuration["LanguageVersion"];
					if (value == null)
					{
						return false;
					}
					else if (value == "")
					{
						return true;
					}
					else
					{
						return (value.CompareTo("4") >= 0);
					}
				}
			}
			#endregion
		}
	}
}

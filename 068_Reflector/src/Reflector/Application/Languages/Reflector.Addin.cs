/*
 * Renders type, field and method declarations as Visual Basic text through the shared formatter,
 * using the configuration to decide whether custom attributes, member listings and method bodies
 * are written. WriteTypeDeclaration writes the header: attributes, visibility, modifiers, kind
 * keyword, base type and interfaces. It then optionally lists members through
 * WriteFieldDeclaration, WriteMethodDeclaration and the other member writers, recursing for nested
 * types, and closes with an End line. Each writer wraps its output in a scope obtained from scoper
 * and disposes it when done, so scopes nest the same way the declarations do. WriteIndent and
 * WriteOutdent calls are kept in pairs so member listings appear one level inside their
 * declaration.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using Reflector.CodeModel;

#pragma warning disable 1591

namespace Reflector.Application.Languages
{
	internal partial class VisualBasicLanguage : ILanguage
	{
		internal partial class LanguageWriter : ILanguageWriter
		{
			/// <summary>
			/// The kind keyword is chosen in a fixed order: delegate first, then enumeration, value
			/// type, interface, and otherwise class. A delegate is written as a single line and the
			/// method returns early, so no Type property, declaring assembly or member listing
			/// follows it.
			/// </summary>
			public void WriteTypeDeclaration(ITypeDeclaration value)
			{
				if (value == null)
					throw new ArgumentNullException("value");

                // The global type with an empty namespace and the name "<Module>" produces no
                // output at all.
                if (value.Namespace.Length == 0 && value.Name == "<Module>") return;

				// Disposing this scope at the end of the using block closes it after the whole
				// declaration, including all members and nested types.
				using (scoper.StartType(value))
				{
					WriteDocumentation(value, formatter);

					// The attribute list is followed by " _" and a line break, a Visual Basic line
					// continuation that keeps the attributes on their own line while binding them
					// to the declaration that follows.
					if (Equals(configuration[LanguageWriterConfigurationProperties.ShowCustomAttributes], LanguageWriterConfigurationOptions.Show))
					{
						if (value.Attributes.Count > 0)
						{
							WriteCustomAttributeList(value, formatter);
							formatter.Write(" ");
							formatter.Write("_");
							formatter.WriteLine();
						}
					}

					// Top-level non-public types (Private) and NestedAssembly are both written as
					// Friend, and NestedFamilyAndAssembly is written as Friend too. Any visibility
					// not listed throws NotSupportedException.
					switch (value.Visibility)
					{
						case TypeVisibility.Public:
						case TypeVisibility.NestedPublic:
							formatter.WriteKeyword("Public");
							break;
						case TypeVisibility.NestedPrivate:
							formatter.WriteKeyword("Private");
							break;
						case TypeVisibility.NestedFamily:
							formatter.WriteKeyword("Protected");
							break;
						case TypeVisibility.Private:
						case TypeVisibility.NestedAssembly:
							formatter.WriteKeyword("Friend");
							break;
						case TypeVisibility.NestedFamilyAndAssembly:
							formatter.WriteKeyword("Friend");
							break;
						case TypeVisibility.NestedFamilyOrAssembly:
							formatter.WriteKeyword("Protected Friend");
							break;
						default:
							throw new NotSupportedException();
					}
					formatter.Write(" ");
					// A type that is both abstract and sealed gets neither modifier. Otherwise an
					// abstract non-interface type gets MustInherit, and a sealed type gets
					// NotInheritable unless it is a value type or delegate.
					if (!value.Abstract || !value.Sealed)
					{
						if (value.Abstract && !value.Interface)
						{
							formatter.WriteKeyword("MustInherit");
							formatter.Write(" ");
						}
                        if (value.Sealed && !Helper.IsValueType(value) && !Helper.IsDelegate(value))
						{
							formatter.WriteKeyword("NotInheritable");
							formatter.Write(" ");
						}
					}

					if (Helper.IsDelegate(value))
					{
						formatter.WriteKeyword("Delegate");
						formatter.Write(" ");

						// The Sub/Function choice and the signature come from the Invoke method.
						// If Invoke is not found, the delegate is treated as a Sub and its
						// parameter list is replaced by the comment " ... ".
						IMethodDeclaration method = Helper.GetMethod(value, "Invoke");
						bool noReturnValue = ((method == null) || IsType(method.ReturnType.Type, "System", "Void"));

						formatter.WriteKeyword((noReturnValue) ? "Sub" : "Function");
						formatter.Write(" ");
						WriteDeclaration(value.Name, value, formatter);
						WriteGenericArgumentList(GetNestedGenericArgumentList(value), formatter);
						formatter.Write("(");
						if (method != null)
							WriteParameterDeclarationList(method.Parameters, formatter, configuration);
						else
							formatter.WriteComment(" ... ");
						formatter.Write(")");
						if (!noReturnValue)
						{
							formatter.WriteKeyword(" As ");
							WriteType(method.ReturnType.Type, formatter);
						}
						formatter.WriteLine();
						return;
					}
					else if (Helper.IsEnumeration(value))
					{
						formatter.WriteKeyword("Enum");
						formatter.Write(" ");
						WriteDeclaration(value.Name, value, formatter);

						for (int i = 0; i < value.Fields.Count; i++)
						{
							IFieldDeclaration field = value.Fields[i];
							// The underlying type is taken from the first field that is both
							// SpecialName and RuntimeSpecialName. An "As" clause is written only
							// when that field's type is neither the enum itself nor System.Int32,
							// so an Int32-backed enum gets no clause.
							if (field.SpecialName && field.RuntimeSpecialName && !field.FieldType.Equals(value) && !IsType(field.FieldType, "System", "Int32"))
							{
								formatter.Write(" ");
								formatter.WriteKeyword("As");
								formatter.Write(" ");
								WriteType(field.FieldType, formatter);
								break;
							}
						}

						formatter.WriteLine();
					}
					else if (Helper.IsValueType(value))
					{
						formatter.WriteKeyword("Structure");
						formatter.Write(" ");
						WriteDeclaration(value.Name, value, formatter);
						WriteGenericArgumentList(GetNestedGenericArgumentList(value), formatter);
						formatter.WriteLine();
					}
					else if (value.Interface)
					{
						formatter.WriteKeyword("Interface");
						formatter.Write(" ");
						WriteDeclaration(value.Name, value, formatter);
						WriteGenericArgumentList(GetNestedGenericArgumentList(value), formatter);
						formatter.WriteLine();
					}
					else
					{
						formatter.WriteKeyword("Class");
						formatter.Write(" ");
						WriteDeclaration(value.Name, value, formatter);
						WriteGenericArgumentList(GetNestedGenericArgumentList(value), formatter);
						formatter.WriteLine();
						// The Inherits line is written, indented, only when a base type exists and
						// it is not System.Object.
						ITypeReference type = value.BaseType;
						if ((type != null) && !IsType(type, "System", "Object"))
						{
							formatter.WriteIndent();
							formatter.WriteKeyword("Inherits");
							formatter.Write(" ");
							WriteType(type, formatter);
							formatter.WriteLine();
							formatter.WriteOutdent();
						}
					}
					// Interfaces name their base interfaces with Inherits, while classes and
					// structures use Implements. All entries go comma-separated on one indented
					// line, and enumerations never get this line.
					if (!Helper.IsEnumeration(value) && value.Interfaces.Count > 0)
					{
						formatter.WriteIndent();
						formatter.WriteKeyword((value.Interface) ? "Inherits" : "Implements");
						formatter.Write(" ");
						for (int index = 0; index < value.Interfaces.Count; index++)
						{
							if (index != 0)
								formatter.Write(", ");

							ITypeReference type = value.Interfaces[index];
							WriteType(type, formatter);
						}
						formatter.WriteLine();
						formatter.WriteOutdent();
					}

					// Reports the type's name with its resolution scope as a "Type" property on
					// the formatter, then writes the declaring assembly, before any members are
					// listed.
					formatter.WriteProperty("Type", Helper.GetNameWithResolutionScope(value));
					WriteDeclaringAssembly(Helper.GetAssemblyReference(value), formatter);

					if (Equals(configuration[LanguageWriterConfigurationProperties.ShowMemberDeclarations], LanguageWriterConfigurationOptions.Show))
					{
						formatter.WriteIndent();
						// Tracks whether any section has been written yet, so a blank line
						// separates consecutive sections but never precedes the first one.
						bool footletin = false;

						// Ordinary types list members in sections in this order: events, methods,
						// properties, fields, nested types, each filtered by
						// configuration.Visibility. Sequential-layout types and COM interfaces
						// take the else branch, which lists every member in stored order without
						// filtering by visibility.
						if (!IsSequentialLayout(value) && !IsComInterface(value))
						{
							ICollection events = Helper.GetEvents(value, configuration.Visibility);
							if (events.Count > 0)
							{
								if (footletin)
									formatter.WriteLine();
								footletin = true;

								formatter.WriteComment("Events");
								formatter.WriteLine();
								foreach (IEventDeclaration declaration in events)
								{
									WriteEventDeclaration(declaration);
									formatter.WriteLine();
								}
							}

							ICollection methods = Helper.GetMethods(value, configuration.Visibility);
							if (methods.Count > 0)
							{
								if (footletin)
									formatter.WriteLine();
								footletin = true;
								
								formatter.WriteComment("Methods");
								formatter.WriteLine();
								foreach (IMethodDeclaration declaration in methods)
								{
									WriteMethodDeclaration(declaration);
									formatter.WriteLine();
								}
							}

							ICollection properties = Helper.GetProperties(value, configuration.Visibility);
							if (properties.Count > 0)
							{
								if (footletin)
									formatter.WriteLine();
								footletin = true;
								
								formatter.WriteComment("Properties");
								formatter.WriteLine();
								foreach (IPropertyDeclaration declaration in properties)
								{
									WritePropertyDeclaration(declaration);
									formatter.WriteLine();
								}
							}

                            // Fields returned as the underlying field of an event are collected
                            // here so they can be excluded from the Fields section below.
                            ArrayList formattedFields = new ArrayList();
                            foreach (IEventDeclaration eventDeclaration in value.Events)
                            {
								IFieldReference field = SharedBetweenWriters.GetUnderlyingFieldReference(eventDeclaration);
                                if (field != null)
                                    formattedFields.Add(field);
                            }

							ArrayList list2 = new ArrayList();
							IList sequentiallayoutfields = Helper.GetFields(value, configuration.Visibility);
							foreach (IFieldDeclaration field in sequentiallayoutfields)
							{
								// A field that is both SpecialName and RuntimeSpecialName is
								// skipped unless its type is the declaring type itself.
								if (field.SpecialName && field.RuntimeSpecialName)
                                    if (!field.FieldType.Equals(value))
                                        continue;
								if (!formattedFields.Contains(field))
									list2.Add(field);
							}
							if (list2.Count > 0)
							{
								if (footletin)
									formatter.WriteLine();
								footletin = true;
								
								formatter.WriteComment("Fields");
								formatter.WriteLine();
								foreach (IFieldDeclaration field in list2)
								{
									WriteFieldDeclaration(field);
									formatter.WriteLine();
								}
							}

							ICollection types = Helper.GetNestedTypes(value, configuration.Visibility);
							if (types.Count > 0)
							{
								if (footletin)
									formatter.WriteLine();
								footletin = true;
								
								formatter.WriteComment("Types");
								// Each nested type is preceded by a line break and written by a
								// recursive call, which opens its own scope inside the enclosing
								// type's scope.
								foreach (ITypeDeclaration type in types)
								{
									formatter.WriteLine();
									WriteTypeDeclaration(type);
								}
							}
						}
						else
						{
							// Members are gathered in the order fields, methods, properties,
							// events; the loops below then rearrange accessors in this list.
							ArrayList list = new ArrayList();
							list.AddRange(value.Fields);
							list.AddRange(value.Methods);
							list.AddRange(value.Properties);
							list.AddRange(value.Events);

                            // Each property takes the place of its accessors. For example, [f,
                            // get, set, P] becomes [f, get, P] after the setter step and [f, P]
                            // after the getter step, so the property ends up at its getter's
                            // position, or at its setter's position when there is no getter.
                            foreach (IPropertyDeclaration property in value.Properties)
                            {
                                IMethodDeclaration get = null;
                                if (property.GetMethod != null)
                                    get = property.GetMethod.Resolve();
                                IMethodDeclaration set = null;
                                if (property.SetMethod != null)
                                    set = property.SetMethod.Resolve();

                                int index = list.IndexOf(set);

                                if (index != -1)
                                {
                                    list.Remove(property);
                                    // The index is looked up again after Remove because removing
                                    // the property can shift the accessor's position.
                                    index = list.IndexOf(set);
                                    list[index] = property;
                                }

                                int index2 = list.IndexOf(get);

                                if (index2 != -1)
                                {
                                    list.Remove(property);
                                    index2 = list.IndexOf(get);
                                    list[index2] = property;
                                }
                            }

                            // Event accessors are dropped so only the event entry remains.
                            // ArrayList.Remove does nothing when the item is null or absent, so
                            // events without a raise method are handled.
                            foreach (IEventDeclaration eventdecl in value.Events)
                            {
                                IMethodDeclaration add = null;
                                if (eventdecl.AddMethod != null)
                                    add = eventdecl.AddMethod.Resolve();
                                IMethodDeclaration remove = null;
                                if (eventdecl.RemoveMethod != null)
                                    remove = eventdecl.RemoveMethod.Resolve();
                                IMethodDeclaration raise = null;
                                if (eventdecl.InvokeMethod != null)
                                    raise = eventdecl.InvokeMethod.Resolve();
                                list.Remove(add);
                                list.Remove(remove);
                                list.Remove(raise);
                            }

							// i counts positions so that the last member, if it is a method with a
							// body, gets no extra line break. Any method without a body always
							// gets one.
							int i = 0;
							foreach (IMemberDeclaration member in list)
							{
								IFieldDeclaration field = member as IFieldDeclaration;
								if (field != null)
								{
									WriteFieldDeclaration(field);
									formatter.WriteLine();
								}

								IMethodDeclaration method = member as IMethodDeclaration;
								if (method != null)
								{
									WriteMethodDeclaration(method);
									if (((i != list.Count - 1) || (!HasMethodBody(method))))
										formatter.WriteLine();
								}

								IPropertyDeclaration property = member as IPropertyDeclaration;
								if (property != null)
								{
									WritePropertyDeclaration(property);
									formatter.WriteLine();
								}

								IEventDeclaration e = member as IEventDeclaration;
								if (e != null)
								{
									WriteEventDeclaration(e);
									formatter.WriteLine();
								}
								i++;
							}
						}

						// This outdent matches the WriteIndent at the start of the member listing,
						// so the End line sits at the declaration's own level.
						formatter.WriteOutdent();
						formatter.WriteKeyword("End");
						if (Helper.IsDelegate(value))
							formatter.WriteKeyword("Delegate");
						else
							if (Helper.IsEnumeration(value))
								formatter.WriteKeyword("Enum");
							else
								if (value.Interface)
									formatter.WriteKeyword("Interface");
								else
									if (Helper.IsValueType(value))
										formatter.WriteKeyword("Structure");
									else
										formatter.WriteKeyword("Class");
						formatter.WriteLine();
					}
				} // using scoper.StartType(value)
			}

			/// <summary>
			/// Enumeration elements skip visibility, modifiers and the As clause, so only their
			/// name and initializer are written.
			/// </summary>
			public void WriteFieldDeclaration(IFieldDeclaration value)
			{
				WriteDocumentation(value, formatter);

				// Unlike WriteTypeDeclaration, attributes here are written before the field's
				// scope is opened.
				if (Equals(configuration[LanguageWriterConfigurationProperties.ShowCustomAttributes], LanguageWriterConfigurationOptions.Show))
				{
					if (value.Attributes.Count > 0)
					{
						WriteCustomAttributeList(value, formatter);
						formatter.Write(" ");
						formatter.Write("_");
						formatter.WriteLine();
					}
				}
				using (scoper.StartField(value))
				{
					if (!IsEnumerationElement(value))
					{
						// PrivateScope and Private both map to Private, and FamilyAndAssembly and
						// Assembly both map to Friend. Any other visibility throws
						// NotSupportedException.
						switch (value.Visibility)
						{
							case FieldVisibility.PrivateScope:
								formatter.WriteKeyword("Private");
								break;
							case FieldVisibility.Private:
								formatter.WriteKeyword("Private");
								break;
							case FieldVisibility.FamilyAndAssembly:
								formatter.WriteKeyword("Friend");
								break;
							case FieldVisibility.Assembly:
								formatter.WriteKeyword("Friend");
								break;
							case FieldVisibility.Family:
								formatter.WriteKeyword("Protected");
								break;
							case FieldVisibility.FamilyOrAssembly:
								formatter.WriteKeyword("Protected Friend");
								break;
							case FieldVisibility.Public:
								formatter.WriteKeyword("Public");
								break;
							default:
								throw new NotSupportedException();
						}
						formatter.Write(" ");
						// A static literal becomes Const, and any other static field becomes
						// Shared. ReadOnly is added independently after it.
						if (value.Static)
						{
							formatter.WriteKeyword((value.Literal) ? "Const" : "Shared");
							formatter.Write(" ");
						}
						if (value.ReadOnly)
						{
							formatter.WriteKeyword("ReadOnly");
							formatter.Write(" ");
						}
					}

					WriteDeclaration(value.Name, value, formatter);

					if (!IsEnumerationElement(value))
					{
						formatter.WriteKeyword(" As ");
						WriteType(value.FieldType, formatter);
					}

					// format value...
					IExpression initializer = value.Initializer;
					if (initializer != null)
					{
						ILiteralExpression literalInitializer = initializer as ILiteralExpression;
						// Byte-array literals are not printed. A comment gives their size instead,
						// so a 16-byte array shows as "Binary Data of 16 bytes", with the count
						// formatted in the invariant culture.
						if ((literalInitializer != null) && (literalInitializer.Value != null) && (literalInitializer.Value is byte[]))
						{
							byte[] rgbValue = (byte[])literalInitializer.Value;

							formatter.WriteComment("Binary Data of " + rgbValue.Length.ToString(CultureInfo.InvariantCulture) + " bytes");
						}
						else
						{
							formatter.Write(" = ");
							WriteExpression(initializer, formatter);
						}
					}
					
					WriteDeclaringType(value.DeclaringType as ITypeReference, formatter);
				} // using scoper.StartField(value)
			}

			/// <summary>
			/// Returns null, which a using block accepts and disposes nothing, when there is no
			/// block or when the first statement already starts at IL offset 0. Otherwise it
			/// returns a weak IL-offset scope for offset 0 that covers the header writes in
			/// WriteMethodDeclaration. An empty block also gets this scope.
			/// </summary>
			private IDisposable PotentiallyEmitMarkerAtOffsetZero(IBlockStatement statement)
			{
				if (statement == null) return null;
				if (statement.Statements.Count > 0 && statement.Statements[0].StartIlOffset == 0) return null;
				return scoper.IlOffsetWeak(0);
			}

			public void WriteMethodDeclaration(IMethodDeclaration value)
			{
				// The method scope is opened by hand and disposed in the finally block, so it is
				// closed even if writing throws.
				IDisposable scope = scoper.StartMethod(value);
				try
				{
					WriteDocumentation(value, formatter);

					if (Equals(configuration[LanguageWriterConfigurationProperties.ShowCustomAttributes], LanguageWriterConfigurationOptions.Show))
					{
						if (value.Attributes.Count > 0)
						{
							WriteCustomAttributeList(value, formatter);
							formatter.Write(" ");
							formatter.Write("_");
							formatter.WriteLine();
						}
					}

					// This flag selects Sub or Function in the header and End Sub or End Function
					// at the close.
					bool noReturnValue = IsType(value.ReturnType.Type, "System", "Void");
					bool isSpecialName = false;

					using (PotentiallyEmitMarkerAtOffsetZero(value.Body as IBlockStatement))
					{
						WriteMethodAttributes(value, formatter);
						
						// Special-name methods whose names appear in specialMethodNames are
						// written with the mapped word. "Get" and "Set" become "Get Default
						// Property" or "Set Default Property", and any other mapped word is
						// preceded by "Default". isSpecialName later makes the closing line End
						// Property.
						if (value.SpecialName && specialMethodNames.Contains(value.Name))
						{
							string declaration = (string)specialMethodNames[value.Name];
							if ((declaration != "Get") && (declaration != "Set"))
							{
								formatter.WriteDeclaration("Default");
								formatter.Write(" ");
								formatter.WriteDeclaration(declaration, value);
							}
							else
							{
								formatter.WriteDeclaration(declaration, value);
								formatter.Write(" ");
								formatter.WriteDeclaration("Default");
								formatter.Write(" ");
								formatter.WriteDeclaration("Property");
							}
							isSpecialName = true;
						}
						else
						{
							if (noReturnValue)
							{
								formatter.WriteKeyword("Sub");
								formatter.Write(" ");
							}
							else
							{
								formatter.WriteKeyword("Function");
								formatter.Write(" ");
							}
							// Constructors are written under the name "New".
							if (value is IConstructorDeclaration)
							{
								formatter.WriteDeclaration("New", value);
							}
							else
							{
								WriteDeclaration(value.Name, value, formatter);
							}
						}

						WriteGenericArgumentList(value.GenericArguments, formatter);
						formatter.Write("(");
						WriteParameterDeclarationList(value.Parameters, formatter, configuration);

						// For a variable-argument calling convention, "..." is appended after the
						// parameters, with a separating comma only when parameters exist.
						if (value.CallingConvention == MethodCallingConvention.VariableArguments)
						{
							if (value.Parameters.Count > 0)
								formatter.Write(", ");
							formatter.Write("...");
						}

						formatter.Write(")");
						if (!noReturnValue)
						{
							formatter.WriteKeyword(" As ");

							if (Equals(configuration[LanguageWriterConfigurationProperties.ShowCustomAttributes], LanguageWriterConfigurationOptions.Show))
							{
								if (value.ReturnType.Attributes.Count > 0)
								{
									WriteCustomAttributeList(value.ReturnType, formatter);
									formatter.Write(" ");
								}
							}
							
							// A by-reference return type is written with "ByRef " before the type
							// name.
							if (value.ReturnType.Type is IReferenceType)
								formatter.WriteKeyword("ByRef ");

							WriteType(value.ReturnType.Type, formatter);
						}

						// Explicitly overridden methods are written as an Implements clause
						// listing each entry as DeclaringType.Method.
						if (value.Overrides.Count > 0)
						{
							formatter.Write(" ");
							formatter.WriteKeyword("Implements");
							formatter.Write(" ");

							for (int index = 0; index < value.Overrides.Count; index++)
							{
								if (index != 0)
								{
									formatter.Write(", ");
									formatter.Write(" ");
								}

								WriteType(value.Overrides[index].DeclaringType, formatter);
								formatter.Write(".");
								WriteMethodReference(value.Overrides[index], formatter);
							}
						}

						IConstructorDeclaration constructor = value as IConstructorDeclaration;
						if (constructor != null)
						{
							if (constructor.Initializer != null)
							{
								// The constructor initializer is written only when its method is
								// an IMethodReferenceExpression. It goes on the next line,
								// indented, as Target.New(arguments).
								IMethodReferenceExpression initializerCall = constructor.Initializer.Method as IMethodReferenceExpression;
								if (initializerCall != null)
								{
									IBaseReferenceExpression target = initializerCall.Target as IBaseReferenceExpression;
									// may be "Inherits Object" => call to "MyBase..." => "MyBase" does not belong to the enclosing scope => non-sense! => ignored!
									if (target == null || constructor.Initializer.Arguments.Count != 0)
									{
										formatter.WriteLine();
										formatter.WriteIndent();
										WriteExpression(initializerCall.Target, formatter);
										formatter.Write(".");
										formatter.WriteKeyword("New");
										formatter.Write("(");
										WriteExpressionList(constructor.Initializer.Arguments, formatter);
										formatter.Write(")");
										formatter.WriteOutdent();
									}
								}
							}
						}
					} // IDisposable

					// The declaring type is resolved so its Interface flag can decide below
					// whether a body may be written.
					ITypeDeclaration declaringType = (value.DeclaringType as ITypeReference).Resolve();

					WriteDeclaringType(declaringType, formatter);

					// Bodies are written only when ShowMethodBodies is Show and the declaring type
					// is not an interface.
					bool canHaveBody = configuration[LanguageWriterConfigurationProperties.ShowMethodBodies] == LanguageWriterConfigurationOptions.Show && !declaringType.Interface;

					if (canHaveBody)
					{
						IBlockStatement block = value.Body as IBlockStatement;
						// A DllImport method without a block still gets an empty body and the End
						// line. Other methods without a block get only a line break.
						if (block != null || IsDllImport(value))
						{
							formatter.WriteLine();
							formatter.WriteIndent();

							if (block != null)
							{
								WriteStatement(block, formatter);
							}

							formatter.WriteOutdent();

							// The End keyword is written inside the DefinitionEnd scope and
							// matches the header: End Property for special-name accessors,
							// otherwise End Sub or End Function.
							using (scoper.DefinitionEnd())
							{
								if (isSpecialName) formatter.WriteKeyword("End Property");
								else if (noReturnValue) formatter.WriteKeyword("End Sub");
								else formatter.WriteKeyword("End Function");
							}

							formatter.WriteLine();
						}
						else
							formatter.WriteLine();
					}
				}
				finally
				{
					// The null check is a guard on the scope returned by StartMethod before it is
					// disposed.
					if (scope != null)
						scope.Dispose();
				} // IDisposable
			}
		}
	}
}

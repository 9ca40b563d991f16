/*
 * Looks up XML documentation text for type and member declarations in the code model. The nested
 * key class builds each target's identifier: a kind prefix, then the namespace-qualified type
 * name, member name and parameter list. GetDocumentation finds the assembly that owns the target
 * and loads the XML file next to its location into a table keyed by member name. If that file is
 * missing, it tries a subfolder named for the current UI language. The table is cached for one
 * assembly at a time and rebuilt when another assembly is asked for; Unload drops it.
 */
namespace Reflector.CodeModel.Assembly
{
	using Reflector.CodeModel;

	using System;
	using System.Collections;
	using System.Globalization;
	using System.IO;
	using System.Xml;

	/// <summary>
	/// Provides support for retrieving documentation from an XML comments file supplied by the documentation
	/// tool.
	/// </summary>
	internal sealed class DocumentationReader
	{
		/// <summary>
		/// Holds only static helpers that turn code model objects into identifier strings, so its
		/// constructor is private.
		/// </summary>
		private sealed class DocumentationKey
		{
			private DocumentationKey()
			{
			}
			
			/// <summary>
			/// Each type test can overwrite the prefix, and member declarations then take their
			/// scope and type name from the resolved declaring type. For example, method Foo(int)
			/// on type N.C gives "M:N.C.Foo(System.Int32)", and a constructor named ".ctor" becomes
			/// "#ctor".
			/// </summary>
			public static string GetIdentifier(object target)
			{
				string prefix = null;
				string resolutionScope = null;
				string typeName = null;
				string memberName = null;
				string parameterList = null;
				
				ITypeDeclaration typeDeclaration = target as ITypeDeclaration;
				if (typeDeclaration != null)
				{
					prefix = "T:";
					resolutionScope = DocumentationKey.GetResolutionScope(typeDeclaration);
					typeName = DocumentationKey.GetTypeName(typeDeclaration);
				}
				
				IFieldDeclaration fieldDeclaration = target as IFieldDeclaration;
				if (fieldDeclaration != null)
				{
					prefix = "F:";
					memberName = fieldDeclaration.Name;
				}
				
				IMethodDeclaration methodDeclaration = target as IMethodDeclaration;
				if (methodDeclaration != null)
				{
					prefix = "M:";
					memberName = DocumentationKey.GetMethodName(methodDeclaration);
					parameterList = DocumentationKey.GetParameterDeclarationList(methodDeclaration.Parameters, methodDeclaration.CallingConvention, methodDeclaration.ReturnType, methodDeclaration.Name);
				}
				
				IPropertyDeclaration info = target as IPropertyDeclaration;
				if (info != null)
				{
					prefix = "P:";
					memberName = info.Name;
					parameterList = DocumentationKey.GetParameterDeclarationList(info.Parameters, MethodCallingConvention.Default, null, null);
				}
				
				IEventDeclaration eventDeclaration = target as IEventDeclaration;
				if (eventDeclaration != null)
				{
					prefix = "E:";
					memberName = eventDeclaration.Name;
				}
				
				IMemberDeclaration memberDeclaration = target as IMemberDeclaration;
				if (memberDeclaration != null)
				{
					ITypeDeclaration declaringType = (memberDeclaration.DeclaringType as ITypeReference).Resolve();
					resolutionScope = DocumentationKey.GetResolutionScope(declaringType);
					typeName = DocumentationKey.GetTypeName(declaringType);
				}
				
				if (prefix == "N:")
				{
					return prefix + resolutionScope;
				}

				// An empty scope, as for a type in the global namespace, gets no separator, so
				// there is no leading dot.
				string resolveTypeName = (resolutionScope.Length > 0) ? resolutionScope + "." : string.Empty;

				switch (prefix)
				{
					case "T:" :
					{
						return prefix + resolveTypeName + typeName;
					}
					case "E:" :
					case "F:" :
					{
						return prefix + resolveTypeName + typeName + "." + (memberName.Replace('.', '#'));
					}
					case "M:" :
					case "P:" :
					{
						// By-reference markers from GetType are written as '@', so a ref int
						// parameter reads "System.Int32@".
						return prefix + resolveTypeName + typeName + "." + (memberName.Replace('.', '#')) + parameterList.Replace('&', '@');
					}
					default :
					{
						// Reached for any prefix without a case above.
						throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "Prefix '{0}' not supported.", prefix));
					}
				}
			}
		
			/// <summary>
			/// A generic method's arity is added after two backticks, so Map with two generic
			/// arguments gives "Map``2".
			/// </summary>
			private static string GetMethodName(IMethodDeclaration value)
			{
				int count = value.GenericArguments.Count;
				if (count != 0)
				{
					return value.Name + "``" + count.ToString(CultureInfo.InvariantCulture);
				}
				return value.Name;
			}

			/// <summary>
			/// Returns an empty string when there are no parameters, so parameterless methods and
			/// non-indexed properties get no parentheses.
			/// </summary>
			private static string GetParameterDeclarationList(IParameterDeclarationCollection parameters, MethodCallingConvention callingConvention, IMethodReturnType methodReturnType, string methodName)
			{
				if (parameters.Count > 0)
				{
					using (StringWriter info = new StringWriter(CultureInfo.InvariantCulture))
					{
						info.Write("(");
						for (int i = 0; i < parameters.Count; i++)
						{
							if (i != 0)
							{
								info.Write(",");
							}
					
							IType type = parameters[i].ParameterType;
							info.Write(GetType(type));
						}
				
						// A variable-arguments method gets a trailing comma before the closing
						// parenthesis.
						if (callingConvention == MethodCallingConvention.VariableArguments)
						{
							info.Write(",");
						}
						info.Write(")");
						
						if (methodReturnType != null && methodName != null && methodName.Length > 0)
						{
							// Conversion operators differ only by return type, so "~" and the
							// return type are added, as in "(N.A)~N.B".
							if (methodName == "op_Explicit" || methodName == "op_Implicit")
							{
								info.Write("~");
								info.Write(DocumentationKey.GetType(methodReturnType.Type));
							}
						}
				
						return info.ToString();	
					}
				}
				return string.Empty;
			}
			
			/// <summary>
			/// Builds the documentation spelling of a parameter type by recursing into element and
			/// argument types. A reference to List with one int argument gives
			/// "System.Collections.Generic.List{System.Int32}"; it uses the bare name, not the
			/// backtick arity.
			/// </summary>
			private static string GetType(IType type)
			{
				ITypeReference ft = type as ITypeReference;
				if (ft != null)
				{
					string name = ft.Name;
					if (ft.GenericArguments.Count != 0)
					{
						name += "{";
				
						for (int i = 0; i < ft.GenericArguments.Count; i++)
						{
							if (0 != i)
							{
								name += ",";
							}
					
							name += DocumentationKey.GetType(ft.GenericArguments[i]);
						}
				
						name += "}";
					}
					
					string resolutionScope = DocumentationKey.GetResolutionScope(ft);
					if (resolutionScope.Length > 0)
					{
						return resolutionScope + "." + name;
					}
					
					return name;
				}
			
				IArrayType array = type as IArrayType;
				if (array != null)
				{
					using (StringWriter info = new StringWriter(CultureInfo.InvariantCulture))
					{
						info.Write(DocumentationKey.GetType(array.ElementType));
						info.Write("[");
			
						IArrayDimensionCollection dimensions = array.Dimensions;
						for (int i = 0; i < dimensions.Count; i++)
						{
							if (i != 0)
							{
								info.Write(",");
							}
					
							int lowerBound = dimensions[i].LowerBound;
							int upperBound = dimensions[i].UpperBound;
					
							// A bound of -1 is left out. Two dimensions with no bounds give "[,]",
							// and lower bound 0 with no upper bound gives "[0:]".
							if (lowerBound != -1)
							{
								info.Write(lowerBound.ToString(CultureInfo.InvariantCulture));
							}
					
							if (lowerBound != -1 || upperBound != -1)
							{
								info.Write(":");
							}
					
							if (upperBound != -1)
							{
								info.Write(upperBound.ToString(CultureInfo.InvariantCulture));
							}
						}
			
						info.Write("]");

						return info.ToString();
					}
				}
			
				IReferenceType reference = type as IReferenceType;
				if (reference != null)
				{
					return GetType(reference.ElementType) + "&";
				}

				IPointerType pointer = type as IPointerType;
				if (pointer != null)
				{
					return GetType(pointer.ElementType) + "*";
				}
				
				// Optional and required modifiers add nothing to the spelling and are unwrapped to
				// their element type.
				IOptionalModifier om = type as IOptionalModifier;
				if (om != null)
				{
					return GetType(om.ElementType);
				}

				IRequiredModifier rm = type as IRequiredModifier;
				if (rm != null)
				{
					return GetType(rm.ElementType);
				}
				
				IGenericParameter gp = type as IGenericParameter;
				if (gp != null)
				{
					return gp.Name;
				}

				// Generic arguments are written by position: one backtick for a type's argument
				// and two for a method's, as in "``0".
				IGenericArgument ga = type as IGenericArgument;
				if (ga != null)
				{
					ITypeReference typeOwner = ga.Owner as ITypeReference;
					if (typeOwner != null)
					{
						return "`" + ga.Position.ToString(CultureInfo.InvariantCulture);
					}
					
					IMethodReference methodOwner = ga.Owner as IMethodReference;
					if (methodOwner != null)
					{
						return "``" + ga.Position.ToString(CultureInfo.InvariantCulture);
					}
				}
				
				// Any other kind of type is written as "?".
				return "?";
			}
			
			/// <summary>
			/// A nested type's argument count includes its enclosing type's arguments, so these are
			/// subtracted. For Outer&lt;T&gt;.Inner&lt;U&gt; the count is 2 - 1, giving "Inner`1".
			/// </summary>
			private static string GetTypeName(ITypeReference value)
			{
				int nameCount = value.GenericArguments.Count;
				ITypeReference owner = value.Owner as ITypeReference;
				if (owner != null)
				{
					nameCount -= owner.GenericArguments.Count;
				}
				if (nameCount != 0)
				{
					return value.Name + "`" + nameCount.ToString(CultureInfo.InvariantCulture);
				}
				return value.Name;
			}
		
			/// <summary>
			/// Recurses through enclosing types, joining their names with dots, and ends at the
			/// outermost type's namespace; N.Outer.Inner gives "N.Outer".
			/// </summary>
			private static string GetResolutionScope(ITypeReference value)
			{
				ITypeReference owner = value.Owner as ITypeReference;
				if (owner != null)
				{
					string resolutionScope = DocumentationKey.GetResolutionScope(owner);
					if (resolutionScope.Length > 0)
					{
						resolutionScope += ".";
					}
					return resolutionScope + DocumentationKey.GetTypeName(owner);
				}
				return value.Namespace;
			}
		}

		/// <summary>
		/// Maps member identifiers to the inner XML of their member elements, for the assembly
		/// stored alongside it.
		/// </summary>
		private IDictionary table;
		private IAssembly assembly;
		
		/// <summary>
		/// Clears the cache only when it belongs to the given assembly.
		/// </summary>
		public void Unload(IAssembly value)
		{
			if (this.assembly != null && this.assembly.Equals(value))
			{
				this.assembly = null;
				this.table = null;
			}
		}
		
		/// <summary>
		/// A type is located through its own owner chain, and a member through its declaring type;
		/// any other target throws.
		/// </summary>
		public string GetDocumentation(object target)
		{
			ITypeReference typeReference = target as ITypeDeclaration;
			if (typeReference != null)
			{
				return this.GetDocumentation(DocumentationReader.DocumentationKey.GetIdentifier(typeReference), DocumentationReader.GetAssemblyReference(typeReference));
			}
			
			IMemberDeclaration memberDeclaration = target as IMemberDeclaration;
			if (memberDeclaration != null)
			{
				return this.GetDocumentation(DocumentationReader.DocumentationKey.GetIdentifier(memberDeclaration), DocumentationReader.GetAssemblyReference(memberDeclaration.DeclaringType as ITypeReference));
			}

			throw new NotSupportedException();
		}
		
		/// <summary>
		/// Returns null when there is no entry or the entry holds only whitespace; line breaks are
		/// normalized to "\n".
		/// </summary>
		private string GetDocumentation(string identifier, IAssemblyReference assemblyReference)
		{
			this.LoadTable(assemblyReference);
			
			if (this.table != null && this.table.Contains(identifier))
			{
				string value = (string)this.table[identifier];
				
				value = value.Trim();
				value = value.Replace("\r\n", "\n");
				
				if (value.Length > 0) 
				{
					return value;
				}
			}

			return null;
		}

		/// <summary>
		/// Reloads only when the resolved assembly is a different object from the cached one.
		/// </summary>
		private void LoadTable(IAssemblyReference assemblyReference)
		{
			IAssembly targetAssembly = assemblyReference.Resolve();
	
			if (targetAssembly != this.assembly)
			{
				this.table = new Hashtable();
		
				// For example, "dir\Lib.dll" becomes "dir\Lib.xml".
				string path = Environment.ExpandEnvironmentVariables(Path.ChangeExtension(targetAssembly.Location, ".xml"));
		
				if (File.Exists(path) == false)
				{
					// Falls back to a language subfolder, such as "dir\de\Lib.xml".
					path = Path.Combine(Path.Combine(Path.GetDirectoryName(path), CultureInfo.CurrentUICulture.TwoLetterISOLanguageName), Path.GetFileName(path));
				}

				if (File.Exists(path) == true)
				{
					XmlTextReader reader = null;
					try
					{
						reader = new XmlTextReader(path);
						// With no resolver, external DTDs and entities in the file are not
						// fetched.
						reader.XmlResolver = null;
						while (true)
						{
							// IsStartElement skips to the next content node. ReadInnerXml already
							// moves past the element, so Read is called only when no member
							// element is current. When a name repeats, the first entry is kept.
							if (reader.IsStartElement("member") == true)
							{
								string name = reader.GetAttribute("name");
								if (reader.IsEmptyElement == true)
								{
									// Empty member elements carry no text and are consumed without
									// adding an entry.
									reader.ReadStartElement("member");
								}
								else
								{
									string innerXml = reader.ReadInnerXml();
									if (this.table.Contains(name) == false)
									{
										this.table.Add(name, innerXml);
									}
								}
							}
							else if (reader.Read() == false)
							{
								break;
							}
						}
					}
					// an unreadable documentation file leaves the table empty
					catch (XmlException)
					{
						this.table.Clear();
					}
					catch (InvalidOperationException)
					{
						this.table.Clear();
					}
					catch (UnauthorizedAccessException)
					{
						this.table.Clear();
					}
					catch (IOException)
					{
						this.table.Clear();
					}
					finally
					{
						// Closes the file on every path, including after an error.
						if (reader != null)
						{
							reader.Close();
						}
					}
				}
				
				// Recorded even when no file was found, so later lookups for this assembly do not
				// probe the disk again.
				this.assembly = targetAssembly;
			}
		}
		
		/// <summary>
		/// Walks up the owners of nested types to the outermost type. A module owner is resolved to
		/// its assembly, and an assembly owner is returned directly.
		/// </summary>
		private static IAssemblyReference GetAssemblyReference(IType value)
		{
			ITypeReference typeReference = value as ITypeReference;
			if (typeReference != null)
			{
				ITypeReference typeOwner = typeReference.Owner as ITypeReference;
				if (typeOwner != null)
				{
					return GetAssemblyReference(typeOwner);
				}
				
				IModuleReference moduleOwner = typeReference.Owner as IModuleReference;
				if (moduleOwner != null)
				{
					IModule module = moduleOwner.Resolve();
					return module.Assembly;
				}
				
				IAssemblyReference assemblyOwner = typeReference.Owner as IAssemblyReference;
				if (assemblyOwner != null)
				{
					return assemblyOwner;
				}
			}
			
			// handle generic parameters, pointers, etc.
			throw new NotSupportedException();
		}
	}
}

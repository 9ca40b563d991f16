/*
 * Looks up the XML documentation text for type and member declarations, using the .xml file beside
 * their assembly or in a language subfolder next to it. GetDocumentation finds the owning assembly
 * through the outermost declaring type. It then builds a documentation ID with the nested
 * DocumentationKey class and reads that ID from a table. LoadTable fills the table from one file
 * at a time and keeps it together with the assembly it came from, so repeated lookups in one
 * assembly reuse it and a different assembly reloads it. Unload drops the cached table for its
 * assembly.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Reflector.CodeModel.Assembly
{
	internal sealed class DocumentationReader 
	{
		/// <summary>
		/// Clears the cache only when the given assembly is the one currently loaded; any other
		/// value leaves the cache in place.
		/// </summary>
		public void Unload(IAssembly value)
		{
			if (assembly != null && assembly.Equals(value))
			{
				assembly = null;
				table = null;
			}
		}

		public string GetDocumentation(object target)
		{
			if (target is ITypeDeclaration)
			{
				return GetDocumentation(
					DocumentationKey.GetIdentifier(target), 
					GetAssemblyReference((ITypeDeclaration)target));
			}

      // Members use their declaring type's assembly; the cast yields null when the declaring type
      // is not a type reference, and GetAssemblyReference rejects null with NotSupportedException.
      if (target is IMemberDeclaration)
      {
        return GetDocumentation(
          DocumentationKey.GetIdentifier(target), 
          GetAssemblyReference(((IMemberDeclaration)target).DeclaringType as ITypeReference));
      }

			throw new NotSupportedException();
		}	

		private string GetDocumentation(string identifier, IAssemblyReference assemblyReference)
		{
			// Loads or reuses the table first, so from here on table belongs to this reference's
			// assembly.
			LoadTable(assemblyReference);

			string documentation;
			if (table != null && table.Contains(identifier))
			{
				documentation = (string)table[identifier];
				// Stored values are the raw inner XML of a member element; this removes
				// surrounding whitespace and every carriage return followed by an empty para tag.
				documentation = documentation.Trim().Replace("\r<para />", string.Empty);

				// An entry that is blank after trimming is reported as null, the same as a missing
				// ID.
				if (documentation.Length > 0)
				{
					return documentation;
				}
			}

			return null;
		}

		private void LoadTable(IAssemblyReference assemblyReference)
		{
			IAssembly assem = assemblyReference.Resolve();
			// Reference comparison: the file is read once per resolved assembly, and the table is
			// kept until a different assembly is asked for.
			if (assem != assembly)
			{
				// A fresh empty table means a missing or unreadable file still caches an empty
				// result for this assembly.
				table = new Hashtable();
				// Foo.dll gives Foo.xml in the same folder.
				string xmlPath = Path.ChangeExtension(assem.Location, ".xml");

				// http://support.microsoft.com/default.aspx?scid=kb;EN-US;555693
				xmlPath = System.Environment.ExpandEnvironmentVariables(xmlPath);

				// When no file sits beside the assembly, look in the subfolder named for the
				// current UI culture's two-letter language code.
				if (!File.Exists(xmlPath))
				{
					// http://support.microsoft.com/?id=316114
					xmlPath = Path.Combine(
						Path.Combine(
							Path.GetDirectoryName(xmlPath),
							CultureInfo.CurrentUICulture.TwoLetterISOLanguageName),
						Path.GetFileName(xmlPath));
				}

				if (File.Exists(xmlPath))
				{
					FileStream fileStream = null;
					XmlTextReader xmlReader = null;
					try
					{
						fileStream = new FileStream(xmlPath, FileMode.Open, FileAccess.Read, FileShare.Read);
						xmlReader = new XmlTextReader(fileStream);
						// A member start element is consumed by ReadStartElement or ReadInnerXml,
						// and both move past it, so Read is called only for other nodes; the loop
						// ends when Read reports the end of input.
						while (true)
						{
							if (xmlReader.IsStartElement("member"))
							{
								string key = xmlReader.GetAttribute("name");
								if (xmlReader.IsEmptyElement)
								{
									xmlReader.ReadStartElement("member"); // surreptitionsly consumes invalid nodes
								}
								else
								{
									string value = xmlReader.ReadInnerXml();
									// When an ID appears more than once, the first entry wins.
									if (!table.Contains(key))
									{
										table.Add(key, value);
									}
								}
							}
							else if (!xmlReader.Read())
							{
								break;
							}
						}
					}
					catch (System.Xml.XmlException)
					{
            // Any read failure discards the entries already added, so a partly read file gives no
            // documentation at all rather than some.
            table.Clear();
					}
					catch (System.InvalidOperationException)
					{
            table.Clear();
					}
					catch (System.UnauthorizedAccessException)
					{
            table.Clear();
					}
          catch (System.IO.IOException)
          {
            table.Clear();
          }
					finally
					{
						// The reader is closed before the stream it reads from.
						if (xmlReader != null) xmlReader.Close();
						if (fileStream != null) fileStream.Close();
					}
				}

				// Set even when no file was found, so the empty table is not rebuilt on every
				// lookup.
				assembly = assem;
			}
		}

		/// <summary>
		/// Walks outward through enclosing types to the outermost one, then returns its module's
		/// assembly or the assembly reference it names directly; null or any other owner throws
		/// NotSupportedException.
		/// </summary>
		private static IAssemblyReference GetAssemblyReference(IType value)
		{
			ITypeReference type = value as ITypeReference;
			if (type != null)
			{
				ITypeReference enclosing = type.Owner as ITypeReference;
				if (enclosing != null)
				{
					return GetAssemblyReference(enclosing);
				}

				IModuleReference module = type.Owner as IModuleReference;
				if (module != null)
				{
					// A module reference is resolved to reach the assembly that holds the module.
					IModule m = module.Resolve();
					return m.Assembly;
				}

				IAssemblyReference assembly = type.Owner as IAssemblyReference;
				if (assembly != null)
				{
					return assembly;
				}
			}
			
			throw new NotSupportedException();
		}
		
		/// <summary>
		/// Maps documentation IDs to the inner XML of their member elements, for the assembly held
		/// in the field below.
		/// </summary>
		private System.Collections.IDictionary table;
		private IAssembly assembly;

		#region DocumentationKey Class
		/// <summary>
		/// Builds documentation IDs for declarations, such as M:Ns.List`1.Foo``1(System.Int32@).
		/// </summary>
		private sealed class DocumentationKey 
		{
			private DocumentationKey()
			{
			}
			
			public static string GetIdentifier(object target)
			{
				string prefix = null;
				string scope = null;
				string member = null;
				string memberArguments = null;
				string type = null;

				// A type declaration sets scope and type from itself; a member declaration sets
				// the prefix and member name, then takes scope and type from its declaring type.
				ITypeDeclaration typeDecl = target as ITypeDeclaration;
				if (typeDecl != null)
				{
					prefix = "T:";
					scope = GetResolutionScope(typeDecl);
					type = GetTypeName(typeDecl);
				}

				IFieldDeclaration field = target as IFieldDeclaration;
				if (field != null)
				{
					prefix = "F:";
					member = field.Name;
				}

				IMethodDeclaration method = target as IMethodDeclaration;
				if (method != null)
				{
					prefix = "M:";
					member = GetMethodName(method);
					memberArguments = GetParameterDeclarationList(method.Parameters, method.CallingConvention, method.ReturnType, method.Name);
				}

				IPropertyDeclaration property = target as IPropertyDeclaration;
				if (property != null)
				{
					prefix = "P:";
					member = property.Name;
					memberArguments = GetParameterDeclarationList(property.Parameters, MethodCallingConvention.Default, null, null);
				}

				IEventDeclaration evt = target as IEventDeclaration;
				if (evt != null)
				{
					prefix = "E:";
					member = evt.Name;
				}

				IMemberDeclaration memberDecl = target as IMemberDeclaration;
				if (memberDecl != null)
				{
					ITypeDeclaration owner = ((ITypeReference)memberDecl.DeclaringType).Resolve();
					scope = GetResolutionScope(owner);
					type = GetTypeName(owner);
				}

				if (prefix == "N:") return prefix + scope;

				// Types in the global namespace have an empty scope, so no leading dot appears.
				string memberScope = (scope.Length > 0) ? scope + "." : string.Empty;
				switch (prefix)
				{
					case "T:":
						return prefix + memberScope + type;
					case "E:":
					case "F:":
						// Dots in member names become #, so .ctor gives #ctor and
						// System.IDisposable.Dispose gives System#IDisposable#Dispose.
						return prefix + memberScope + type + "." + member.Replace('.', '#');
					case "M:":
					case "P:":
						// Methods and properties without parameters get no parentheses at all; any
						// & left in the argument string is written as @.
						return prefix + memberScope + type + "." + member.Replace('.', '#') + memberArguments.Replace('&', '@');
					default:
						// Reached for member declarations that are not fields, methods, properties
						// or events, because their prefix stays null.
						throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "Unexpected prefix:{0}", prefix));
				}
			}

			private static string GetMethodName(IMethodDeclaration value)
			{
				if (value.GenericArguments.Count > 0)
				{
					// Method generic arity uses a double backtick: Foo<T,U> gives Foo``2.
					return value.Name + "``" + value.GenericArguments.Count.ToString(CultureInfo.InvariantCulture);
				}

				return value.Name;
			}

			private static string GetParameterDeclarationList(IParameterDeclarationCollection parameters, MethodCallingConvention callingConvention, IMethodReturnType methodReturnType, string methodName)
			{
				if (parameters.Count > 0)
				{
					using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
					{
						writer.Write("(");

						for (int i = 0; i < parameters.Count; i++)
						{
							if (i > 0) writer.Write(",");
							IType type = parameters[i].ParameterType;
							writer.Write(GetType(type));
						}

						// Variable-argument methods end their list with ,... after the fixed
						// parameters.
						if (callingConvention == MethodCallingConvention.VariableArguments)
						{
							writer.Write(",...");
						}

						writer.Write(")");

            // Conversion operators require a return value
						if (methodReturnType != null && methodName != null && methodName.Length > 0 && (methodName == "op_Implicit" || methodName == "op_Explicit"))
						{                    
							// Example: an implicit conversion taking Int32 and returning Ns.Money
							// gives (System.Int32)~Ns.Money.
							writer.Write("~");
							writer.Write(GetType(methodReturnType.Type));
						}

						return writer.ToString();
					}
				}

				return string.Empty;
			}

			private static string GetType(IType type)
			{
				if (type is ITypeReference)
				{
					ITypeReference reference = (ITypeReference)type;
	
					string name = reference.Name;
					// Generic arguments are written in braces, comma separated and recursively: a
					// reference named List in System.Collections.Generic with one Int32 argument
					// gives System.Collections.Generic.List{System.Int32}.
					if (reference.GenericArguments.Count > 0)
					{
						name += "{";
						for (int i = 0; i < reference.GenericArguments.Count; i++)
						{
							if (i > 0) name += ",";
							name += GetType(reference.GenericArguments[i]);
						}

						name += "}";
					}

					string scope = GetResolutionScope(reference);
					if (scope.Length > 0)
					{
						return scope + "." + name;
					}

					return name;
				}
				else if (type is IArrayType)
				{
					using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
					{
						IArrayType arrayType = (IArrayType)type;
						writer.Write(GetType(arrayType.ElementType));
						writer.Write("[");

						IArrayDimensionCollection dimensions = arrayType.Dimensions;
						for (int i = 0; i < dimensions.Count; i++)
						{
							if (i > 0) writer.Write(",");
	
							// A bound of -1 is left out, and a colon appears when either bound is
							// known: lower 0 and upper 4 give 0:4, lower 0 alone gives 0:, and no
							// bounds give an empty slot, so a two-dimensional array reads [,].
							int lower = dimensions[i].LowerBound;
							int upper = dimensions[i].UpperBound;
							if (lower != -1)
							{
								writer.Write(lower.ToString(CultureInfo.InvariantCulture));
							}

							if (lower != -1 || upper != -1)
							{
								writer.Write(":");
							}
							
							if (upper != -1)
							{
								writer.Write(upper.ToString(CultureInfo.InvariantCulture));
							}
						}
							
						writer.Write("]");
						return writer.ToString();
					}
				}
				else if (type is IReferenceType)
					return GetType(((IReferenceType)type).ElementType) + "@";
				else if (type is IPointerType)
					return GetType(((IPointerType)type).ElementType) + "*";
				else if (type is IOptionalModifier)
					return GetType(((IOptionalModifier)type).ElementType);
				else if (type is IRequiredModifier)
					return GetType(((IRequiredModifier)type).ElementType);
				else if (type is IGenericParameter)
					return ((IGenericParameter)type).Name;
				else if (type is IGenericArgument)
				{
					IGenericArgument genericArgument = (IGenericArgument)type;
					if (genericArgument.Owner is ITypeReference)
					{
						// Generic parameters in signatures are written by position: `0 for the
						// type's first one, ``0 for the method's first one.
						return "`" + genericArgument.Position.ToString(CultureInfo.InvariantCulture);
					}
					else if (genericArgument.Owner is IMethodReference)
					{
						return "``" + genericArgument.Position.ToString(CultureInfo.InvariantCulture);
					}
				}

				// Any other type, including a generic argument with a different owner, falls back
				// to System.Void.
				return "System.Void";
			}

			private static string GetTypeName(ITypeReference value)
			{
				// A nested type lists its enclosing type's generic arguments too, so only the
				// surplus counts: Inner<U> inside Outer<T> has 2 arguments, less 1, which gives
				// Inner`1, while a non-generic Inner gives Inner.
				int count = value.GenericArguments.Count;
        ITypeReference enclosing = value.Owner as ITypeReference;
        if (enclosing != null) count -= enclosing.GenericArguments.Count;

				if (count > 0)
				{
					return value.Name + "`" + count.ToString(CultureInfo.InvariantCulture);
				}

				return value.Name;
			}
			
			/// <summary>
			/// A nested type's scope is its enclosing chain's scope plus the enclosing names, so
			/// Ns.Outer&lt;T&gt;.Inner gives Ns.Outer`1; a top-level type uses its namespace.
			/// </summary>
			private static string GetResolutionScope(ITypeReference value)
			{
				ITypeReference declaringType = value.Owner as ITypeReference;
				if (declaringType != null)
				{
					string prefix = GetResolutionScope(declaringType);
					if (prefix.Length > 0) prefix += ".";
					return prefix + GetTypeName(declaringType);
				}
	
				return value.Namespace;
			}
		}
		#endregion
	}
}

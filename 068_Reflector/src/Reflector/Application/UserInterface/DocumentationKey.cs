/*
 * Builds and parses string keys that name a code-model type, field, method, property or event,
 * splitting each key into a kind, a resolution scope, a type name, a member name and a parameter
 * list. One constructor fills these parts from a code-model object, and the other parses them from
 * a key string. Identifier joins the parts back into a key, Text gives a shorter display name, and
 * Resolve searches the loaded assemblies for the declaration the key names. Method and property
 * keys match only when the name and the formatted parameter list agree exactly, so GetMethodName,
 * GetParameterDeclarationList and GetType must produce the same text when a key is built and when
 * it is resolved.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using App.Resources;

namespace Reflector.Application.UserInterface {
	internal class DocumentationKey {
		/// <summary>
		/// Either one of the kind constants or a two-character prefix parsed from a key string; it
		/// selects the branch taken in Text, Identifier and Resolve.
		/// </summary>
		private string kind;
		/// <summary>
		/// Dotted path in front of the type name: a namespace for top-level types, or for nested
		/// types the owning types as built by GetResolutionScope.
		/// </summary>
		private string resolutionScope;
		private string type;
		private string member;
		/// <summary>
		/// Stays empty or null except for methods and properties, which store the text from
		/// GetParameterDeclarationList here.
		/// </summary>
		private string parameters;
		/// <summary>
		/// Kept so that a kind matching no constant can still return something from Text and
		/// Identifier.
		/// </summary>
		private String identifier = string.Empty;

		private DocumentationKey() {
		}

		/// <summary>
		/// Each as-cast is tested in turn. A target that matches none of them leaves kind null, so
		/// Text and Identifier fall back to the identifier constant set below.
		/// </summary>
		public DocumentationKey(object target) {
			identifier = String.Empty;

			identifier = (string)StringTable2.TextAt23118Len14();

			Reflector.CodeModel.ITypeDeclaration typeDeclaration = target as Reflector.CodeModel.ITypeDeclaration;
			if (typeDeclaration != null) {
				kind = (string)StringTable2.Text23042Len4();
				SetTypeDeclaration(typeDeclaration);
			}

			Reflector.CodeModel.IFieldDeclaration fieldDeclaration = target as Reflector.CodeModel.IFieldDeclaration;
			if (fieldDeclaration != null) {
				kind = (string)StringTable2.Text94396Len4();
				// The declaring type is resolved to its declaration before its scope and name are
				// read, so nested owners are walked by GetResolutionScope.
				SetTypeDeclaration((fieldDeclaration.DeclaringType as Reflector.CodeModel.ITypeReference).Resolve());
				member = fieldDeclaration.Name;
			}

			Reflector.CodeModel.IMethodDeclaration methodDeclaration = target as Reflector.CodeModel.IMethodDeclaration;
			if (methodDeclaration != null) {
				kind = (string)StringTable2.Text94296Len4();
				SetTypeDeclaration((methodDeclaration.DeclaringType as Reflector.CodeModel.ITypeReference).Resolve());
				member = GetMethodName(methodDeclaration);
				// The return type and method name are passed so GetParameterDeclarationList can
				// add the return type for the two method names it checks.
				parameters = GetParameterDeclarationList(methodDeclaration.Parameters, methodDeclaration.CallingConvention, methodDeclaration.ReturnType, methodDeclaration.Name);
			}

			Reflector.CodeModel.IPropertyDeclaration propertyDeclaration = target as Reflector.CodeModel.IPropertyDeclaration;
			if (propertyDeclaration != null) {
				kind = (string)StringTable2.Text94174Len4();
				SetTypeDeclaration((propertyDeclaration.DeclaringType as Reflector.CodeModel.ITypeReference).Resolve());
				member = propertyDeclaration.Name;
				// Properties pass Default and no return type, so their list never gets a vararg
				// separator or a return-type suffix.
				parameters = GetParameterDeclarationList(propertyDeclaration.Parameters, Reflector.CodeModel.MethodCallingConvention.Default, null, null);
			}

			Reflector.CodeModel.IEventDeclaration eventDeclaration = target as Reflector.CodeModel.IEventDeclaration;
			if (eventDeclaration != null) {
				kind = (string)StringTable2.Text94100Len4();
				SetTypeDeclaration((eventDeclaration.DeclaringType as Reflector.CodeModel.ITypeReference).Resolve());
				member = eventDeclaration.Name;
			}
		}

		/// <summary>
		/// Worked example for a non-type kind: "A.B.Outer.M(P)" gives parameters "(P)", then member
		/// "M", type "Outer" and resolutionScope "A.B". A type-kind key skips the member split, so
		/// its last segment becomes the type.
		/// </summary>
		public DocumentationKey(string identifier) {
			this.identifier = String.Empty;
			String value = identifier;

			resolutionScope = String.Empty;
			type = String.Empty;
			member = String.Empty;
			parameters = String.Empty;
			kind = (string)StringTable2.Text23042Len4();
			// A prefix is taken only when the second character is a colon. Otherwise kind stays
			// the type constant and the whole string is read as a type path.
			if (value.Length >= 2 && value[1] == ':') {
				kind = value.Substring(0, 2);
				value = value.Substring(2);
			}
			// Type keys keep any parenthesis in the name. For the other kinds, '@' in the
			// parameter text becomes '&', and Identifier reverses this.
			if (kind != (string)StringTable2.Text23042Len4()) {
				int index = value.IndexOf('(');
				if (index != -1) {
					parameters = value.Substring(index).Replace('@', '&');
					value = value.Substring(0, index);
				}
			}
			// For this kind the whole remainder becomes the resolution scope, with no type or
			// member.
			if (kind == (string)StringTable2.Text94096Len4())
				resolutionScope = value;
			else {
				if (kind != (string)StringTable2.Text23042Len4()) {
					int index = value.LastIndexOf('.');
					if (index != -1) {
						member = value.Substring(index + 1);
						value = value.Substring(0, index);
					}
					else {
						member = value;
						value = String.Empty;
					}
					// The member is split off at the last dot before '#' is turned back into '.',
					// so member names that contain dots survive the split.
					member = member.Replace('#', '.');
				}
				if (value != null && value.Length > 0) {
					int index = value.LastIndexOf('.');
					if (index != -1) {
						type = value.Substring(index + 1);
						resolutionScope = value.Substring(0, index);
					}
					else {
						type = value;
						resolutionScope = String.Empty;
					}
				}
			}
			// The raw input is stored only after parsing, so the original string is kept
			// unchanged.
			this.identifier = identifier;
		}
		/// <summary>
		/// Types and methods get an arity-expanded name from the description helpers. Properties,
		/// events and fields show just the member name, and any unknown kind returns the stored
		/// identifier.
		/// </summary>
		public String Text {
			get {
				if (kind == (string)StringTable2.Text94096Len4())
					return resolutionScope;
				if (kind == (string)StringTable2.Text23042Len4())
					return GetTypeDescription();
				if (kind == (string)StringTable2.Text94296Len4())
					return GetMethodDescription();
				if (kind == (string)StringTable2.Text94174Len4() || kind == (string)StringTable2.Text94100Len4() || kind == (string)StringTable2.Text94396Len4())
					return member;
				return identifier;
			}
		}

		/// <summary>
		/// Rebuilds a key from the parts, escaping dots in the member as '#' and '&amp;' in the
		/// parameters as '@', which mirrors the parsing constructor.
		/// </summary>
		public String Identifier {
			get {
				if (kind == (string)StringTable2.Text94096Len4()) return kind + resolutionScope;
				// The separator is added only when the scope is non-empty, so a type with no
				// namespace does not get a leading separator.
				String typeIdentifier = resolutionScope != null && resolutionScope.Length > 0 ? resolutionScope + (string)StringTable2.TextAt480Len2() : string.Empty;
				if (kind == (string)StringTable2.Text23042Len4())
					return kind + typeIdentifier + type;
				if (kind == (string)StringTable2.Text94100Len4() || kind == (string)StringTable2.Text94396Len4())
					return kind + typeIdentifier + type + (string)StringTable2.TextAt480Len2() + member.Replace('.', '#');
				if (kind == (string)StringTable2.Text94296Len4() || kind == (string)StringTable2.Text94174Len4())
					return kind + typeIdentifier + type + (string)StringTable2.TextAt480Len2() + member.Replace('.', '#') + parameters.Replace('&', '@');
				return identifier;
			}
		}

		/// <summary>
		/// Searches every module of every assembly, resolving the type first and then the member,
		/// and returns the first match or null. It throws when the manager is null and for the
		/// scope-only kind.
		/// </summary>
		public Object Resolve(Reflector.CodeModel.IAssemblyManager assemblyManager) {
			if (assemblyManager == null)
				throw new ArgumentNullException((string)StringTable2.TextAt164484Len30());
			if (kind == (string)StringTable2.Text94096Len4())
				throw new InvalidOperationException((string)StringTable2.TextAt22466Len104());
			foreach (Reflector.CodeModel.IAssembly assembly in assemblyManager.Assemblies) {
				foreach (Reflector.CodeModel.IModule module in assembly.Modules) {
					Reflector.CodeModel.ITypeDeclaration type = ResolveType(module, resolutionScope, this.type);
					if (type != null) {
						// Methods and properties compare the name and parameter list as a single
						// string, so overloads are told apart by their formatted parameter types.
						// Fields and events compare the name only.
						String memberWithParameters = member + parameters;
						if (kind == (string)StringTable2.Text23042Len4()) {
							return type;
						}
						else if (kind == (string)StringTable2.Text94396Len4()) {
							foreach (Reflector.CodeModel.IFieldDeclaration field in type.Fields) {
								if (member == field.Name) {
									return field;
								}
							}
						}
						else if (kind == (string)StringTable2.Text94296Len4()) {
							foreach (Reflector.CodeModel.IMethodDeclaration method in type.Methods) {
								// Each candidate's text is rebuilt with the same helpers the
								// object constructor uses, so both sides are formatted the same
								// way.
								if (memberWithParameters == (GetMethodName(method) + GetParameterDeclarationList(method.Parameters, method.CallingConvention, method.ReturnType, method.Name))) {
									return method;
								}
							}
						}
						else if (kind == (string)StringTable2.Text94174Len4()) {
							foreach (Reflector.CodeModel.IPropertyDeclaration property in type.Properties) {
								if (memberWithParameters == (property.Name + GetParameterDeclarationList(property.Parameters, Reflector.CodeModel.MethodCallingConvention.Default, null, null))) {
									return property;
								}
							}
						}
						else if (kind == (string)StringTable2.Text94100Len4()) {
							foreach (Reflector.CodeModel.IEventDeclaration @event in type.Events) {
								if (member == @event.Name) {
									return @event;
								}
							}
						}
					}
				}
			}
			return null;
		}

		void SetTypeDeclaration(Reflector.CodeModel.ITypeReference value) {
			resolutionScope = GetResolutionScope(value);
			type = GetTypeName(value);
		}

		String GetMethodName(Reflector.CodeModel.IMethodDeclaration methodDeclaration) {
			// A generic method name gets a marker constant plus its generic argument count.
			// GetMethodDescription later finds that marker and parses the count after it.
			if (methodDeclaration.GenericArguments.Count != 0)
				return methodDeclaration.Name + (string)StringTable2.Text20936Len4() + methodDeclaration.GenericArguments.Count.ToString(CultureInfo.InvariantCulture);
			return methodDeclaration.Name;
		}

		/// <summary>
		/// Returns an empty string when there are no parameters, even for varargs methods.
		/// Otherwise it writes an opening string, the parameter types joined by a separator, and a
		/// closing string.
		/// </summary>
		String GetParameterDeclarationList(Reflector.CodeModel.IParameterDeclarationCollection parameters, Reflector.CodeModel.MethodCallingConvention callingConvention, Reflector.CodeModel.IMethodReturnType methodReturnType, String methodName) {
			if (parameters.Count > 0) {
				using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture)) {
					writer.Write((string)StringTable2.ReadFragment86Len2());
					for (int index = 0; index < parameters.Count; index++) {
						if (index != 0) writer.Write((string)StringTable2.ReadFragment932Len2());
						Reflector.CodeModel.IType parameterType = parameters[index].ParameterType;
						writer.Write(GetType(parameterType));
					}
					// A varargs method gets one extra separator after its last parameter.
					if (callingConvention == Reflector.CodeModel.MethodCallingConvention.VariableArguments) writer.Write((string)StringTable2.ReadFragment932Len2());
					writer.Write((string)StringTable2.ReadFragment204Len2());
					// The return type is appended only when a return type and a non-empty name are
					// supplied and the name equals one of two constants. Properties pass null
					// here, so they never get one.
					if ((methodReturnType != null) && (methodName != null) && (methodName.Length > 0) && ((methodName == (string)StringTable2.ReadSegment209578x22()) || (methodName == (string)StringTable2.ReadSegment156234x22()))) {
						writer.Write((string)StringTable2.DecodeAt151002Len2());
						writer.Write(GetType(methodReturnType.Type));
					}
					return writer.ToString();
				}
			}
			else
				return String.Empty;
		}

		/// <summary>
		/// A backtick suffix gives the arity. The output is the base name, an opening string,
		/// argumentCount−1 separators and a closing string, so "List`2" gets one separator and an
		/// arity of 1 gets none. A non-numeric suffix makes Int32.Parse throw.
		/// </summary>
		String GetTypeDescription() {
			int index = type.IndexOf('`');
			if (index != -1) {
				int argumentCount = Int32.Parse(type.Substring(index + 1), CultureInfo.InvariantCulture);
				using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture)) {
					writer.Write(type.Substring(0, index));
					writer.Write((string)StringTable2.TextAt2666Len2());
					for (int count = 0; count < argumentCount - 1; count++) {
						writer.Write((string)StringTable2.ReadFragment932Len2());
					}
					writer.Write((string)StringTable2.TextAt2680Len2());
					return writer.ToString();
				}
			}
			else
				return type;
		}

		/// <summary>
		/// Same expansion as GetTypeDescription, but the marker is the constant from GetMethodName
		/// and the count is read starting two characters after the marker.
		/// </summary>
		String GetMethodDescription() {
			int index = member.IndexOf((string)StringTable2.Text20936Len4());
			if (index != -1) {
				int argumentCount = Int32.Parse(member.Substring(index + 2), CultureInfo.InvariantCulture);
				using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture)) {
					writer.Write(member.Substring(0, index));
					writer.Write((string)StringTable2.TextAt2666Len2());
					for (int count = 0; count < argumentCount - 1; count++) {
						writer.Write((string)StringTable2.ReadFragment932Len2());
					}
					writer.Write((string)StringTable2.TextAt2680Len2());
					return writer.ToString();
				}
			}
			else
				return member;
		}

		/// <summary>
		/// Formats a parameter type recursively. Type references get their generic arguments
		/// wrapped and are prefixed with their scope. Arrays, references and pointers format the
		/// element type and then add a suffix. Modifiers are dropped. Generic parameters use their
		/// name, and anything unrecognised gets a fallback constant.
		/// </summary>
		String GetType(Reflector.CodeModel.IType type) {
			Reflector.CodeModel.ITypeReference typeReference = type as Reflector.CodeModel.ITypeReference;
			if (typeReference != null) {
				String description = typeReference.Name;
				if (typeReference.GenericArguments.Count != 0) {
					description += (string)StringTable2.ReadFragment442Len2();
					for (int index = 0; index < typeReference.GenericArguments.Count; index++) {
						if (index != 0) description += (string)StringTable2.ReadFragment932Len2();
						description += GetType(typeReference.GenericArguments[index]);
					}
					description += (string)StringTable2.TextAt446Len2();
				}
				String resolutionScope = GetResolutionScope(typeReference);
				if (resolutionScope.Length > 0)
					return resolutionScope + (string)StringTable2.TextAt480Len2() + description;
				else
					return description;
			}
			Reflector.CodeModel.IArrayType arrayType = type as Reflector.CodeModel.IArrayType;
			if (arrayType != null) {
				using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture)) {
					writer.Write(GetType(arrayType.ElementType));
					writer.Write((string)StringTable2.ReadFragment290Len2());
					Reflector.CodeModel.IArrayDimensionCollection dimensions = arrayType.Dimensions;
					for (int index = 0; index < dimensions.Count; index++) {
						if (index != 0) writer.Write((string)StringTable2.ReadFragment932Len2());
						int lowerBound = dimensions[index].LowerBound;
						int upperBound = dimensions[index].UpperBound;
						// A bound of -1 is not written. The bound separator appears when either
						// bound is known, so lower 0 with upper -1 writes "0" and then the
						// separator.
						if (lowerBound != -1) writer.Write(lowerBound.ToString(CultureInfo.InvariantCulture));
						if ((lowerBound != -1) || (upperBound != -1)) writer.Write((string)StringTable2.ReadFragment294Len2());
						if (upperBound != -1) writer.Write(upperBound.ToString(CultureInfo.InvariantCulture));
					}
					writer.Write((string)StringTable2.ReadFragment296Len2());
					return writer.ToString();
				}
			}
			Reflector.CodeModel.IReferenceType referenceType = type as Reflector.CodeModel.IReferenceType;
			if (referenceType != null) {
				String elementType = GetType(referenceType.ElementType);
				return elementType + (string)StringTable2.ReadFragment14344Len2();
			}
			Reflector.CodeModel.IPointerType pointerType = type as Reflector.CodeModel.IPointerType;
			if (pointerType != null) {
				String elementType = GetType(pointerType.ElementType);
				return elementType + (string)StringTable2.ReadFragment84Len2();
			}
			Reflector.CodeModel.IOptionalModifier optionalModifier = type as Reflector.CodeModel.IOptionalModifier;
			if (optionalModifier != null) {
				return GetType(optionalModifier.ElementType);
			}
			Reflector.CodeModel.IRequiredModifier requiredModifier = type as Reflector.CodeModel.IRequiredModifier;
			if (requiredModifier != null) {
				return GetType(requiredModifier.ElementType);
			}
			Reflector.CodeModel.IGenericParameter genericParameter = type as Reflector.CodeModel.IGenericParameter;
			if (genericParameter != null) {
				return genericParameter.Name;
			}
			Reflector.CodeModel.IGenericArgument genericArgument = type as Reflector.CodeModel.IGenericArgument;
			if (genericArgument != null) {
				// Type-owned and method-owned generic arguments are written by position, each with
				// a different marker.
				Reflector.CodeModel.ITypeReference typeReference2 = genericArgument.Owner as Reflector.CodeModel.ITypeReference;
				if (typeReference2 != null) {
					int position = genericArgument.Position;
					return (string)StringTable2.DecodeSpan20936x2() + position.ToString(CultureInfo.InvariantCulture);
				}
				Reflector.CodeModel.IMethodReference methodReference = genericArgument.Owner as Reflector.CodeModel.IMethodReference;
				if (methodReference != null) {
					int position = genericArgument.Position;
					return (string)StringTable2.Text20936Len4() + position.ToString(CultureInfo.InvariantCulture);
				}
			}
			return (string)StringTable2.ReadTextAt15332Len2();
		}

		/// <summary>
		/// Subtracts the owner's generic argument count so a nested type's suffix counts only its
		/// own parameters. For example, 3 arguments inside an owner with 2 gives suffix 1, and a
		/// difference of 0 gives the plain name.
		/// </summary>
		static String GetTypeName(Reflector.CodeModel.ITypeReference value) {
			int genericArgumentCount = value.GenericArguments.Count;
			Reflector.CodeModel.ITypeReference typeReference = value.Owner as Reflector.CodeModel.ITypeReference;
			if (typeReference != null)
				genericArgumentCount -= typeReference.GenericArguments.Count;
			if (genericArgumentCount != 0)
				return value.Name + (string)StringTable2.DecodeSpan20936x2() + genericArgumentCount.ToString(CultureInfo.InvariantCulture);
			return value.Name;
		}

		/// <summary>
		/// For nested types, walks up the owner chain and joins each owner's name (with its arity
		/// suffix) by the separator. A top-level type returns its namespace.
		/// </summary>
		static String GetResolutionScope(Reflector.CodeModel.ITypeReference value) {
			Reflector.CodeModel.ITypeReference typeOwner = value.Owner as Reflector.CodeModel.ITypeReference;
			if (typeOwner != null) {
				String resolutionScope = GetResolutionScope(typeOwner);
				if (resolutionScope.Length > 0) resolutionScope += (string)StringTable2.TextAt480Len2();
				return resolutionScope + GetTypeName(typeOwner);
			}
			return value.Namespace;
		}

		/// <summary>
		/// Splits the scope at its last dot and resolves that tail as a parent type. If the parent
		/// is found, its nested types are searched and its arity is added, which mirrors
		/// GetTypeName's subtraction. A match needs the same name and count, and either a parent
		/// was found or the namespace equals the scope.
		/// </summary>
		static Reflector.CodeModel.ITypeDeclaration ResolveType(Reflector.CodeModel.IModule module, String resolutionScope, String name) {
			if (name == null)
				throw new ArgumentNullException((string)StringTable2.ReadTextAt1220Len8());
			if (resolutionScope == null)
				throw new ArgumentNullException((string)StringTable2.TextAt134052Len30());
			if (module == null)
				throw new ArgumentNullException((string)StringTable2.TextAt4572Len12());
			int genericArgumentCount = 0;
			IEnumerable types = null;
			Reflector.CodeModel.ITypeDeclaration typeDeclaration = null;
			int index = resolutionScope.LastIndexOf('.');
			if (index != -1) {
				String parentResolutionScope = resolutionScope.Substring(0, index);
				String parentName = resolutionScope.Substring(index + 1);
				typeDeclaration = ResolveType(module, parentResolutionScope, parentName);
				if (typeDeclaration != null) {
					genericArgumentCount += typeDeclaration.GenericArguments.Count;
					types = typeDeclaration.NestedTypes;
				}
			}
			// Used when the scope has no dot or no parent type was found, so a dotted scope is
			// then treated as a namespace among the module's top-level types.
			if (types == null)
				types = module.Types;
			index = name.IndexOf('`');
			if (index != -1) {
				genericArgumentCount += Int32.Parse(name.Substring(index + 1), CultureInfo.InvariantCulture);
				name = name.Substring(0, index);
			}
			foreach (Reflector.CodeModel.ITypeDeclaration type in types) {
				if (name == type.Name) {
					if ((typeDeclaration != null) || (resolutionScope == type.Namespace)) {
						if (genericArgumentCount == type.GenericArguments.Count) {
							return type;
						}
					}
				}
			}
			return null;
		}
	}
}

/*
 * Static helpers over the Reflector code model for the Disassembler namespace. They fall into a
 * few groups. Lookups build or find type and assembly references by walking a declaration's owner
 * chain up to its module. Predicates recognize types, members, statements and expression shapes by
 * comparing namespaces, names and generic arity against strings read from StringTable2.
 * GetExpressionType infers the static type of an expression tree. IL helpers map instruction codes
 * to operand kinds and byte sizes. Factory methods build synthesized nodes, most with IlOffset -2.
 * Private visitors resolve gotos, check that labels exist and find the highest variable
 * identifier. The only shared state is the literal type table, which GetExpressionType fills once
 * and then reuses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

using Reflector;
using Reflector.CodeModel;
using Reflector.CodeModel.Memory;
using App.Resources;

namespace Reflector.Disassembler
{
	/// <summary>
	/// Every member is static. The private constructor below means no instance is ever created, so
	/// callers use Helper.Method directly.
	/// </summary>
	class Helper
	{
		/// <summary>
		/// Lazily built map from the runtime FullName of a literal value to a small token from 0 to
		/// 13. GetExpressionType fills it on the first non-null literal it sees and then switches
		/// on the token to choose the reflected type. Until that first use it stays null.
		/// </summary>
		private static Dictionary<string, int> TypeTokenConversion;

		/// <summary>
		/// With only a private constructor, no code outside this class can instantiate Helper.
		/// </summary>
		private Helper()
		{
		}

		/// <summary>
		/// Builds a non-generic type reference named namespaceName.name whose owner is an assembly
		/// chosen from the module that finally contains context. Returns null when the outermost
		/// owner is not an IModule. The reference gets no generic arguments and no Token value,
		/// unlike MakeReferenceToGenericType.
		/// </summary>
		public static ITypeReference GetType(ITypeDeclaration context, string namespaceName, string name)
		{
			object owner = context.Owner;

			// Nested types have another type declaration as their Owner, so the loop climbs until
			// it reaches a non-type owner; for a top-level type it does not iterate at all.
			while ((owner is ITypeDeclaration))
			{
				ITypeDeclaration declaringDeclaration = (ITypeDeclaration)owner;
				owner = declaringDeclaration.Owner;
			}

			IModule module = owner as IModule;
			if (module != null)
			{
				IAssemblyReference assemblyReference = module.Assembly;

				// Prefers an assembly whose name is one of two fixed table strings. If the
				// module's own assembly already has one of those names it is used. Otherwise the
				// first referenced assembly with either name wins. If none matches, the module's
				// own assembly stays the owner.
				if (assemblyReference.Name != (string)StringTable2.ReadFragment28214Len16() && assemblyReference.Name != (string)StringTable2.DecodeAt44100Len16())
				{
					foreach (IAssemblyReference reference in module.AssemblyReferences)
					{
						if (reference.Name == (string)StringTable2.ReadFragment28214Len16() || reference.Name == (string)StringTable2.DecodeAt44100Len16())
						{
							assemblyReference = reference;
							break;
						}
					}
				}

				// A new, unresolved reference is created on each call, so two calls with equal
				// arguments return distinct objects.
				TypeReference typeReference = new TypeReference();
				typeReference.Owner = assemblyReference;
				typeReference.Namespace = namespaceName;
				typeReference.Name = name;
				return typeReference;
			}

			return null;
		}

		/// <summary>
		/// Like the overload above, but the owning assembly must match assemblyName exactly, either
		/// as the module's own assembly or as one of its references. If neither matches, the result
		/// is null rather than a fallback. The result carries arity generic placeholders.
		/// </summary>
		public static ITypeReference GetType(ITypeDeclaration context, string assemblyName, string namespaceName, string name, int arity)
		{
			object owner = context.Owner;

			while ((owner is ITypeDeclaration))
			{
				ITypeDeclaration declaringDeclaration = (ITypeDeclaration) owner;
				owner = declaringDeclaration.Owner;
			}

			IModule module = owner as IModule;
			if (module != null)
			{
				IAssemblyReference assemblyReference = null;

				// The module's own assembly is checked before its reference list, so a module
				// never gets a reference to itself from the list.
				if (module.Assembly.Name == assemblyName)
				{
					assemblyReference = module.Assembly;
				}
				else
				{
					foreach (IAssemblyReference reference in module.AssemblyReferences)
					{
						if (reference.Name == assemblyName)
						{
							assemblyReference = reference;
							break;
						}
					}
				}

				// No matching assembly means no reference is built, and callers such as
				// GetFuncAndExpressionType then see a null GenericType.
				if (assemblyReference != null)
				{
					return MakeReferenceToGenericType(assemblyReference, namespaceName, name, arity);
				}
			}

			return null;
		}

		/// <summary>
		/// Creates an open generic type reference with Token set to -1 and arity GenericParameter
		/// placeholders. Callers such as the query and lambda branches of GetExpressionType wrap it
		/// in a TypeInstanceReference and add the concrete arguments themselves.
		/// </summary>
		private static ITypeReference MakeReferenceToGenericType(IAssemblyReference assemblyReference, string namespaceName, string name, int arity)
		{
			TypeReference typeReference = new TypeReference() {Owner = assemblyReference, Namespace = namespaceName, Name = name, Token = -1};

			// Example: arity 2 adds two GenericParameter objects with Position 0 and 1, each owned
			// by the new reference, so the reference reports GenericArguments.Count == 2 and
			// matches IsType(..., 2). Arity 0 or a negative value adds none.
			for (int i = 0; i < arity; i++)
			{
				IGenericParameter genericParamete = new GenericParameter() { Position = i, Owner = typeReference };
				typeReference.GenericArguments.Add(genericParamete);
			}

			return typeReference;
		}

		/// <summary>
		/// Climbs the owner chain to the module as GetType does, then returns the assembly named
		/// assemblyName: the module's own assembly first, then the first matching reference.
		/// Returns null when nothing matches or the chain does not end in a module. Several callers
		/// use a non-null result only as an existence test.
		/// </summary>
		public static IAssemblyReference GetAssemblyReference(ITypeDeclaration context, string assemblyName)
		{
			object owner = context.Owner;

			while ((owner is ITypeDeclaration))
			{
				ITypeDeclaration declaringDeclaration = (ITypeDeclaration)owner;
				owner = declaringDeclaration.Owner;
			}

			IModule module = owner as IModule;
			if (module != null)
			{
				IAssemblyReference assemblyReference = module.Assembly;

				if (assemblyReference.Name == assemblyName)
				{
					return assemblyReference;
				}
				else
				{
					foreach (IAssemblyReference reference in module.AssemblyReferences)
					{
						if (reference.Name == assemblyName)
						{
							return reference;
						}
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Copies each parameter's type into a new array, in declaration order; an empty collection
		/// yields an empty array, not null.
		/// </summary>
		public static IType[] GetMethodSignature(IParameterDeclarationCollection value)
		{
			IType[] parameterTypes = new IType[value.Count];
			for (int i = 0; i < value.Count; i++)
			{
				parameterTypes[i] = value[i].ParameterType;
			}
			return parameterTypes;
		}

		/// <summary>
		/// Maps an accessor method reference to its property. The method must resolve, be marked
		/// SpecialName and start with one of two table prefixes. The property name is the method
		/// name without its first four characters, and the parameter types become the property's
		/// index types. Returns null for any other method.
		/// </summary>
		public static IPropertyDeclaration GetPropertyDeclaration(IMethodReference methodReference)
		{
			// Getter branch: every method parameter is an index parameter of the property.
			if (methodReference.Name.StartsWith((string)StringTable2.ReadFragment29074Len8()))
			{
				IMethodDeclaration methodDeclaration = methodReference.Resolve();
				// Resolving the method confirms the SpecialName flag; an ordinary method that
				// merely starts with the prefix is rejected here.
				if (methodDeclaration != null && methodDeclaration.SpecialName)
				{
					ITypeReference declaringType = methodReference.DeclaringType as ITypeReference;
					// Drops the first four characters of the method name to get the property name
					// that is looked up below.
					string propertyName = methodReference.Name.Substring(4);
					IParameterDeclarationCollection methodParameters = methodReference.Parameters;
					// For a parameterless accessor this is an empty array, which matches only
					// properties with no index parameters.
					IType[] propertyParameters = new IType[methodParameters.Count];
					if (methodParameters.Count > 0)
					{
						for (int i = 0; i < methodParameters.Count; i++)
						{
							propertyParameters[i] = methodParameters[i].ParameterType;
						}
					}
					return GetPropertyDeclaration(declaringType, propertyName, propertyParameters);
				}
			}

			// Setter branch: the last method parameter is excluded, so only the preceding ones are
			// treated as index parameters.
			if (methodReference.Name.StartsWith((string)StringTable2.ReadSegment248534x8()))
			{
				IMethodDeclaration methodDeclaration = methodReference.Resolve();
				if (methodDeclaration != null && methodDeclaration.SpecialName)
				{
					ITypeReference declaringType = methodReference.DeclaringType as ITypeReference;
					string propertyName = methodReference.Name.Substring(4);
					IParameterDeclarationCollection methodParameters = methodReference.Parameters;
					// Example: an accessor with 2 parameters yields a 1-element array holding the
					// type of parameter 0; the parameter at index 1 is left out.
					IType[] propertyParameters = new IType[methodParameters.Count - 1];
					if (methodParameters.Count > 1)
					{
						for (int i = 0; i < methodParameters.Count - 1; i++)
						{
							propertyParameters[i] = methodParameters[i].ParameterType;
						}
					}
					return GetPropertyDeclaration(declaringType, propertyName, propertyParameters);
				}
			}

			return null;
		}

		/// <summary>
		/// Searches the declaring type, then each base type in turn, for a property whose name
		/// matches and whose parameter types are equal position by position. The first match on the
		/// most derived type wins.
		/// </summary>
		public static IPropertyDeclaration GetPropertyDeclaration(ITypeReference declaringType, string propertyName, IType[] parameterTypes)
		{
			// The walk ends when BaseType is null or when a type in the chain cannot be resolved.
			// In either case the result is null, even if a further ancestor would have matched.
			while (declaringType != null)
			{
				ITypeDeclaration declaringDeclaration = declaringType.Resolve();
				if (declaringDeclaration != null)
				{
					IPropertyDeclarationCollection properties = declaringDeclaration.Properties;
					for (int i = 0; i < properties.Count; i++)
					{
						// Comparing the counts first makes the element loop safe: both sides are
						// indexed by j up to the same length.
						if (propertyName == properties[i].Name && parameterTypes.Length == properties[i].Parameters.Count)
						{
							bool equals = true;
							for (int j = 0; j < parameterTypes.Length; j++)
							{
								// Uses IType.Equals on each pair, so a parameter type wrapped
								// differently, for example in a modifier, will not match an
								// unwrapped one.
								if (!parameterTypes[j].Equals(properties[i].Parameters[j].ParameterType))
								{
									equals = false;
									break;
								}
							}
							if (equals)
							{
								return properties[i];
							}
						}
					}
					// Moving to BaseType and continuing repeats the search one level up the
					// hierarchy.
					declaringType = declaringDeclaration.BaseType;
					continue;
				}
				// Reached only when a type in the chain does not resolve, which ends the search
				// early.
				break;
			}

			return null;
		}

		/// <summary>
		/// Finds the assembly that defines a type reference. For a nested type it recurses on the
		/// outer type. For a module owner it resolves the module and returns the module's assembly.
		/// An assembly owner is returned as is. Anything else, including a value that is not an
		/// ITypeReference, throws NotSupportedException.
		/// </summary>
		public static IAssemblyReference GetAssemblyReference(IType value)
		{
			ITypeReference declaringTypeReference = value as ITypeReference;
			if (declaringTypeReference != null)
			{
				// Nested references are owned by their enclosing type reference, so recursion
				// reaches the outermost type before the module or assembly checks below.
				ITypeReference declaringTypeReferenceParent = declaringTypeReference.Owner as ITypeReference;
				if (declaringTypeReferenceParent != null)
				{
					return GetAssemblyReference(declaringTypeReferenceParent);
				}

				IModuleReference declaringModuleReference = declaringTypeReference.Owner as IModuleReference;
				if (declaringModuleReference != null)
				{
					// Resolving the module reference gives the module declaration, and its
					// Assembly is returned.
					IModule declaringModule = declaringModuleReference.Resolve();
					return declaringModule.Assembly;
				}

				IAssemblyReference assemblyReference = declaringTypeReference.Owner as IAssemblyReference;
				if (assemblyReference != null)
				{
					return assemblyReference;
				}
			}
			// Every path that does not return above, including arrays, pointers and null owners,
			// ends here.
			throw new NotSupportedException((string)StringTable2.DecodeAt87120Len106());
		}

		/// <summary>
		/// Returns the first attribute whose constructor's declaring type matches
		/// namespaceName.name with arity 0, or null. Attributes on generic types never match
		/// because IsType is called without an arity.
		/// </summary>
		public static ICustomAttribute GetCustomAttribute(ICustomAttributeProvider value, string namespaceName, string name)
		{
			IType type;
			foreach (ICustomAttribute customAttribute in value.Attributes)
			{
				type = customAttribute.Constructor.DeclaringType;
				if (IsType(type, namespaceName, name))
				{
					return customAttribute;
				}
			}
			return null;
		}

		/// <summary>
		/// Shorthand for the arity-0 match, which only accepts references that have no generic
		/// arguments.
		/// </summary>
		public static bool IsType(IType value, string namespaceName, string name)
		{
			return IsType(value, namespaceName, name, 0);
		}

		/// <summary>
		/// Matches a type reference by exact name, namespace and generic argument count. Required
		/// and optional modifiers are unwrapped recursively, so a modified type matches its element
		/// type. Any other IType, such as an array or pointer, returns false.
		/// </summary>
		public static bool IsType(IType value, string namespaceName, string name, int arity)
		{
			ITypeReference typeReference = value as ITypeReference;
			if (typeReference != null)
			{
				// All three must agree. For example a reference with one generic argument fails
				// when arity is 0, even if name and namespace match.
				if (typeReference.Name == name && typeReference.Namespace == namespaceName && typeReference.GenericArguments.Count == arity)
					return true;
				else
					return false;
			}
			// Modifiers can be nested, and each recursive call strips one layer until a plain type
			// reference or an unhandled kind is reached.
			IRequiredModifier requiredModifierType = value as IRequiredModifier;
			if (requiredModifierType != null)
				return IsType(requiredModifierType.ElementType, namespaceName, name, arity);
			IOptionalModifier optionalModifier = value as IOptionalModifier;
			if (optionalModifier != null)
				return IsType(optionalModifier.ElementType, namespaceName, name, arity);
			return false;
		}

		/// <summary>
		/// True when the method's declaring type matches by namespace, name and arity, its name
		/// equals methodName and it has exactly parameterCount parameters. Parameter types are not
		/// compared.
		/// </summary>
		public static bool IsMethod(IMethodReference value, string declaringTypeNamespace, string declaringTypeName, int declaringTypeArity, string methodName, int parameterCount)
		{
			if (IsType(value.DeclaringType, declaringTypeNamespace, declaringTypeName, declaringTypeArity))
			{
				if (value.Name == methodName)
				{
					if (value.Parameters.Count == parameterCount)
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// True for a parameterless property with the given name on the given declaring type whose
		/// property type matches by namespace and name with arity 0.
		/// </summary>
		public static bool IsProperty(IPropertyReference value, string declaringTypeNamespace, string declaringTypeName, int declaringTypeArity, string propertyName, string propertyTypeNamespace, string propertyTypeName)
		{
			if (IsType(value.DeclaringType, declaringTypeNamespace, declaringTypeName, declaringTypeArity))
			{
				if (value.Name == propertyName && value.Parameters.Count == 0)
				{
					if (IsType(value.PropertyType, propertyTypeNamespace, propertyTypeName))
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Checks for one specific named type in the namespace that IsSystemType also tests, with
		/// arity 0.
		/// </summary>
		public static bool IsVoid(IType value)
		{
			return IsType(value, (string)StringTable2.TextAt448Len12(), (string)StringTable2.TextAt77900Len8());
		}

		/// <summary>
		/// True when the type reference's namespace equals that table namespace, after unwrapping
		/// required and optional modifiers. Nested types, arrays and pointers return false.
		/// </summary>
		public static bool IsSystemType(IType value)
		{
			ITypeReference typeReference = value as ITypeReference;
			if (typeReference != null)
				return typeReference.Namespace == (string)StringTable2.TextAt448Len12();
			IRequiredModifier requiredModifierType = value as IRequiredModifier;
			if (requiredModifierType != null)
				return IsSystemType(requiredModifierType.ElementType);
			IOptionalModifier optionalModifier = value as IOptionalModifier;
			if (optionalModifier != null)
				return IsSystemType(optionalModifier.ElementType);
			return false;
		}

		/// <summary>
		/// Matches a one-argument generic type in that namespace. IsAssignable uses the same name
		/// and arity to unwrap the single generic argument.
		/// </summary>
		public static bool IsNullableType(IType value)
		{
			return IsType(value, (string)StringTable2.TextAt448Len12(), (string)StringTable2.DecodeAt35504Len16(), 1);
		}

		/// <summary>
		/// Recognizes generated type names by fixed table prefixes and markers. It also returns
		/// true for a generic instance or array that contains such a type anywhere among its
		/// arguments, for example an array whose element type is a generic instance over a
		/// generated type.
		/// </summary>
		public static bool IsAnonymousType(IType value)
		{
			ITypeReference typeReference = value as ITypeReference;
			if (typeReference != null)
			{
				// The first pattern needs both a leading prefix and a marker anywhere in the name;
				// the second needs only its own prefix.
				if (typeReference.Name.StartsWith((string)StringTable2.DecodeAt137582Len24()) && typeReference.Name.IndexOf((string)StringTable2.ReadTextAt1672Len4()) >= 0)
					return true;
				if (typeReference.Name.StartsWith((string)StringTable2.DecodeAt137058Len36()))
					return true;
				// Generic arguments are checked recursively, so arbitrarily deep nesting is
				// detected.
				if (typeReference.GenericArguments.Count > 0)
				{
					for (int i = 0; i < typeReference.GenericArguments.Count; i++)
					{
						if (IsAnonymousType(typeReference.GenericArguments[i]))
							return true;
					}
				}
			}
			// Arrays are not type references, so they are handled separately by recursing on the
			// element type.
			IArrayType arrayType = value as IArrayType;
			if (arrayType != null)
			{
				if (IsAnonymousType(arrayType.ElementType))
					return true;
			}
			return false;
		}

		/// <summary>
		/// True for the single-argument generic interface named in the table, or for any resolvable
		/// type that implements it. The search recurses into each interface's own interfaces but
		/// never follows BaseType.
		/// </summary>
		public static bool IsGenericCollectionType(IType value)
		{
			if (IsType(value, (string)StringTable2.ReadSegment57492x52(), (string)StringTable2.DecodeAt71842Len22(), 1))
				return true;
			ITypeReference typeReference = value as ITypeReference;
			if (typeReference != null)
			{
				// Unresolvable references stop the search and give false; only the direct name
				// match above works without resolution.
				ITypeDeclaration typeDeclaration = typeReference.Resolve();
				if (typeDeclaration != null)
				{
					foreach (IType interfaceType in typeDeclaration.Interfaces)
					{
						if (IsGenericCollectionType(interfaceType))
							return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Recognizes a reference to an enum member, such as Color.Red: the field's type equals its
		/// declaring type, and the access goes through a type reference expression naming that same
		/// type.
		/// </summary>
		public static bool IsEnumerationElement(IFieldReferenceExpression value)
		{
			if (value.Field.FieldType.Equals(value.Field.DeclaringType))
			{
				ITypeReferenceExpression targetExpression = value.Target as ITypeReferenceExpression;
				if (targetExpression != null && targetExpression.Type.Equals(value.Field.FieldType))
					return true;
			}
			return false;
		}

		/// <summary>
		/// True when the property's declaring type carries an attribute of one specific table-named
		/// type whose only argument is a string literal equal to the property's name.
		/// </summary>
		public static bool IsDefaultMember(IPropertyDeclaration value)
		{
			ITypeReference declaringType = value.DeclaringType as ITypeReference;
			if (declaringType != null)
			{
				ITypeDeclaration declaringDeclaration = declaringType.Resolve();
				if (declaringDeclaration != null)
				{
					ICustomAttributeCollection customAttributes = declaringDeclaration.Attributes;
					for (int i = 0; i < customAttributes.Count; i++)
					{
						ICustomAttribute customAttribute = customAttributes[i];
						IExpressionCollection arguments = customAttribute.Arguments;
						// Requiring exactly one argument keeps the [0] index below within range.
						if (IsType(customAttribute.Constructor.DeclaringType, (string)StringTable2.ReadSegment159476x34(), (string)StringTable2.DecodeAt158908Len44()) && arguments.Count == 1)
						{
							ILiteralExpression literalExpression = arguments[0] as ILiteralExpression;
							// The value is compared with Equals, so the test is case-sensitive and
							// ordinal.
							if (literalExpression != null && literalExpression.Value != null && literalExpression.Value is string && literalExpression.Value.Equals(value.Name))
								return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Recognizes a constructor of a delegate type by its shape: exactly two parameters, the
		/// first of one named type and the second of either of two named types. The declaring type
		/// must also pass IsDelegate, which needs the type to resolve.
		/// </summary>
		public static bool IsDelegateConstructor(IMethodReference value)
		{
			ITypeReference typeReference = value.DeclaringType as ITypeReference;
			if (typeReference != null)
			{
				// The parameter checks come before IsDelegate, so the resolution that IsDelegate
				// does is skipped for most methods.
				if (value.Parameters.Count == 2)
				{
					if (IsType(value.Parameters[0].ParameterType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment30712Len12()))
					{
						if (IsType(value.Parameters[1].ParameterType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.TextAt80446Len12()) || IsType(value.Parameters[1].ParameterType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadSegment80444x14()))
						{
							if (IsDelegate(typeReference))
								return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// An extension method is recognized only by an attribute of a fixed table-named type on
		/// the method itself.
		/// </summary>
		public static bool IsExtensionMethod(IMethodDeclaration value)
		{
			return GetCustomAttribute(value, (string)StringTable2.ReadSegment80902x62(), (string)StringTable2.DecodeAt158528Len36()) != null;
		}

		/// <summary>
		/// Tests whether methodReference names a generated method that belongs to context, by
		/// building a name prefix from context's name. The candidate must start with that prefix
		/// and contain the marker that IsAnonymousType also uses.
		/// </summary>
		public static bool IsAnonymousDelegateMethod(IMethodReference methodReference, IMethodDeclaration context)
		{
			string prefix = context.Name;
			// If context's name already contains the closing marker and starts with the opening
			// one, the prefix is cut just after the first closing marker. If it contains the
			// closing marker but not the opening prefix, the whole name stays as the prefix.
			int index = prefix.IndexOf((string)StringTable2.TextAt2680Len2());
			if (index != -1)
			{
				if (prefix.StartsWith((string)StringTable2.TextAt2666Len2()))
					prefix = prefix.Substring(0, index + 1);
			}
			else
			{
				// A plain name with no closing marker is wrapped as opening + name + closing,
				// which is the shape the generated names are checked against.
				prefix = (string)StringTable2.TextAt2666Len2() + prefix + (string)StringTable2.TextAt2680Len2();
			}
			if (methodReference.Name.StartsWith(prefix) && methodReference.Name.IndexOf((string)StringTable2.ReadTextAt1672Len4()) >= 0)
				return true;
			return false;
		}

		/// <summary>
		/// True when the name starts with either of two table prefixes and also contains a third
		/// table marker.
		/// </summary>
		public static bool IsAnonymousDelegateName(string value)
		{
			if (value.StartsWith((string)StringTable2.ReadSegment19624x4()) || value.StartsWith((string)StringTable2.DecodeAt161754Len10()))
				if (value.IndexOf((string)StringTable2.ReadSegment236524x62()) >= 0)
					return true;
			return false;
		}

		/// <summary>
		/// Tells whether control cannot continue past a statement because every path returns. A
		/// direct return qualifies. A switch qualifies only if every case body returns and a
		/// default case exists. A block qualifies when its last statement, after stripping a label,
		/// qualifies.
		/// </summary>
		public static bool IsReturnStatement(IStatement value)
		{
			IMethodReturnStatement methodReturnStatement = value as IMethodReturnStatement;
			if (methodReturnStatement != null)
				return true;
			ISwitchStatement switchStatement = value as ISwitchStatement;
			if (switchStatement != null)
			{
				// Without a default case, a value matching no case falls through, so the switch
				// does not return on every path. An empty case list therefore gives false.
				bool defaultCase = false;
				foreach (ISwitchCase switchCase in switchStatement.Cases)
				{
					if (switchCase is IDefaultCase)
						defaultCase = true;
					// Any case body that does not return makes the whole switch fail at once, even
					// after a default was seen.
					if (!IsReturnStatement(switchCase.Body))
						return false;
				}
				return defaultCase;
			}
			IBlockStatement blockStatement = value as IBlockStatement;
			// An empty block gives false. Only the last statement is inspected, with one label
			// layer removed by UnlabeledStatement.
			if (blockStatement != null && blockStatement.Statements.Count > 0)
				return IsReturnStatement(UnlabeledStatement(blockStatement, blockStatement.Statements.Count - 1));
			return false;
		}

		/// <summary>
		/// Goto, method return and throw count as branches. Break, continue and conditional
		/// statements do not.
		/// </summary>
		public static bool IsBranchStatement(IStatement value)
		{
			IGotoStatement gotoStatement = value as IGotoStatement;
			if (gotoStatement != null)
				return true;
			IMethodReturnStatement methodReturnStatement = value as IMethodReturnStatement;
			if (methodReturnStatement != null)
				return true;
			IThrowExceptionStatement exceptionStatement = value as IThrowExceptionStatement;
			if (exceptionStatement != null)
				return true;
			return false;
		}

		/// <summary>
		/// Matches a call expression with exactly argumentCount arguments whose target is a method
		/// reference with the given name and generic method arity, declared on namespace.type with
		/// the given type arity. The method's static flag is never examined.
		/// </summary>
		public static bool IsStaticMethodInvokeExpression(IExpression expression, string typeNamespace, string typeName, int typeArity, string methodName, int methodArity, int argumentCount)
		{
			IMethodInvokeExpression methodInvokeExpression = expression as IMethodInvokeExpression;
			if (methodInvokeExpression != null && methodInvokeExpression.Arguments.Count == argumentCount)
			{
				IMethodReferenceExpression methodReferenceExpression = methodInvokeExpression.Method as IMethodReferenceExpression;
				if (methodReferenceExpression != null && methodReferenceExpression.Method.Name == methodName && methodReferenceExpression.Method.GenericArguments.Count == methodArity && IsType(methodReferenceExpression.Method.DeclaringType, typeNamespace, typeName, typeArity))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Tries four fixed namespace and type pairs with type arity 0. It returns at the first one
		/// that matches the name, method arity and argument count.
		/// </summary>
		public static bool IsLinqMethodExpression(IMethodInvokeExpression value, string methodName, int methodArity, int argumentCount)
		{
			if (IsStaticMethodInvokeExpression(value, (string)StringTable2.DecodeAt235776Len24(), (string)StringTable2.DecodeAt159090Len16(), 0, methodName, methodArity, argumentCount))
				return true;
			if (IsStaticMethodInvokeExpression(value, (string)StringTable2.DecodeAt235776Len24(), (string)StringTable2.DecodeAt160304Len18(), 0, methodName, methodArity, argumentCount))
				return true;
			if (IsStaticMethodInvokeExpression(value, (string)StringTable2.DecodeAt108626Len22(), (string)StringTable2.DecodeAt71690Len20(), 0, methodName, methodArity, argumentCount))
				return true;
			if (IsStaticMethodInvokeExpression(value, (string)StringTable2.DecodeAt108626Len22(), (string)StringTable2.DecodeAt160304Len18(), 0, methodName, methodArity, argumentCount))
				return true;
			return false;
		}

		/// <summary>
		/// Tries the same type name and arity under two table namespaces. IsLinqExpressionType uses
		/// the same pair for type tests.
		/// </summary>
		public static bool IsLinqExpressionMethodExpression(IMethodInvokeExpression value, string typeName, int typeArity, string methodName, int methodArity, int argumentCount)
		{
			if (IsStaticMethodInvokeExpression(value, (string)StringTable2.DecodeAt234710Len46(), typeName, typeArity, methodName, methodArity, argumentCount))
				return true;
			if (IsStaticMethodInvokeExpression(value, (string)StringTable2.DecodeAt234114Len36(), typeName, typeArity, methodName, methodArity, argumentCount))
				return true;
			return false;
		}

		/// <summary>
		/// Matches a call on the arity-0 table type that is also used, with arity 1, as the
		/// expression wrapper in GetFuncAndExpressionType. The call must be non-generic and have
		/// exactly the given number of arguments.
		/// </summary>
		public static bool IsExpressionTreeNode(IMethodInvokeExpression methodInvokeExpression, string name, int arguments)
		{
			return IsLinqExpressionMethodExpression(methodInvokeExpression, (string)StringTable2.ReadSegment316x20(), 0, name, 0, arguments);
		}

		/// <summary>
		/// Same as the overload above, but lets the caller require a generic method arity.
		/// </summary>
		public static bool IsExpressionTreeNode(IMethodInvokeExpression methodInvokeExpression, string name, int methodArity, int arguments)
		{
			return IsLinqExpressionMethodExpression(methodInvokeExpression, (string)StringTable2.ReadSegment316x20(), 0, name, methodArity, arguments);
		}

		/// <summary>
		/// Type counterpart of IsLinqExpressionMethodExpression: it matches the same two namespaces
		/// with the given name and arity.
		/// </summary>
		public static bool IsLinqExpressionType(IType value, string typeName, int typeArity)
		{
			if (IsType(value, (string)StringTable2.DecodeAt234710Len46(), typeName, typeArity))
				return true;
			if (IsType(value, (string)StringTable2.DecodeAt234114Len36(), typeName, typeArity))
				return true;
			return false;
		}

		/// <summary>
		/// Matches only when the null literal is on the right, as in x op null. The form null op x
		/// returns false.
		/// </summary>
		public static bool IsNullLiteralComparison(IExpression expression, BinaryOperator binaryOperator)
		{
			IBinaryExpression binaryExpression = expression as IBinaryExpression;
			if (binaryExpression != null)
			{
				if (binaryExpression.Operator == binaryOperator)
				{
					ILiteralExpression literalExpression = binaryExpression.Right as ILiteralExpression;
					if (literalExpression != null && literalExpression.Value == null)
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Compares a literal's value with Equals. A null value matches only a null literal, and
		/// non-literal expressions always give false. Example: IsLiteral(expr, 0) is false for a
		/// literal holding a long 0, because the boxed types differ.
		/// </summary>
		public static bool IsLiteral(IExpression expression, object value)
		{
			ILiteralExpression literalExpression = expression as ILiteralExpression;
			if (literalExpression != null)
			{
				if (value == null)
					return literalExpression.Value == null;
				return value.Equals(literalExpression.Value);
			}
			return false;
		}

		/// <summary>
		/// Recognizes a call to a fixed table method on the expression tree type that takes two
		/// arguments: a typeof expression followed by a string literal.
		/// </summary>
		public static bool IsLambdaParameter(IExpression value)
		{
			IMethodInvokeExpression methodInvokeExpression = value as IMethodInvokeExpression;
			if (methodInvokeExpression != null && IsLinqExpressionMethodExpression(methodInvokeExpression, (string)StringTable2.ReadSegment316x20(), 0, (string)StringTable2.DecodeAt460Len18(), 0, 2))
			{
				ITypeOfExpression typeOfExpression = methodInvokeExpression.Arguments[0] as ITypeOfExpression;
				ILiteralExpression literalExpression = methodInvokeExpression.Arguments[1] as ILiteralExpression;
				// The argument count of 2 is already enforced by the match above, so indexing [0]
				// and [1] is within range.
				if (typeOfExpression != null && literalExpression != null && literalExpression.Value is string)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Numeric types from IsNumberType plus two more named types in the same namespace. Both
		/// operands of a literal comparison must pass this.
		/// </summary>
		public static bool IsLiteralType(IType type)
		{
			if (!IsNumberType(type) && !IsType(type, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment22370Len12()))
				return IsType(type, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment60404Len8());
			return true;
		}

		/// <summary>
		/// Broader than a single literal node: a binary expression whose two sides are both
		/// literal-like, and enum member references, also count. The recursion means an expression
		/// built only from literals, such as 1 + 2 * 3, qualifies at any depth.
		/// </summary>
		public static bool IsLiteral(IExpression value)
		{
			ILiteralExpression literal = value as ILiteralExpression;
			if (literal != null)
				return true;
			IBinaryExpression binaryExpression = value as IBinaryExpression;
			// Both sides are checked recursively, so a nested binary tree qualifies only if every
			// leaf is a literal or an enum member.
			if (binaryExpression != null && IsLiteral(binaryExpression.Left) && IsLiteral(binaryExpression.Right))
				return true;
			IFieldReferenceExpression fieldExpression = value as IFieldReferenceExpression;
			if (fieldExpression != null && IsEnumerationElement(fieldExpression))
				return true;
			return false;
		}

		/// <summary>
		/// True when the type matches any one of eleven named types in the same namespace, each
		/// with arity 0.
		/// </summary>
		public static bool IsNumberType(IType type)
		{
			if (!IsType(type, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment196868Len10())
				&& !IsType(type, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment93486Len8())
				&& !IsType(type, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment69712Len10())
				&& !IsType(type, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment126238Len12())
				&& !IsType(type, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment90410Len10())
				&& !IsType(type, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment176982Len12())
				&& !IsType(type, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment30592Len10())
				&& !IsType(type, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment176354Len12())
				&& !IsType(type, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment63132Len12())
				&& !IsType(type, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment92012Len12())
				&& !IsType(type, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment46316Len14())
				)
				return false;
			return true;
		}

		/// <summary>
		/// Matches a two-parameter method whose parameters have equal types and are literal types.
		/// Typical use is an operator-style comparison between two values of the same primitive
		/// type. Any other parameter count gives false.
		/// </summary>
		public static bool IsLiteralComparison(IMethodReference value)
		{
			if (value.Parameters.Count == 2)
			{
				IType leftParameter = value.Parameters[0].ParameterType;
				IType rightParameter = value.Parameters[1].ParameterType;
				if (leftParameter.Equals(rightParameter) && IsLiteralType(leftParameter) && IsLiteralType(rightParameter))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Looks for a condition case whose condition is literal-like and equal, by expression
		/// Equals, to the given expression. The default case and non-literal conditions are
		/// skipped.
		/// </summary>
		public static bool HasCase(ISwitchStatement switchStatement, IExpression literalExpresssion)
		{
			for (int i = 0; i < switchStatement.Cases.Count; i++)
			{
				IConditionCase conditionCase = switchStatement.Cases[i] as IConditionCase;
				if (conditionCase != null && IsLiteral(conditionCase.Condition) && IsLiteral(literalExpresssion) && conditionCase.Condition.Equals(literalExpresssion))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Relies on GetDefaultCase below, so it costs one scan of the case list.
		/// </summary>
		public static bool HasDefaultCase(ISwitchStatement switchStatement)
		{
			return GetDefaultCase(switchStatement) != null;
		}

		/// <summary>
		/// Returns the first default case in source order, or null when the switch has none.
		/// </summary>
		public static IDefaultCase GetDefaultCase(ISwitchStatement switchStatement)
		{
			foreach (ISwitchCase switchCase in switchStatement.Cases)
			{
				IDefaultCase defaultCase = switchCase as IDefaultCase;
				if (defaultCase != null)
					return defaultCase;
			}
			return null;
		}

		/// <summary>
		/// Returns the last statement without removing any label, unlike UnlabeledStatement. An
		/// empty block gives null.
		/// </summary>
		public static IStatement GetLastStatement(IBlockStatement blockStatement)
		{
			int index = blockStatement.Statements.Count - 1;
			if (index >= 0)
				return blockStatement.Statements[index];
			return null;
		}

		/// <summary>
		/// Removes only one label layer. The index must be valid, since an out-of-range index
		/// reaches the collection's indexer as is.
		/// </summary>
		public static IStatement UnlabeledStatement(IBlockStatement blockStatement, int index)
		{
			IStatement expression = blockStatement.Statements[index];
			if (expression is ILabeledStatement)
				return ((ILabeledStatement)expression).Statement;
			return expression;
		}

		/// <summary>
		/// Returns the index of the first labeled statement at or after startIndex, or -1. A
		/// startIndex at or beyond Count gives -1 without looking.
		/// </summary>
		public static int IndexOfLabelStatement(IBlockStatement blockStatement, int startIndex)
		{
			for (int i = startIndex; i < blockStatement.Statements.Count; i++)
			{
				ILabeledStatement labeledStatement = blockStatement.Statements[i] as ILabeledStatement;
				if (labeledStatement != null)
					return i;
			}
			return -1;
		}

		/// <summary>
		/// Scans forward from startIndex for a goto, return or throw, but stops at the first
		/// labeled statement and returns -1 there. A labeled statement is never itself reported,
		/// even if it wraps a branch.
		/// </summary>
		public static int IndexOfBranchStatement(IBlockStatement blockStatement, int startIndex)
		{
			for (int i = startIndex; i < blockStatement.Statements.Count; i++)
			{
				ILabeledStatement labeledStatement = blockStatement.Statements[i] as ILabeledStatement;
				if (labeledStatement != null)
					break;
				if (IsBranchStatement(blockStatement.Statements[i]))
					return i;
			}
			return -1;
		}

		/// <summary>
		/// Recognizes the shapes a disposal block can take when it disposes variable. The first
		/// shape is t = variable as T followed by if (t != null) t.Dispose-style call. The second
		/// is if (variable is T) followed by a call. The third is if (variable != null) followed by
		/// a call. The fourth is t = (variable == null) followed by if (!t) and a call. The last is
		/// a bare call. T and the method name come from table strings. Every if must have one Then
		/// statement and an empty Else.
		/// </summary>
		public static bool IsFinallyDisposeHandler(IBlockStatement value, IExpression variable)
		{
			// First shape: a try-cast assignment followed by a null test on the assigned target.
			// The dispose call must use that target, not the original variable.
			if (value.Statements.Count == 2)
			{
				IAssignExpression assignExpression = GetAssignExpression(value.Statements[0]);
				IConditionStatement conditionStatement = value.Statements[1] as IConditionStatement;
				if (assignExpression != null && conditionStatement != null)
				{
					if (conditionStatement.Then.Statements.Count == 1 && conditionStatement.Else.Statements.Count == 0)
					{
						ITryCastExpression tryCastExpression = assignExpression.Expression as ITryCastExpression;
						if (tryCastExpression != null && tryCastExpression.Expression.Equals(variable) && IsType(tryCastExpression.TargetType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadSegment158620x22()))
						{
							IBinaryExpression binaryExpression = conditionStatement.Condition as IBinaryExpression;
							if (binaryExpression != null && binaryExpression.Operator == BinaryOperator.IdentityInequality && assignExpression.Target.Equals(binaryExpression.Left))
							{
								ILiteralExpression literalExpression = binaryExpression.Right as ILiteralExpression;
								if (literalExpression != null && literalExpression.Value == null)
								{
									if (IsDisposeMethodInvokeStatement(conditionStatement.Then.Statements[0], assignExpression.Target))
										return true;
								}
							}
						}
					}
				}
			}

			// Second shape: a type test on the variable itself guards the call.
			if (value.Statements.Count == 1)
			{
				IConditionStatement conditionStatement = value.Statements[0] as IConditionStatement;
				if (conditionStatement != null)
				{
					if (conditionStatement.Then.Statements.Count == 1 && conditionStatement.Else.Statements.Count == 0)
					{
						ICanCastExpression canCastExpression = conditionStatement.Condition as ICanCastExpression;
						if (canCastExpression != null && canCastExpression.Expression.Equals(variable) && IsType(canCastExpression.TargetType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadSegment158620x22()))
						{
							if (IsDisposeMethodInvokeStatement(conditionStatement.Then.Statements[0], variable))
								return true;
						}
					}
				}
			}

			// Third shape: an identity-inequality test against a null literal on the right. The
			// left side must be a variable reference equal to the argument.
			if (value.Statements.Count == 1)
			{
				IConditionStatement conditionStatement = value.Statements[0] as IConditionStatement;
				if (conditionStatement != null)
				{
					if (conditionStatement.Then.Statements.Count == 1 && conditionStatement.Else.Statements.Count == 0)
					{
						IBinaryExpression binaryExpression = conditionStatement.Condition as IBinaryExpression;
						if (binaryExpression != null && binaryExpression.Operator == BinaryOperator.IdentityInequality)
						{
							IVariableReferenceExpression variableReferenceExpression = binaryExpression.Left as IVariableReferenceExpression;
							ILiteralExpression literalExpression = binaryExpression.Right as ILiteralExpression;
							if (variableReferenceExpression != null && variableReferenceExpression.Equals(variable) && literalExpression != null && literalExpression.Value == null)
							{
								if (IsDisposeMethodInvokeStatement(conditionStatement.Then.Statements[0], variable))
									return true;
							}
						}
					}
				}
			}

			// Fourth shape: the null test is stored first, and the if then negates the stored
			// value with BooleanNot.
			if (value.Statements.Count == 2)
			{
				IAssignExpression assignExpression = GetAssignExpression(value.Statements[0]);
				IConditionStatement conditionStatement = value.Statements[1] as IConditionStatement;
				if (assignExpression != null && conditionStatement != null)
				{
					if (conditionStatement.Then.Statements.Count == 1 && conditionStatement.Else.Statements.Count == 0)
					{
						IBinaryExpression binaryExpression = assignExpression.Expression as IBinaryExpression;
						if (binaryExpression != null && binaryExpression.Operator == BinaryOperator.IdentityEquality)
						{
							IVariableReferenceExpression variableReferenceExpression = binaryExpression.Left as IVariableReferenceExpression;
							ILiteralExpression literalExpression = binaryExpression.Right as ILiteralExpression;
							if (variableReferenceExpression != null && variableReferenceExpression.Equals(variable) && literalExpression != null && literalExpression.Value == null)
							{
								IUnaryExpression unaryExpression = conditionStatement.Condition as IUnaryExpression;
								if (unaryExpression != null && unaryExpression.Operator == UnaryOperator.BooleanNot && assignExpression.Target.Equals(unaryExpression.Expression))
								{
									if (IsDisposeMethodInvokeStatement(conditionStatement.Then.Statements[0], variable))
										return true;
								}
							}
						}
					}
				}
			}

			// Last shape: a single unguarded call on the variable.
			if (value.Statements.Count == 1 && IsDisposeMethodInvokeStatement(value.Statements[0], variable))
				return true;
			return false;
		}

		/// <summary>
		/// Matches an expression statement that calls a parameterless method with a table-given
		/// name on variable. The target may be either the variable itself or that variable cast to
		/// the table type used by IsFinallyDisposeHandler.
		/// </summary>
		public static bool IsDisposeMethodInvokeStatement(IStatement statement, IExpression variable)
		{
			IExpressionStatement expressionStatement = statement as IExpressionStatement;
			if (expressionStatement != null)
			{
				IMethodInvokeExpression methodInvokeExpression = expressionStatement.Expression as IMethodInvokeExpression;
				if (methodInvokeExpression != null && methodInvokeExpression.Arguments.Count == 0)
				{
					IMethodReferenceExpression methodReferenceExpression = methodInvokeExpression.Method as IMethodReferenceExpression;
					if (methodReferenceExpression != null && methodReferenceExpression.Method.Name == (string)StringTable2.ReadSegment120640x14())
					{
						// Only a direct variable reference, or one cast expression around it, is
						// accepted. Fields, arguments and deeper casts do not match.
						IVariableReferenceExpression target = methodReferenceExpression.Target as IVariableReferenceExpression;
						if (target == null)
						{
							ICastExpression castTarget = methodReferenceExpression.Target as ICastExpression;
							if (castTarget != null && IsType(castTarget.TargetType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadSegment158620x22()))
								target = castTarget.Expression as IVariableReferenceExpression;
						}
						if (target != null && target.Equals(variable))
							return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Gets the declaration behind a variable reference, by resolving it, or behind a variable
		/// declaration expression. Any other expression gives null.
		/// </summary>
		public static IVariableDeclaration GetVariableDeclaration(IExpression expression)
		{
			IVariableReferenceExpression variableReferenceExpression = expression as IVariableReferenceExpression;
			if (variableReferenceExpression != null)
				return variableReferenceExpression.Variable.Resolve();

			IVariableDeclarationExpression variableDeclarationExpression = expression as IVariableDeclarationExpression;
			if (variableDeclarationExpression != null)
				return variableDeclarationExpression.Variable;

			return null;
		}

		/// <summary>
		/// Finds the single variable that a condition compares against literal-like values. An
		/// equality or identity test with the variable on the left and a literal on the right
		/// returns that variable. An or-chain qualifies only if both sides yield equal variables.
		/// Example: x == 1 || x == 2 gives x, and with inverse true, x != 1 &amp;&amp; x != 2 also
		/// gives x.
		/// </summary>
		public static IVariableReferenceExpression GetConditionCaseVariable(IExpression expression, bool inverse)
		{
			// The inverse flag swaps equality for inequality and or for and, matching the negated
			// form of the same chain by De Morgan's laws.
			BinaryOperator equals = inverse ? BinaryOperator.ValueInequality : BinaryOperator.ValueEquality;
			BinaryOperator identity = inverse ? BinaryOperator.IdentityInequality : BinaryOperator.IdentityEquality;
			BinaryOperator or = inverse ? BinaryOperator.BooleanAnd : BinaryOperator.BooleanOr;
			IBinaryExpression binaryExpression = expression as IBinaryExpression;
			if (binaryExpression != null)
			{
				if (binaryExpression.Operator == equals || binaryExpression.Operator == identity)
				{
					IVariableReferenceExpression variableReferenceExpression = binaryExpression.Left as IVariableReferenceExpression;
					if (variableReferenceExpression != null && IsLiteral(binaryExpression.Right))
						return variableReferenceExpression;
				}

				// The two sides are resolved independently and recursively, so a longer chain such
				// as a || b || c is handled one level at a time. Any side that uses a different
				// variable gives null.
				if (binaryExpression.Operator == or)
				{
					IVariableReferenceExpression left = GetConditionCaseVariable(binaryExpression.Left, inverse);
					IVariableReferenceExpression right = GetConditionCaseVariable(binaryExpression.Right, inverse);
					if (left != null && right != null && left.Equals(right))
						return left;
				}
			}
			return null;
		}

		/// <summary>
		/// Unwraps an expression statement. The result is null when the statement is something else
		/// or when its expression is not an assignment.
		/// </summary>
		public static IAssignExpression GetAssignExpression(IStatement value)
		{
			IExpressionStatement artefact = value as IExpressionStatement;
			if (artefact != null)
				return artefact.Expression as IAssignExpression;
			return null;
		}

		public static IUnaryExpression GetUnaryExpression(IStatement value)
		{
			IExpressionStatement artefact = value as IExpressionStatement;
			if (artefact != null)
				return artefact.Expression as IUnaryExpression;
			return null;
		}

		/// <summary>
		/// Replaces the statement at index. When a label wraps it, only the inner statement
		/// changes, so the label name survives and gotos that target it still resolve.
		/// </summary>
		public static void SetStatement(IBlockStatement value, int index, IStatement statement)
		{
			ILabeledStatement labeledStatement = value.Statements[index] as ILabeledStatement;
			if (labeledStatement != null)
				labeledStatement.Statement = statement;
			else
				value.Statements[index] = statement;
		}

		/// <summary>
		/// Builds the logical negation of a condition. Or and and are flipped recursively by De
		/// Morgan's laws, and comparisons swap to their opposite operator. An existing BooleanNot
		/// is removed rather than doubled. Anything else is wrapped in a new BooleanNot with
		/// IlOffset -2. Example: !(a &lt; b || c) becomes a &gt;= b &amp;&amp; !c.
		/// </summary>
		public static IExpression InverseBooleanExpression(IExpression expression)
		{
			IBinaryExpression binary = expression as IBinaryExpression;
			if (binary != null)
			{
				switch (binary.Operator)
				{
					// Each side is negated recursively before the operator is swapped to
					// BooleanAnd, and the new node keeps the original IlOffset.
					case BinaryOperator.BooleanOr:
						{
							IExpression left = InverseBooleanExpression(binary.Left);
							IExpression right = InverseBooleanExpression(binary.Right);
							if (left != null && right != null)
							{
								IBinaryExpression conditionExpression = new BinaryExpression();
								conditionExpression.IlOffset = expression.IlOffset;
								conditionExpression.Left = left;
								conditionExpression.Operator = BinaryOperator.BooleanAnd;
								conditionExpression.Right = right;
								return conditionExpression;
							}
							// If either recursive result is null, the switch is left and the
							// fallback at the end wraps the whole expression in a BooleanNot.
							break;
						}
					case BinaryOperator.BooleanAnd:
						{
							IExpression left = InverseBooleanExpression(binary.Left);
							IExpression right = InverseBooleanExpression(binary.Right);
							if (left != null && right != null)
							{
								IBinaryExpression conditionExpression = new BinaryExpression();
								conditionExpression.IlOffset = expression.IlOffset;
								conditionExpression.Left = left;
								conditionExpression.Operator = BinaryOperator.BooleanOr;
								conditionExpression.Right = right;
								return conditionExpression;
							}
							break;
						}
					// Comparisons keep their operands and take the inverted operator from
					// InverseBooleanOperator, which covers exactly these eight operators, so its
					// exception cannot be reached from here.
					case BinaryOperator.IdentityEquality:
					case BinaryOperator.IdentityInequality:
					case BinaryOperator.ValueEquality:
					case BinaryOperator.ValueInequality:
					case BinaryOperator.LessThan:
					case BinaryOperator.LessThanOrEqual:
					case BinaryOperator.GreaterThan:
					case BinaryOperator.GreaterThanOrEqual:
						{
							IBinaryExpression conditionExpression = new BinaryExpression();
							conditionExpression.IlOffset = expression.IlOffset;
							conditionExpression.Left = binary.Left;
							conditionExpression.Operator = InverseBooleanOperator(binary.Operator);
							conditionExpression.Right = binary.Right;
							return conditionExpression;
						}
				}
			}

			// Removing an existing not returns the inner expression itself; no copy is made.
			IUnaryExpression unary = expression as IUnaryExpression;
			if (unary != null && unary.Operator == UnaryOperator.BooleanNot)
				return unary.Expression;

			// Fallback for bitwise operators, calls, variables and all other expressions.
			IUnaryExpression unaryExpression = new UnaryExpression(); 
			unaryExpression.Operator = UnaryOperator.BooleanNot;
			unaryExpression.Expression = expression;
			unaryExpression.IlOffset = -2;
			return unaryExpression;
		}

		/// <summary>
		/// Maps each comparison to its logical opposite, for example LessThan to GreaterThanOrEqual
		/// and LessThanOrEqual to GreaterThan. Any other operator, including BooleanAnd and
		/// BooleanOr, throws InvalidOperationException.
		/// </summary>
		public static BinaryOperator InverseBooleanOperator(BinaryOperator binaryOperator)
		{
			switch (binaryOperator)
			{
				case BinaryOperator.ValueEquality:
					return BinaryOperator.ValueInequality;
				case BinaryOperator.ValueInequality:
					return BinaryOperator.ValueEquality;
				case BinaryOperator.IdentityEquality:
					return BinaryOperator.IdentityInequality;
				case BinaryOperator.IdentityInequality:
					return BinaryOperator.IdentityEquality;
				case BinaryOperator.LessThan:
					return BinaryOperator.GreaterThanOrEqual;
				case BinaryOperator.LessThanOrEqual:
					return BinaryOperator.GreaterThan;
				case BinaryOperator.GreaterThan:
					return BinaryOperator.LessThanOrEqual;
				case BinaryOperator.GreaterThanOrEqual:
					return BinaryOperator.LessThan;
				default:
					throw new InvalidOperationException();
			}
		}

		/// <summary>
		/// True for BooleanNot and for every binary operator listed here, including the bitwise
		/// ones. InverseBooleanExpression handles the bitwise ones only by wrapping them in a not.
		/// </summary>
		public static bool CanInvertBooleanExpression(IExpression expression)
		{
			IUnaryExpression unary = expression as IUnaryExpression;
			if (unary != null && unary.Operator == UnaryOperator.BooleanNot)
				return true;

			IBinaryExpression binary = expression as IBinaryExpression;
			if (binary != null)
			{
				switch (binary.Operator)
				{
					case BinaryOperator.ValueEquality:
					case BinaryOperator.ValueInequality:
					case BinaryOperator.BitwiseOr:
					case BinaryOperator.BitwiseAnd:
					case BinaryOperator.BitwiseExclusiveOr:
					case BinaryOperator.BooleanOr:
					case BinaryOperator.BooleanAnd:
					case BinaryOperator.IdentityEquality:
					case BinaryOperator.IdentityInequality:
					case BinaryOperator.LessThan:
					case BinaryOperator.LessThanOrEqual:
					case BinaryOperator.GreaterThan:
					case BinaryOperator.GreaterThanOrEqual:
						return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Decides, leniently, whether a value of sourceType can be assigned to targetType. The
		/// checks run in this order: equality; the source's base chain and interfaces; a
		/// one-argument nullable-style wrapper on the target; a fixed table of named type pairs;
		/// modifier unwrapping; one catch-all target type; a user-defined conversion method;
		/// pairwise generic arguments; delegate signatures; and an expression-wrapper unwrap. A
		/// null source always gives false.
		/// </summary>
		public static bool IsAssignable(IType targetType, IType sourceType)
		{
			if (sourceType != null)
			{
				// Identical types are assignable whatever else is true about them.
				if (sourceType.Equals(targetType))
					return true;

				// A generic argument on the target is replaced by its resolved type before the
				// remaining checks use it.
				IGenericArgument genericArgument = targetType as IGenericArgument;
				if (genericArgument != null)
					targetType = genericArgument.Resolve();

				ITypeReference sourceReference = sourceType as ITypeReference;
				if (sourceReference != null)
				{
					// If the source cannot be resolved, the method answers true rather than false,
					// so missing assemblies never cause a mismatch.
					ITypeDeclaration sourceDeclaration = sourceReference.Resolve();
					if (sourceDeclaration == null)
						return true;

					// Recursion climbs the base chain. At the root BaseType is null, which hits
					// the null-source guard and gives false.
					if (IsAssignable(targetType, sourceDeclaration.BaseType))
						return true;

					foreach (ITypeReference interfaceType in sourceDeclaration.Interfaces)
						if (IsAssignable(targetType, interfaceType))
							return true;
				}

				ITypeReference targetReference = targetType as ITypeReference;
				// When the target is the one-argument wrapper that IsNullableType tests, the
				// source is accepted if it can be assigned to the wrapped argument. The arity
				// check guarantees that GenericArguments[0] exists.
				if (targetReference != null && IsType(targetReference, (string)StringTable2.TextAt448Len12(), (string)StringTable2.DecodeAt35504Len16(), 1) && IsAssignable(targetReference.GenericArguments[0], sourceType))
					return true;

				// The pair table is consulted only when at least one side lies in the table
				// namespace. Each block below names one target type and lists the source names
				// accepted for it, and a match on any listed source returns true.
				if (Helper.IsSystemType(targetType) || Helper.IsSystemType(sourceType))
				{
					// Example of reading the table: when the target matches the first name tested
					// here, any of the nine source names listed under it is accepted. Targets
					// further down accept shorter lists.
					if (IsType(targetType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment92012Len12()))
						if (IsType(sourceType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment63132Len12())
							|| IsType(sourceType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment30592Len10())
							|| IsType(sourceType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment90410Len10())
							|| IsType(sourceType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment69712Len10())
							|| IsType(sourceType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment196868Len10())
							|| IsType(sourceType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment176354Len12())
							|| IsType(sourceType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment176982Len12())
							|| IsType(sourceType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment126238Len12())
							|| IsType(sourceType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment93486Len8())
							)
							return true;

					if (IsType(targetType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment63132Len12()))
						if (IsType(sourceType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment30592Len10())
							|| IsType(sourceType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment90410Len10())
							|| IsType(sourceType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment69712Len10())
							|| IsType(sourceType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment196868Len10())
							|| IsType(sourceType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment176354Len12())
							|| IsType(sourceType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment176982Len12())
							|| IsType(sourceType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment126238Len12())
							|| IsType(sourceType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment93486Len8())
							)
							return true;

					if (IsType(targetType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment30592Len10()))
						if (IsType(sourceType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment90410Len10())
							|| IsType(sourceType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment69712Len10())
							|| IsType(sourceType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment196868Len10())
							|| IsType(sourceType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment176982Len12())
							|| IsType(sourceType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment126238Len12())
							|| IsType(sourceType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment93486Len8())
							)
							return true;

					if (IsType(targetType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment90410Len10()))
						if (IsType(sourceType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment69712Len10())
							|| IsType(sourceType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment196868Len10())
							|| IsType(sourceType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment126238Len12())
							|| IsType(sourceType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment93486Len8())
							|| IsType(sourceType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment60404Len8())
							)
							return true;

					if (IsType(targetType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment69712Len10()))
						if (IsType(sourceType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment196868Len10())
							|| IsType(sourceType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment93486Len8())
							)
							return true;

					if (IsType(targetType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment126238Len12()))
						if (IsType(sourceType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment93486Len8())
							|| IsType(sourceType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment60404Len8())
							)
							return true;

					if (IsType(targetType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment176982Len12()))
						if (IsType(sourceType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment126238Len12())
							|| IsType(sourceType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment93486Len8())
							|| IsType(sourceType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment60404Len8())
							)
							return true;

					if (IsType(targetType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment176354Len12()))
						if (IsType(sourceType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment176982Len12())
							|| IsType(sourceType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment126238Len12())
							|| IsType(sourceType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment93486Len8())
							|| IsType(sourceType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment60404Len8())
							)
							return true;
				}

				// Modifiers on either side are stripped one at a time through recursion, so a
				// modified target or source is compared by its element type.
				IOptionalModifier optionalModifierTargetType = targetType as IOptionalModifier;
				if (optionalModifierTargetType != null && IsAssignable(optionalModifierTargetType.ElementType, sourceType))
					return true;

				IOptionalModifier optionalModifierSourceType = sourceType as IOptionalModifier;
				if (optionalModifierSourceType != null && IsAssignable(targetType, optionalModifierSourceType.ElementType))
					return true;

				IRequiredModifier requiredModifierTargetType = targetType as IRequiredModifier;
				if (requiredModifierTargetType != null && IsAssignable(requiredModifierTargetType.ElementType, sourceType))
					return true;

				IRequiredModifier requiredModifierSourceType = sourceType as IRequiredModifier;
				if (requiredModifierSourceType != null && IsAssignable(targetType, requiredModifierSourceType.ElementType))
					return true;

				// Any source can be assigned to this one named target, the same type that
				// GetExpressionType gives a null literal and dynamic expressions.
				if (IsType(targetType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment30712Len12()))
					return true;

				// Falls back to a user-defined conversion method found on the target type, as
				// IsImplicitCast describes.
				if (IsImplicitCast(targetType, sourceType))
					return true;

				if (sourceReference != null && targetReference != null)
				{
					// When both sides are the one-argument nullable-style wrapper, the answer is
					// decided by their arguments alone and no later check runs.
					if (IsType(sourceReference, (string)StringTable2.TextAt448Len12(), (string)StringTable2.DecodeAt35504Len16(), 1) && IsType(targetReference, (string)StringTable2.TextAt448Len12(), (string)StringTable2.DecodeAt35504Len16(), 1))
						return IsAssignable(targetReference.GenericArguments[0], sourceReference.GenericArguments[0]);

					// Generic instances whose generic types are assignable and whose argument
					// counts match must also have every argument pair assignable. The first
					// failing pair returns false immediately instead of trying the delegate check.
					if (sourceReference.GenericType != null && targetReference.GenericType != null && IsAssignable(targetReference.GenericType, sourceReference.GenericType) && targetReference.GenericArguments.Count == sourceReference.GenericArguments.Count && IsAssignable(targetReference.GenericType, sourceReference.GenericType))
					{
						for (int i = 0; i < sourceReference.GenericArguments.Count; i++)
						{
							if (!IsAssignable(targetReference.GenericArguments[i], sourceReference.GenericArguments[i]))
								return false;
						}
						return true;
					}

					// Two delegate types count as assignable when their invoke methods have the
					// same parameter count, an equal return type and equal parameter types at each
					// position. Any mismatch there returns false.
					if (IsDelegate(sourceReference) && IsDelegate(targetReference))
					{
						IMethodReference sourceInvoke = GetDelegateInvoke(sourceReference);
						IMethodReference targetInvoke = GetDelegateInvoke(targetReference);
						if (sourceInvoke != null && targetInvoke != null && sourceInvoke.Parameters.Count == targetInvoke.Parameters.Count)
						{
							if (!sourceInvoke.ReturnType.Type.Equals(targetInvoke.ReturnType.Type))
								return false;
							for (int i = 0; i < sourceInvoke.Parameters.Count; i++)
							{
								if (!sourceInvoke.Parameters[i].ParameterType.Equals(targetInvoke.Parameters[i].ParameterType))
									return false;
							}
							return true;
						}
					}

					// A source that is the one-argument expression wrapper is unwrapped, and its
					// argument is tested against the target.
					if (IsLinqExpressionType(sourceReference, (string)StringTable2.ReadSegment316x20(), 1))
						return IsAssignable(targetReference, sourceReference.GenericArguments[0]);
				}
			}

			return false;
		}

		/// <summary>
		/// Looks only on the target type's declaration for a static method with a fixed table name.
		/// The method must take exactly one parameter equal to sourceType and return targetType.
		/// Conversion methods declared on the source type are not examined, and an unresolvable
		/// target gives false.
		/// </summary>
		public static bool IsImplicitCast(IType targetType, IType sourceType)
		{
			ITypeReference targetReference = targetType as ITypeReference;
			ITypeReference sourceReference = sourceType as ITypeReference;
			if (targetReference != null && sourceReference != null)
			{
				ITypeDeclaration targetDeclaration = targetReference.Resolve();
				if (targetDeclaration != null)
				{
					IMethodDeclarationCollection targetMethods = targetDeclaration.Methods;
					for (int i = 0, count = targetMethods.Count; i < count; ++i)
					{
						IMethodDeclaration methodDeclaration = targetMethods[i];
						if (methodDeclaration.Static && methodDeclaration.Name == (string)StringTable2.ReadSegment156234x22() && methodDeclaration.Parameters.Count == 1 && methodDeclaration.Parameters[0].ParameterType.Equals(sourceType) && methodDeclaration.ReturnType.Type.Equals(targetType))
							return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Infers the static type of an expression by dispatching on its node kind, and recurses
		/// into subexpressions where the type depends on them. declaringType answers this and base
		/// and anchors GetType lookups of named types. Unsupported node kinds, literal value types
		/// and binary operators throw NotSupportedException.
		/// </summary>
		public static IType GetExpressionType(IExpression value, ITypeDeclaration declaringType)
		{
			IArgumentReferenceExpression argumentReferenceExpression = value as IArgumentReferenceExpression;
			if (argumentReferenceExpression != null)
			{
				// The resolved parameter is cast directly to IParameterDeclaration, so a
				// resolution that returns another kind throws InvalidCastException.
				IParameterDeclaration parameter = (IParameterDeclaration)argumentReferenceExpression.Parameter.Resolve();
				IType result = parameter.ParameterType;
				return result;
			}

			IFieldReferenceExpression fieldReferenceExpression = value as IFieldReferenceExpression;
			if (fieldReferenceExpression != null)
				return fieldReferenceExpression.Field.FieldType;

			IPropertyReferenceExpression propertyReferenceExpression = value as IPropertyReferenceExpression;
			if (propertyReferenceExpression != null)
				return propertyReferenceExpression.Property.PropertyType;

			IMethodInvokeExpression methodInvokeExpression = value as IMethodInvokeExpression;
			// A call takes its type from its Method subexpression. For an ordinary method
			// reference that is the method's return type, handled just below.
			if (methodInvokeExpression != null)
				return GetExpressionType(methodInvokeExpression.Method, declaringType);

			IMethodReferenceExpression methodReferenceExpression = value as IMethodReferenceExpression;
			if (methodReferenceExpression != null)
				return methodReferenceExpression.Method.ReturnType.Type;

			ITypeReferenceExpression typeReferenceExpression = value as ITypeReferenceExpression;
			if (typeReferenceExpression != null)
				return typeReferenceExpression.Type;

			IThisReferenceExpression thisReferenceExpression = value as IThisReferenceExpression;
			// this has the enclosing declaration's own type.
			if (thisReferenceExpression != null)
				return declaringType;

			IBaseReferenceExpression baseReferenceExpression = value as IBaseReferenceExpression;
			// base is the direct base type of the enclosing declaration and can be null for a type
			// without one.
			if (baseReferenceExpression != null)
				return declaringType.BaseType;

			// Variable references and declarations share the handling below. A reference is
			// resolved to its declaration first.
			IVariableDeclaration variableDeclaration = null;

			IVariableReferenceExpression variableReferenceExpression = value as IVariableReferenceExpression;
			if (variableReferenceExpression != null)
				variableDeclaration = variableReferenceExpression.Variable.Resolve();

			IVariableDeclarationExpression variableDeclarationExpression = value as IVariableDeclarationExpression;
			if (variableDeclarationExpression != null)
				variableDeclaration = variableDeclarationExpression.Variable;

			if (variableDeclaration != null)
			{
				IType type = variableDeclaration.VariableType;
				// A pinned by-reference variable is reported as a pointer to its element type. A
				// pinned variable of one specific named type is reported as a pointer to another
				// named type. Other pinned variables keep their declared type.
				if (variableDeclaration.Pinned)
				{
					IReferenceType refType = type as IReferenceType;
					if (refType != null)
					{
						IPointerType pointerType = new PointerType();
						pointerType.ElementType = refType.ElementType;
						return pointerType;
					}
					else if (IsType(type, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment22370Len12()))
					{
						IPointerType pointerType = new PointerType();
						pointerType.ElementType = GetType(declaringType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment60404Len8());
						return pointerType;
					}
				}

				return type;
			}

			ILiteralExpression literalExpression = value as ILiteralExpression;
			if (literalExpression != null)
			{
				// A null literal has no runtime type, so it gets the same named type used for
				// dynamic and snippet expressions.
				if (literalExpression.Value == null)
					return GetType(declaringType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment30712Len12());
				string valueType = literalExpression.Value.GetType().FullName;		
				
				// The table is created once, when the first non-null literal is seen, and assigned
				// as a whole only after all 14 entries are added. No lock guards it.
				if (TypeTokenConversion == null)
				{
					Dictionary<string, int> conversion = new Dictionary<string, int>(14);
					conversion.Add((string)StringTable2.ReadTextAt246730Len28(), 0);
					conversion.Add((string)StringTable2.ReadTextAt245956Len24(), 1);
					conversion.Add((string)StringTable2.ReadTextAt227874Len22(), 2);
					conversion.Add((string)StringTable2.ReadFragment244636Len24(), 3);
					conversion.Add((string)StringTable2.ReadFragment244378Len26(), 4);
					conversion.Add((string)StringTable2.ReadFragment186390Len24(), 5);
					conversion.Add((string)StringTable2.ReadFragment186012Len26(), 6);
					conversion.Add((string)StringTable2.ReadFragment243066Len24(), 7);
					conversion.Add((string)StringTable2.ReadFragment242890Len26(), 8);
					conversion.Add((string)StringTable2.ReadTextAt242528Len26(), 9);
					conversion.Add((string)StringTable2.ReadTextAt242252Len26(), 10);
					conversion.Add((string)StringTable2.DecodeAt241878Len28(), 11);
					conversion.Add((string)StringTable2.ReadTextAt232734Len26(), 12);
					conversion.Add((string)StringTable2.ReadTextAt241604Len22(), 13);

					TypeTokenConversion = conversion;
				}

				int typeToken;
				// Tokens 0 to 13 select the named type in the table namespace that matches the
				// literal's runtime type. A FullName missing from the table, or a token the switch
				// does not cover, falls through to the exception below.
				if (TypeTokenConversion.TryGetValue(valueType, out typeToken))
				{
					switch (typeToken)
					{
						case 0: return GetType(declaringType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment115686Len14());
						case 1: return GetType(declaringType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment196868Len10());
						case 2: return GetType(declaringType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment93486Len8());
						case 3: return GetType(declaringType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment69712Len10());
						case 4: return GetType(declaringType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment126238Len12());
						case 5: return GetType(declaringType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment90410Len10());
						case 6: return GetType(declaringType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment176982Len12());
						case 7: return GetType(declaringType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment30592Len10());
						case 8: return GetType(declaringType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment176354Len12());
						case 9: return GetType(declaringType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment63132Len12());
						case 10: return GetType(declaringType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment92012Len12());
						case 11: return GetType(declaringType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment46316Len14());
						case 12: return GetType(declaringType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment22370Len12());
						case 13: return GetType(declaringType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment60404Len8());
					}
				}

				// The exception message includes the runtime type's FullName.
				throw new NotSupportedException(String.Format(CultureInfo.InvariantCulture, (string)StringTable2.DecodeAt119800Len54(), literalExpression.Value.GetType().FullName));
			}

			IUnaryExpression unaryExpression = value as IUnaryExpression;
			if (unaryExpression != null)
			{
				// Negation, not, bitwise not and the increment and decrement forms keep the type
				// of their operand. Other unary operators fall through to the later checks and,
				// unless one matches, reach the final exception.
				switch (unaryExpression.Operator)
				{
					case UnaryOperator.Negate:
					case UnaryOperator.BooleanNot:
					case UnaryOperator.BitwiseNot:
					case UnaryOperator.PreIncrement:
					case UnaryOperator.PreDecrement:
					case UnaryOperator.PostIncrement:
					case UnaryOperator.PostDecrement:
						return GetExpressionType(unaryExpression.Expression, declaringType);
				}
			}

			IBinaryExpression binaryExpression = value as IBinaryExpression;
			if (binaryExpression != null)
			{
				switch (binaryExpression.Operator)
				{
					// Shifts take the type of the left operand. Five small named types are widened
					// to one fixed named type, the same one sizeof gives, and any other left type
					// is returned unchanged. The right operand is never examined.
					case BinaryOperator.ShiftLeft:
					case BinaryOperator.ShiftRight:
						IType shift = GetExpressionType(binaryExpression.Left, declaringType);
						if (IsType(shift, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment196868Len10()) || IsType(shift, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment93486Len8()) || IsType(shift, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment69712Len10()) || IsType(shift, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment126238Len12()) || IsType(shift, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment90410Len10()))
							return GetType(declaringType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment90410Len10());
						else
							return shift;

					case BinaryOperator.Add:
					case BinaryOperator.Subtract:
					case BinaryOperator.Multiply:
					case BinaryOperator.Divide:
					case BinaryOperator.Modulus:
					case BinaryOperator.BitwiseOr:
					case BinaryOperator.BitwiseAnd:
					case BinaryOperator.BitwiseExclusiveOr:
						// Arithmetic and bitwise results are computed from both operand types.
						// Both are inferred recursively first, so deep trees recurse once for each
						// node.
						IType leftType = GetExpressionType(binaryExpression.Left, declaringType);
						IType rightType = GetExpressionType(binaryExpression.Right, declaringType);
						// One named type is replaced by another on either side before ranking, so
						// it takes part under that replacement type's rules.
						if (IsType(leftType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment60404Len8()))
							leftType = GetType(declaringType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment126238Len12());
						if (IsType(rightType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment60404Len8()))
							rightType = GetType(declaringType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment126238Len12());

						// When at least one side is in the table namespace, the result is ranked
						// by fixed precedence. The first of five named types found on either side
						// wins, checked in the order written. The unsigned-style special cases and
						// the small-type widening come after that.
						if (IsSystemType(leftType) || IsSystemType(rightType))
						{
							if (IsType(leftType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment46316Len14()) || IsType(rightType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment46316Len14()))
								return GetType(declaringType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment46316Len14());

							if (IsType(leftType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment92012Len12()) || IsType(rightType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment92012Len12()))
								return GetType(declaringType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment92012Len12());

							if (IsType(leftType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment63132Len12()) || IsType(rightType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment63132Len12()))
								return GetType(declaringType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment63132Len12());

							if (IsType(leftType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment176354Len12()) || IsType(rightType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment176354Len12()))
								return GetType(declaringType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment176354Len12());

							if (IsType(leftType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment30592Len10()) || IsType(rightType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment30592Len10()))
								return GetType(declaringType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment30592Len10());

							// Special case: a left operand of this named type combined with a
							// right operand of one of four listed types gives the type returned on
							// the next line. Otherwise the left type is kept. The next block
							// mirrors this with the sides swapped.
							if (IsType(leftType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment176982Len12()))
							{
								if (IsType(rightType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment196868Len10()) || IsType(rightType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment69712Len10()) || IsType(rightType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment90410Len10()) || IsType(rightType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment30592Len10()))
									return GetType(declaringType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment30592Len10());
								return leftType;
							}

							if (IsType(rightType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment176982Len12()))
							{
								if (IsType(leftType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment196868Len10()) || IsType(leftType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment69712Len10()) || IsType(leftType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment90410Len10()) || IsType(leftType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment30592Len10()))
									return GetType(declaringType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment30592Len10());
								return rightType;
							}

							// When both sides are among the same five small types that shifts
							// widen, the result is widened to that one fixed type.
							if ((IsType(leftType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment196868Len10()) || IsType(leftType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment93486Len8()) || IsType(leftType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment69712Len10()) || IsType(leftType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment126238Len12()) || IsType(leftType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment90410Len10())) && (IsType(rightType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment196868Len10()) || IsType(rightType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment93486Len8()) || IsType(rightType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment69712Len10()) || IsType(rightType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment126238Len12()) || IsType(rightType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment90410Len10())))
								return GetType(declaringType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment90410Len10());
						}

						// Operands outside the table namespace, or pairs that no rule above
						// covers, take the left operand's type.
						return leftType;

					// Equality, identity, relational and logical operators all give the same
					// single named type that a can-cast test gives.
					case BinaryOperator.IdentityEquality:
					case BinaryOperator.IdentityInequality:
					case BinaryOperator.ValueEquality:
					case BinaryOperator.ValueInequality:
					case BinaryOperator.BooleanOr:
					case BinaryOperator.BooleanAnd:
					case BinaryOperator.LessThan:
					case BinaryOperator.LessThanOrEqual:
					case BinaryOperator.GreaterThan:
					case BinaryOperator.GreaterThanOrEqual:
						return GetType(declaringType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment115686Len14());

					// Any other binary operator throws, with the operator's name as the message.
					default:
						throw new NotSupportedException(binaryExpression.Operator.ToString());
				}
			}

			IObjectCreateExpression objectCreateExpression = value as IObjectCreateExpression;
			if (objectCreateExpression != null)
				return objectCreateExpression.Type;

			IArrayIndexerExpression arrayIndexerExpression = value as IArrayIndexerExpression;
			// The type of the indexed target is unwrapped in steps: a by-reference wrapper is
			// removed first, then an array or pointer yields its element type. For any other
			// target type, that type is returned as is.
			if (arrayIndexerExpression != null)
			{
				IType targetType = GetExpressionType(arrayIndexerExpression.Target, declaringType);
				IReferenceType referenceType = targetType as IReferenceType;
				if (referenceType != null)
					targetType = referenceType.ElementType;
				IArrayType arrayType = targetType as IArrayType;
				if (arrayType != null)
					return arrayType.ElementType;
				IPointerType pointerType = targetType as IPointerType;
				if (pointerType != null)
					return pointerType.ElementType;
				return targetType;
			}

			IPropertyIndexerExpression propertyIndexerExpression = value as IPropertyIndexerExpression;
			if (propertyIndexerExpression != null)
			{
				// The result is the type of the indexed target expression itself; the indexer
				// property is not looked up.
				IType targetType = GetExpressionType(propertyIndexerExpression.Target, declaringType);
				return targetType;
			}

			IConditionExpression conditionExpression = value as IConditionExpression;
			if (conditionExpression != null)
			{
				// A branch that is not a literal is preferred, because a literal's type comes only
				// from its value and a null literal gives only the catch-all type. The Then branch
				// is tried before Else, and with both null the method throws.
				if (conditionExpression.Then != null && !(conditionExpression.Then is ILiteralExpression))
					return GetExpressionType(conditionExpression.Then, declaringType);
				else if (conditionExpression.Else != null && !(conditionExpression.Else is ILiteralExpression))
					return GetExpressionType(conditionExpression.Else, declaringType);
				else if (conditionExpression.Then != null)				
					return GetExpressionType(conditionExpression.Then, declaringType);
				else if (conditionExpression.Else != null)
					return GetExpressionType(conditionExpression.Else, declaringType);
				else
					throw new NotSupportedException((string)StringTable2.DecodeAt158198Len120());
			}

			// A null-coalescing expression takes the type of its left operand only.
			INullCoalescingExpression nullConditionExpression = value as INullCoalescingExpression;
			if (nullConditionExpression != null)
				return GetExpressionType(nullConditionExpression.Expression, declaringType);

			IAddressDereferenceExpression addressDereferenceExpression = value as IAddressDereferenceExpression;
			if (addressDereferenceExpression != null)
			{
				IType type = GetExpressionType(addressDereferenceExpression.Expression, declaringType);
				IPointerType pointerType = type as IPointerType;
				if (pointerType != null)
					return pointerType.ElementType;
				return type;
			}

			IAddressOfExpression addressOfExpression = value as IAddressOfExpression;
			if (addressOfExpression != null)
			{
				IPointerType pointerType = new PointerType();
				pointerType.ElementType = GetExpressionType(addressOfExpression.Expression, declaringType);
				return pointerType;
			}

			IAddressReferenceExpression addressReferenceExpression = value as IAddressReferenceExpression;
			if (addressReferenceExpression != null)
			{
				IType type = GetExpressionType(addressReferenceExpression.Expression, declaringType);
				IReferenceType referenceType = type as IReferenceType;
				// An operand that is already by-reference is returned as it is rather than wrapped
				// a second time.
				if (referenceType == null)
				{
					referenceType = new ReferenceType();
					referenceType.ElementType = type;
				}
				return referenceType;
			}

			IAddressOutExpression addressOutExpression = value as IAddressOutExpression;
			if (addressOutExpression != null)
			{
				// An out argument is always wrapped in a new reference type, even if the operand
				// is already by-reference, unlike the address-reference case above.
				IReferenceType refType = new ReferenceType();
				refType.ElementType = GetExpressionType(addressOutExpression.Expression, declaringType);
				return refType;
			}

			ITypeOfExpression typeOfExpression = value as ITypeOfExpression;
			if (typeOfExpression != null)
				return GetType(declaringType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadSegment10284x8());

			IFieldOfExpression fieldOfExpression = value as IFieldOfExpression;
			if (fieldOfExpression != null)
				return GetType(declaringType, (string)StringTable2.ReadSegment159476x34(), (string)StringTable2.ReadSegment156104x18());

			IMethodOfExpression methodOfExpression = value as IMethodOfExpression;
			if (methodOfExpression != null)
				return GetType(declaringType, (string)StringTable2.ReadSegment159476x34(), (string)StringTable2.ReadSegment231942x20());

			ISizeOfExpression sizeOfExpression = value as ISizeOfExpression;
			if (sizeOfExpression != null)
				return GetType(declaringType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment90410Len10());	
			
			ICanCastExpression canCastExpression = value as ICanCastExpression;
			if (canCastExpression != null)
				return GetType(declaringType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment115686Len14());

			ICastExpression castExpression = value as ICastExpression;
			if (castExpression != null)
				return castExpression.TargetType;

			ITryCastExpression tryCastExpression = value as ITryCastExpression;
			if (tryCastExpression != null)
				return tryCastExpression.TargetType;

			// A new single array type is built over the element type of the creation expression;
			// no rank is set here.
			IArrayCreateExpression arrayCreateExpression = value as IArrayCreateExpression;
			if (arrayCreateExpression != null)
			{
				IArrayType arrayType = new ArrayType();
				arrayType.ElementType = arrayCreateExpression.Type;
				return arrayType;
			}

			IDelegateCreateExpression delegateCreateExpression = value as IDelegateCreateExpression;
			if (delegateCreateExpression != null)
				return delegateCreateExpression.DelegateType;

			IAnonymousMethodExpression anonymousMethodExpression = value as IAnonymousMethodExpression;
			if (anonymousMethodExpression != null)
				return anonymousMethodExpression.DelegateType;

			IStackAllocateExpression stackAllocateExpression = value as IStackAllocateExpression;
			if (stackAllocateExpression != null)
			{
				IPointerType pointerType = new PointerType();
				pointerType.ElementType = stackAllocateExpression.Type;
				return pointerType;
			}

			IAssignExpression assignExpression = value as IAssignExpression;
			if (assignExpression != null)
				return GetExpressionType(assignExpression.Expression, declaringType);

			ITypeOfTypedReferenceExpression typeOfTypedReferenceExpression = value as ITypeOfTypedReferenceExpression;
			if (typeOfTypedReferenceExpression != null)
				return GetType(declaringType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadSegment10284x8());

			IValueOfTypedReferenceExpression valueOfTypedReferenceExpression = value as IValueOfTypedReferenceExpression;
			if (valueOfTypedReferenceExpression != null) 
				return valueOfTypedReferenceExpression.TargetType;

			ITypedReferenceCreateExpression typedReferenceCreateExpression = value as ITypedReferenceCreateExpression;
			if (typedReferenceCreateExpression != null)
				return GetType(declaringType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.TextAt78446Len28());

			ISnippetExpression snippetExpression = value as ISnippetExpression;
			if (snippetExpression != null) 
				return GetType(declaringType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment30712Len12());

			IArgumentListExpression argumentListExpression = value as IArgumentListExpression;
			if (argumentListExpression != null)
				return GetType(declaringType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.DecodeAt240434Len42());

			// A query's type comes from its final operation. The continuation chain is followed to
			// its end first, so for a query with two continuations the operation of the second
			// continuation's body decides. Operations other than select and group fall through to
			// the later checks.
			IQueryExpression queryExpression = value as IQueryExpression;
			if (queryExpression != null)
			{
				IQueryOperation queryOperation = queryExpression.Body.Operation;
				IQueryContinuation queryContinuation = queryExpression.Body.Continuation;

				while (queryContinuation != null)
				{
					queryOperation = queryContinuation.Body.Operation;
					queryContinuation = queryContinuation.Body.Continuation;
				}

				// A select gives a generic instance of a fixed one-argument enumerable type, with
				// the selected expression's type as its argument.
				ISelectOperation selectOperation = queryOperation as ISelectOperation;
				if (selectOperation != null)
				{
					ITypeReference ienumerableType = new TypeInstanceReference();
					ienumerableType.GenericType = GetType(declaringType, (string)StringTable2.ReadSegment57492x52(), (string)StringTable2.DecodeAt71690Len20());
					ienumerableType.GenericArguments.Add(GetExpressionType(selectOperation.Expression, declaringType));
					return ienumerableType;
				}

				// A group gives a nested generic instance: an outer one-argument type wrapping an
				// inner two-argument type of key and element.
				IGroupOperation groupOperation = queryOperation as IGroupOperation;
				if (groupOperation != null)
				{
					TypeInstanceReference enumerableGrouping = new TypeInstanceReference();
					TypeInstanceReference ienumerableGrouping = new TypeInstanceReference();

					// The first assembly name is used as both the assembly and the namespace of
					// the grouping types. GetAssemblyReference serves only as an existence test
					// here.
					if (GetAssemblyReference(declaringType, (string)StringTable2.DecodeAt235776Len24()) != null)
					{
						enumerableGrouping.GenericType = GetType(declaringType, (string)StringTable2.DecodeAt235776Len24(), (string)StringTable2.DecodeAt235776Len24(), (string)StringTable2.DecodeAt240852Len18(), 2);
						ienumerableGrouping.GenericType = GetType(declaringType, (string)StringTable2.DecodeAt235776Len24(), (string)StringTable2.DecodeAt235776Len24(), (string)StringTable2.DecodeAt231420Len20(), 1);
					}
					// The second assembly is consulted only if the first did not yield both
					// generic types, so the first takes priority when both are referenced.
					if (GetAssemblyReference(declaringType, (string)StringTable2.DecodeAt75070Len22()) != null)
					{
						if (enumerableGrouping.GenericType == null || ienumerableGrouping.GenericType == null)
						{
							enumerableGrouping.GenericType = GetType(declaringType, (string)StringTable2.DecodeAt75070Len22(), (string)StringTable2.DecodeAt108626Len22(), (string)StringTable2.DecodeAt240852Len18(), 2);
							ienumerableGrouping.GenericType = GetType(declaringType, (string)StringTable2.DecodeAt75070Len22(), (string)StringTable2.DecodeAt108626Len22(), (string)StringTable2.DecodeAt231420Len20(), 1);
						}
					}

					// As a last resort the grouping types are synthesized in the assembly that
					// defines the group operation's own declaring type, provided the operation
					// exposes that type and it resolves to a declaration owned by a module.
					if (enumerableGrouping.GenericType == null || ienumerableGrouping.GenericType == null)
					{
						IGroupOperation2 groupOperation2 = queryOperation as IGroupOperation2;
						if (groupOperation2 != null)
						{
							ITypeReference groupOperation2DeclaringType = groupOperation2.DeclaringType as ITypeReference;
							if (groupOperation2DeclaringType != null)
							{
								ITypeDeclaration groupOperation2DeclaringTypeDeclaration = groupOperation2DeclaringType.Resolve();
								if (groupOperation2DeclaringTypeDeclaration != null)
								{
									IModule ownerModule = groupOperation2DeclaringTypeDeclaration.Owner as IModule;
									if (ownerModule != null)
									{
										enumerableGrouping.GenericType = MakeReferenceToGenericType(ownerModule.Assembly, (string)StringTable2.DecodeAt108626Len22(), (string)StringTable2.DecodeAt240852Len18(), 2);
										ienumerableGrouping.GenericType = MakeReferenceToGenericType(ownerModule.Assembly, (string)StringTable2.DecodeAt108626Len22(), (string)StringTable2.DecodeAt231420Len20(), 1);
									}
								}
							}
						}

						// The exception is thrown only when both generic types are still null.
						if (enumerableGrouping.GenericType == null && ienumerableGrouping.GenericType == null)
							throw new NotSupportedException((string)StringTable2.DecodeAt231114Len110());
					}

					// The key is added before the element, matching the two placeholder positions
					// created with arity 2.
					enumerableGrouping.GenericArguments.Add(GetExpressionType(groupOperation.Key, declaringType));
					enumerableGrouping.GenericArguments.Add(GetExpressionType(groupOperation.Item, declaringType));

					ienumerableGrouping.GenericArguments.Add(enumerableGrouping);
					return ienumerableGrouping;
				}
			}

			ILambdaExpression lambdaExpression = value as ILambdaExpression;
			if (lambdaExpression != null)
			{
                TypeInstanceReference funcType, expressionType;
                // The lambda's type is the expression wrapper applied to a function type whose
                // arguments are the parameter types followed by the body type. Example: a lambda
                // with 2 parameters gets a function type of arity 3, with arguments p1, p2 and the
                // body type. That type becomes the single argument of the arity-1 wrapper.
                if (GetFuncAndExpressionType(declaringType, lambdaExpression.Parameters.Count, out funcType, out expressionType) && expressionType.GenericType != null && funcType.GenericType != null)
				{
					for (int i = 0; i < lambdaExpression.Parameters.Count; i++)
						funcType.GenericArguments.Add(lambdaExpression.Parameters[i].VariableType);

					// The body type comes last because the function type reserved parameters + 1
					// placeholders, the final one for the result.
					funcType.GenericArguments.Add(GetExpressionType(lambdaExpression.Body, declaringType));

					expressionType.GenericArguments.Add(funcType);
					return expressionType;
				}
				else
				{
					throw new NotSupportedException((string)StringTable2.DecodeAt230142Len114());
				}
			}

			IGenericDefaultExpression genericDefaultExpression = value as IGenericDefaultExpression;
			if (genericDefaultExpression != null)
				return genericDefaultExpression.GenericArgument;
			
			IDynamicMethodReferenceExpression dynamicMethodReferenceExpression = value as IDynamicMethodReferenceExpression;
			if (dynamicMethodReferenceExpression != null)
				return GetType(declaringType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment30712Len12());

			IDynamicPropertyReferenceExpression dynamicPropertyReferenceExpression = value as IDynamicPropertyReferenceExpression;
			if (dynamicPropertyReferenceExpression != null)
				return GetType(declaringType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment30712Len12());

			IDynamicPropertyIndexerExpression dynamicPropertyIndexerExpression = value as IDynamicPropertyIndexerExpression;
			if (dynamicPropertyIndexerExpression != null)
				return GetType(declaringType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment30712Len12());

			IDynamicBinaryExpression dynamicBinaryExpression = value as IDynamicBinaryExpression;
			if (dynamicBinaryExpression != null)
				return GetType(declaringType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment30712Len12());

			IDynamicUnaryExpression dynamicUnaryExpression = value as IDynamicUnaryExpression;
			if (dynamicUnaryExpression != null)
				return GetType(declaringType, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment30712Len12());

			throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, (string)StringTable2.DecodeAt240006Len58(), value.GetType().FullName));
		}

        /// <summary>
        /// Fills in the generic type definitions that a lambda's type needs. It tries two
        /// assemblies in order and then falls back for each type separately, so the function type
        /// and the expression wrapper can come from different assemblies. Returns true only when
        /// both were found. New instance objects are produced on every call, including failed ones.
        /// </summary>
        private static bool GetFuncAndExpressionType(ITypeDeclaration declaringType, int parameters, out TypeInstanceReference funcType, out TypeInstanceReference expressionType)
        {
            expressionType = new TypeInstanceReference();
            funcType = new TypeInstanceReference();

            // The first assembly uses its own name as the namespace of the function type, with
            // arity parameters + 1.
            if (GetAssemblyReference(declaringType, (string)StringTable2.DecodeAt235776Len24()) != null)
            {
                expressionType.GenericType = GetType(declaringType, (string)StringTable2.DecodeAt235776Len24(), (string)StringTable2.DecodeAt234114Len36(), (string)StringTable2.ReadSegment316x20(), 1);
                funcType.GenericType = GetType(declaringType, (string)StringTable2.DecodeAt235776Len24(), (string)StringTable2.DecodeAt235776Len24(), (string)StringTable2.DecodeAt770Len8(), parameters + 1);
            }
            // If the second assembly is also referenced, its results overwrite those of the first,
            // because these assignments run unconditionally after the first block.
            if (GetAssemblyReference(declaringType, (string)StringTable2.DecodeAt75070Len22()) != null)
            {
                expressionType.GenericType = GetType(declaringType, (string)StringTable2.DecodeAt75070Len22(), (string)StringTable2.DecodeAt234710Len46(), (string)StringTable2.ReadSegment316x20(), 1);
                funcType.GenericType = GetType(declaringType, (string)StringTable2.DecodeAt75070Len22(), (string)StringTable2.TextAt448Len12(), (string)StringTable2.DecodeAt770Len8(), parameters + 1);
            }

            // The function type falls back to the first fixed assembly name that the four-argument
            // GetType prefers. This still gives null if the module has no reference by that name.
            if (funcType.GenericType == null)
                funcType.GenericType = GetType(declaringType, (string)StringTable2.ReadFragment28214Len16(), (string)StringTable2.TextAt448Len12(), (string)StringTable2.DecodeAt770Len8(), parameters + 1);

            // The expression wrapper falls back to a synthesized reference to the second assembly
            // name, built by MakeAssemblyReferenceMatchingMsCorLib from the first assembly's
            // identity.
            if (expressionType.GenericType == null)
            {
                AssemblyReference assemblyReference = MakeAssemblyReferenceMatchingMsCorLib((string)StringTable2.DecodeAt75070Len22(), declaringType);
                if (assemblyReference != null)
                    expressionType.GenericType = MakeReferenceToGenericType(assemblyReference, (string)StringTable2.DecodeAt234710Len46(), (string)StringTable2.ReadSegment316x20(), 1);
            }

            return (expressionType.GenericType != null && funcType.GenericType != null);
        }

		/// <summary>
		/// Creates a new assembly reference named name that copies the public key token, version
		/// and culture from the context module's reference to one fixed assembly, and whose Context
		/// is that assembly's first module. Returns null when declaringType is null or the module
		/// has no reference by that name.
		/// </summary>
		public static AssemblyReference MakeAssemblyReferenceMatchingMsCorLib(string name, ITypeDeclaration declaringType)
		{
			if (declaringType != null)
			{
				IAssemblyReference reference = GetAssemblyReference(declaringType, (string)StringTable2.ReadFragment28214Len16());
				if (reference != null)
				{
					Version version = reference.Version;
					// Resolve() and Modules[0] are called with no checks, so the referenced
					// assembly must be resolvable and must have at least one module.
					return new AssemblyReference() { Name = name, PublicKeyToken = reference.PublicKeyToken, Version = version, Culture = reference.Culture, Context = reference.Resolve().Modules[0] };
				}
			}

			return null;
		}

		/// <summary>
		/// Probes with a one-parameter lambda shape, arity 2 for the function type. The result only
		/// reports whether both generic types could be found, and the built instances are
		/// discarded.
		/// </summary>
		public static bool CanGetFuncAndExpressionTreeTypes(ITypeDeclaration declaration)
		{
			TypeInstanceReference funcType;
			TypeInstanceReference expressionType;
			return GetFuncAndExpressionType(declaration, 1, out funcType, out expressionType);
		}

		/// <summary>
		/// Finds the label that a goto names by visiting the block. The first label with a matching
		/// name in visit order wins, and null means none was found inside this block.
		/// </summary>
		public static ILabeledStatement ResolveGotoStatement(IGotoStatement value, IBlockStatement blockStatement)
		{
			ResolveGotoStatementVisitor visitor = new ResolveGotoStatementVisitor(value);
			visitor.VisitBlockStatement(blockStatement);
			ILabeledStatement labeledStatement = visitor.LabeledStatement;
			if (labeledStatement != null)
				return labeledStatement;
			return null;
		}

		/// <summary>
		/// Visitor that records the first labeled statement whose name equals the goto's name. Once
		/// one is found, further descent into statements and expressions is suppressed.
		/// </summary>
		private class ResolveGotoStatementVisitor : Reflector.CodeModel.Visitor.Visitor
		{
			private IGotoStatement gotoStatement;
			private ILabeledStatement labeledStatement;

			public ResolveGotoStatementVisitor(IGotoStatement gotoStatement)
			{
				this.gotoStatement = gotoStatement;
			}

			public ILabeledStatement LabeledStatement
			{
				get { return labeledStatement; }
			}

			/// <summary>
			/// The base call still runs after a match; the overrides below then stop any deeper
			/// traversal.
			/// </summary>
			public override void VisitLabeledStatement(ILabeledStatement value)
			{
				if (value.Name == gotoStatement.Name)
					labeledStatement = value;
				base.VisitLabeledStatement(value);
			}

			/// <summary>
			/// Checking labeledStatement before descending makes the search stop early, and it
			/// keeps later labels with the same name from overwriting the first match.
			/// </summary>
			public override void VisitStatement(IStatement value)
			{
				if (labeledStatement == null)
					base.VisitStatement(value);
			}

			public override void VisitExpression(IExpression value)
			{
				if (labeledStatement == null)
					base.VisitExpression(value);
			}
		}

		/// <summary>
		/// True for codes 43 through 68, which are exactly the codes that GetOperandType maps to
		/// ShortBranchTarget or BranchTarget, and for 221 and 222, which map to those two kinds as
		/// well. Code 69, the Switch operand, is not counted.
		/// </summary>
		public static bool IsBranch(int code)
		{
			if (code >= 43 && code <= 68)
				return true;
			else if (code == 222 || code == 221)
				return true;
			return false;
		}

		/// <summary>
		/// True for codes 10 through 13, which GetOperandType maps to no operand, for 19, a
		/// ShortVariable code, and for 65038, a Variable code.
		/// </summary>
		public static bool IsLocalStore(int code)
		{
			if (code >= 10 && code <= 13)
				return true;
			else if (code == 19 || code == 65038)
				return true;
			return false;
		}

		/// <summary>
		/// Returns the encoded byte length of an instruction: the code bytes plus the operand bytes
		/// from GetOperandType. Unknown codes give -1, and operand kinds with no rule here throw
		/// NotSupportedException.
		/// </summary>
		public static int GetInstructionSize(IInstruction value)
		{
			int size = 0;
			// Codes below 256 take one byte and codes up to 65535 take two. Larger codes add no
			// code bytes.
			if (value.Code < 256)
				size++;
			else if (value.Code < 65536)
				size += 2;
			switch (GetOperandType(value.Code))
			{
				case OperandType.Int64:
				case OperandType.Double:
					size += 8;
					break;

				// A switch stores a 4-byte count followed by one 4-byte target per entry, and
				// value.Value must be an int array. Example: a one-byte switch code with 3 targets
				// is 1 + 4 + 3 * 4 = 17 bytes.
				case OperandType.Switch:
					size += 4;
					int[] elements = (int[])value.Value;
					size += elements.Length * 4;
					break;

				// Example: code 65038 maps to Variable, so its size is 2 code bytes plus 2 operand
				// bytes, 4 in total.
				case OperandType.Variable:
					size += 2;
					break;

				case OperandType.BranchTarget:
				case OperandType.Field:
				case OperandType.Int32:
				case OperandType.Method:
				case OperandType.Signature:
				case OperandType.String:
				case OperandType.Token:
				case OperandType.Type:
				case OperandType.Single:
					size += 4;
					break;

				case OperandType.ShortBranchTarget:
				case OperandType.SByte:
				case OperandType.ShortVariable:
					size++;
					break;

				case OperandType.None:
					break;

				// Returning -1 at once skips the size already counted, so callers must treat a
				// negative result as unknown rather than as a length.
				case OperandType.Unknown:
					return -1;

				// Any operand kind not listed, such as Phi, reaches this exception. The message
				// shows the code formatted with a table format string.
				default:
					throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, (string)StringTable2.DecodeAt151630Len80(), value.Code.ToString((string)StringTable2.ReadTextAt3968Len4())));
			}
			return size;
		}

		/// <summary>
		/// Operand kinds returned by GetOperandType. The values are explicit, so reordering members
		/// does not change them. ShortBranchTarget is declared out of numeric order, and no member
		/// has the value 8.
		/// </summary>
		internal enum OperandType
		{
			BranchTarget = 0,
			ShortBranchTarget = 15,
			Field = 1,
			Int32 = 2,
			Int64 = 3,
			Method = 4,
			None = 5,
			Phi = 6,
			Double = 7,
			Signature = 9,
			String = 10,
			Switch = 11,
			Token = 12,
			Type = 13,
			Variable = 14,
			SByte = 16,
			Single = 17,
			ShortVariable = 18,
			Unknown = 19
		}

		/// <summary>
		/// Maps an instruction code to the kind of its operand. Codes below 256 are listed one by
		/// one. Codes from 65024 up go through a second switch. Any code missing from either list,
		/// such as 36, 166 through 178, or 65032, gives Unknown.
		/// </summary>
		internal static OperandType GetOperandType(int code)
		{
			switch (code)
			{
				case 0: return OperandType.None;
				case 1: return OperandType.None;
				case 2: return OperandType.None;
				case 3: return OperandType.None;
				case 4: return OperandType.None;
				case 5: return OperandType.None;
				case 6: return OperandType.None;
				case 7: return OperandType.None;
				case 8: return OperandType.None;
				case 9: return OperandType.None;
				case 10: return OperandType.None;
				case 11: return OperandType.None;
				case 12: return OperandType.None;
				case 13: return OperandType.None;
				case 14: return OperandType.ShortVariable;
				case 15: return OperandType.ShortVariable;
				case 16: return OperandType.ShortVariable;
				case 17: return OperandType.ShortVariable;
				case 18: return OperandType.ShortVariable;
				case 19: return OperandType.ShortVariable;
				case 20: return OperandType.None;
				case 21: return OperandType.None;
				case 22: return OperandType.None;
				case 23: return OperandType.None;
				case 24: return OperandType.None;
				case 25: return OperandType.None;
				case 26: return OperandType.None;
				case 27: return OperandType.None;
				case 28: return OperandType.None;
				case 29: return OperandType.None;
				case 30: return OperandType.None;
				case 31: return OperandType.SByte;
				case 32: return OperandType.Int32;
				case 33: return OperandType.Int64;
				case 34: return OperandType.Single;
				case 35: return OperandType.Double;
				case 37: return OperandType.None;
				case 38: return OperandType.None;
				case 39: return OperandType.Method;
				case 40: return OperandType.Method;
				case 41: return OperandType.Signature;
				case 42: return OperandType.None;
				case 43: return OperandType.ShortBranchTarget;
				case 44: return OperandType.ShortBranchTarget;
				case 45: return OperandType.ShortBranchTarget;
				case 46: return OperandType.ShortBranchTarget;
				case 47: return OperandType.ShortBranchTarget;
				case 48: return OperandType.ShortBranchTarget;
				case 49: return OperandType.ShortBranchTarget;
				case 50: return OperandType.ShortBranchTarget;
				case 51: return OperandType.ShortBranchTarget;
				case 52: return OperandType.ShortBranchTarget;
				case 53: return OperandType.ShortBranchTarget;
				case 54: return OperandType.ShortBranchTarget;
				case 55: return OperandType.ShortBranchTarget;
				case 56: return OperandType.BranchTarget;
				case 57: return OperandType.BranchTarget;
				case 58: return OperandType.BranchTarget;
				case 59: return OperandType.BranchTarget;
				case 60: return OperandType.BranchTarget;
				case 61: return OperandType.BranchTarget;
				case 62: return OperandType.BranchTarget;
				case 63: return OperandType.BranchTarget;
				case 64: return OperandType.BranchTarget;
				case 65: return OperandType.BranchTarget;
				case 66: return OperandType.BranchTarget;
				case 67: return OperandType.BranchTarget;
				case 68: return OperandType.BranchTarget;
				case 69: return OperandType.Switch;
				case 70: return OperandType.None;
				case 71: return OperandType.None;
				case 72: return OperandType.None;
				case 73: return OperandType.None;
				case 74: return OperandType.None;
				case 75: return OperandType.None;
				case 76: return OperandType.None;
				case 77: return OperandType.None;
				case 78: return OperandType.None;
				case 79: return OperandType.None;
				case 80: return OperandType.None;
				case 81: return OperandType.None;
				case 82: return OperandType.None;
				case 83: return OperandType.None;
				case 84: return OperandType.None;
				case 85: return OperandType.None;
				case 86: return OperandType.None;
				case 87: return OperandType.None;
				case 88: return OperandType.None;
				case 89: return OperandType.None;
				case 90: return OperandType.None;
				case 91: return OperandType.None;
				case 92: return OperandType.None;
				case 93: return OperandType.None;
				case 94: return OperandType.None;
				case 95: return OperandType.None;
				case 96: return OperandType.None;
				case 97: return OperandType.None;
				case 98: return OperandType.None;
				case 99: return OperandType.None;
				case 100: return OperandType.None;
				case 101: return OperandType.None;
				case 102: return OperandType.None;
				case 103: return OperandType.None;
				case 104: return OperandType.None;
				case 105: return OperandType.None;
				case 106: return OperandType.None;
				case 107: return OperandType.None;
				case 108: return OperandType.None;
				case 109: return OperandType.None;
				case 110: return OperandType.None;
				case 111: return OperandType.Method;
				case 112: return OperandType.Type;
				case 113: return OperandType.Type;
				case 114: return OperandType.String;
				case 115: return OperandType.Method;
				case 116: return OperandType.Type;
				case 117: return OperandType.Type;
				case 118: return OperandType.None;
				case 121: return OperandType.Type;
				case 122: return OperandType.None;
				case 123: return OperandType.Field;
				case 124: return OperandType.Field;
				case 125: return OperandType.Field;
				case 126: return OperandType.Field;
				case 127: return OperandType.Field;
				case 128: return OperandType.Field;
				case 129: return OperandType.Type;
				case 130: return OperandType.None;
				case 131: return OperandType.None;
				case 132: return OperandType.None;
				case 133: return OperandType.None;
				case 134: return OperandType.None;
				case 135: return OperandType.None;
				case 136: return OperandType.None;
				case 137: return OperandType.None;
				case 138: return OperandType.None;
				case 139: return OperandType.None;
				case 140: return OperandType.Type;
				case 141: return OperandType.Type;
				case 142: return OperandType.None;
				case 143: return OperandType.Type;
				case 144: return OperandType.None;
				case 145: return OperandType.None;
				case 146: return OperandType.None;
				case 147: return OperandType.None;
				case 148: return OperandType.None;
				case 149: return OperandType.None;
				case 150: return OperandType.None;
				case 151: return OperandType.None;
				case 152: return OperandType.None;
				case 153: return OperandType.None;
				case 154: return OperandType.None;
				case 155: return OperandType.None;
				case 156: return OperandType.None;
				case 157: return OperandType.None;
				case 158: return OperandType.None;
				case 159: return OperandType.None;
				case 160: return OperandType.None;
				case 161: return OperandType.None;
				case 162: return OperandType.None;
				case 163: return OperandType.Type;
				case 164: return OperandType.Type;
				case 165: return OperandType.Type;
				case 179: return OperandType.None;
				case 180: return OperandType.None;
				case 181: return OperandType.None;
				case 182: return OperandType.None;
				case 183: return OperandType.None;
				case 184: return OperandType.None;
				case 185: return OperandType.None;
				case 186: return OperandType.None;
				case 194: return OperandType.Type;
				case 195: return OperandType.None;
				case 198: return OperandType.Type;
				case 208: return OperandType.Token;
				case 209: return OperandType.None;
				case 210: return OperandType.None;
				case 211: return OperandType.None;
				case 212: return OperandType.None;
				case 213: return OperandType.None;
				case 214: return OperandType.None;
				case 215: return OperandType.None;
				case 216: return OperandType.None;
				case 217: return OperandType.None;
				case 218: return OperandType.None;
				case 219: return OperandType.None;
				case 220: return OperandType.None;
				case 221: return OperandType.BranchTarget;
				case 222: return OperandType.ShortBranchTarget;
				case 223: return OperandType.None;
				case 224: return OperandType.None;
				case 245: return OperandType.None;
				case 248: return OperandType.None;
				case 249: return OperandType.None;
				case 250: return OperandType.None;
				case 251: return OperandType.None;
				case 252: return OperandType.None;
				case 253: return OperandType.None;
				case 254: return OperandType.None;
				case 255: return OperandType.None;
				default:
					{
						// Codes below 65024 that were not listed in the first switch skip this
						// block and also give Unknown.
						if (code >= 65024)
						{
							switch (code)
							{
								case 65024: return OperandType.None;
								case 65025: return OperandType.None;
								case 65026: return OperandType.None;
								case 65027: return OperandType.None;
								case 65028: return OperandType.None;
								case 65029: return OperandType.None;
								case 65030: return OperandType.Method;
								case 65031: return OperandType.Method;
								case 65033: return OperandType.Variable;
								case 65034: return OperandType.Variable;
								case 65035: return OperandType.Variable;
								case 65036: return OperandType.Variable;
								case 65037: return OperandType.Variable;
								case 65038: return OperandType.Variable;
								case 65039: return OperandType.None;
								case 65041: return OperandType.None;
								case 65042: return OperandType.SByte;
								case 65043: return OperandType.None;
								case 65044: return OperandType.None;
								case 65045: return OperandType.Type;
								case 65046: return OperandType.Type;
								case 65047: return OperandType.None;
								case 65048: return OperandType.None;
								case 65050: return OperandType.None;
								case 65052: return OperandType.Type;
								case 65053: return OperandType.None;
								case 65054: return OperandType.None;
								default: return OperandType.Unknown;
							}
						}
						return OperandType.Unknown;
					}
			}
		}

		/// <summary>
		/// True for a resolvable type reference whose direct base type is one of two named types in
		/// the table namespace. The first of those base types, when named directly, is rejected.
		/// Types that do not resolve, and non-reference types, give false.
		/// </summary>
		public static bool IsDelegate(IType value)
		{
			ITypeReference typeReference = value as ITypeReference;
			if (typeReference != null)
			{
				// The named base type itself is not treated as a delegate, even though other
				// checks would see it as one.
				if (typeReference.Name == (string)StringTable2.DecodeAt151816Len34() && typeReference.Namespace == (string)StringTable2.TextAt448Len12())
					return false;
				ITypeDeclaration typeDeclaration = typeReference.Resolve();
				if (typeDeclaration != null)
				{
					ITypeReference baseType = typeDeclaration.BaseType;
					// Only the direct base type is examined, so a type that derives from a
					// delegate type through another class returns false.
					if (baseType != null && baseType.Namespace == (string)StringTable2.TextAt448Len12() && (baseType.Name == (string)StringTable2.DecodeAt151816Len34() || baseType.Name == (string)StringTable2.DecodeAt44962Len16()))
						return baseType.Namespace == (string)StringTable2.TextAt448Len12();
					return false;
				}
			}
			return false;
		}

		/// <summary>
		/// Matches a method with the table invoke name on a delegate type. A non-reference
		/// declaring type becomes null through the as cast, and IsDelegate then returns false.
		/// </summary>
		public static bool IsDelegateInvoke(IMethodReference value)
		{
			if (value.Name == (string)StringTable2.TextAt54840Len12() && IsDelegate(value.DeclaringType as ITypeReference))
				return true;
			return false;
		}

		/// <summary>
		/// Finds the invoke method of a delegate type by scanning its declared methods in order,
		/// and returns the first one that IsDelegateInvoke accepts, or null.
		/// </summary>
		private static IMethodReference GetDelegateInvoke(IType type)
		{
			ITypeReference typeReference = type as ITypeReference;
			if (typeReference != null)
			{
				ITypeDeclaration typeDeclaration = typeReference.Resolve();
				if (typeDeclaration != null && IsDelegate(typeDeclaration))
				{
					for (int i = 0; i < typeDeclaration.Methods.Count; i++)
					{
						IMethodDeclaration methodDeclaration = typeDeclaration.Methods[i];
						if (IsDelegateInvoke(methodDeclaration))
							return methodDeclaration;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the storage type of an enumeration: the type of its first field marked both
		/// SpecialName and RuntimeSpecialName. Non-enumerations and unresolvable types give null.
		/// </summary>
		public static IType GetUnderlyingFieldType(IType type)
		{
			ITypeReference typeReference = type as ITypeReference;
			if (typeReference != null)
			{
				ITypeDeclaration typeDeclaration = typeReference.Resolve();
				if (typeDeclaration != null && IsEnumeration(typeDeclaration))
				{
					IFieldDeclarationCollection fields = typeDeclaration.Fields;
					for (int i = 0; i < fields.Count; i++)
					{
						// Requiring a field type different from the enumeration itself skips the
						// member constants, whose fields are typed as the enumeration.
						if (fields[i].SpecialName && fields[i].RuntimeSpecialName && !fields[i].FieldType.Equals(typeDeclaration))
							return fields[i].FieldType;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// True when the resolved type's direct base type has the table enumeration base name in
		/// the table namespace. A base type with that name in another namespace gives false.
		/// </summary>
		public static bool IsEnumeration(IType value)
		{
			ITypeReference typeReference = value as ITypeReference;
			if (typeReference != null)
			{
				ITypeDeclaration typeDeclaration = typeReference.Resolve();
				if (typeDeclaration != null)
				{
					ITypeReference baseType = typeDeclaration.BaseType;
					if (baseType != null && baseType.Name == (string)StringTable2.DecodeAt842Len8())
						return baseType.Namespace == (string)StringTable2.TextAt448Len12();
					return false;
				}
			}
			return false;
		}

		/// <summary>
		/// True when the direct base type is either the value-type base or the enumeration base in
		/// the table namespace. Null, unresolvable types and the base types themselves give false.
		/// </summary>
		public static bool IsValueType(ITypeReference value)
		{
			if (value != null)
			{
				ITypeDeclaration typeDeclaration = value.Resolve();
				if (typeDeclaration != null)
				{
					ITypeReference baseType = typeDeclaration.BaseType;
					if (baseType != null)
						if (baseType.Name == (string)StringTable2.TextAt43142Len18() || baseType.Name == (string)StringTable2.DecodeAt842Len8())
							return baseType.Namespace == (string)StringTable2.TextAt448Len12();
					return false;
				}
			}
			return false;
		}

		/// <summary>
		/// True when every expression in the block is a member initializer. A null or empty block
		/// also gives true, so an empty block counts as both an object and a collection
		/// initializer.
		/// </summary>
		public static bool IsObjectInitializer(IBlockExpression value)
		{
			if (value != null && value.Expressions.Count > 0)
			{
				for (int i = 0; i < value.Expressions.Count; i++)
				{
					IMemberInitializerExpression memberInitializerExpression = value.Expressions[i] as IMemberInitializerExpression;
					if (memberInitializerExpression == null)
						return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Returns false for a null variable. Otherwise it returns what VariableUsed reports, which
		/// is true once any visited variable reference equals the variable.
		/// </summary>
		public static bool NoReferenceToVariable(IVariableDeclaration variable, IExpression expression)
		{
			if (variable == null)
				return false;
			return VariableUsed.IsVariableUsed(variable, expression);
		}

		/// <summary>
		/// Visitor that sets a flag when it meets a variable reference equal to the given
		/// declaration. The flag never resets, and traversal of the remaining siblings continues
		/// after a hit.
		/// </summary>
		private class VariableUsed : Reflector.CodeModel.Visitor.Visitor
		{
			private readonly IVariableDeclaration m_Variable;
			private bool m_Used;

			public static bool IsVariableUsed(IVariableDeclaration variable, IExpression expression)
			{
				VariableUsed variableUsed = new VariableUsed(variable);
				variableUsed.VisitExpression(expression);
				return variableUsed.Used;
			}

			private VariableUsed(IVariableDeclaration variable)
			{
				m_Variable = variable;
			}

			/// <summary>
			/// A matching reference is not descended into further; non-matching ones continue into
			/// the base visitor.
			/// </summary>
			public override void VisitVariableReference(IVariableReference value)
			{
				if (value.Equals(m_Variable))
				{
					m_Used = true;
					return;
				}
				base.VisitVariableReference(value);
			}

			public bool Used
			{
				get
				{
					return m_Used;
				}
			}
		}

		/// <summary>
		/// True when no expression in the block is a member initializer. A null or empty block also
		/// gives true, which is the opposite test to IsObjectInitializer for non-empty blocks.
		/// </summary>
		public static bool IsCollectionInitializer(IBlockExpression value)
		{
			if (value != null && value.Expressions.Count > 0)
			{
				for (int i = 0; i < value.Expressions.Count; i++)
				{
					IMemberInitializerExpression memberInitializerExpression = value.Expressions[i] as IMemberInitializerExpression;
					if (memberInitializerExpression != null)
						return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Returns the first member initializer whose target member Equals memberReference, or
		/// null. A null block also gives null.
		/// </summary>
		public static IMemberInitializerExpression GetMemberInitializerExpression(IBlockExpression value, IMemberReference memberReference)
		{
			if (value != null)
			{
				foreach (IExpression item in value.Expressions)
				{
					IMemberInitializerExpression memberInitializerExpression = item as IMemberInitializerExpression;
					if (memberInitializerExpression != null && memberInitializerExpression.Member.Equals(memberReference))
						return memberInitializerExpression;
				}
			}
			return null;
		}

		/// <summary>
		/// Formats a type name with its generic arguments, as Name + opening marker + arguments
		/// joined by a separator + closing marker. Example: a reference with two arguments A and B
		/// gives Name, opening marker, A, separator, B, closing marker. A non-generic type gives
		/// Name alone.
		/// </summary>
		public static string GetName(ITypeReference value)
		{
			ITypeCollection generics = value.GenericArguments;
			if (generics.Count > 0)
			{
				using (StringWriter typeParametersWriter = new StringWriter(CultureInfo.InvariantCulture))
				{
					for (int i = 0; i < generics.Count; i++)
					{
						if (i != 0)
							typeParametersWriter.Write((string)StringTable2.ReadFragment932Len2());
						IType type = generics[i];
						if (type != null)
							typeParametersWriter.Write(type.ToString());
					}
					return value.Name + (string)StringTable2.TextAt2666Len2() + typeParametersWriter.ToString() + (string)StringTable2.TextAt2680Len2();
				}
			}
			return value.Name;
		}

		/// <summary>
		/// Builds a qualified name. Nested types are prefixed with their enclosing type's qualified
		/// name and one separator. Top-level types are prefixed with their namespace and another
		/// separator, unless the namespace is empty.
		/// </summary>
		public static string GetNameWithResolutionScope(ITypeReference value)
		{
			ITypeReference declaringOwner = value.Owner as ITypeReference;
			if (declaringOwner != null)
				return GetNameWithResolutionScope(declaringOwner) + (string)StringTable2.DecodeAt298Len2() + GetName(value);
			string ns = value.Namespace;
			if (ns.Length == 0)
				return GetName(value);
			return ns + (string)StringTable2.TextAt480Len2() + GetName(value);
		}

		/// <summary>
		/// Reads one literal from the reader according to the named type, consuming exactly that
		/// type's width, and wraps it with IlOffset -2. Other types return null without reading, so
		/// the stream position is left unchanged.
		/// </summary>
		public static ILiteralExpression ParseExpression(BinaryReader reader, IType type)
		{
			// One byte is read, and any non-zero value becomes true.
			if (IsType(type, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment115686Len14()))
				return CreateLiteralExpression(reader.ReadByte() == 0 ? false : true, -2);

			// This type is read as a 16-bit value and stored as a boxed int, not as the type it
			// was matched against.
			if (IsType(type, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment60404Len8()))
				return CreateLiteralExpression((int)reader.ReadInt16(), -2);

			if (IsType(type, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment196868Len10()))
				return CreateLiteralExpression(reader.ReadSByte(), -2);

			if (IsType(type, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment93486Len8()))
				return CreateLiteralExpression(reader.ReadByte(), -2);

			if (IsType(type, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment69712Len10()))
				return CreateLiteralExpression(reader.ReadInt16(), -2);

			if (IsType(type, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment126238Len12()))
				return CreateLiteralExpression(reader.ReadUInt16(), -2);

			if (IsType(type, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment90410Len10()))
				return CreateLiteralExpression(reader.ReadInt32(), -2);

			if (IsType(type, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment176982Len12()))
				return CreateLiteralExpression(reader.ReadUInt32(), -2);

			if (IsType(type, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment30592Len10()))
				return CreateLiteralExpression(reader.ReadInt64(), -2);

			if (IsType(type, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment176354Len12()))
				return CreateLiteralExpression(reader.ReadUInt64(), -2);

			if (IsType(type, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment63132Len12()))
				return CreateLiteralExpression(reader.ReadSingle(), -2);

			if (IsType(type, (string)StringTable2.TextAt448Len12(), (string)StringTable2.ReadFragment92012Len12()))
				return CreateLiteralExpression(reader.ReadDouble(), -2);

			// Reaching here means the type matched none of the twelve cases above, and the caller
			// must handle the null.
			return null;
		}

		#region Expression, Statement Factory Methods

		/// <summary>
		/// The factories below build new code model nodes. Most stamp IlOffset -2 to mark a
		/// synthesized node that has no instruction of its own.
		/// </summary>
		public static IArgumentReferenceExpression CreateArgumentReferenceExpression(IParameterDeclaration value)
		{
			IArgumentReferenceExpression expression = new ArgumentReferenceExpression();
			expression.Parameter = value;
			expression.IlOffset = -2;
			return expression;
		}

		public static IVariableDeclarationExpression CreateVariableDeclarationExpression(IVariableDeclaration value)
		{
			IVariableDeclarationExpression expression = new VariableDeclarationExpression();
			expression.Variable = value;
			expression.IlOffset = -2;
			return expression;
		}

		public static IVariableReferenceExpression CreateVariableReferenceExpression(IVariableDeclaration value)
		{
			IVariableReferenceExpression expression = new VariableReferenceExpression();
			expression.Variable = new VariableReference(value);
			expression.IlOffset = -2;
			return expression;
		}

		public static ICastExpression CreateCastExpression(IType targetType, IExpression expression)
		{
			ICastExpression castExpression = new CastExpression();
			castExpression.TargetType = targetType;
			castExpression.Expression = expression;
			castExpression.IlOffset = -2;
			return castExpression;
		}

		/// <summary>
		/// Uses offset -1 instead of the -2 used by the other factories; the two-argument overload
		/// below lets callers choose.
		/// </summary>
		public static ILiteralExpression CreateLiteralExpression(object value)
		{
			return CreateLiteralExpression(value, -1);
		}

		public static ILiteralExpression CreateLiteralExpression(object value, int ilOffset)
		{
			ILiteralExpression literalExpression = new LiteralExpression();
			literalExpression.Value = value;
			literalExpression.IlOffset = ilOffset;
			return literalExpression;
		}

		public static IBinaryExpression CreateBinaryExpression(BinaryOperator binaryOperator, IExpression leftExpression, IExpression rightExpression)
		{
			IBinaryExpression expression = new BinaryExpression();
			expression.Operator = binaryOperator;
			expression.Left = leftExpression;
			expression.Right = rightExpression;
			expression.IlOffset = -2;
			return expression;
		}

		public static ITypeOfExpression CreateTypeOfExpression(IType type)
		{
			ITypeOfExpression expression = new TypeOfExpression();
			expression.Type = type;
			expression.IlOffset = -2;
			return expression;
		}

		/// <summary>
		/// Unlike the other factories, this sets no IlOffset and leaves whatever default the node
		/// has.
		/// </summary>
		public static ITypeReferenceExpression CreateTypeReferenceExpression(ITypeReference type)
		{
			ITypeReferenceExpression expression = new TypeReferenceExpression();
			expression.Type = type;
			return expression;
		}

		public static IExpressionStatement CreateExpressionStatement(IExpression expression)
		{
			IExpressionStatement expressionStatement = new ExpressionStatement();
			expressionStatement.Expression = expression;
			expressionStatement.IlOffset = -2;
			return expressionStatement;
		}

		/// <summary>
		/// The goto name is a table prefix followed by offset formatted with a table format string.
		/// CreateLabelStatement builds the same name, so a goto made for offset N matches the label
		/// made for offset N. branchOffset records where the goto itself sits.
		/// </summary>
		public static IGotoStatement CreateGotoStatement(int offset, int branchOffset)
		{
			IGotoStatement gotoStatement = new GotoStatement();
			gotoStatement.Name = (string)StringTable2.ReadSegment34714x12() + offset.ToString((string)StringTable2.ReadSegment4866x4(), CultureInfo.InvariantCulture);
			gotoStatement.IlOffset = branchOffset;
			return gotoStatement;
		}

		public static IGotoStatement CreateGotoStatement(int offset)
		{
			return CreateGotoStatement(offset, -1);
		}

		/// <summary>
		/// The label's IlOffset is the target offset itself, whereas a goto stores the offset of
		/// its own branch.
		/// </summary>
		public static ILabeledStatement CreateLabelStatement(int offset)
		{
			ILabeledStatement labeledStatement = new LabeledStatement();
			labeledStatement.Name = (string)StringTable2.ReadSegment34714x12() + offset.ToString((string)StringTable2.ReadSegment4866x4(), CultureInfo.InvariantCulture);
			labeledStatement.IlOffset = offset;
			return labeledStatement;
		}

		#endregion

		/// <summary>
		/// Returns true when every goto in the method names a label that exists somewhere in the
		/// same method. Labels that no goto uses are allowed.
		/// </summary>
		public static bool ValidateBranchStructure(IMethodDeclaration value)
		{
			LabelGotoVisitor visitor = new LabelGotoVisitor();
			visitor.VisitMethodDeclaration(value);
			return visitor.Validate();
		}

		/// <summary>
		/// Collects distinct goto names and distinct label names during a full visit, then compares
		/// the two lists.
		/// </summary>
		private class LabelGotoVisitor : Reflector.CodeModel.Visitor.Visitor
		{
			private ArrayList gotos = new ArrayList();
			private ArrayList labels = new ArrayList();

			/// <summary>
			/// Only the goto's name is recorded, and the base visitor is not called for gotos.
			/// </summary>
			public override void VisitGotoStatement(IGotoStatement value)
			{
				if (!gotos.Contains(value.Name))
					gotos.Add(value.Name);
			}

			public override void VisitLabeledStatement(ILabeledStatement value)
			{
				if (!labels.Contains(value.Name))
					labels.Add(value.Name);
				base.VisitLabeledStatement(value);
			}

			/// <summary>
			/// Each name is checked with a linear Contains, so the cost grows with the number of
			/// gotos times the number of labels. A method with no gotos is always valid.
			/// </summary>
			public bool Validate()
			{
				foreach (string gotoName in gotos)
				{
					if (!labels.Contains(gotoName))
						return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Returns one more than the highest variable identifier declared in the method, so a new
		/// variable can take an unused identifier. Example: identifiers 0, 3 and 5 give 6, and a
		/// method with no variables gives 0.
		/// </summary>
		public static int AllocateVariableIdentifier(IMethodDeclaration value)
		{
			IdentifierCounter visitor = new IdentifierCounter();
			visitor.VisitMethodDeclaration(value);
			return visitor.LastIdentifier + 1;
		}

		/// <summary>
		/// Tracks the maximum Identifier over distinct variable declarations, starting from -1 so
		/// that an empty method yields 0 through AllocateVariableIdentifier.
		/// </summary>
		private class IdentifierCounter : Reflector.CodeModel.Visitor.Visitor
		{
			private ArrayList variables = new ArrayList();
			private int lastIdentifier = -1;

			public int LastIdentifier
			{
				get { return lastIdentifier; }
			}

			/// <summary>
			/// The Contains check, which uses Equals, makes each declaration count once even if the
			/// visitor meets it again. The base call continues the traversal in every case.
			/// </summary>
			public override void VisitVariableDeclaration(IVariableDeclaration value)
			{
				if (!variables.Contains(value))
				{
					variables.Add(value);
					if (value.Identifier > lastIdentifier)
						lastIdentifier = value.Identifier;
				}
				base.VisitVariableDeclaration(value);
			}
		}
	}
}

/*
 * Implements structural equality, ordering and display text for the code model's references to
 * types, members and assemblies, and also resolves a type reference to its declaration. Each
 * comparison works down from the broadest key, usually declaring type or full name, then name,
 * then types and counts. Nested parts are handed to their own Equals and CompareTo, so comparisons
 * can recurse through element, owner and parameter types. ResolveTypeReference searches nested
 * types, modules and type-forwarding attributes. While it scans an assembly's forwarders, it keeps
 * that assembly's name in a per-thread set, so a lookup that re-enters resolution skips it.
 */
namespace Reflector.CodeModel.Assembly
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;

	/// <summary>
	/// All members are static; the only state is the thread-static set of assembly names used by
	/// ResolveTypeReference.
	/// </summary>
	internal class Equality
	{
		#region TypeEquals, TypeCompareTo

		/// <summary>
		/// Each branch applies only when both operands are of the same kind: type reference, array,
		/// pointer, by-ref, optional or required modifier, function pointer, generic parameter or
		/// generic argument. Nested parts are compared through their own Equals. Operands of
		/// different kinds are unequal, unless one is a generic argument that resolves to a type
		/// equal to the other.
		/// </summary>
		internal static bool TypeEquals(IType type1, IType type2)
		{
			ITypeReference typeReference1 = type1 as ITypeReference;
			ITypeReference typeReference2 = type2 as ITypeReference;
			if (typeReference1 != null && typeReference2 != null)
				return TypeReferenceEquals(typeReference1, typeReference2);
			IArrayType arrayType1 = type1 as IArrayType;
			IArrayType arrayType2 = type2 as IArrayType;
			if (arrayType1 != null && arrayType2 != null)
			{
				// The element types are checked first, then the rank, then each dimension's lower
				// and upper bound in order. For example, dimensions (0,9) and (1,9) fail at index
				// 0 on the lower bound.
				if (!arrayType1.ElementType.Equals(arrayType2.ElementType))
					return false;
				int rank = arrayType1.Dimensions.Count;
				if (rank != arrayType2.Dimensions.Count)
					return false;
				for (int index = 0; index < rank; index++)
				{
					if (arrayType1.Dimensions[index].LowerBound != arrayType2.Dimensions[index].LowerBound)
						return false;
					// Upper bounds must match exactly, like the lower bounds.
					if (arrayType1.Dimensions[index].UpperBound != arrayType2.Dimensions[index].UpperBound)
						return false;
				}
				return true;
			}
			// Pointer and by-ref types are equal exactly when their element types are equal.
			IPointerType pointerType1 = type1 as IPointerType;
			IPointerType pointerType2 = type2 as IPointerType;
			if (pointerType1 != null && pointerType2 != null)
				return pointerType1.ElementType.Equals(pointerType2.ElementType);
			IReferenceType referenceType1 = type1 as IReferenceType;
			IReferenceType referenceType2 = type2 as IReferenceType;
			if (referenceType1 != null && referenceType2 != null)
				return referenceType1.ElementType.Equals(referenceType2.ElementType);
			// Modifier types need equal element types and equal modifier types, and the element
			// types are checked first.
			IOptionalModifier optionalModifier1 = type1 as IOptionalModifier;
			IOptionalModifier optionalModifier2 = type2 as IOptionalModifier;
			if (optionalModifier1 != null && optionalModifier2 != null)
			{
				if (optionalModifier1.ElementType.Equals(optionalModifier2.ElementType))
					return optionalModifier1.Modifier.Equals(optionalModifier2.Modifier);
				return false;
			}
			IRequiredModifier requiredModifier1 = type1 as IRequiredModifier;
			IRequiredModifier requiredModifier2 = type2 as IRequiredModifier;
			if (requiredModifier1 != null && requiredModifier2 != null)
			{
				if (requiredModifier1.ElementType.Equals(requiredModifier2.ElementType))
					return requiredModifier1.Modifier.Equals(requiredModifier2.Modifier);
				return false;
			}
			// Function pointer types compare by signature through MethodSignatureEquals, not by
			// identity.
			IFunctionPointer functionPointer1 = type1 as IFunctionPointer;
			IFunctionPointer functionPointer2 = type2 as IFunctionPointer;
			if (functionPointer1 != null && functionPointer2 != null)
				return MethodSignatureEquals(functionPointer1, functionPointer2);
			IGenericParameter genericParameter1 = type1 as IGenericParameter;
			IGenericParameter genericParameter2 = type2 as IGenericParameter;
			if (genericParameter1 != null && genericParameter2 != null)
			{
				// Generic parameters match only when position, name and owner all agree, so the
				// first parameter of two different generic types is not equal.
				if (genericParameter1.Position != genericParameter2.Position)
					return false;
				if (genericParameter1.Name != genericParameter2.Name)
					return false;
				if (!genericParameter1.Owner.Equals(genericParameter2.Owner))
					return false;
				return true;
			}
			IGenericArgument genericArgument1 = type1 as IGenericArgument;
			IGenericArgument genericArgument2 = type2 as IGenericArgument;
			if (genericArgument1 != null && genericArgument2 != null)
			{
				// With equal positions, the outcome comes from the owners' kinds alone and neither
				// argument is resolved; false is returned only when notBothOpenMethods and
				// notBothTypes are both false. With different positions, control drops to
				// resolving both arguments and comparing the results, giving false if either
				// resolves to null.
				if (genericArgument1.Position == genericArgument2.Position)
				{
					IMethodReference method1 = genericArgument1.Owner as IMethodReference;
					IMethodReference method2 = genericArgument2.Owner as IMethodReference;
					bool notBothOpenMethods = !(method1 != null && method1.GenericMethod == null && method2 != null) || method2.GenericMethod != null;
					ITypeReference ownerType1 = genericArgument1.Owner as ITypeReference;
					ITypeReference ownerType2 = genericArgument2.Owner as ITypeReference;
					bool notBothTypes = ownerType1 == null || ownerType2 == null;
					if (!notBothOpenMethods && !notBothTypes)
						return false;
					return true;
				}
				IType resolvedGenericArgument1 = genericArgument1.Resolve();
				IType resolvedGenericArgument2 = genericArgument2.Resolve();
				if (resolvedGenericArgument1 != null && resolvedGenericArgument2 != null)
					return TypeEquals(resolvedGenericArgument1, resolvedGenericArgument2);
				return false;
			}
			// Only one operand is a generic argument here. An argument whose owner is a method
			// reference with no GenericMethod never equals a non-argument type. Otherwise the
			// argument is resolved and the result is compared with the other operand. If
			// resolution yields null, control falls through to the final false.
			if (genericArgument1 != null)
			{
				IMethodReference method1 = genericArgument1.Owner as IMethodReference;
				if (method1 != null && method1.GenericMethod == null)
					return false;
				IType resolvedGenericArgument1 = genericArgument1.Resolve();
				if (resolvedGenericArgument1 != null)
					return TypeEquals(resolvedGenericArgument1, type2);
			}
			if (genericArgument2 != null)
			{
				IMethodReference method2 = genericArgument2.Owner as IMethodReference;
				if (method2 != null && method2.GenericMethod == null)
					return false;
				IType resolvedGenericArgument2 = genericArgument2.Resolve();
				if (resolvedGenericArgument2 != null)
					return TypeEquals(type1, resolvedGenericArgument2);
			}
			return false;
		}

		/// <summary>
		/// Identical instances are equal at once. Otherwise both references must be generic
		/// instances or both plain, and a generic instance compared with a plain reference is
		/// unequal.
		/// </summary>
		internal static bool TypeReferenceEquals(ITypeReference typeReference1, ITypeReference typeReference2)
		{
			if (object.ReferenceEquals(typeReference1, typeReference2))
				return true;
			IType genericType1 = typeReference1.GenericType;
			IType genericType2 = typeReference2.GenericType;
			if (genericType1 != null && genericType2 != null)
			{
				// For instances, the generic types and every argument pair must be equal. A null
				// argument on either side makes the references unequal, even when both are null.
				if (!genericType1.Equals(genericType2))
					return false;
				if (typeReference1.GenericArguments.Count != typeReference2.GenericArguments.Count)
					return false;
				for (int index = 0; index < typeReference1.GenericArguments.Count; index++)
				{
					IType genericArgument1 = typeReference1.GenericArguments[index];
					IType genericArgument2 = typeReference2.GenericArguments[index];
					if ((genericArgument1 == null) || (genericArgument2 == null) || !genericArgument1.Equals(genericArgument2))
						return false;
				}
				return true;
			}
			else if (genericType1 == null && genericType2 == null)
			{
				// Plain references must share name, namespace and generic argument count before
				// their location is compared.
				if (typeReference1.Name != typeReference2.Name)
					return false;
				if (typeReference1.Namespace != typeReference2.Namespace)
					return false;
				if (typeReference1.GenericArguments.Count != typeReference2.GenericArguments.Count)
					return false;
				// check if same assembly
				IAssemblyReference assemblyReference1 = typeReference1.Owner as IAssemblyReference;
				// A module owner is resolved to reach its assembly, so a type seen through a
				// module can equal one seen through the assembly reference. If the module cannot
				// be resolved, the assembly stays null.
				if (assemblyReference1 == null)
				{
					IModuleReference moduleReference1 = typeReference1.Owner as IModuleReference;
					if (moduleReference1 != null)
					{
						IModule module1 = moduleReference1.Resolve();
						if (module1 != null)
							assemblyReference1 = module1.Assembly;
					}
				}
				IAssemblyReference assemblyReference2 = typeReference2.Owner as IAssemblyReference;
				if (assemblyReference2 == null)
				{
					IModuleReference moduleReference2 = typeReference2.Owner as IModuleReference;
					if (moduleReference2 != null)
					{
						IModule module2 = moduleReference2.Resolve();
						if (module2 != null)
							assemblyReference2 = module2.Assembly;
					}
				}
				// When both assemblies are known, they alone decide. If either is unknown, for
				// instance for a nested type whose owner is a type reference, the owners
				// themselves are compared with their own Equals.
				if ((assemblyReference1 != null) && (assemblyReference2 != null))
				{
					if (typeReference1.GenericArguments.Count != typeReference2.GenericArguments.Count)
						return false;
					else
						return assemblyReference1.Equals(assemblyReference2);
				}
				else
				{
					if (!typeReference1.Owner.Equals(typeReference2.Owner))
						return false;
					return true;
				}
			}
			else
				return false;
		}

		/// <summary>
		/// Orders by full name first, using string.CompareTo, which is culture-sensitive under the
		/// current culture; for example "System.Int32" sorts before "System.String". Ties are
		/// broken by owner, then name, then generic argument count.
		/// </summary>
		internal static int TypeReferenceCompareTo(ITypeReference typeReference1, ITypeReference typeReference2)
		{
			string fullName1 = GetFullName(typeReference1);
			string fullName2 = GetFullName(typeReference2);
			int result = fullName1.CompareTo(fullName2);
			if (result != 0)
				return result;
			ITypeReference type1 = typeReference1.Owner as ITypeReference;
			ITypeReference type2 = typeReference2.Owner as ITypeReference;
			if (type1 != null && type2 != null)
			{
				int resultOwner = type1.CompareTo(type2);
				if (resultOwner != 0) return resultOwner;
				int resultName = typeReference1.Name.CompareTo(typeReference2.Name);
				if (resultName != 0) return resultName;
				int resultGeneric = typeReference1.GenericArguments.Count.CompareTo(typeReference2.GenericArguments.Count);
				if (resultGeneric != 0) return resultGeneric;
				return 0;
			}
			// For top-level references, the owning assembly is taken directly or from the resolved
			// module's assembly.
			IAssemblyReference assembly1 = typeReference1.Owner as IAssemblyReference;
			if (assembly1 == null)
			{
				IModuleReference module1 = typeReference1.Owner as IModuleReference;
				if (module1 != null)
					assembly1 = module1.Resolve().Assembly;
			}
			IAssemblyReference assembly2 = typeReference2.Owner as IAssemblyReference;
			if (assembly2 == null)
			{
				IModuleReference module2 = typeReference2.Owner as IModuleReference;
				if (module2 != null)
					assembly2 = module2.Resolve().Assembly;
			}
			// The comparison throws when neither side yields an assembly, which happens for owners
			// that are neither assembly, module nor a pair of type references. If only one side
			// has an assembly, the assembly step is skipped and name and arity decide.
			if (assembly1 == null && assembly2 == null)
				throw new NotSupportedException();
			if (assembly1 != null && assembly2 != null)
			{
				int resultAssembly = assembly1.CompareTo(assembly2);
				if (resultAssembly != 0) return resultAssembly;
			}
			int resultName2 = typeReference1.Name.CompareTo(typeReference2.Name);
			if (resultName2 != 0) return resultName2;
			int resultGeneric2 = typeReference1.GenericArguments.Count.CompareTo(typeReference2.GenericArguments.Count);
			if (resultGeneric2 != 0) return resultGeneric2;
			return 0;
		}
		#endregion

		#region ResolveTypeReferences
		/// <summary>
		/// The set is created lazily because an inline initializer on a ThreadStatic field runs
		/// only once, which would leave the field null on every other thread. This way each thread
		/// gets its own set.
		/// </summary>
		private static HashSet<string> ProcessingTypeForwardFor
		{
			get
			{
				if (s_ProcessingTypeForwardFor == null)
					s_ProcessingTypeForwardFor = new HashSet<string>();
				return s_ProcessingTypeForwardFor;
			}
		}

		/// <summary>
		/// Holds the names of assemblies whose forwarders are being scanned on the current thread.
		/// </summary>
		[ThreadStatic]
		private static HashSet<string> s_ProcessingTypeForwardFor;

		/// <summary>
		/// Searches in order: the parent's nested types when the owner is a type, the owning
		/// assembly's modules, the owning module's types, forwarders in the owning assembly, and
		/// forwarders in every assembly of the current assembly manager. The first hit is returned.
		/// Null means nothing matched, or the first forward match did not resolve.
		/// </summary>
		internal static ITypeDeclaration ResolveTypeReference(ITypeReference typeReference)
		{
			string name = typeReference.Name;
			string ns = typeReference.Namespace;
			int genericCount = typeReference.GenericArguments.Count;
			ITypeReference parentTypeReference = typeReference.Owner as ITypeReference;
			if (parentTypeReference != null)
			{
				// Nested types are matched by name alone, without namespace or arity. If none
				// matches, the later steps find nothing for a type-owned reference, because its
				// owner is neither an assembly nor a module, so the result is null.
				ITypeDeclaration parentTypeDeclaration = parentTypeReference.Resolve();
				if (parentTypeDeclaration != null)
				{
					ITypeDeclarationCollection parentTypes = parentTypeDeclaration.NestedTypes;
					for (int index = 0; index < parentTypes.Count; index++)
					{
						ITypeDeclaration type = parentTypes[index];
						if (name == type.Name) return type;
					}
				}
			}
			IAssembly targetAssembly = null;
			IAssemblyReference assemblyReference = typeReference.Owner as IAssemblyReference;
			if (assemblyReference != null)
			{
				// Every module of the resolved assembly is scanned, not just the first.
				targetAssembly = assemblyReference.Resolve();
				if (targetAssembly != null)
					for (int index = 0; index < targetAssembly.Modules.Count; index++)
					{
						IModule module = targetAssembly.Modules[index];
						ITypeDeclarationCollection types = module.Types;
						for (int typeIndex = 0; typeIndex < types.Count; typeIndex++)
						{
							ITypeDeclaration type = types[typeIndex];
							// The arity check keeps, for example, List`1 and a non-generic List
							// apart. The module path below checks arity too.
							if (name == type.Name && ns == type.Namespace &&
								 genericCount == type.GenericArguments.Count)
							{
								return type;
							}
						}
					}
			}
			IModuleReference moduleReference = typeReference.Owner as IModuleReference;
			if (moduleReference != null)
			{
				IModule module = moduleReference.Resolve();
				if (module != null)
				{
					ITypeDeclarationCollection types = module.Types;
					for (int typeIndex = 0; typeIndex < types.Count; typeIndex++)
					{
						ITypeDeclaration type = types[typeIndex];
						if (name == type.Name && ns == type.Namespace && genericCount == type.GenericArguments.Count) return type;
					}
				}
			}
			if (targetAssembly != null) // Type may be forwarded by another assembly if this assembly's manifest points somewhere else
			{
				// Only the first forward match is used, and its Resolve result is returned as is,
				// even when that result is null.
				foreach (ITypeReference match in PossibleForwardMatches(typeReference, targetAssembly))
				{
					ITypeDeclaration type = match.Resolve();
					return type;
				}
			}
			// The reference's Context module leads to its assembly and from there to an assembly
			// manager, and all of that manager's assemblies are checked for a forwarder.
			IAssemblyReference currentContext = typeReference.Owner as IAssemblyReference;
			if (currentContext != null)
			{
				IModule localModule = currentContext.Context;
				IAssembly currentAssembly = localModule == null ? null : localModule.Assembly;
				IAssemblyManager manager = currentAssembly == null ? null : currentAssembly.AssemblyManager;
				if (manager != null)
					foreach (Assembly assembly in manager.Assemblies)
					{
						string assemblyName = assembly.Name;
						// An assembly already in the set is skipped. So when match.Resolve()
						// re-enters this method and reaches this loop again, it does not rescan an
						// assembly that an outer call on this thread is still scanning. The
						// finally block removes the name even on an early return or an exception.
						// Because the key is the name, two assemblies sharing a name are treated
						// as one here.
						if (!ProcessingTypeForwardFor.Contains(assemblyName))
							try
							{
								ProcessingTypeForwardFor.Add(assemblyName);
								foreach (ITypeReference match in PossibleForwardMatches(typeReference, assembly))
								{
									ITypeDeclaration type = match.Resolve();
									return type;
								}
							}
							finally
							{
								ProcessingTypeForwardFor.Remove(assemblyName);
							}
					}
			}
			return null;
		}

		/// <summary>
		/// A lazy iterator over the assembly's attributes. It yields the typeof argument of each
		/// one-argument System.Runtime.CompilerServices.TypeForwardedToAttribute whose type matches
		/// typeReference in name, namespace and generic argument count. Nothing is read until the
		/// caller starts iterating.
		/// </summary>
		private static IEnumerable PossibleForwardMatches(ITypeReference typeReference, IAssembly assembly)
		{
			foreach (ICustomAttribute assemblyAttribute in assembly.Attributes)
			{
				ITypeReference attrType = assemblyAttribute.Constructor.DeclaringType as ITypeReference;
				if (attrType != null && attrType.Name == "TypeForwardedToAttribute" && attrType.Namespace == "System.Runtime.CompilerServices"
					 && attrType.GenericArguments.Count == 0 && assemblyAttribute.Arguments.Count == 1)
				{
					ITypeOfExpression typeOfExpression = assemblyAttribute.Arguments[0] as ITypeOfExpression;
					if (typeOfExpression == null)
						continue;
					ITypeReference possibleForwardType = typeOfExpression.Type as ITypeReference;
					if (possibleForwardType != null && possibleForwardType.Name == typeReference.Name
						 && possibleForwardType.Namespace == typeReference.Namespace
						 && possibleForwardType.GenericArguments.Count == typeReference.GenericArguments.Count)
					{
						yield return possibleForwardType;
					}
				}
			}
		}

		/// <summary>
		/// Nested names are joined with "/" and top-level names as namespace-dot-name. For example,
		/// Inner nested in Outer in namespace N gives "N.Outer/Inner", taking the namespace from
		/// the outermost type. A top-level type with an empty namespace gives just its name.
		/// </summary>
		internal static string GetFullName(ITypeReference typeReference)
		{
			ITypeReference parentTypeReference = typeReference.Owner as ITypeReference;
			if (parentTypeReference != null)
				return GetFullName(parentTypeReference) + "/" + typeReference.Name;
			string @namespace = typeReference.Namespace;
			if (@namespace.Length == 0)
				return typeReference.Name;
			return @namespace + "." + typeReference.Name;
		}
		#endregion

		#region FieldReferenceEquals, FieldReferenceCompareTo

		/// <summary>
		/// Identical instances are equal at once. Otherwise the name, field type and declaring type
		/// must all be equal, with the string check done first.
		/// </summary>
		internal static bool FieldReferenceEquals(IFieldReference fieldReference1, IFieldReference fieldReference2)
		{
			if (object.ReferenceEquals(fieldReference1, fieldReference2))
				return true;
			if (fieldReference1.Name != fieldReference2.Name)
				return false;
			if (!fieldReference1.FieldType.Equals(fieldReference2.FieldType))
				return false;
			if (!fieldReference1.DeclaringType.Equals(fieldReference2.DeclaringType))
				return false;
			return true;
		}

		/// <summary>
		/// Orders by declaring type, then name, then field type, so the fields of one type sort
		/// together.
		/// </summary>
		internal static int FieldReferenceCompareTo(IFieldReference fieldReference1, IFieldReference fieldReference2)
		{
			int resultDeclaringType = fieldReference1.DeclaringType.CompareTo(fieldReference2.DeclaringType);
			if (resultDeclaringType != 0)
				return resultDeclaringType;
			int resultName = fieldReference1.Name.CompareTo(fieldReference2.Name);
			if (resultName != 0)
				return resultName;
			int resultFieldType = fieldReference1.FieldType.CompareTo(fieldReference2.FieldType);
			if (resultFieldType != 0)
				return resultFieldType;
			return 0;
		}
		#endregion

		#region MethodReferenceEquals, MethodReferenceCompareTo, MethodReferenceToString

		/// <summary>
		/// Identical instances are equal without reading any property. Otherwise the declaring type
		/// is checked before the rest of the reference.
		/// </summary>
		internal static bool MethodReferenceEquals(IMethodReference methodReference1, IMethodReference methodReference2)
		{
			if (!object.ReferenceEquals(methodReference1, methodReference2))
			{
				if (!methodReference1.DeclaringType.Equals(methodReference2.DeclaringType))
					return false;
				if (!MethodReferenceWithoutDeclaringTypeEquals(methodReference1, methodReference2))
					return false;
			}
			return true;
		}

		/// <summary>
		/// A generic method instance never equals a non-instance. Two instances match when they
		/// have the same number of generic arguments and equal GenericMethod definitions. Two
		/// non-instances must match on name, generic argument count and full signature.
		/// </summary>
		internal static bool MethodReferenceWithoutDeclaringTypeEquals(IMethodReference methodReference1, IMethodReference methodReference2)
		{
			IMethodReference genericMethod1 = methodReference1.GenericMethod;
			IMethodReference genericMethod2 = methodReference2.GenericMethod;
			if (genericMethod1 != null && genericMethod2 != null)
			{
				if (methodReference1.GenericArguments.Count != methodReference2.GenericArguments.Count)
					return false;
				if (!genericMethod1.Equals(genericMethod2))
					return false;
			}
			else if (genericMethod1 == null && genericMethod2 == null)
			{
				if (!methodReference1.Name.Equals(methodReference2.Name))
					return false;
				if (methodReference1.GenericArguments.Count != methodReference2.GenericArguments.Count)
					return false;
				if (!MethodSignatureEquals(methodReference1, methodReference2))
					return false;
			}
			else
				return false;
			return true;
		}

		/// <summary>
		/// Shared by method references and function pointer types. The calling convention, HasThis
		/// and ExplicitThis must match before any parameter is examined, and the return types are
		/// compared last.
		/// </summary>
		private static bool MethodSignatureEquals(IMethodSignature methodSignature1, IMethodSignature methodSignature2)
		{
			if (methodSignature1.CallingConvention != methodSignature2.CallingConvention)
				return false;
			if (methodSignature1.HasThis != methodSignature2.HasThis)
				return false;
			if (methodSignature1.ExplicitThis != methodSignature2.ExplicitThis)
				return false;
			IParameterDeclarationCollection parameters1 = methodSignature1.Parameters;
			IParameterDeclarationCollection parameters2 = methodSignature2.Parameters;
			if (parameters1.Count != parameters2.Count)
			{
				// With differing parameter counts, only two variable-argument signatures can still
				// match, and only their common prefix is compared. The loop stops early at a null
				// parameter type in the first list. For example, varargs signatures with 2 and 3
				// parameters compare indices 0 and 1 only, then their return types.
				if (methodSignature1.CallingConvention == MethodCallingConvention.VariableArguments &&
					 methodSignature2.CallingConvention == MethodCallingConvention.VariableArguments)
				{
					for (int index = 0; index < parameters1.Count; index++)
					{
						if (index >= parameters2.Count) break;
						if (parameters1[index].ParameterType == null) break;
						if (!parameters1[index].ParameterType.Equals(parameters2[index].ParameterType))
							return false;
					}
				}
				else
				{
					return false;
				}
			}
			else
			{
				// With equal counts, every position is compared, and a null parameter type matches
				// only another null.
				for (int index = 0; index < parameters1.Count; index++)
				{
					IType parameterType1 = parameters1[index].ParameterType;
					IType parameterType2 = parameters2[index].ParameterType;
					if (parameterType1 == null)
					{
						if (parameterType2 == null)
							continue;
						else
							return false;
					}
					if (!parameterType1.Equals(parameterType2))
						return false;
				}
			}
			if (!methodSignature1.ReturnType.Type.Equals(methodSignature2.ReturnType.Type))
				return false;
			return true;
		}

		/// <summary>
		/// Orders by declaring type, name, parameter count, each parameter type in turn, return
		/// type and finally generic argument count. The count comparison runs before the loop, so
		/// the loop indexes only within both lists.
		/// </summary>
		internal static int MethodReferenceCompareTo(IMethodReference methodReference1, IMethodReference methodReference2)
		{
			int resultDeclaringType = methodReference1.DeclaringType.CompareTo(methodReference2.DeclaringType);
			if (resultDeclaringType != 0)
				return resultDeclaringType;
			int resultName = methodReference1.Name.CompareTo(methodReference2.Name);
			if (resultName != 0)
				return resultName;
			int resultParametersCount = methodReference1.Parameters.Count.CompareTo(methodReference2.Parameters.Count);
			if (resultParametersCount != 0)
				return resultParametersCount;
			for (int index = 0; index < methodReference1.Parameters.Count; index++)
			{
				int resultParameter = methodReference1.Parameters[index].ParameterType.CompareTo(methodReference2.Parameters[index].ParameterType);
				if (resultParameter != 0)
					return resultParameter;
			}
			int resultReturnType = methodReference1.ReturnType.Type.CompareTo(methodReference2.ReturnType.Type);
			if (resultReturnType != 0)
				return resultReturnType;
			int resultGenericParameterCount = methodReference1.GenericArguments.Count.CompareTo(methodReference2.GenericArguments.Count);
			if (resultGenericParameterCount != 0)
				return resultGenericParameterCount;
			return 0;
		}

		/// <summary>
		/// Produces text such as "C.M&lt;T1, T2&gt;(P1, P2, ...) : R", where a null generic
		/// argument prints as "?" and "..." marks the variable-argument calling convention. The
		/// declaring type is prepended once the writer's text is complete.
		/// </summary>
		internal static string MethodReferenceToString(IMethodReference methodReference)
		{
			using (StringWriter stringWriter = new StringWriter(CultureInfo.InvariantCulture))
			{
				stringWriter.Write(methodReference.Name);
				ITypeCollection genericArguments = methodReference.GenericArguments;
				if (genericArguments.Count != 0)
				{
					stringWriter.Write("<");
					for (int index = 0; index < genericArguments.Count; index++)
					{
						if (index != 0) stringWriter.Write(", ");
						IType t = genericArguments[index];
						if (t != null)
							stringWriter.Write(genericArguments[index].ToString());
						else
							stringWriter.Write("?");
					}
					stringWriter.Write(">");
				}
				stringWriter.Write("(");
				IParameterDeclarationCollection parameters = methodReference.Parameters;
				for (int index = 0; index < parameters.Count; index++)
				{
					if (index != 0) stringWriter.Write(", ");
					stringWriter.Write(parameters[index].ParameterType.ToString());
				}
				if (methodReference.CallingConvention == MethodCallingConvention.VariableArguments)
				{
					// The comma is written only when fixed parameters come before the ellipsis, so
					// a method with none prints as "M(...)".
					if (methodReference.Parameters.Count > 0) stringWriter.Write(", ");
					stringWriter.Write("...");
				}
				stringWriter.Write(")");
				stringWriter.Write(" : ");
				// TextWriter.Write(object) writes the return type's ToString text, and writes
				// nothing when it is null.
				stringWriter.Write(methodReference.ReturnType.Type);
				return methodReference.DeclaringType.ToString() + "." + stringWriter.ToString();
			}
		}
		#endregion

		#region EventReferenceEquals, EventReferenceCompareTo

		/// <summary>
		/// There is no identity shortcut here: the name, event type and declaring type must all be
		/// equal.
		/// </summary>
		internal static bool EventReferenceEquals(IEventReference eventReference1, IEventReference eventReference2)
		{
			if (!eventReference1.Name.Equals(eventReference2.Name))
				return false;
			if (!eventReference1.EventType.Equals(eventReference2.EventType))
				return false;
			if (!eventReference1.DeclaringType.Equals(eventReference2.DeclaringType))
				return false;
			return true;
		}

		internal static int EventReferenceCompareTo(IEventReference eventReference1, IEventReference eventReference2)
		{
			// Orders by declaring type, then name, then event type.
			int resultDeclaringType = eventReference1.DeclaringType.CompareTo(eventReference2.DeclaringType);
			if (resultDeclaringType != 0)
				return resultDeclaringType;
			int resultName = eventReference1.Name.CompareTo(eventReference2.Name);
			if (resultName != 0)
				return resultName;
			int resultEventType = eventReference1.EventType.CompareTo(eventReference2.EventType);
			if (resultEventType != 0)
				return resultEventType;
			return 0;
		}
		#endregion

		#region PropertyReferenceEquals, PropertyReferenceCompareTo

		/// <summary>
		/// Indexer parameters take part in the comparison. A matching name and type are not enough
		/// unless the parameter lists have equal length and equal types at each position. The
		/// declaring type is checked last.
		/// </summary>
		internal static bool PropertyReferenceEquals(IPropertyReference propertyReference1, IPropertyReference propertyReference2)
		{
			if (!propertyReference1.Name.Equals(propertyReference2.Name))
				return false;
			if (!propertyReference1.PropertyType.Equals(propertyReference2.PropertyType))
				return false;
			IParameterDeclarationCollection parameters1 = propertyReference1.Parameters;
			IParameterDeclarationCollection parameters2 = propertyReference2.Parameters;
			if (parameters1.Count != parameters2.Count)
				return false;
			for (int index = 0; index < parameters1.Count; index++)
			{
				if (!parameters1[index].ParameterType.Equals(parameters2[index].ParameterType))
					return false;
			}
			if (!propertyReference1.DeclaringType.Equals(propertyReference2.DeclaringType))
				return false;
			return true;
		}

		/// <summary>
		/// Orders by declaring type, name and property type. Parameter lists are not used, so two
		/// properties that differ only in parameters compare as 0.
		/// </summary>
		internal static int PropertyReferenceCompareTo(IPropertyReference propertyReference1, IPropertyReference propertyReference2)
		{
			int resultDeclaringType = propertyReference1.DeclaringType.CompareTo(propertyReference2.DeclaringType);
			if (resultDeclaringType != 0)
				return resultDeclaringType;
			int resultName = propertyReference1.Name.CompareTo(propertyReference2.Name);
			if (resultName != 0)
				return resultName;
			int resultPropertyType = propertyReference1.PropertyType.CompareTo(propertyReference2.PropertyType);
			if (resultPropertyType != 0)
				return resultPropertyType;
			return 0;
		}

		#endregion

		#region AssemblyReferenceEquals, AssemblyReferenceCompareTo, AssemblyReferenceToString

		/// <summary>
		/// Requires a non-null name, plus name, version and culture that are equal under ==. A null
		/// name gives false even for the same instance. Public key tokens match when both are null,
		/// or when both are non-null with equal length and equal bytes; a null token against an
		/// empty array is unequal.
		/// </summary>
		internal static bool AssemblyReferenceEquals(IAssemblyReference assemblyReference1, IAssemblyReference assemblyReference2)
		{
			if (assemblyReference1.Name != null &&
				assemblyReference1.Name == assemblyReference2.Name &&
				assemblyReference1.Version == assemblyReference2.Version &&
				assemblyReference1.Culture == assemblyReference2.Culture)
			{
				byte[] publicKey1 = assemblyReference1.PublicKeyToken;
				byte[] publicKey2 = assemblyReference2.PublicKeyToken;
				if (publicKey1 == null &&
					publicKey2 == null) return true;
				if (publicKey1 != null &&
					publicKey2 != null &&
					publicKey1.Length == publicKey2.Length)
				{
					for (int index = 0; index < publicKey1.Length; index++)
					{
						if (publicKey1[index] != publicKey2[index])
							return false;
					}
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Orders by name, then version, then culture with null and empty treated alike, then
		/// public key token. A missing token, meaning null or empty, sorts before a present one.
		/// </summary>
		internal static int AssemblyReferenceCompareTo(IAssemblyReference assemblyReference1, IAssemblyReference assemblyReference2)
		{
			int resultName = assemblyReference1.Name.CompareTo(assemblyReference2.Name);
			if (resultName != 0)
				return resultName;
			int resultVersion = assemblyReference1.Version.CompareTo(assemblyReference2.Version);
			if (resultVersion != 0)
				return resultVersion;
			int resultCulture = (assemblyReference1.Culture == null || assemblyReference1.Culture.Length == 0 ? (string)"" : assemblyReference1.Culture).CompareTo(assemblyReference2.Culture == null || assemblyReference2.Culture.Length == 0 ? (string)"" : assemblyReference2.Culture);
			if (resultCulture != 0)
				return resultCulture;
			byte[] publicKey1 = assemblyReference1.PublicKeyToken;
			byte[] publicKey2 = assemblyReference2.PublicKeyToken;
			bool publicKey1Missing = publicKey1 == null || publicKey1.Length == 0;
			bool publicKey2Missing = publicKey2 == null || publicKey2.Length == 0;
			if (publicKey1Missing && publicKey2Missing)
				return 0;
			if (publicKey1Missing && !publicKey2Missing)
				return -1;
			if (!publicKey1Missing && publicKey2Missing)
				return 1;
			// Tokens of equal length are compared byte by byte as unsigned values, so 0x7f sorts
			// before 0x80. Tokens of different lengths are compared through their hex text with
			// culture-sensitive CompareTo. For example, {0x0a} gives "0a" and {0x0a, 0x00} gives
			// "0a00", so the shorter one sorts first.
			if (publicKey1.Length == publicKey2.Length)
			{
				for (int index = 0; index < publicKey1.Length; index++)
				{
					if (publicKey1[index] != publicKey2[index])
					{
						if (publicKey1[index] < publicKey2[index])
							return -1;
						return 1;
					}
				}
			}
			else
			{
				int resultPublicKeyToken = PublicKeyTokenToString(assemblyReference1.PublicKeyToken).CompareTo(PublicKeyTokenToString(assemblyReference2.PublicKeyToken));
				if (resultPublicKeyToken != 0)
					return resultPublicKeyToken;
			}
			return 0;
		}

		internal static string AssemblyReferenceToString(IAssemblyReference value)
		{
			return
				value.Name + ", " +
				"Version=" + value.Version.ToString() + ", " +
				"Culture=" + (value.Culture == null || value.Culture.Length == 0 ? "neutral" : value.Culture) + ", " +
				"PublicKeyToken=" + PublicKeyTokenToString(value.PublicKeyToken) +
				(value.Retargetable ? ", " + "Retargetable=" + "Yes" : string.Empty);
		}

		/// <summary>
		/// Writes each byte as two lowercase hex digits in invariant culture, so {0xab, 0x01}
		/// becomes "ab01". A null or empty array gives the literal "null".
		/// </summary>
		private static string PublicKeyTokenToString(byte[] value)
		{
			if (value != null && value.Length > 0)
			{
				string[] digits = new string[value.Length];
				for (int index = 0; index < value.Length; index++)
				{
					digits[index] = value[index].ToString("x2", CultureInfo.InvariantCulture);
				}
				return string.Concat(digits);
			}
			return "null";
		}
		#endregion

		#region ArrayTypeCompareTo, ArrayTypeToString

		/// <summary>
		/// Arrays with fewer dimensions sort first. At equal rank, each dimension's lower bound and
		/// then upper bound decides, and only then the element type. For example, bounds (0,4) sort
		/// before (0,9) whatever the element types are.
		/// </summary>
		internal static int ArrayTypeCompareTo(IArrayType arrayType1, IArrayType arrayType2)
		{
			int rank = arrayType1.Dimensions.Count;
			if (rank < arrayType2.Dimensions.Count)
				return -1;
			if (rank > arrayType2.Dimensions.Count)
				return +1;
			for (int index = 0; index < rank; index++)
			{
				if (arrayType1.Dimensions[index].LowerBound < arrayType2.Dimensions[index].LowerBound)
					return -1;
				if (arrayType1.Dimensions[index].LowerBound > arrayType2.Dimensions[index].LowerBound)
					return +1;
				if (arrayType1.Dimensions[index].UpperBound < arrayType2.Dimensions[index].UpperBound)
					return -1;
				if (arrayType1.Dimensions[index].UpperBound > arrayType2.Dimensions[index].UpperBound)
					return +1;
			}
			return arrayType1.ElementType.CompareTo(arrayType2.ElementType);
		}

		/// <summary>
		/// Writes the element type, then one slot per dimension separated by ", ". A dimension with
		/// bounds (0,-1) or (-1,-1) prints as empty, so a one-dimensional array of that kind is
		/// "T[]" and a two-dimensional one is "T[, ]". Any other dimension prints as
		/// "lower...upper", leaving out a bound equal to -1: (1,5) gives "1...5", (0,3) gives
		/// "0...3" and (5,-1) gives "5...".
		/// </summary>
		internal static string ArrayTypeToString(IArrayType arrayType)
		{
			using (StringWriter stringWriter = new StringWriter(CultureInfo.InvariantCulture))
			{
				stringWriter.Write(arrayType.ElementType.ToString());
				stringWriter.Write("[");
				IArrayDimensionCollection dimensions = arrayType.Dimensions;
				for (int index = 0; index < dimensions.Count; index++)
				{
					if (index != 0) stringWriter.Write(", ");
					if ((dimensions[index].LowerBound != 0 || dimensions[index].UpperBound != -1) &&
						(dimensions[index].LowerBound != -1 || dimensions[index].UpperBound != -1))
					{
						stringWriter.Write(dimensions[index].LowerBound != -1 ? dimensions[index].LowerBound.ToString(CultureInfo.InvariantCulture) : "");
						stringWriter.Write("...");
						stringWriter.Write(dimensions[index].UpperBound != -1 ? dimensions[index].UpperBound.ToString(CultureInfo.InvariantCulture) : "");
					}
				}
				stringWriter.Write("]");
				return stringWriter.ToString();
			}
		}
		#endregion
	}
}

/*
 * Implements structural equality, ordering and display strings for the code model's type, member
 * and assembly references, as static helpers that the model classes' Equals, CompareTo and
 * ToString overrides call into. TypeEquals dispatches on the kind of type and compares only two
 * values of the same kind, with generic arguments as the exception: they can be resolved and
 * compared against the other side. Many comparisons recurse through the operands' own Equals and
 * CompareTo, which can lead back into these helpers for nested types, element types and owners.
 * ResolveTypeReference maps a reference to its declaration by searching nested types, assembly
 * modules, a single module, and finally type-forwarding attributes.
 */
using System;
using System.Globalization;
using System.IO;

namespace Reflector.CodeModel.Assembly
{
	/// <summary>
	/// Stateless holder of static comparison helpers; the public constructor creates an instance
	/// that has nothing to use.
	/// </summary>
	internal class Equality
	{
		public Equality()
		{
		}

		/// <summary>
		/// Returns true only when both values are the same kind of type and that kind's parts
		/// match; two different kinds, such as an array and a pointer, fall through to false unless
		/// one side is a generic argument.
		/// </summary>
		internal static bool TypeEquals(IType type1, IType type2)
		{
			ITypeReference typeReference1 = type1 as ITypeReference;
			ITypeReference typeReference2 = type2 as ITypeReference;
			if (typeReference1 != null && typeReference2 != null)
			{
				return TypeReferenceEquals(typeReference1, typeReference2);
			}
			
			IArrayType arrayType1 = type1 as IArrayType;
			IArrayType arrayType2 = type2 as IArrayType;
			if (arrayType1 != null && arrayType2 != null)
			{
				// Arrays are equal when the element types are equal, the ranks match and every
				// dimension has the same lower and upper bound.
				if (!arrayType1.ElementType.Equals(arrayType2.ElementType))
				{
					return false;
				}
				
				int count = arrayType1.Dimensions.Count;
				if (count != arrayType2.Dimensions.Count)
				{
					return false;
				}
				
				for (int index = 0; index < count; index++)
				{
					if (arrayType1.Dimensions[index].LowerBound != arrayType2.Dimensions[index].LowerBound)
					{
						return false;
					}
					
					// Upper bounds must match exactly, like the lower bounds.
					if (arrayType1.Dimensions[index].UpperBound != arrayType2.Dimensions[index].UpperBound)
					{
						return false;
					}
				}
				
				return true;
			}

			// Pointer and by-reference types compare only their element types, so int* equals int*
			// no matter which objects represent them.
			IPointerType pointerType1 = type1 as IPointerType;
			IPointerType pointerType2 = type2 as IPointerType;
			if (pointerType1 != null && pointerType2 != null)
			{
				return pointerType1.ElementType.Equals(pointerType2.ElementType);
			}

			IReferenceType referenceType1 = type1 as IReferenceType;
			IReferenceType referenceType2 = type2 as IReferenceType;
			if (referenceType1 != null && referenceType2 != null)
			{
				return referenceType1.ElementType.Equals(referenceType2.ElementType);
			}

			// Modified types also need the same modifier type, so the same element type with
			// different modifiers is unequal.
			IOptionalModifier optionalModifier1 = type1 as IOptionalModifier;
			IOptionalModifier optionalModifier2 = type2 as IOptionalModifier;
			if (optionalModifier1 != null && optionalModifier2 != null)
			{
				return optionalModifier1.ElementType.Equals(optionalModifier2.ElementType) && optionalModifier1.Modifier.Equals(optionalModifier2.Modifier);
			}

			IRequiredModifier requiredModifier1 = type1 as IRequiredModifier;
			IRequiredModifier requiredModifier2 = type2 as IRequiredModifier;
			if (requiredModifier1 != null && requiredModifier2 != null)
			{
				return requiredModifier1.ElementType.Equals(requiredModifier2.ElementType) && requiredModifier1.Modifier.Equals(requiredModifier2.Modifier);
			}

			IFunctionPointer functionPointer1 = type1 as IFunctionPointer;
			IFunctionPointer functionPointer2 = type2 as IFunctionPointer;
			// Function pointers compare by calling convention, this-flags, parameter types and
			// return type, with no name involved.
			if (functionPointer1 != null && functionPointer2 != null)
			{
				return MethodSignatureEquals(functionPointer1, functionPointer2);
			}

			IGenericParameter genericParameter1 = type1 as IGenericParameter;
			IGenericParameter genericParameter2 = type2 as IGenericParameter;
			if (genericParameter1 != null && genericParameter2 != null)
			{
				// Generic parameters compare by position, then name, then owner, in that order.
				if (genericParameter1.Position != genericParameter2.Position)
				{
					return false;
				}

				if (genericParameter1.Name != genericParameter2.Name)
				{
					return false;
				}

				// Generic parameters declared by different owners are not equal.
				if (!genericParameter1.Owner.Equals(genericParameter2.Owner))
				{
					return false;
				}

				return true;
			}

			IGenericArgument genericArgument1 = type1 as IGenericArgument;
			IGenericArgument genericArgument2 = type2 as IGenericArgument;
			if (genericArgument1 != null && genericArgument2 != null)
			{
				// With equal positions, the result is true when either owner is not a method
				// reference, or either owner is a generic method instance, or either owner is not
				// a type reference; it is false only when both owners are method references with
				// no generic method.
				if (genericArgument1.Position == genericArgument2.Position)
				{
					bool cond1a, cond1b;
					IMethodReference ownerMethod1a = genericArgument1.Owner as IMethodReference;
					IMethodReference ownerMethod1b = genericArgument2.Owner as IMethodReference;
					cond1a = ownerMethod1a == null || ownerMethod1a.GenericMethod != null;
					cond1b = ownerMethod1b == null || ownerMethod1b.GenericMethod != null;
					bool cond1 = cond1a || cond1b;

					ITypeReference ownerType1a = genericArgument1.Owner as ITypeReference;
					ITypeReference ownerType1b = genericArgument2.Owner as ITypeReference;
					bool cond2 = ownerType1a == null || ownerType1b == null;

					if (cond1 || cond2)
					{
						return true;
					}
				}
				else
				{
					// With different positions, both arguments are resolved and their resolved
					// types are compared; if either resolves to null the result is false.
					IType resolvedType1 = genericArgument1.Resolve();
					IType resolvedType2 = genericArgument2.Resolve();
					if (resolvedType1 != null && resolvedType2 != null)
					{
						return TypeEquals(resolvedType1, resolvedType2);
					}
				}

				return false;
			}
			else if (genericArgument1 != null)
			{
				IMethodReference ownerMethod1 = genericArgument1.Owner as IMethodReference;
				if (ownerMethod1 != null && ownerMethod1.GenericMethod == null)
				{
					return false;
				}

				IType resolvedType1 = genericArgument1.Resolve();
				if (resolvedType1 != null)
				{
					return TypeEquals(resolvedType1, type2);
				}
			}
			else if (genericArgument2 != null)
			{
				IMethodReference ownerMethod2 = genericArgument2.Owner as IMethodReference;
				if (ownerMethod2 != null && ownerMethod2.GenericMethod == null)
				{
					return false;
				}

				IType resolvedType2 = genericArgument2.Resolve();
				if (resolvedType2 != null)
				{
					return TypeEquals(type1, resolvedType2);
				}
			}

			return false;
		}

		/// <summary>
		/// Two references are equal when both are generic instances with equal generic types and
		/// equal arguments, or both are plain references with the same name, namespace, argument
		/// count and owning assembly or owner; a plain reference never equals a generic instance.
		/// </summary>
		internal static bool TypeReferenceEquals(ITypeReference typeReference1, ITypeReference typeReference2)
		{
			// Identical objects short-cut to true before any property is read.
			if (typeReference1 == typeReference2)
			{
				return true;
			}
			
			IType genericType1 = typeReference1.GenericType;
			IType genericType2 = typeReference2.GenericType;
			if (genericType1 != null && genericType2 != null)
			{
				if (!genericType1.Equals(genericType2))
				{
					return false;
				}

				if (typeReference1.GenericArguments.Count != typeReference2.GenericArguments.Count)
				{
					return false;
				}

				for (int index = 0; index < typeReference1.GenericArguments.Count; index++)
				{
					IType genericArgument1 = typeReference1.GenericArguments[index];
					IType genericArgument2 = typeReference2.GenericArguments[index];
					// A null argument on either side makes the instances unequal, even when both
					// are null at the same position.
					if (genericArgument1 == null || genericArgument2 == null || !genericArgument1.Equals(genericArgument2))
					{
						return false;
					}
				}

				return true;
			}
			else if (genericType1 == null && genericType2 == null)
			{
				if (typeReference1.Name != typeReference2.Name)
				{
					return false;
				}

				if (typeReference1.Namespace != typeReference2.Namespace)
				{
					return false;
				}

				if (typeReference1.GenericArguments.Count != typeReference2.GenericArguments.Count)
				{
					return false;
				}

				// A module-owned reference is lifted to its module's assembly, so a reference
				// through the module and one through the assembly can match; if the module does
				// not resolve, the assembly stays null.
				IAssemblyReference ownerAssembly1 = typeReference1.Owner as IAssemblyReference;
				if (ownerAssembly1 == null)
				{
					IModuleReference ownerModule1 = typeReference1.Owner as IModuleReference;
					if (ownerModule1 != null)
					{
						IModule module1 = ownerModule1.Resolve();
						if (module1 != null)
						{
							ownerAssembly1 = module1.Assembly;
						}
					}
				}

				IAssemblyReference ownerAssembly2 = typeReference2.Owner as IAssemblyReference;
				if (ownerAssembly2 == null)
				{
					IModuleReference ownerModule2 = typeReference2.Owner as IModuleReference;
					if (ownerModule2 != null)
					{
						IModule module2 = ownerModule2.Resolve();
						if (module2 != null)
						{
							ownerAssembly2 = module2.Assembly;
						}
					}
				}

				// When both owning assemblies are known, they decide the result and the owner
				// objects are not compared.
				if (ownerAssembly1 != null && ownerAssembly2 != null)
				{
					if (typeReference1.GenericArguments.Count != typeReference2.GenericArguments.Count)
					{
						return false;
					}

					return ownerAssembly1.Equals(ownerAssembly2);
				}
				else
				{
					// Otherwise, for example with nested types owned by type references, the
					// owners themselves must be equal, which recurses through their Equals.
					if (!typeReference1.Owner.Equals(typeReference2.Owner))
					{
						return false;
					}

					return true;
				}
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Orders references by full name first, then by declaring type for nested types, or by
		/// owning assembly for top-level ones, then by name and by generic argument count.
		/// </summary>
		internal static int TypeReferenceCompareTo(ITypeReference typeReference1, ITypeReference typeReference2)
		{
			string fullName1 = GetFullName(typeReference1);
			string fullName2 = GetFullName(typeReference2);

			// For example, "N.A" sorts before "N.B", and "N.Outer+Inner" is compared as a whole
			// string before any owner is looked at.
			int result = fullName1.CompareTo(fullName2);
			if (result != 0)
			{
				return result;
			}

			// Two nested references with equal full names are ordered by their declaring types,
			// which recurses through those types' CompareTo.
			ITypeReference ownerType1 = typeReference1.Owner as ITypeReference;
			ITypeReference ownerType2 = typeReference2.Owner as ITypeReference;
			if (ownerType1 != null && ownerType2 != null)
			{
				result = ownerType1.CompareTo(ownerType2);
				if (result != 0)
				{
					return result;
				}

				result = typeReference1.Name.CompareTo(typeReference2.Name);
				if (result != 0)
				{
					return result;
				}
                
				result = typeReference1.GenericArguments.Count.CompareTo(typeReference2.GenericArguments.Count);
				if (result != 0)
				{
					return result;
				}

				return 0;
			}

			// Unlike the equality check, the module is resolved here without testing the result
			// for null before its Assembly is read.
			IAssemblyReference ownerAssembly1 = typeReference1.Owner as IAssemblyReference;
			if (ownerAssembly1 == null)
			{
				IModuleReference ownerModule1 = typeReference1.Owner as IModuleReference;
				if (ownerModule1 != null)
				{
					ownerAssembly1 = ownerModule1.Resolve().Assembly;
				}
			}

			IAssemblyReference ownerAssembly2 = typeReference2.Owner as IAssemblyReference;
			if (ownerAssembly2 == null)
			{
				IModuleReference ownerModule2 = typeReference2.Owner as IModuleReference;
				if (ownerModule2 != null)
				{
					ownerAssembly2 = ownerModule2.Resolve().Assembly;
				}
			}

			// If only one side has an assembly, no assembly comparison takes place and name and
			// argument count decide the order.
			if (ownerAssembly1 != null || ownerAssembly2 != null)
			{
				if (ownerAssembly1 != null && ownerAssembly2 != null)
				{
					result = ownerAssembly1.CompareTo(ownerAssembly2);
					if (result != 0)
					{
						return result;
					}
				}
				
				result = typeReference1.Name.CompareTo(typeReference2.Name);
				if (result != 0)
				{
					return result;
				}
                
				result = typeReference1.GenericArguments.Count.CompareTo(typeReference2.GenericArguments.Count);
				if (result != 0)
				{
					return result;
				}

				return 0;
			}

			// A reference whose owner is none of a type, assembly or module reference cannot be
			// ordered.
			throw new NotSupportedException();
		}

		/// <summary>
		/// Finds the declaration a reference names, trying in order the declaring type's nested
		/// types, the modules of the owning assembly, the owning module, and then the assembly's
		/// type-forwarding attributes; returns null when nothing matches.
		/// </summary>
		internal static ITypeDeclaration ResolveTypeReference(ITypeReference typeReference)
		{
			string typeName = typeReference.Name;
			string typeNamespace = typeReference.Namespace;
			int typeArgumentCount = typeReference.GenericArguments.Count;
            
			// Nested types are matched by name alone, so namespace and generic argument count play
			// no part here, and the first match is returned.
			ITypeReference declaringTypeReference = typeReference.Owner as ITypeReference;
			if (declaringTypeReference != null)
			{
				ITypeDeclaration declaringType = declaringTypeReference.Resolve();
				if (declaringType != null)
				{
					ITypeDeclarationCollection types = declaringType.NestedTypes;
					for (int index = 0; index < types.Count; index++)
					{
						ITypeDeclaration type = types[index];
						if (typeName == type.Name)
						{
							return type;
						}
					}
				}
			}

			// The resolved assembly is kept beyond its search so the forwarding step below can
			// read its attributes; it stays null for module-owned or nested references.
			IAssembly ownerAssembly = null;
			IAssemblyReference ownerAssemblyReference = typeReference.Owner as IAssemblyReference;
			if (ownerAssemblyReference != null)
			{
				ownerAssembly = ownerAssemblyReference.Resolve();               
				if (ownerAssembly != null)
				{
					for (int moduleIndex = 0; moduleIndex < ownerAssembly.Modules.Count; moduleIndex++)
					{
						IModule module = ownerAssembly.Modules[moduleIndex];
						ITypeDeclarationCollection types = module.Types;
						for (int typeIndex = 0; typeIndex < types.Count; typeIndex++)
						{
							ITypeDeclaration type = types[typeIndex];
							if (typeName == type.Name && typeNamespace == type.Namespace && typeArgumentCount == type.GenericArguments.Count)
							{
								return type;
							}
						}
					}
				}
			}

			IModuleReference ownerModuleReference = typeReference.Owner as IModuleReference;
			if (ownerModuleReference != null)
			{
				IModule module = ownerModuleReference.Resolve();
				if (module != null)
				{
					ITypeDeclarationCollection types = module.Types;
					for (int typeIndex = 0; typeIndex < types.Count; typeIndex++)
					{
						ITypeDeclaration type = types[typeIndex];
						// Like the assembly search above, the module search checks the generic
						// argument count.
						if (typeName == type.Name && typeNamespace == type.Namespace && typeArgumentCount == type.GenericArguments.Count)
						{
							return type;
						}
					}
				}
			}
			
			// A forwarder counts only when it is
			// System.Runtime.CompilerServices.TypeForwardedToAttribute with one typeof argument
			// naming a non-generic type whose name and namespace equal the reference's; that
			// target is then resolved in turn.
			if (ownerAssembly != null)
			{
				foreach (ICustomAttribute attribute in ownerAssembly.Attributes)
				{
					ITypeReference attributeType = attribute.Constructor.DeclaringType as ITypeReference;
					if (attributeType != null && attributeType.Name == "TypeForwardedToAttribute" && attributeType.Namespace == "System.Runtime.CompilerServices" && attributeType.GenericArguments.Count == 0 && attribute.Arguments.Count == 1)
					{
						ITypeOfExpression typeOf = attribute.Arguments[0] as ITypeOfExpression;
						if (typeOf != null)
						{
							ITypeReference referenceType = typeOf.Type as ITypeReference;
							if (referenceType != null && referenceType.Name == typeReference.Name && referenceType.Namespace == typeReference.Namespace && referenceType.GenericArguments.Count == 0)
							{
								return referenceType.Resolve();
							}
						}
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Builds the dotted name, using '+' between a nested type and its declaring type, and
		/// reading the namespace only from the outermost type. For example, Inner nested in Outer
		/// in namespace N gives "N.Outer+Inner", and a type with an empty namespace gives its bare
		/// name.
		/// </summary>
		internal static string GetFullName(ITypeReference typeReference)
		{
			ITypeReference declaringTypeReference = typeReference.Owner as ITypeReference;
			if (declaringTypeReference != null)
			{
				return GetFullName(declaringTypeReference) + '+' + typeReference.Name;
			}

			string typeNamespace = typeReference.Namespace;
			if (typeNamespace.Length == 0)
			{
				return typeReference.Name;
			}

			return typeNamespace + '.' + typeReference.Name;
		}

		/// <summary>
		/// Fields are equal when name, field type and declaring type all match, checked in that
		/// order, after a short-cut for the same object.
		/// </summary>
		internal static bool FieldReferenceEquals(IFieldReference fieldReference1, IFieldReference fieldReference2)
		{
			if (fieldReference1 == fieldReference2)
			{
				return true;
			}
			
			if (fieldReference1.Name != fieldReference2.Name)
			{
				return false;
			}

			if (!fieldReference1.FieldType.Equals(fieldReference2.FieldType))
			{
				return false;
			}

			if (!fieldReference1.DeclaringType.Equals(fieldReference2.DeclaringType))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Orders fields by declaring type, then name, then field type; the first nonzero result
		/// wins.
		/// </summary>
		internal static int FieldReferenceCompareTo(IFieldReference fieldReference1, IFieldReference fieldReference2)
		{
			int result = fieldReference1.DeclaringType.CompareTo(fieldReference2.DeclaringType);
			if (result != 0)
			{
				return result;
			}
			
			result = fieldReference1.Name.CompareTo(fieldReference2.Name);
			if (result != 0)
			{
				return result;
			}

			result = fieldReference1.FieldType.CompareTo(fieldReference2.FieldType);
			if (result != 0)
			{
				return result;
			}

			return 0;
		}

		/// <summary>
		/// Identical objects are equal at once; otherwise the declaring types must match before the
		/// remaining parts are compared.
		/// </summary>
		internal static bool MethodReferenceEquals(IMethodReference methodReference1, IMethodReference methodReference2)
		{
			if (methodReference1 != methodReference2)
			{
				if (!methodReference1.DeclaringType.Equals(methodReference2.DeclaringType))
				{
					return false;
				}

				if (!MethodReferenceWithoutDeclaringTypeEquals(methodReference1, methodReference2))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Compares everything about two methods except their declaring types, so it also suits
		/// methods seen through different declaring types.
		/// </summary>
		internal static bool MethodReferenceWithoutDeclaringTypeEquals(IMethodReference methodReference1, IMethodReference methodReference2)
		{
			IMethodReference genericMethod1 = methodReference1.GenericMethod;
			IMethodReference genericMethod2 = methodReference2.GenericMethod;
			// Two generic method instances are equal when they have the same number of generic
			// arguments and instantiate equal generic methods.
			if (genericMethod1 != null && genericMethod2 != null)
			{
				if (methodReference1.GenericArguments.Count != methodReference2.GenericArguments.Count)
				{
					return false;
				}

				if (!genericMethod1.Equals(genericMethod2))
				{
					return false;
				}

				return true;
			}
			else if (genericMethod1 == null && genericMethod2 == null)
			{
  				if (!methodReference1.Name.Equals(methodReference2.Name))
				{
					return false;
				}

				if (methodReference1.GenericArguments.Count != methodReference2.GenericArguments.Count)
				{
					return false;
				}
    
				if (!MethodSignatureEquals(methodReference1, methodReference2))
				{
					return false;
				}

				return true;
			}

			return false;
		}

		/// <summary>
		/// Compares calling convention, the two this-flags, parameter types and return type;
		/// parameter names play no part.
		/// </summary>
		private static bool MethodSignatureEquals(IMethodSignature methodSignature1, IMethodSignature methodSignature2)
		{
			if (methodSignature1.CallingConvention != methodSignature2.CallingConvention)
			{
				return false;
			}

			if (methodSignature1.HasThis != methodSignature2.HasThis || methodSignature1.ExplicitThis != methodSignature2.ExplicitThis)
			{
				return false;
			}
			
			IParameterDeclarationCollection parameters1 = methodSignature1.Parameters;
			IParameterDeclarationCollection parameters2 = methodSignature2.Parameters;
			// Different parameter counts can still be equal only when both signatures use variable
			// arguments; then just the common prefix is compared. For example, (int, string, ...)
			// and (int, ...) compare index 0 only.
			if (parameters1.Count != parameters2.Count)
			{
				if (methodSignature1.CallingConvention == MethodCallingConvention.VariableArguments && methodSignature2.CallingConvention == MethodCallingConvention.VariableArguments)
				{
					for (int index = 0; index < parameters1.Count && index < parameters2.Count; index++)
					{
						// A null parameter type on the first side ends the prefix comparison
						// early, leaving only the return type to decide.
						if (parameters1[index].ParameterType == null)
						{
							break;
						}

						if (!parameters1[index].ParameterType.Equals(parameters2[index].ParameterType))
						{
							return false;
						}
					}
				}
				else
				{
					return false;
				}
			}
			else
			{
				// With equal counts, a null parameter type matches only a null at the same
				// position.
				for (int index = 0; index < parameters1.Count; index++)
				{
					IType type1 = parameters1[index].ParameterType;
					IType type2 = parameters2[index].ParameterType;
					if (type1 == null)
					{
						if (type2 != null)
						{
							return false;
						}
					}
					else if (!type1.Equals(type2))
					{
						return false;
					}
				}
			}

			// The return types are compared last, and only after the parameters have matched.
			if (!methodSignature1.ReturnType.Type.Equals(methodSignature2.ReturnType.Type))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Orders methods by declaring type, name, parameter count, each parameter type in turn,
		/// return type and finally generic argument count.
		/// </summary>
		internal static int MethodReferenceCompareTo(IMethodReference methodReference1, IMethodReference methodReference2)
		{
			int result = methodReference1.DeclaringType.CompareTo(methodReference2.DeclaringType);
			if (result != 0)
			{
				return result;
			}
			
			result = methodReference1.Name.CompareTo(methodReference2.Name);
			if (result != 0)
			{
				return result;
			}

			result = methodReference1.Parameters.Count.CompareTo(methodReference2.Parameters.Count);
			if (result != 0)
			{
				return result;
			}

			for (int index = 0; index < methodReference1.Parameters.Count; index++)
			{
				result = methodReference1.Parameters[index].ParameterType.CompareTo(methodReference2.Parameters[index].ParameterType);
				if (result != 0)
				{
					return result;
				}
			}

			result = methodReference1.ReturnType.Type.CompareTo(methodReference2.ReturnType.Type);
			if (result != 0)
			{
				return result;
			}

			result = methodReference1.GenericArguments.Count.CompareTo(methodReference2.GenericArguments.Count);
			if (result != 0)
			{
				return result;
			}

			return 0;
		}

		/// <summary>
		/// Formats a method as DeclaringType.Name&lt;A,B&gt;(P1, P2, ...) : Return, where the
		/// generic arguments are separated by "," and the parameters by ", ", and "..." appears
		/// only for variable-argument methods.
		/// </summary>
		internal static string MethodReferenceToString(IMethodReference methodReference)
		{
			using (StringWriter stringWriter = new StringWriter(CultureInfo.InvariantCulture))
			{
				stringWriter.Write(methodReference.Name);

				ITypeCollection typeArguments = methodReference.GenericArguments;
				if (typeArguments.Count != 0)
				{
					stringWriter.Write("<");
					for (int index = 0; index < typeArguments.Count; index++)
					{
						if (index != 0)
						{
							stringWriter.Write(",");
						}
						
						IType typeArgument = typeArguments[index];
						// A missing generic argument is written as "?" so that the positions stay
						// visible.
						if (typeArgument != null)
						{
							stringWriter.Write(typeArguments[index].ToString());
						}
						else
						{
							stringWriter.Write("?");
						}
					}
					stringWriter.Write(">");
				}

				stringWriter.Write("(");
				IParameterDeclarationCollection parameters = methodReference.Parameters;
				for (int index = 0; index < parameters.Count; index++)
				{
					if (index != 0)
					{
						stringWriter.Write(", ");
					}

					stringWriter.Write(parameters[index].ParameterType.ToString());
				}

				// The ellipsis is preceded by a separator only when fixed parameters were already
				// written, so a method with none gives "(...)".
				if (methodReference.CallingConvention == MethodCallingConvention.VariableArguments)
				{
					if (methodReference.Parameters.Count > 0)
					{
						stringWriter.Write(", ");
					}
					stringWriter.Write("...");
				}
				stringWriter.Write(")");
				stringWriter.Write(" : ");
				stringWriter.Write(methodReference.ReturnType.Type);

				// The declaring type goes in front of the whole text and is joined with '.'.
				return methodReference.DeclaringType.ToString() + '.' + stringWriter.ToString();
			}
		}

		/// <summary>
		/// Events are equal when name, event type and declaring type match; unlike fields and
		/// methods, there is no same-object short-cut.
		/// </summary>
		internal static bool EventReferenceEquals(IEventReference eventReference1, IEventReference eventReference2)
		{
			if (!eventReference1.Name.Equals(eventReference2.Name))
			{
				return false;
			}

			if (!eventReference1.EventType.Equals(eventReference2.EventType))
			{
				return false;
			}

			if (!eventReference1.DeclaringType.Equals(eventReference2.DeclaringType))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Orders events by declaring type, then name, then event type.
		/// </summary>
		internal static int EventReferenceCompareTo(IEventReference eventReference1, IEventReference eventReference2)
		{
			int result = eventReference1.DeclaringType.CompareTo(eventReference2.DeclaringType);
			if (result != 0)
			{
				return result;
			}
			
			result = eventReference1.Name.CompareTo(eventReference2.Name);
			if (result != 0)
			{
				return result;
			}

			result = eventReference1.EventType.CompareTo(eventReference2.EventType);
			if (result != 0)
			{
				return result;
			}

			return 0;
		}

		/// <summary>
		/// Properties also need parameter types that match one by one, so indexers with different
		/// parameter lists are unequal.
		/// </summary>
		internal static bool PropertyReferenceEquals(IPropertyReference propertyReference1, IPropertyReference propertyReference2)
		{
			if (!propertyReference1.Name.Equals(propertyReference2.Name))
			{
				return false;
			}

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

			for (int index = 0; index < parameters1.Count; index++)
			{
				if (!parameters1[index].ParameterType.Equals(parameters2[index].ParameterType))
				{
					return false;
				}
			}

			if (!propertyReference1.DeclaringType.Equals(propertyReference2.DeclaringType))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Orders properties by declaring type, then name, then property type.
		/// </summary>
		internal static int PropertyReferenceCompareTo(IPropertyReference propertyReference1, IPropertyReference propertyReference2)
		{
			int result = propertyReference1.DeclaringType.CompareTo(propertyReference2.DeclaringType);
			if (result != 0)
			{
				return result;
			}
			
			result = propertyReference1.Name.CompareTo(propertyReference2.Name);
			if (result != 0)
			{
				return result;
			}

			result = propertyReference1.PropertyType.CompareTo(propertyReference2.PropertyType);
			if (result != 0)
			{
				return result;
			}

			return 0;
		}

		/// <summary>
		/// Two assembly references are equal only when the first name is non-null and the names,
		/// versions and cultures match, and the public key tokens also match.
		/// </summary>
		internal static bool AssemblyReferenceEquals(IAssemblyReference assemblyReference1, IAssemblyReference assemblyReference2)
		{
			if (assemblyReference1.Name != null &&
			    assemblyReference1.Name == assemblyReference2.Name &&
				assemblyReference1.Version == assemblyReference2.Version &&
				assemblyReference1.Culture == assemblyReference2.Culture)
			{
				byte[] publicKeyToken1 = assemblyReference1.PublicKeyToken;
				byte[] publicKeyToken2 = assemblyReference2.PublicKeyToken;
				// A null token matches only another null token.
				if (publicKeyToken1 == null && publicKeyToken2 == null)
				{
					return true;
				}
			
				// Non-null tokens must have the same length and the same bytes; any other mix
				// gives false.
				if (publicKeyToken1 != null && publicKeyToken2 != null && publicKeyToken1.Length == publicKeyToken2.Length)
				{
					for (int index = 0; index < publicKeyToken1.Length; index++)
					{
						if (publicKeyToken1[index] != publicKeyToken2[index])
						{
							return false;
						}
					}
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Orders assemblies by name, version, culture and public key token, with the first
		/// difference deciding.
		/// </summary>
		internal static int AssemblyReferenceCompareTo(IAssemblyReference assemblyReference1, IAssemblyReference assemblyReference2)
		{
			int result = assemblyReference1.Name.CompareTo(assemblyReference2.Name);
			if (result != 0)
			{
				return result;
			}
			
			result = assemblyReference1.Version.CompareTo(assemblyReference2.Version);
			if (result != 0)
			{
				return result;
			}

			// A null or empty culture is treated as "neutral", so it compares equal to an explicit
			// "neutral".
			string culture1 = assemblyReference1.Culture == null || assemblyReference1.Culture.Length == 0 ? "neutral" : assemblyReference1.Culture;
			string culture2 = assemblyReference2.Culture == null || assemblyReference2.Culture.Length == 0 ? "neutral" : assemblyReference2.Culture;
			result = culture1.CompareTo(culture2);
			if (result != 0)
			{
				return result;
			}

			byte[] publicKeyToken1 = assemblyReference1.PublicKeyToken;
			byte[] publicKeyToken2 = assemblyReference2.PublicKeyToken;
			// A null token and an empty token both count as missing; a missing token sorts before
			// a present one, and two missing tokens are equal.
			bool isNull1 = publicKeyToken1 == null || publicKeyToken1.Length == 0;
			bool isNull2 = publicKeyToken2 == null ||  publicKeyToken2.Length == 0;
			if (isNull1)
			{
				if (isNull2)
				{
					return 0;
				}
			}
			if (isNull1 && !isNull2)
			{
				return -1;
			}
			if (!isNull1)
			{
				if (isNull2)
				{
					return 1;
				}
			}
			
			// Tokens of equal length are compared byte by byte as unsigned values; for example,
			// {0x01, 0x80} sorts after {0x01, 0x7f}.
			if (publicKeyToken1.Length == publicKeyToken2.Length)
			{
				for (int index = 0; index < publicKeyToken1.Length; index++)
				{
					if (publicKeyToken1[index] != publicKeyToken2[index])
					{
						if (publicKeyToken1[index] >= publicKeyToken2[index])
						{
							return 1;
						}
						
						return -1;
					}
				}
			}
			else
			{
				// Tokens of different lengths are compared by their hex strings; for example,
				// {0x0a, 0x01} gives "0a01" and {0x0b} gives "0b", and since 'a' comes before 'b',
				// the first sorts lower.
				int cmptkResult = PublicKeyTokenToString(assemblyReference1.PublicKeyToken).CompareTo(PublicKeyTokenToString(assemblyReference2.PublicKeyToken));
				if (cmptkResult != 0)
				{
					return cmptkResult;
				}
			}

			return 0;
		}

		/// <summary>
		/// Produces a display name of the form "Name, Version=..., Culture=neutral,
		/// PublicKeyToken=null", with ", Retargetable=Yes" appended only for retargetable
		/// references.
		/// </summary>
		internal static string AssemblyReferenceToString(IAssemblyReference value)
		{
			return value.Name + ", Version=" + value.Version.ToString() + ", Culture=" + (value.Culture == null || value.Culture.Length == 0 ? "neutral" : value.Culture) + ", PublicKeyToken=" + PublicKeyTokenToString(value.PublicKeyToken) + (value.Retargetable ? ", Retargetable=Yes" : String.Empty);
		}

		/// <summary>
		/// Writes each byte as two lowercase hex digits, so {0x0a, 0xff} becomes "0aff"; a null or
		/// empty token becomes the word "null".
		/// </summary>
		private static string PublicKeyTokenToString(byte[] value)
		{
			if (value == null || value.Length == 0)
			{
				return "null";
			}
			
			string[] result = new string[value.Length];
			for (int index = 0; index < value.Length; index++)
			{
				result[index] = value[index].ToString("x2", CultureInfo.InvariantCulture);
			}

			return String.Concat(result);
		}

		/// <summary>
		/// Orders arrays by rank first, so rank 1 sorts before rank 2, then by each dimension's
		/// lower bound and then upper bound, and only then by element type.
		/// </summary>
		internal static int ArrayTypeCompareTo(IArrayType arrayType1, IArrayType arrayType2)
		{
			int dimensions = arrayType1.Dimensions.Count;
			if (dimensions < arrayType2.Dimensions.Count)
			{
				return -1;
			}
			if (dimensions > arrayType2.Dimensions.Count)
			{
				return 1;
			}
			for (int index = 0; index < dimensions; index++)
			{
				if (arrayType1.Dimensions[index].LowerBound < arrayType2.Dimensions[index].LowerBound)
				{
					return -1;
				}
				if (arrayType1.Dimensions[index].LowerBound > arrayType2.Dimensions[index].LowerBound)
				{
					return 1;
				}
				if (arrayType1.Dimensions[index].UpperBound < arrayType2.Dimensions[index].UpperBound)
				{
					return -1;
				}
				if (arrayType1.Dimensions[index].UpperBound > arrayType2.Dimensions[index].UpperBound)
				{
					return 1;
				}
			}

			return arrayType1.ElementType.CompareTo(arrayType2.ElementType);
		}

		/// <summary>
		/// Formats an array as the element type followed by brackets that hold one entry per
		/// dimension, separated by commas; for example, two unbounded dimensions give "T[,]".
		/// </summary>
		internal static string ArrayTypeToString(IArrayType arrayType)
		{
			using (StringWriter stringWriter = new StringWriter(CultureInfo.InvariantCulture))
			{
				stringWriter.Write(arrayType.ElementType.ToString());
				stringWriter.Write('[');
				
				IArrayDimensionCollection dimensions = arrayType.Dimensions;
				for (int index = 0; index < dimensions.Count; index++)
				{
					if (index != 0)
					{
						stringWriter.Write(',');
					}
					
					// A dimension stays empty when its upper bound is -1 and its lower bound is 0
					// (outer check) or -1 (inner check); any other bounds are written.
					if (dimensions[index].LowerBound != 0 || dimensions[index].UpperBound != -1)
					{
						if (dimensions[index].LowerBound != -1 || dimensions[index].UpperBound != -1)
						{
							// When bounds are written, a bound of -1 prints as ".", so (1, 5)
							// gives "1..5", (1, -1) gives "1..." and (-1, 3) gives "...3".
							stringWriter.Write(dimensions[index].LowerBound != -1 ? dimensions[index].LowerBound.ToString(CultureInfo.InvariantCulture) : ".");
							stringWriter.Write("..");
							stringWriter.Write(dimensions[index].UpperBound != -1 ? dimensions[index].UpperBound.ToString(CultureInfo.InvariantCulture) : ".");
						}
					}
				}
				
				stringWriter.Write(']');
                
				return stringWriter.ToString();
			}
		}
	}
}

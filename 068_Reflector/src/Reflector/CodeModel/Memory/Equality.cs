/*
 * Supplies structural equality, ordering and display text for the code model's types and member
 * references, and looks up the declaration a type reference points to. TypeEquals dispatches on
 * the kind of type both arguments share and recurses for resolved generic arguments. It keeps a
 * per-thread cache of pairs already found equal, and a depth counter limits that cache to one
 * outermost call. Member references compare by name, type, signature and declaring type. The
 * CompareTo methods order on similar keys in a fixed sequence and return at the first difference.
 * When type references are equated or ordered, a module owner is first resolved to its assembly.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;

namespace Reflector.CodeModel.Memory
{
    /// <summary>
    /// Holds no instance state; every member is static, and the two thread-static fields are shared
    /// by all TypeEquals calls on one thread.
    /// </summary>
    internal class Equality
    {
        /// <summary>
        /// Once the cache holds more than 500 pairs, the next insertion clears it first, so it
        /// never holds more than 501. At 500 entries an add gives 501; the following add sees 501
        /// &gt; 500, clears, and leaves 1.
        /// </summary>
        private const int c_MaximumCacheEntries = 500;

        /// <summary>
        /// Nesting depth of TypeEquals on the current thread, where 0 means no comparison is in
        /// progress. Being thread-static, each thread starts at 0 with its own count, so
        /// comparisons on different threads never share a cache.
        /// </summary>
        [ThreadStatic]
        private static int s_Depth;

        /// <summary>
        /// Pairs already found equal during the current outermost TypeEquals call. It is created
        /// when a call enters at depth 0 and set to null when the depth returns to 0, so nothing is
        /// remembered between separate top-level calls.
        /// </summary>
        [ThreadStatic]
        private static HashSet<KeyValuePair<IType, IType>> s_TypeCache;

        #region class Comparer
        
        /// <summary>
        /// Matches cache keys by object identity of both halves, not by the types' own Equals, so a
        /// cache hit means the very same two objects were compared before. Order matters: (A, B)
        /// and (B, A) are distinct keys.
        /// </summary>
        private class Comparer : IEqualityComparer<KeyValuePair<IType, IType>>
        {
            #region IEqualityComparer<KeyValuePair<IType, IType>> Members

            public bool Equals(KeyValuePair<IType, IType> x, KeyValuePair<IType, IType> y)
            {
                return
                    ReferenceEquals(x.Key, y.Key) &&
                    ReferenceEquals(x.Value, y.Value);
            }

            /// <summary>
            /// Combines the halves' own hash codes with different weights, so swapped pairs usually
            /// land in different buckets. Identical references give identical hash codes, which
            /// keeps this consistent with the identity-based Equals above.
            /// </summary>
            public int GetHashCode(KeyValuePair<IType, IType> obj)
            {
                return
                    5 * obj.Key.GetHashCode() +
                    7 * obj.Value.GetHashCode();
            }

            #endregion
        }

        #endregion

        /// <summary>
        /// Returns the result unchanged and records the pair only when the result is true, so
        /// unequal pairs are examined again every time they come up.
        /// </summary>
        private static bool UpdateCache(IType type1, IType type2, bool result)
        {
            if(result && s_TypeCache != null)
            {
                // HACK - to protect us from overly large caches
                if(s_TypeCache.Count > c_MaximumCacheEntries)
                    s_TypeCache.Clear();
                
                s_TypeCache.Add(new KeyValuePair<IType, IType>(type1, type2));
            }
            return result;
        }

        /// <summary>
        /// Structural equality for two types. Most branches compare only when both arguments are of
        /// the same kind. A generic argument on just one side is resolved and compared against the
        /// other type. Any other mix, such as an array against a pointer, returns false.
        /// </summary>
        internal static bool TypeEquals(IType type1, IType type2)
        {
            // The finally block runs on every early return and on exceptions. This keeps the depth
            // count balanced and drops the cache once the outermost call leaves, so no stale cache
            // is left behind for the next call on this thread.
            try
            {
                // init on first call
                if(s_Depth == 0)
                    s_TypeCache = new HashSet<KeyValuePair<IType, IType>>(new Comparer());
                // Incremented after the cache is set up, so nested calls below see a depth above 0
                // and reuse the same cache instead of replacing it.
                s_Depth++;
                
                // don't run the code if we've already tested these types
                if(s_TypeCache.Contains(new KeyValuePair<IType, IType>(type1, type2)))
                    return true;
                        
                // Two type references go to TypeReferenceEquals, which handles generic instances,
                // names, namespaces and owners.
                ITypeReference typeReference1 = type1 as ITypeReference;
                ITypeReference typeReference2 = type2 as ITypeReference;
                if((typeReference1 != null) && (typeReference2 != null))
                    return UpdateCache(type1, type2, TypeReferenceEquals(typeReference1, typeReference2));

                // For arrays, the element types and the number of dimensions must match, and so
                // must the lower and upper bounds.
                IArrayType arrayType1 = type1 as IArrayType;
                IArrayType arrayType2 = type2 as IArrayType;
                if((arrayType1 != null) && (arrayType2 != null))
                {
                    if(!arrayType1.ElementType.Equals(arrayType2.ElementType))
                        return false;
                    int dims1 = arrayType1.Dimensions.Count;
                    if(dims1 != arrayType2.Dimensions.Count)
                        return false;
                    for(int i = 0; i < dims1; i++)
                    {
                        if(arrayType1.Dimensions[i].LowerBound != arrayType2.Dimensions[i].LowerBound)
                            return false;
                        if(arrayType1.Dimensions[i].UpperBound != arrayType2.Dimensions[i].UpperBound)
                            return false;
                    }
                    return UpdateCache(type1, type2, true);
                }

                // Pointer and by-reference types are equal exactly when their element types are
                // equal.
                IPointerType pointerType1 = type1 as IPointerType;
                IPointerType pointerType2 = type2 as IPointerType;
                if((pointerType1 != null) && (pointerType2 != null))
                    return UpdateCache(type1, type2, pointerType1.ElementType.Equals(pointerType2.ElementType));

                IReferenceType referenceType1 = type1 as IReferenceType;
                IReferenceType referenceType2 = type2 as IReferenceType;
                if((referenceType1 != null) && (referenceType2 != null))
                    return UpdateCache(type1, type2, referenceType1.ElementType.Equals(referenceType2.ElementType));

                // Modifier types need both the element type and the modifier to match. Results of
                // this branch, the required-modifier branch and the function-pointer branch are
                // returned without entering the cache.
                IOptionalModifier optionalModifier1 = type1 as IOptionalModifier;
                IOptionalModifier optionalModifier2 = type2 as IOptionalModifier;
                if((optionalModifier1 != null) && (optionalModifier2 != null))
                    return
                        optionalModifier1.ElementType.Equals(optionalModifier2.ElementType) &&
                        optionalModifier1.Modifier.Equals(optionalModifier2.Modifier);

                IRequiredModifier requiredModifier1 = type1 as IRequiredModifier;
                IRequiredModifier requiredModifier2 = type2 as IRequiredModifier;
                if((requiredModifier1 != null) && (requiredModifier2 != null))
                    return
                        requiredModifier1.ElementType.Equals(requiredModifier2.ElementType) &&
                        requiredModifier1.Modifier.Equals(requiredModifier2.Modifier);

                // Function pointers compare as method signatures: calling convention, the
                // this-flags, parameter types and return type.
                IFunctionPointer functionPointer1 = type1 as IFunctionPointer;
                IFunctionPointer functionPointer2 = type2 as IFunctionPointer;
                if((functionPointer1 != null) && (functionPointer2 != null))
                    return MethodSignatureEquals(functionPointer1, functionPointer2);

                // Generic parameters must agree on position, name and owner. So the first type
                // parameter of two different generic definitions is not equal.
                IGenericParameter genericParameter1 = type1 as IGenericParameter;
                IGenericParameter genericParameter2 = type2 as IGenericParameter;
                if((genericParameter1 != null) && (genericParameter2 != null))
                {
                    if(genericParameter1.Position != genericParameter2.Position)
                        return false;
                    if(genericParameter1.Name != genericParameter2.Name)
                        return false;
                    if(!genericParameter1.Owner.Equals(genericParameter2.Owner))
                        return false;
                    return UpdateCache(type1, type2, true);
                }

                IGenericArgument genericArgument1 = type1 as IGenericArgument;
                IGenericArgument genericArgument2 = type2 as IGenericArgument;
                if((genericArgument1 != null) && (genericArgument2 != null))
                {
                    // Arguments at the same position are judged from their owners alone. Arguments
                    // at different positions are resolved, and the resolved types are compared
                    // recursively.
                    if(genericArgument1.Position == genericArgument2.Position)
                    {
                        IMethodReference m1 = genericArgument1.Owner as IMethodReference;
                        IMethodReference m2 = genericArgument2.Owner as IMethodReference;
                        bool methodOwnersCompatible = !((m1 != null) && (m1.GenericMethod == null) && (m2 != null)) || (m2.GenericMethod != null);

                        ITypeReference t1 = genericArgument1.Owner as ITypeReference;
                        ITypeReference t2 = genericArgument2.Owner as ITypeReference;
                        bool typeOwnerMissing = (t1 == null || t2 == null);

                        if(!methodOwnersCompatible && !typeOwnerMissing)
                            return false;

                        return UpdateCache(type1, type2, true);
                    }
                    else
                    {
                        // If either argument cannot be resolved there is nothing to compare, and
                        // the pair is reported unequal without being cached.
                        IType r1 = genericArgument1.Resolve();
                        IType r2 = genericArgument2.Resolve();
                        if(r1 != null && r2 != null)
                            return UpdateCache(type1, type2, TypeEquals(r1, r2));
                        else
                            return false;
                    }

                }

                // Only the first type is a generic argument. One owned by a method reference whose
                // GenericMethod is null is treated as unequal. Otherwise it is resolved and
                // compared with the second type; if it does not resolve, control falls through to
                // the final false.
                if(genericArgument1 != null)
                {
                    IMethodReference m = genericArgument1.Owner as IMethodReference;
                    if (m != null && m.GenericMethod == null)
                        return false;
                    IType r = genericArgument1.Resolve();
                    if(r != null)
                        return UpdateCache(type1, type2, TypeEquals(r, type2));
                }

                // Mirror of the block above for the case where only the second type is a generic
                // argument.
                if(genericArgument2 != null)
                {
                    IMethodReference m = genericArgument2.Owner as IMethodReference;
                    if (m != null && m.GenericMethod == null)
                        return false;
                    IType r = genericArgument2.Resolve();
                    if(r != null)
                        return UpdateCache(type1, type2, TypeEquals(type1, r));
                }

                // No branch matched: the two types are of different kinds, or of a kind not
                // handled here.
                return false;
            }
            finally
            {
                s_Depth--;

                if (s_Depth == 0)
                    s_TypeCache = null;
            }
        }

        /// <summary>
        /// Structural equality for type references, called from TypeEquals. A generic instance
        /// equals only another generic instance with the same definition and pairwise equal
        /// arguments; a null argument on either side makes them unequal. A generic instance never
        /// equals a non-instance.
        /// </summary>
        internal static bool TypeReferenceEquals(ITypeReference typeReference1, ITypeReference typeReference2)
        {
            // same objects are equal
            if (ReferenceEquals(typeReference1, typeReference2))
                return true;

            // compare them by generics first
            IType genericType1 = typeReference1.GenericType;
            IType genericType2 = typeReference2.GenericType;
            if (genericType1 != null && genericType2 != null)
            {
                if (!genericType1.Equals(genericType2))
                    return false;

                // we need number of arguments be the same on both
                if (typeReference1.GenericArguments.Count != typeReference2.GenericArguments.Count)
                    return false;

                for (int i = 0; i < typeReference1.GenericArguments.Count; i++)
                {
                    IType genericArgument1 = typeReference1.GenericArguments[i];
                    IType genericArgument2 = typeReference2.GenericArguments[i];
                    if (genericArgument1 == null || genericArgument2 == null || !genericArgument1.Equals(genericArgument2))
                        return false;
                }
                return true;
            }
            // Non-instances must match on name, namespace and generic argument count, so two
            // definitions that differ only in arity stay apart.
            if (genericType1 == null && genericType2 == null)
            {
                // then check normal reference
                if (typeReference1.Name != typeReference2.Name)
                    return false;
                if (typeReference1.Namespace != typeReference2.Namespace)
                    return false;
                if ((typeReference1.GenericArguments.Count) != (typeReference2.GenericArguments.Count))
                    return false;

                // A module owner is turned into its assembly, so a type owned by a module and the
                // same type owned by its assembly compare equal. A module that does not resolve
                // gives no assembly.
                IAssemblyReference assemblyReference1 = typeReference1.Owner as IAssemblyReference;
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

                // When both owners reduce to an assembly, the assemblies decide. Otherwise the
                // owners are compared directly, for example for nested types whose owners are type
                // references, or when a module did not resolve.
                if (assemblyReference1 != null && assemblyReference2 != null)
                {
                    // we need number of arguments be the same on both
                    if (typeReference1.GenericArguments.Count != typeReference2.GenericArguments.Count)
                        return false;

                    return assemblyReference1.Equals(assemblyReference2);
                }

                if (!typeReference1.Owner.Equals(typeReference2.Owner))
                    return false;

                return true;
            }
            return false;
        }


        /// <summary>
        /// Orders type references first by full name (see GetFullName) using string.CompareTo,
        /// which is culture-sensitive. Ties between nested types are broken by their declaring
        /// types. Ties between other types are broken by their owning assemblies, with a module
        /// owner replaced by its module's assembly.
        /// </summary>
        internal static int TypeReferenceCompareTo(ITypeReference typeReference1, ITypeReference typeReference2)
        {
            string fullName1 = GetFullName(typeReference1);
            string fullName2 = GetFullName(typeReference2);

            int comparison = fullName1.CompareTo(fullName2);
            if (comparison != 0) return comparison;

            ITypeReference typeReferenceOwner1 = typeReference1.Owner as ITypeReference;
            ITypeReference typeReferenceOwner2 = typeReference2.Owner as ITypeReference;
            if ((typeReferenceOwner1 != null) && (typeReferenceOwner2 != null))
            {
                comparison = typeReferenceOwner1.CompareTo(typeReferenceOwner2);
                if (comparison != 0) return comparison;

                comparison = typeReference1.Name.CompareTo(typeReference2.Name);
                if (comparison != 0) return comparison;

                comparison = typeReference1.GenericArguments.Count.CompareTo(typeReference2.GenericArguments.Count);
                if (comparison != 0) return comparison;

                return 0;
            }

            IAssemblyReference assemblyReferenceOwner1 = typeReference1.Owner as IAssemblyReference;
            if (assemblyReferenceOwner1 == null)
            {
                IModuleReference moduleReferenceOwner1 = typeReference1.Owner as IModuleReference;
                if (moduleReferenceOwner1 != null)
                    assemblyReferenceOwner1 = moduleReferenceOwner1.Resolve().Assembly;
            }

            IAssemblyReference assemblyReferenceOwner2 = typeReference2.Owner as IAssemblyReference;
            if (assemblyReferenceOwner2 == null)
            {
                IModuleReference moduleReferenceOwner2 = typeReference2.Owner as IModuleReference;
                if (moduleReferenceOwner2 != null)
                    assemblyReferenceOwner2 = moduleReferenceOwner2.Resolve().Assembly;
            }

            // If neither owner is, or resolves to, an assembly, there is no owner key to order by,
            // and the comparison is refused with NotSupportedException.
            if(assemblyReferenceOwner1 == null && assemblyReferenceOwner2 == null)
                throw new NotSupportedException();

            // When only one side has an assembly, the assembly step is skipped and the order rests
            // on name and then generic argument count.
            if((assemblyReferenceOwner1 != null) && (assemblyReferenceOwner2 != null))
            {
                comparison = assemblyReferenceOwner1.CompareTo(assemblyReferenceOwner2);
                if (comparison != 0) return comparison;
            }

            comparison = typeReference1.Name.CompareTo(typeReference2.Name);
            if (comparison != 0) return comparison;

            comparison = typeReference1.GenericArguments.Count.CompareTo(typeReference2.GenericArguments.Count);
            if (comparison != 0) return comparison;

            return 0;
        }

        /// <summary>
        /// Finds the declaration a type reference points to, or returns null. A nested type is
        /// searched among its parent's nested types; an assembly-owned type is searched across that
        /// assembly's modules in order; a module-owned type is searched in that module. The first
        /// match wins.
        /// </summary>
        internal static ITypeDeclaration ResolveTypeReference(ITypeReference typeReference)
        {
            string name = typeReference.Name;
            string nameSpace = typeReference.Namespace;
            int count = typeReference.GenericArguments.Count;

            ITypeReference nestedType = typeReference.Owner as ITypeReference;
            if (nestedType != null)
            {
                ITypeDeclaration parentType = nestedType.Resolve();
                if (parentType != null)
                {
                    ITypeDeclarationCollection types = parentType.NestedTypes;
                    for (int i = 0; i < types.Count; i++)
                    {
                        ITypeDeclaration type = types[i];
                        // Nested types match by name only; namespace and arity are not checked
                        // here.
                        if (name == type.Name)
                            return type;
                    }
                }
            }

            // Stays null unless the owner is an assembly reference that resolves. The
            // type-forwarding search at the end runs only in that case.
            IAssembly assembly = null;
            IAssemblyReference assemblyReference = typeReference.Owner as IAssemblyReference;
            if (assemblyReference != null)
            {
                assembly = assemblyReference.Resolve();
                if (assembly != null)
                {
                    for (int i = 0; i < assembly.Modules.Count; i++)
                    {
                        IModule module = assembly.Modules[i];
                        ITypeDeclarationCollection types = module.Types;
                        for (int j = 0; j < types.Count; j++)
                        {
                            ITypeDeclaration type = types[j];
                            if (name == type.Name && nameSpace == type.Namespace && count == type.GenericArguments.Count)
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
                    for (int i = 0; i < types.Count; i++)
                    {
                        ITypeDeclaration type = types[i];
                        // Like the assembly search above, the module search checks the generic
                        // argument count.
                        if (name == type.Name && nameSpace == type.Namespace && count == type.GenericArguments.Count)
                            return type;
                    }
                }
            }

            // Type forwarding: the resolved assembly's attributes are scanned for a
            // TypeForwardedToAttribute with exactly one typeof argument naming a non-generic type
            // of the same name and namespace. The first such attribute ends the search, and its
            // target's own resolution is returned, even if that is null.
            if (assembly != null)
            {
                foreach (ICustomAttribute attribute in assembly.Attributes)
                {
                    // The attribute is recognised by comparing its constructor's declaring type
                    // name and namespace with those of TypeForwardedToAttribute, without resolving
                    // the attribute type.
                    ITypeReference constructor = attribute.Constructor.DeclaringType as ITypeReference;
                    if (constructor != null)
                        if (constructor.Name == typeof(TypeForwardedToAttribute).Name)
                            if (constructor.Namespace == typeof(TypeForwardedToAttribute).Namespace)
                                if (constructor.GenericArguments.Count == 0)
                                    if (attribute.Arguments.Count == 1)
                                    {
                                        ITypeOfExpression arg = attribute.Arguments[0] as ITypeOfExpression;
                                        if (arg != null)
                                        {
                                            ITypeReference target = arg.Type as ITypeReference;
                                            if (target != null && target.Name == typeReference.Name && target.Namespace == typeReference.Namespace && target.GenericArguments.Count == 0)
                                            {
                                                ITypeDeclaration reference = target.Resolve();
                                                return reference;
                                            }
                                        }
                                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Builds the dotted full name, joining a nested type to its declaring type with '+'.
        /// Example: Inner nested in Outer in namespace A.B gives "A.B.Outer+Inner". A top-level
        /// type with an empty namespace gives just its name.
        /// </summary>
        internal static string GetFullName(ITypeReference typeReference)
        {
            ITypeReference declaringType = typeReference.Owner as ITypeReference;
            if (declaringType != null)
                return GetFullName(declaringType) + '+' + typeReference.Name;

            string ns = typeReference.Namespace;
            if (ns.Length == 0)
                return typeReference.Name;

            return ns + '.' + typeReference.Name;
        }

        /// <summary>
        /// Fields are equal when name, field type and declaring type all match. The identity check
        /// first makes the same object equal without further work.
        /// </summary>
        internal static bool FieldReferenceEquals(IFieldReference fieldReference1, IFieldReference fieldReference2)
        {
            // same objects are equal
            if (ReferenceEquals(fieldReference1, fieldReference2))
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
        /// Orders fields by declaring type, then name, then field type. These are the same three
        /// keys FieldReferenceEquals uses, taken in a different order.
        /// </summary>
        internal static int FieldReferenceCompareTo(IFieldReference fieldReference1, IFieldReference fieldReference2)
        {
            int comparison;

            comparison = fieldReference1.DeclaringType.CompareTo(fieldReference2.DeclaringType);
            if (comparison != 0)
                return comparison;

            comparison = fieldReference1.Name.CompareTo(fieldReference2.Name);
            if (comparison != 0)
                return comparison;

            comparison = fieldReference1.FieldType.CompareTo(fieldReference2.FieldType);
            if (comparison != 0)
                return comparison;

            return 0;
        }

        /// <summary>
        /// Full method equality: everything MethodReferenceWithoutDeclaringTypeEquals checks, plus
        /// equal declaring types, which are tested last.
        /// </summary>
        internal static bool MethodReferenceEquals(IMethodReference methodReference1, IMethodReference methodReference2)
        {
            // same object are equal
            if (ReferenceEquals(methodReference1, methodReference2))
                return true;

            if (!MethodReferenceWithoutDeclaringTypeEquals(methodReference1, methodReference2))
                return false;

            if (!methodReference1.DeclaringType.Equals(methodReference2.DeclaringType))
                return false;

            return true;
        }

        /// <summary>
        /// Compares methods while ignoring where they are declared. Two generic method instances
        /// need the same argument count, the same generic definition and pairwise equal arguments,
        /// where a null argument makes them unequal. Two non-instances need the same name, arity
        /// and signature. An instance against a non-instance is always unequal.
        /// </summary>
        internal static bool MethodReferenceWithoutDeclaringTypeEquals(IMethodReference methodReference1, IMethodReference methodReference2)
        {
            IMethodReference genericMethod1 = methodReference1.GenericMethod;
            IMethodReference genericMethod2 = methodReference2.GenericMethod;
            if (genericMethod1 != null && genericMethod2 != null)
            {
                // we need number of arguments be the same on both
                if (methodReference1.GenericArguments.Count != methodReference2.GenericArguments.Count)
                    return false;

                if (!genericMethod1.Equals(genericMethod2))
                    return false;

                for (int i = 0; i < methodReference1.GenericArguments.Count; i++)
                {
                    IType genericArgument1 = methodReference1.GenericArguments[i];
                    IType genericArgument2 = methodReference2.GenericArguments[i];
                    if (genericArgument1 == null || genericArgument2 == null || !genericArgument1.Equals(genericArgument2))
                        return false;
                }

                return true;
            }

            if (genericMethod1 == null && genericMethod2 == null)
            {
                if (!methodReference1.Name.Equals(methodReference2.Name))
                    return false;

                if (methodReference1.GenericArguments.Count != methodReference2.GenericArguments.Count)
                    return false;

                if (!MethodSignatureEquals(methodReference1, methodReference2))
                    return false;

                return true;
            }
            return false;
        }

        /// <summary>
        /// Signature equality used for methods and function pointers. Calling convention, HasThis
        /// and ExplicitThis must agree; then parameter types are compared, then the return type.
        /// </summary>
        private static bool MethodSignatureEquals(IMethodSignature methodSignature1, IMethodSignature methodSignature2)
        {
            if (methodSignature1.CallingConvention != methodSignature2.CallingConvention)
                return false;

            if(methodSignature1.HasThis != methodSignature2.HasThis)
                return false;
            if(methodSignature1.ExplicitThis != methodSignature2.ExplicitThis)
                return false;

            IParameterDeclarationCollection parameters1 = methodSignature1.Parameters;
            IParameterDeclarationCollection parameters2 = methodSignature2.Parameters;
            // Different parameter counts are allowed only when both signatures are vararg. Then
            // the shared prefix is compared, stopping at the end of either list or at the first
            // parameter in the first signature that has no type. Example: vararg signatures with 3
            // and 2 parameters compare indexes 0 and 1 only.
            if(parameters1.Count != parameters2.Count)
            {
                // we relax equality test when it's vararg
                if (methodSignature1.CallingConvention == MethodCallingConvention.VariableArguments
                    && methodSignature2.CallingConvention == MethodCallingConvention.VariableArguments)
                {
                    for (int i = 0; i < parameters1.Count; i++)
                    {
                        if (i >= parameters2.Count)
                            break;
                        if (parameters1[i].ParameterType == null)
                            break;
                        if (!parameters1[i].ParameterType.Equals(parameters2[i].ParameterType))
                            return false;
                    }
                }
                else
                    return false;
            }
            else
            {
                // With equal counts, a parameter with no type matches only another parameter with
                // no type; all other types are compared with Equals.
                for(int i = 0; i < parameters1.Count; i++)
                {
                    IType type1 = parameters1[i].ParameterType;
                    IType type2 = parameters2[i].ParameterType;
                    if(type1 == null)
                    {
                        if(type2 != null)
                            return false;
                    }
                    else
                    {
                        if(!type1.Equals(type2))
                            return false;
                    }
                }
            }
            if(!methodSignature1.ReturnType.Type.Equals(methodSignature2.ReturnType.Type))
                return false;

            return true;
        }

        /// <summary>
        /// Orders methods by declaring type, name, parameter count, each parameter type in turn,
        /// return type and finally generic argument count. The count step comes before the loop, so
        /// the loop always indexes within both lists.
        /// </summary>
        internal static int MethodReferenceCompareTo(IMethodReference methodReference1, IMethodReference methodReference2)
        {
            int comparison;

            comparison = methodReference1.DeclaringType.CompareTo(methodReference2.DeclaringType);
            if (comparison != 0) return comparison;

            comparison = methodReference1.Name.CompareTo(methodReference2.Name);
            if (comparison != 0) return comparison;

            comparison = methodReference1.Parameters.Count.CompareTo(methodReference2.Parameters.Count);
            if (comparison != 0) return comparison;

            for (int i = 0; i < methodReference1.Parameters.Count; i++)
            {
                comparison = methodReference1.Parameters[i].ParameterType.CompareTo(methodReference2.Parameters[i].ParameterType);
                if (comparison != 0) return comparison;
            }

            comparison = methodReference1.ReturnType.Type.CompareTo(methodReference2.ReturnType.Type);
            if (comparison != 0) return comparison;

            comparison = methodReference1.GenericArguments.Count.CompareTo(methodReference2.GenericArguments.Count);
            if (comparison != 0) return comparison;

            return 0;
        }

        /// <summary>
        /// Display text of the form DeclaringType.Name&lt;A, B&gt;(P1, P2, ...) : Return, written
        /// with invariant culture. A null generic argument prints as T. A vararg method gets a
        /// trailing "...", preceded by ", " when it has parameters.
        /// </summary>
        internal static string MethodReferenceToString(IMethodReference methodReference)
        {
            using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
            {
                writer.Write(methodReference.Name);
                ITypeCollection genericArguments = methodReference.GenericArguments;
                if (genericArguments.Count != 0)
                {
                    writer.Write(@"<");
                    for (int i = 0; i < genericArguments.Count; i++)
                    {
                        if (i != 0)
                            writer.Write(@", ");
                        if (genericArguments[i] != null)
                            writer.Write(@"" + genericArguments[i]);
                        else
                            writer.Write("T");
                    }
                    writer.Write(@">");
                }
                writer.Write(@"(");
                IParameterDeclarationCollection parameters = methodReference.Parameters;
                for (int i = 0; i < parameters.Count; i++)
                {
                    if (i != 0)
                        writer.Write(@", ");
                    // Concatenating with an empty string turns a null parameter type into empty
                    // text instead of failing.
                    writer.Write(@"" + parameters[i].ParameterType);
                }
                if (methodReference.CallingConvention == MethodCallingConvention.VariableArguments)
                {
                    if(methodReference.Parameters.Count > 0)
                        writer.Write(@", ");
                    writer.Write(@"...");
                }
                writer.Write(@")");
                writer.Write(@" : ");
                writer.Write(methodReference.ReturnType.Type);
                // The declaring type is prefixed only after the rest is written, so the writer
                // holds just the part after the dot.
                return methodReference.DeclaringType.ToString() + "." + writer.ToString();
            }            
        }

        /// <summary>
        /// Events are equal when name, event type and declaring type match. There is no identity
        /// shortcut here; EventDeclaration.Equals makes that check before calling.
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

        /// <summary>
        /// Orders events by declaring type, then name, then event type.
        /// </summary>
        internal static int EventReferenceCompareTo(IEventReference eventReference1, IEventReference eventReference2)
        {
            int comparison;

            comparison = eventReference1.DeclaringType.CompareTo(eventReference2.DeclaringType);
            if (comparison != 0)
                return comparison;

            comparison = eventReference1.Name.CompareTo(eventReference2.Name);
            if (comparison != 0)
                return comparison;

            comparison = eventReference1.EventType.CompareTo(eventReference2.EventType);
            if (comparison != 0)
                return comparison;

            return 0;
        }

        /// <summary>
        /// Properties are equal when name, property type, every parameter type in order, and
        /// declaring type all match. The parameter check separates indexers that share a name and a
        /// type.
        /// </summary>
        internal static bool PropertyReferenceEquals(IPropertyReference propertyReference1, IPropertyReference propertyReference2)
        {
            if(!propertyReference1.Name.Equals(propertyReference2.Name))
                return false;

            if(!propertyReference1.PropertyType.Equals(propertyReference2.PropertyType))
                return false;

            IParameterDeclarationCollection parameters1 = propertyReference1.Parameters;
            IParameterDeclarationCollection parameters2 = propertyReference2.Parameters;

            if(parameters1.Count != parameters2.Count)
                return false;
            for(int i = 0; i < parameters1.Count; i++)
            {
                if(!parameters1[i].ParameterType.Equals(parameters2[i].ParameterType))
                    return false;
            }

            if(!propertyReference1.DeclaringType.Equals(propertyReference2.DeclaringType))
                return false;

            return true;
        }

        /// <summary>
        /// Orders properties by declaring type, then name, then property type.
        /// </summary>
        internal static int PropertyReferenceCompareTo(IPropertyReference propertyReference1, IPropertyReference propertyReference2)
        {
            int comparison;

            comparison = propertyReference1.DeclaringType.CompareTo(propertyReference2.DeclaringType);
            if (comparison != 0)
                return comparison;

            comparison = propertyReference1.Name.CompareTo(propertyReference2.Name);
            if (comparison != 0)
                return comparison;

            comparison = propertyReference1.PropertyType.CompareTo(propertyReference2.PropertyType);
            if (comparison != 0)
                return comparison;

            return 0;
        }

        /// <summary>
        /// Assemblies are equal when the first name is not null and name, version and culture are
        /// equal, and the public key tokens are either both null or both present with the same
        /// bytes. So two null names are unequal. One null token against a present one, or tokens of
        /// different length, give false.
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
                if (publicKeyToken1 == null && publicKeyToken2 == null)
                    return true;
                if (publicKeyToken1 != null && publicKeyToken2 != null && publicKeyToken1.Length == publicKeyToken2.Length)
                {
                    for (int i = 0; i < publicKeyToken1.Length; i++)
                    {
                        if (publicKeyToken1[i] != publicKeyToken2[i])
                            return false;
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Orders assemblies by name, version, culture and public key token. A null or empty
        /// culture is read as "neutral", so it sorts equal to that word. A missing token (null or
        /// empty) sorts before a present one. Tokens of equal length compare byte by byte as
        /// unsigned values; tokens of different length compare by their hex text.
        /// </summary>
        internal static int AssemblyReferenceCompareTo(IAssemblyReference assemblyReference1, IAssemblyReference assemblyReference2)
        {
            int comparison;

            comparison = assemblyReference1.Name.CompareTo(assemblyReference2.Name);
            if (comparison != 0) return comparison;

            comparison = assemblyReference1.Version.CompareTo(assemblyReference2.Version);
            if (comparison != 0) return comparison;

            string culture1 = string.IsNullOrEmpty(assemblyReference1.Culture) ? "neutral" : assemblyReference1.Culture;
            string culture2 = string.IsNullOrEmpty(assemblyReference2.Culture) ? "neutral" : assemblyReference2.Culture;
            comparison = culture1.CompareTo(culture2);
            if (comparison != 0) return comparison;

            byte[] publicKeyToken1 = assemblyReference1.PublicKeyToken;
            byte[] publicKeyToken2 = assemblyReference2.PublicKeyToken;
            bool nulls1 = (publicKeyToken1 == null || publicKeyToken1.Length == 0);
            bool nulls2 = (publicKeyToken2 == null || publicKeyToken2.Length == 0);
            if (nulls1 && nulls2)
                return 0;
            else if (nulls1 && !nulls2)
                return -1;
            else if (!nulls1 && nulls2)
                return 1;
            if (publicKeyToken1.Length == publicKeyToken2.Length)
            {
                for (int i = 0; i < publicKeyToken1.Length; i++)
                {
                    if (publicKeyToken1[i] < publicKeyToken2[i])
                        return -1;
                    if (publicKeyToken1[i] > publicKeyToken2[i])
                        return 1;
                }
            }
            else
            {
                // Example: tokens {0x0a} and {0x0a, 0x01} give "0a" and "0a01"; the shorter string
                // is a prefix of the longer one and sorts first.
                comparison = PublicKeyTokenToString(assemblyReference1.PublicKeyToken).CompareTo(PublicKeyTokenToString(assemblyReference2.PublicKeyToken));
                if (comparison != 0)
                    return comparison;
            }

            return 0;
        }

        /// <summary>
        /// Builds a display name of the form Name, Version=..., Culture=..., PublicKeyToken=...,
        /// with ", Retargetable=Yes" added only for retargetable references. An empty culture
        /// prints as neutral and a missing token as null.
        /// </summary>
        internal static string AssemblyReferenceToString(IAssemblyReference value)
        {
            return value.Name + ", Version=" + value.Version.ToString() + ", Culture=" +
                (string.IsNullOrEmpty(value.Culture) ? "neutral" : value.Culture) + ", PublicKeyToken=" + PublicKeyTokenToString(value.PublicKeyToken) +
                (value.Retargetable ? ", Retargetable=Yes" : string.Empty);
        }

        /// <summary>
        /// Writes two lower-case hex digits per byte with invariant culture; for example, {0x01,
        /// 0xab} gives "01ab". A null or empty array gives the text "null".
        /// </summary>
        private static string PublicKeyTokenToString(byte[] value)
        {
            if (value != null && value.Length != 0)
            {
                string[] hex = new string[value.Length];
                for (int i = 0; i < value.Length; i++)
                    hex[i] = value[i].ToString("x2", CultureInfo.InvariantCulture);
                return string.Concat(hex);
            }
            else
                return @"null";
        }

        /// <summary>
        /// Orders arrays by rank first, then dimension by dimension by lower bound and then upper
        /// bound, and only then by element type. So any rank-1 array sorts before any rank-2 array,
        /// whatever the element types.
        /// </summary>
        internal static int ArrayTypeCompareTo(IArrayType arrayType1, IArrayType arrayType2)
        {
            int dimensions = arrayType1.Dimensions.Count;
            if (dimensions < arrayType2.Dimensions.Count)
            {
                return -1;
            }
            else if (dimensions > arrayType2.Dimensions.Count)
            {
                return 1;
            }
            else
            {
                for (int i = 0; i < dimensions; i++)
                {
                    if (arrayType1.Dimensions[i].LowerBound < arrayType2.Dimensions[i].LowerBound)
                    {
                        return -1;
                    }
                    else if (arrayType1.Dimensions[i].LowerBound > arrayType2.Dimensions[i].LowerBound)
                    {
                        return 1;
                    }
                    else if (arrayType1.Dimensions[i].UpperBound < arrayType2.Dimensions[i].UpperBound)
                    {
                        return -1;
                    }
                    else if (arrayType1.Dimensions[i].UpperBound > arrayType2.Dimensions[i].UpperBound)
                    {
                        return 1;
                    }
                }
            }

            return arrayType1.ElementType.CompareTo(arrayType2.ElementType);
        }

        internal static string ArrayTypeToString(IArrayType arrayType)
        {
            using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
            {
                writer.Write(arrayType.ElementType.ToString());
                writer.Write("[");
                IArrayDimensionCollection dimensions = arrayType.Dimensions;
                for (int i = 0; i < dimensions.Count; i++)
                {
                    if (i != 0)
                        writer.Write(", ");
                    // Bounds are printed unless the lower bound is 0 or -1 and the upper bound is
                    // -1. A missing lower bound (-1) prints as nothing. Example: lower 1 and
                    // upper 5 give "1...5". Plain dimensions give "[]" or "[, ]".
                    if (
                        ((dimensions[i].LowerBound != 0) || (dimensions[i].UpperBound != -1))
                        &&
                        ((dimensions[i].LowerBound != -1) || (dimensions[i].UpperBound != -1))
                        )
                    {
                        writer.Write(dimensions[i].LowerBound != -1 ? dimensions[i].LowerBound.ToString(CultureInfo.InvariantCulture) : string.Empty);
                        writer.Write("...");
                        writer.Write(dimensions[i].UpperBound != -1 ? dimensions[i].UpperBound.ToString(CultureInfo.InvariantCulture) : string.Empty);
                    }
                }
                writer.Write("]");
                return writer.ToString();
            }
        }
    }
}

/*
 * Enumerates what an assembly, module, namespace, type or method refers to, and flags each item
 * that lies outside it. The constructor picks a source for the analyzed value. A method's
 * references are gathered at once by DependOnHelper, while the wider scopes go through
 * TypeDependOnEnumerator, which parses one type at a time as iteration reaches it. MoveNext passes
 * every item through, but IsDependency is true only for an item's first appearance and only when
 * ContainmentHelper finds it outside the analyzed value, so callers read IsDependency after each
 * MoveNext. PercentComplete is forwarded from the inner enumerator.
 */
using System;
using Reflector.CodeModel;
using System.Collections;
using Reflector.Application.Expressions.Visitors;

namespace Reflector.Application.Analyzer
{
    internal class DependOnEnumerator : IEnumerator, IPercentComplete
    {
        /// <summary>
        /// The analyzed scope; every item returned is tested for containment against it.
        /// </summary>
        private object value;
        private IEnumerator enumerator;
        /// <summary>
        /// Items already returned, keyed by the items themselves, so repeats are detected through
        /// their Equals and GetHashCode; Reset clears it.
        /// </summary>
        private IDictionary history = new Hashtable();
        /// <summary>
        /// Verdict for the current item. It is recomputed on each MoveNext that returns true and
        /// left as it was when MoveNext returns false.
        /// </summary>
        private bool dependency;

        public DependOnEnumerator(object value)
        {
            this.value = value;

            // The checks run one after another and do not exclude each other, so if the value
            // matched several interfaces, the last matching check would decide the enumerator.
            IMethodDeclaration methodDeclaration = value as IMethodDeclaration;
            if (methodDeclaration != null)
                enumerator = DependOnHelper.ParseMethodDeclaration(methodDeclaration).GetEnumerator();

            ITypeDeclaration typeDeclaration = value as ITypeDeclaration;
            if (typeDeclaration != null)
                enumerator = new TypeDependOnEnumerator(typeDeclaration);

            INamespace namespaceDeclaration = value as INamespace;
            if (namespaceDeclaration != null)
                enumerator = new TypeDependOnEnumerator(namespaceDeclaration);

            IModule module = value as IModule;
            if (module != null)
                enumerator = new TypeDependOnEnumerator(module);

            IAssembly assembly = value as IAssembly;
            if (assembly != null)
                enumerator = new TypeDependOnEnumerator(assembly);
        }

        public void Reset()
        {
            // Restarts the inner enumerator and forgets the seen items, so a second pass flags the
            // same first occurrences again.
            enumerator.Reset();
            history.Clear();
            dependency = false;
        }

        public bool MoveNext()
        {
            bool result = enumerator.MoveNext();
            if (result == true)
            {
                object current = enumerator.Current;

                // A repeat is never reported as a dependency, even when its first occurrence was.
                // For example, a method that calls string.Concat twice yields that reference
                // twice: the first gets IsDependency true, because it lies outside the method, and
                // the second gets false.
                if (history.Contains(current) == true)
                    dependency = false;
                else
                {
                    history.Add(current, true);
                    // For a method context, only the method itself counts as contained, so every
                    // type and every other method it touches is flagged.
                    dependency = (ContainmentHelper.Contains(value, current) == false);
                }
            }

            return result;
        }

        public object Current
        {
            get { return enumerator.Current; }
        }

        public bool IsDependency
        {
            get { return dependency; }
        }

        public int PercentComplete
        {
            get
            {
                // Only TypeDependOnEnumerator implements IPercentComplete here; an ArrayList
                // enumerator does not, so method analysis reports 0 throughout.
                IPercentComplete percentComplete = enumerator as IPercentComplete;
                if (percentComplete != null)
                    return percentComplete.PercentComplete;
                return 0;
            }
        }

        #region Class TypeDependOnEnumerator

        /// <summary>
        /// Flattens a set of types into one stream of their dependencies. Each type is parsed only
        /// when the previous one is exhausted, which gives the progress figure its steps.
        /// </summary>
        private class TypeDependOnEnumerator : IEnumerator, IPercentComplete
        {
            private ITypeDeclaration[] types;
            /// <summary>
            /// -1 before the first MoveNext; equals types.Length once every type has been consumed.
            /// </summary>
            private int typeIndex;
            /// <summary>
            /// Enumerator over the dependency list of types[typeIndex]; null before the first type
            /// is parsed.
            /// </summary>
            private IEnumerator enumerator;

            public TypeDependOnEnumerator(ITypeDeclaration value)
            {
                types = new ITypeDeclaration[] { value };

                Reset();
            }

            public TypeDependOnEnumerator(INamespace value)
            {
                types = new ITypeDeclaration[value.Types.Count];
                value.Types.CopyTo(types, 0);

                Reset();
            }

            public TypeDependOnEnumerator(IModule value)
            {
                types = new ITypeDeclaration[value.Types.Count];
                value.Types.CopyTo(types, 0);

                Reset();
            }

            public TypeDependOnEnumerator(IAssembly value)
            {
                // The types of all modules are joined in module order.
                ArrayList typeList = new ArrayList(0);
                foreach (IModule module in value.Modules)
                    typeList.AddRange(module.Types);

                types = new ITypeDeclaration[typeList.Count];
                typeList.CopyTo(types, 0);

                Reset();
            }

            public void Reset()
            {
                typeIndex = -1;
                enumerator = null;
            }

            public bool MoveNext()
            {
                // Each pass drains the current type's list. When the list runs dry, the index
                // advances and the next type is parsed, so types with no dependencies are skipped
                // without a stop. Example with two types: typeIndex goes -1, 0, 1, then 2, and
                // MoveNext returns false.
                while (true)
                {
                    if ((enumerator != null) && (enumerator.MoveNext() == true))
                        return true;

                    // Keeps typeIndex from climbing past types.Length on calls after the end,
                    // which holds PercentComplete at 100 rather than above it.
                    if (typeIndex >= types.Length)
                        return false;

                    typeIndex++;

                    // An empty types array ends here on the first call, after typeIndex moves from
                    // -1 to 0.
                    if (typeIndex >= types.Length)
                        return false;

                    enumerator = DependOnHelper.ParseTypeDeclaration(types[typeIndex]).GetEnumerator();
                }
            }

            public object Current
            {
                get { return enumerator.Current; }
            }

            public int PercentComplete
            {
                get
                {
                    if (typeIndex == -1) return 0;
                    // Guards the division below. An empty set that has been run reports as
                    // complete.
                    if (types.Length == 0) return 100;
                    // Counts finished types only. With 3 types, while the second (index 1) is
                    // being drained, this gives 100 / 3 = 33.
                    return (typeIndex * 100) / types.Length;
                }
            }
        }

        #endregion

        #region Class DependOnHelper

        /// <summary>
        /// Turns declarations into flat lists of referenced items: type references, field
        /// references and method references, attribute constructors included. The lists may hold
        /// duplicates, which DependOnEnumerator filters.
        /// </summary>
        private sealed class DependOnHelper
        {
            private DependOnHelper()
            {
            }

            /// <summary>
            /// Covers attributes, base type and interfaces, and recurses into nested types, methods
            /// and fields, so one type's list includes everything its nested types refer to.
            /// </summary>
            public static ICollection ParseTypeDeclaration(ITypeDeclaration value)
            {
                ArrayList dependencyList = new ArrayList(0);

                dependencyList.AddRange(ParseCustomAttributeProvider(value));

                if (value.BaseType != null)
                    dependencyList.AddRange(ParseType(value.BaseType));

                foreach (ITypeReference dependencyType in value.Interfaces)
                    dependencyList.AddRange(ParseType(dependencyType));

                foreach (ITypeDeclaration declaration in value.NestedTypes)
                    dependencyList.AddRange(ParseTypeDeclaration(declaration));

                foreach (IMethodDeclaration declaration in value.Methods)
                    dependencyList.AddRange(ParseMethodDeclaration(declaration));

                foreach (IFieldDeclaration declaration in value.Fields)
                    dependencyList.AddRange(ParseFieldDeclaration(declaration));

                return dependencyList;
            }

            /// <summary>
            /// Signature types come first. When the body is an IMethodBody, local variable types,
            /// catch types and instruction operands follow; a method without such a body
            /// contributes only its attributes and signature.
            /// </summary>
            public static ICollection ParseMethodDeclaration(IMethodDeclaration value)
            {
                ArrayList dependencyList = new ArrayList(0);

                dependencyList.AddRange(ParseCustomAttributeProvider(value));
                dependencyList.AddRange(ParseMethodReference(value));

                IMethodBody body = value.Body as IMethodBody;
                if (body != null)
                {
                    foreach (IVariableDeclaration declaration in body.LocalVariables)
                        dependencyList.AddRange(ParseType(declaration.VariableType));

                    foreach (IExceptionHandler handler in body.ExceptionHandlers)
                        dependencyList.AddRange(ParseType(handler.CatchType));

                    foreach (IInstruction instruction in body.Instructions)
                    {
                        IFieldReference fieldReference = instruction.Value as IFieldReference;
                        if (fieldReference != null)
                        {
                            dependencyList.AddRange(ParseFieldReference(fieldReference));
                            // The field itself is recorded as well as its type.
                            dependencyList.Add(fieldReference);
                        }

                        IMethodReference methodReference = instruction.Value as IMethodReference;
                        if (methodReference != null)
                        {
                            dependencyList.AddRange(ParseMethodReference(methodReference));

                            // When GenericMethod is set, that method is recorded in place of the
                            // referenced one; its signature types were already taken from the
                            // original reference above.
                            IMethodReference genericMethod = methodReference.GenericMethod;
                            if (genericMethod != null)
                                methodReference = genericMethod;

                            // The method is recorded only when its DeclaringType is an
                            // ITypeReference. A method on any other kind of declaring type
                            // contributes just its signature types.
                            ITypeReference ownerTypeReference = methodReference.DeclaringType as ITypeReference;
                            if (ownerTypeReference != null)
                                dependencyList.Add(methodReference);
                        }

                        // Operands that are types are unwrapped to the type references inside
                        // them.
                        IType type = instruction.Value as IType;
                        if (type != null)
                            dependencyList.AddRange(ParseType(type));
                    }
                }

                return dependencyList;
            }

            private static ICollection ParseFieldDeclaration(IFieldDeclaration value)
            {
                ArrayList dependencyList = new ArrayList(0);

                dependencyList.AddRange(ParseCustomAttributeProvider(value));
                dependencyList.AddRange(ParseType(value.FieldType));

                return dependencyList;
            }

            private static ICollection ParseMethodReference(IMethodReference value)
            {
                ArrayList dependencyList = new ArrayList(0);

                // The return type is skipped when its Type is null; parameters are unwrapped like
                // any other type.
                if (value.ReturnType.Type != null)
                    dependencyList.AddRange(ParseType(value.ReturnType.Type));

                foreach (IParameterDeclaration declaration in value.Parameters)
                    dependencyList.AddRange(ParseType(declaration.ParameterType));

                return dependencyList;
            }

            private static ICollection ParseFieldReference(IFieldReference value)
            {
                ArrayList dependencyList = new ArrayList(0);

                dependencyList.AddRange(ParseType(value.FieldType));

                return dependencyList;
            }

            private static ICollection ParseCustomAttributeProvider(ICustomAttributeProvider value)
            {
                ArrayList dependencyList = new ArrayList(0);

                // Each attribute is represented by its constructor reference rather than its type,
                // and containment later judges the constructor through its declaring type.
                foreach (ICustomAttribute attribute in value.Attributes)
                {
                    IMethodReference constructor = attribute.Constructor;

                    dependencyList.Add(constructor);
                }

                return dependencyList;
            }

            /// <summary>
            /// Recursively strips arrays, pointers, by-ref types, modifiers and function-pointer
            /// signatures down to the type references inside them. Example: a by-ref array of a
            /// type reference whose GenericType is set yields only that GenericType. Any other
            /// IType, or null, yields an empty list.
            /// </summary>
            private static ICollection ParseType(IType type)
            {
                ArrayList dependencyList = new ArrayList(0);

                ITypeReference typeReference = type as ITypeReference;
                if (typeReference != null)
                {
                    ITypeReference genericType = typeReference.GenericType;
                    if (genericType != null)
                        typeReference = genericType;

                    dependencyList.Add(typeReference);
                }

                IArrayType arrayType = type as IArrayType;
                if (arrayType != null)
                    dependencyList.AddRange(ParseType(arrayType.ElementType));

                IPointerType pointerType = type as IPointerType;
                if (pointerType != null)
                    dependencyList.AddRange(ParseType(pointerType.ElementType));

                IReferenceType referenceType = type as IReferenceType;
                if (referenceType != null)
                    dependencyList.AddRange(ParseType(referenceType.ElementType));

                // A modified type contributes both the underlying type and the modifier type.
                IOptionalModifier optionalModifier = type as IOptionalModifier;
                if (optionalModifier != null)
                {
                    dependencyList.AddRange(ParseType(optionalModifier.ElementType));
                    dependencyList.AddRange(ParseType(optionalModifier.Modifier));
                }

                IRequiredModifier requiredModifier = type as IRequiredModifier;
                if (requiredModifier != null)
                {
                    dependencyList.AddRange(ParseType(requiredModifier.ElementType));
                    dependencyList.AddRange(ParseType(requiredModifier.Modifier));
                }

                IFunctionPointer functionPointer = type as IFunctionPointer;
                if (functionPointer != null)
                {
                    dependencyList.AddRange(ParseType(functionPointer.ReturnType.Type));

                    for (int i = 0; i < functionPointer.Parameters.Count; ++i)
                        dependencyList.AddRange(ParseType(functionPointer.Parameters[i].ParameterType));
                }

                return dependencyList;
            }
        }

        #endregion

        #region Class ContainmentHelper

        /// <summary>
        /// Decides whether an item produced by DependOnHelper falls within the analyzed value.
        /// Members are judged by their declaring type, and nested types by their outermost owner,
        /// where the context allows.
        /// </summary>
        private sealed class ContainmentHelper
        {
            private ContainmentHelper()
            {
            }

            /// <summary>
            /// A module is judged by its whole assembly, so anything else in the same assembly is
            /// not a dependency of the module. An unrecognized context contains nothing, which
            /// makes every item a dependency.
            /// </summary>
            public static bool Contains(object context, object value)
            {
                IAssembly assembly = context as IAssembly;
                if (assembly != null)
                    return Contains((IAssemblyReference)assembly, value);

                IModule module = context as IModule;
                if (module != null)
                    return Contains((IAssemblyReference)module.Assembly, value);

                INamespace namespaceDeclaration = context as INamespace;
                if (namespaceDeclaration != null)
                    return Contains(namespaceDeclaration, value);

                ITypeReference typeReference = context as ITypeReference;
                if (typeReference != null)
                    return Contains(typeReference, value);

                IMethodReference methodReference = context as IMethodReference;
                if (methodReference != null)
                    return Contains(methodReference, value);

                return false;
            }

            /// <summary>
            /// Walks from member to declaring type to outermost owner, then compares the context
            /// with the assembly that Helper.GetAssemblyReference reports for that type. Example: a
            /// field of the nested class Outer.Inner is judged by the assembly of Outer.
            /// </summary>
            public static bool Contains(IAssemblyReference assemblyReference, object value)
            {
                IMemberReference memberReference = value as IMemberReference;
                if (memberReference != null)
                {
                    ITypeReference declaringTypeReference = memberReference.DeclaringType as ITypeReference;
                    if (declaringTypeReference != null)
                        return Contains(assemblyReference, (object)declaringTypeReference);

                    return false;
                }

                ITypeReference typeReference = value as ITypeReference;
                if (typeReference != null)
                {
                    ITypeReference ownerReference = typeReference.Owner as ITypeReference;
                    if (ownerReference != null)
                        return Contains(assemblyReference, (object)ownerReference);

                    return assemblyReference.Equals(Helper.GetAssemblyReference(typeReference));
                }

                return false;
            }

            /// <summary>
            /// The outermost type counts as contained only when its Namespace string equals the
            /// namespace name and it also equals one of the namespace's declared types; a matching
            /// name alone is not enough.
            /// </summary>
            public static bool Contains(INamespace namespaceDeclaration, object value)
            {
                IMemberReference memberReference = value as IMemberReference;
                if (memberReference != null)
                {
                    ITypeReference declaringTypeReference = memberReference.DeclaringType as ITypeReference;
                    if (declaringTypeReference != null)
                        return Contains(namespaceDeclaration, (object)declaringTypeReference);

                    return false;
                }

                ITypeReference typeReference = value as ITypeReference;
                if (typeReference != null)
                {
                    ITypeReference ownerReference = typeReference.Owner as ITypeReference;
                    if (ownerReference != null)
                        return Contains(namespaceDeclaration, (object)ownerReference);

                    if (typeReference.Namespace == namespaceDeclaration.Name)
                    {
                        foreach (ITypeDeclaration declaration in namespaceDeclaration.Types)
                        {
                            if (typeReference.Equals(declaration) == true)
                                return true;
                        }
                    }
                }

                return false;
            }

            /// <summary>
            /// Contains the type itself, anything nested in it at any depth, and the members of
            /// those types. Unlike the assembly and namespace cases, equality is checked before
            /// climbing to the owner.
            /// </summary>
            public static bool Contains(ITypeReference type, object value)
            {
                IMemberReference memberRef = value as IMemberReference;
                if (memberRef != null)
                {
                    ITypeReference declaringTypeRef = memberRef.DeclaringType as ITypeReference;
                    if (declaringTypeRef != null)
                        return Contains(type, (object)declaringTypeRef);

                    return false;
                }

                ITypeReference typeRef = value as ITypeReference;
                if (typeRef != null)
                {
                    if (type.Equals(typeRef) == true)
                        return true;

                    ITypeReference ownerRef = typeRef.Owner as ITypeReference;
                    if (ownerRef != null)
                        return Contains(type, (object)ownerRef);
                }

                return false;
            }

            /// <summary>
            /// Only the identical method counts, so the types, fields and other methods it uses all
            /// lie outside it.
            /// </summary>
            public static bool Contains(IMethodReference method, object value)
            {
                IMethodReference methodRef = value as IMethodReference;
                if (methodRef != null)
                    return method.Equals(methodRef);

                return false;
            }
        }

        #endregion
    }
}

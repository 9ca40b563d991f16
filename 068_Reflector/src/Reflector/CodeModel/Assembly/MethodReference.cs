/*
 * Represents a method that is referred to by token, holding a module, a token, a declaring type, a
 * name and a signature handle. On first use it parses the signature once into a calling-convention
 * byte, a generic argument count, a return type and parameter types. Resolve finds the matching
 * MethodDeclaration by searching the declaring type and then its base types, and caches the result
 * through a WeakReference. Nested collections present the parsed parameter types as lightweight
 * parameter objects and get generic arguments from the resolved declaration. Every blob read,
 * every type parse and the void return type go through the module.
 */
namespace Reflector.CodeModel.Assembly {
    using System;
    using System.Collections;
    
    
    internal class MethodReference : IMethodReference, IMemberReference, IMetadataItem, IMethodSignature, IGenericArgumentProvider, IComparable {
        /// <summary>
        /// Holds the last resolved declaration without keeping it alive. Once it has been
        /// collected, Resolve searches again.
        /// </summary>
        private WeakReference weakReference;
        private Module module;
        private int token;
        private IType declaringType;
        private string name;
        /// <summary>
        /// Signature handle for the module's reader. DecodeMethodSignature sets it to -1, and that
        /// value is also the marker that decoding has run.
        /// </summary>
        private int signature;
        private IGenericArgumentProvider genericType;
        private IGenericArgumentProvider genericMethod;
        /// <summary>
        /// The first signature value truncated to a byte. The low four bits are the calling
        /// convention, 16 means generic, 32 is HasThis and 64 is ExplicitThis.
        /// </summary>
        private byte flags;
        /// <summary>
        /// Stays zero unless the signature carries a generic count.
        /// </summary>
        private int genericArgumentCount;
        /// <summary>
        /// Null for a Void return; otherwise the parsed type.
        /// </summary>
        private IType returnType;
        /// <summary>
        /// Null when the signature declares no parameters.
        /// </summary>
        private IType[] parameterTypes;
        
        public MethodReference(Module module, int token, IType declaringType, string name, int signature, IGenericArgumentProvider genericType, IGenericArgumentProvider genericMethod) {
            weakReference = null;
            this.module = module;
            this.token = token;
            this.declaringType = declaringType;
            this.name = name;
            this.signature = signature;
            this.returnType = null;
            this.parameterTypes = null;
            this.genericType = genericType;
            this.genericMethod = genericMethod;
        }
        
        /// <summary>
        /// Returns a new MethodReturnType wrapping the parsed type on each read, so it carries no
        /// return attributes. A Void return gives the module's void return type.
        /// </summary>
        public IMethodReturnType ReturnType {
            get {
                this.DecodeMethodSignature();
                if ((returnType == null)) {
                    return module.ReadVoidMethodReturnType();
                }
                return new MethodReturnType(returnType);
            }
            set {
                throw new NotSupportedException();
            }
        }
        
        public int Token {
            get {
                return token;
            }
        }
        
        /// <summary>
        /// Builds a new collection over the parsed types on each read. Parameter objects are
        /// created only when entries are accessed.
        /// </summary>
        public IParameterDeclarationCollection Parameters {
            get {
                this.DecodeMethodSignature();
                if ((this.parameterTypes == null)) {
                    return Reflector.CodeModel.Assembly.MethodReference.ParameterDeclarationCollection.Empty;
                }
                return new Reflector.CodeModel.Assembly.MethodReference.ParameterDeclarationCollection(this.parameterTypes);
            }
        }
        
        /// <summary>
        /// The calling convention and both this flags come from the stored signature byte, so the
        /// decode must run first.
        /// </summary>
        public MethodCallingConvention CallingConvention {
            get {
                this.DecodeMethodSignature();
                return ((MethodCallingConvention)((flags & 15)));
            }
            set {
                throw new NotSupportedException();
            }
        }
        
        public bool HasThis {
            get {
                this.DecodeMethodSignature();
                return ((flags & 32) 
                            != 0);
            }
            set {
                throw new NotSupportedException();
            }
        }
        
        public bool ExplicitThis {
            get {
                this.DecodeMethodSignature();
                return ((flags & 64) 
                            != 0);
            }
            set {
                throw new NotSupportedException();
            }
        }
        
        public IType DeclaringType {
            get {
                return declaringType;
            }
            set {
                throw new NotSupportedException();
            }
        }
        
        public string Name {
            get {
                return name;
            }
            set {
                throw new NotSupportedException();
            }
        }
        
        /// <summary>
        /// Returns something only when the declaring type is an ITypeReference that reports a
        /// non-null GenericType. In that case the module reads the member reference for the same
        /// token again with null generic contexts. In every other case the result is null.
        /// </summary>
        public IMethodReference GenericMethod {
            get {
                ITypeReference typeReference = (this.DeclaringType as ITypeReference);
                if ((typeReference != null)) {
                    ITypeReference genericType = typeReference.GenericType;
                    if ((genericType != null)) {
                        return ((IMethodReference)(module.ReadMemberReference(token, null, null)));
                    }
                }
                return null;
            }
            set {
                throw new NotSupportedException();
            }
        }
        
        /// <summary>
        /// Decodes first so the generic count is known when the collection is built; a non-generic
        /// signature gives a count of 0.
        /// </summary>
        public ITypeCollection GenericArguments {
            get {
                this.DecodeMethodSignature();
                return new MethodReference.TypeCollection(this, this.genericArgumentCount);
            }
        }
        
        /// <summary>
        /// Walks from the declaring type through each BaseType. It compares every method of each
        /// resolved type with Equality.MethodReferenceWithoutDeclaringTypeEquals and returns the
        /// first match. It returns null when a type does not resolve, when the chain runs out, or
        /// when the declaring type is not an ITypeReference.
        /// </summary>
        public IMethodDeclaration Resolve() {
            // A live cached target skips the search; a cache that was never set or has been
            // collected gives null here.
            IMethodDeclaration cached = ((weakReference == null) ? null : ((IMethodDeclaration)(weakReference.Target)));
            if ((cached != null)) {
                return cached;
            }
            ITypeReference typeReference = (this.DeclaringType as ITypeReference);
            while ((typeReference != null)) {
                ITypeDeclaration typeDeclaration = typeReference.Resolve();
                if ((typeDeclaration != null)) {
                    IMethodDeclarationCollection methods = typeDeclaration.Methods;
                    int i = 0;
                    for (; (i < methods.Count); i = (i + 1)) {
                        IMethodDeclaration methodDeclaration = methods[i];
                        if (Equality.MethodReferenceWithoutDeclaringTypeEquals(this, methodDeclaration)) {
                            weakReference = new WeakReference(methodDeclaration);
                            return ((IMethodDeclaration)(weakReference.Target));
                        }
                    }
                }
                // A null declaration ends the loop, since there is no base type left to follow.
                typeReference = ((typeDeclaration == null) 
                            ? null : typeDeclaration.BaseType);
            }
            return null;
        }
        
        public override string ToString() {
            return Equality.MethodReferenceToString(this);
        }
        
        /// <summary>
        /// Parses the signature in one pass: the convention byte, an optional generic count, the
        /// parameter count, the return type and then each parameter type. The declaring type and
        /// this reference are passed to ReadTypeSignature as the generic context.
        /// </summary>
        private void DecodeMethodSignature() {
            if ((this.signature != -1)) {
                ByteArrayReader reader = this.module.AllocateByteArrayReader(signature);
                this.flags = ((byte)(reader.ReadCompressedInt32()));
                if (((this.flags & 15) 
                            > 5)) {
                    throw new InvalidOperationException(@"Unknown calling convention");
                }
                if (((this.flags & 16) 
                            != 0)) {
                    this.genericArgumentCount = reader.ReadCompressedInt32();
                }
                int parameterCount = reader.ReadCompressedInt32();
                // When the declaring type is an array whose element is a generic argument, that
                // argument's Owner replaces the declaring type as the generic context for type
                // parsing.
                IGenericArgumentProvider genericType = (this.DeclaringType as IGenericArgumentProvider);
                IGenericArgumentProvider genericMethod = this;
                IArrayType arrayType = (this.DeclaringType as IArrayType);
                if ((arrayType != null)) {
                    IGenericArgument genericArgument = (arrayType.ElementType as IGenericArgument);
                    if ((genericArgument != null)) {
                        genericType = genericArgument.Owner;
                    }
                }
                // Peeks at the return type's first value. For Void, that value has already been
                // consumed and nothing more is read. Otherwise the reader rewinds so that
                // ReadTypeSignature sees the whole return type.
                int position = reader.Position;
                ElementType elementType = ((ElementType)(reader.ReadCompressedInt32()));
                if ((elementType != ElementType.Void)) {
                    reader.Position = position;
                    this.returnType = this.module.ReadTypeSignature(reader, genericType, genericMethod);
                }
                if ((parameterCount != 0)) {
                    this.parameterTypes = new IType[parameterCount];
                    int i = 0;
                    for (; (i < parameterCount); i = (i + 1)) {
                        this.parameterTypes[i] = this.module.ReadTypeSignature(reader, genericType, genericMethod);
                    }
                }
                // Overwriting the handle with -1 both marks the decode as done and stops this
                // object from reading the blob again.
                this.signature = -1;
                this.module.FreeByteArrayReader(reader);
            }
        }
        
        /// <summary>
        /// Allowed only when the decoded signature has no parameters; it then installs a single
        /// parameter of the given type. A second call throws NotSupportedException because the
        /// array is no longer empty.
        /// </summary>
        internal void AddParameter(IType parameterType) {
            this.DecodeMethodSignature();
            if (((this.parameterTypes != null) 
                        && (this.parameterTypes.Length != 0))) {
                throw new NotSupportedException();
            }
            this.parameterTypes = new IType[1];
            this.parameterTypes[0] = parameterType;
        }
        
        /// <summary>
        /// Checks identity, then compares any IMethodReference through
        /// Equality.MethodReferenceEquals; null and any other object give false.
        /// </summary>
        public override bool Equals(object obj) {
            if ((this == obj)) {
                return true;
            }
            IMethodReference methodReference = (obj as IMethodReference);
            if ((methodReference != null)) {
                return Equality.MethodReferenceEquals(this, methodReference);
            }
            return false;
        }
        
        /// <summary>
        /// Hashes only the name, so overloads share a hash code.
        /// </summary>
        public override int GetHashCode() {
            return this.name.GetHashCode();
        }
        
        /// <summary>
        /// Null and any object that is not an IMethodReference throw ArgumentException.
        /// </summary>
        public int CompareTo(object obj) {
            if ((this == obj)) {
                return 0;
            }
            IMethodReference methodReference = (obj as IMethodReference);
            if ((methodReference != null)) {
                return Equality.MethodReferenceCompareTo(this, methodReference);
            }
            throw new ArgumentException(string.Empty, "obj");
        }
        
        /// <summary>
        /// A parameter view built from a type alone, with an empty name, no attributes and a
        /// read-only type. A new one is created on each access, so two reads of the same position
        /// give two distinct objects.
        /// </summary>
        private class ParameterDeclaration : IParameterDeclaration, IParameterReference, ICustomAttributeProvider {
            private IType parameterType;
            
            public ParameterDeclaration(IType parameterType) {
                this.parameterType = parameterType;
            }
            
            public IParameterDeclaration Resolve() {
                return this;
            }
            
            public string Name {
                get {
                    return string.Empty;
                }
                set {
                    throw new NotSupportedException();
                }
            }
            
            public IType ParameterType {
                get {
                    return parameterType;
                }
                set {
                    throw new NotSupportedException();
                }
            }
            
            public ICustomAttributeCollection Attributes {
                get {
                    return CustomAttributeCollection.Empty;
                }
            }
        }
        
        /// <summary>
        /// Keeps the raw type array and wraps each type in a parameter object only when it is read.
        /// </summary>
        private class ParameterDeclarationCollection : IParameterDeclarationCollection, ICollection, IEnumerable {
            private static IParameterDeclarationCollection empty = new MethodReference.ParameterDeclarationCollection(null);
            private IType[] array;
            
            public ParameterDeclarationCollection(IType[] array) {
                this.array = array;
            }
            
            /// <summary>
            /// Builds a new array with one parameter object per type, then enumerates that array.
            /// </summary>
            public IEnumerator GetEnumerator() {
                if ((array != null)) {
                    IParameterDeclaration[] parameters = new IParameterDeclaration[array.Length];
                    int i = 0;
                    for (; (i < array.Length); i = (i + 1)) {
                        parameters[i] = new MethodReference.ParameterDeclaration(array[i]);
                    }
                    return parameters.GetEnumerator();
                }
                return EmptyEnumerator.Empty;
            }
            
            /// <summary>
            /// Drops only this view's reference; the MethodReference keeps its own array.
            /// </summary>
            public void Clear() {
                array = null;
            }
            
            public void Add(IParameterDeclaration value) {
                throw new NotSupportedException();
            }
            
            public void AddRange(ICollection values) {
                throw new NotSupportedException();
            }
            
            public void Remove(IParameterDeclaration value) {
                throw new NotSupportedException();
            }
            
            public void Insert(int index, IParameterDeclaration value) {
                throw new NotSupportedException();
            }
            
            public void RemoveAt(int index) {
                throw new NotSupportedException();
            }
            
            public bool Contains(IParameterDeclaration value) {
                throw new NotSupportedException();
            }
            
            public int IndexOf(IParameterDeclaration value) {
                throw new NotSupportedException();
            }
            
            public int Count {
                get {
                    if ((array == null)) {
                        return 0;
                    }
                    return array.Length;
                }
            }
            
            /// <summary>
            /// Each read of an index wraps the stored type in a new parameter object.
            /// </summary>
            public IParameterDeclaration this[int index] {
                get {
                    return new MethodReference.ParameterDeclaration(array[index]);
                }
                set {
                    throw new NotSupportedException();
                }
            }
            
            /// <summary>
            /// IsSynchronized and SyncRoot pass through to the type array, or give false and null
            /// when there is none.
            /// </summary>
            public bool IsSynchronized {
                get {
                    if ((array != null)) {
                        return array.IsSynchronized;
                    }
                    return false;
                }
            }
            
            public object SyncRoot {
                get {
                    if ((array != null)) {
                        return array.SyncRoot;
                    }
                    return null;
                }
            }
            
            /// <summary>
            /// Writes a new parameter object for each type, starting at index. Because it uses
            /// System.Array.SetValue, the destination's element type must accept
            /// IParameterDeclaration.
            /// </summary>
            public void CopyTo(System.Array array, int index) {
                if ((this.array != null)) {
                    for (int i = 0; (i < this.array.Length); i = (i + 1)) {
                        array.SetValue(new MethodReference.ParameterDeclaration(this.array[i]), (index + i));
                    }
                }
            }
            
            public static IParameterDeclarationCollection Empty {
                get {
                    return empty;
                }
            }
        }
        
        /// <summary>
        /// Count comes from the signature's generic count, but the items are fetched from the
        /// resolved declaration. When resolution returns null, the enumerator is empty and the
        /// indexer returns null.
        /// </summary>
        private class TypeCollection : ITypeCollection, ICollection, IEnumerable {
            /// <summary>
            /// Generic argument count taken from the signature at construction; it is not checked
            /// against the resolved declaration.
            /// </summary>
            private int arity;
            private IMethodReference methodReference;
            
            public TypeCollection(IMethodReference methodReference, int arity) {
                this.arity = arity;
                this.methodReference = methodReference;
            }
            
            /// <summary>
            /// Calls Resolve again on each enumeration instead of keeping the declaration.
            /// </summary>
            public IEnumerator GetEnumerator() {
                IMethodDeclaration method = this.methodReference.Resolve();
                if ((method != null)) {
                    return method.GenericArguments.GetEnumerator();
                }
                return EmptyEnumerator.Empty;
            }
            
            public void Clear() {
                throw new NotSupportedException();
            }
            
            public void Add(IType type) {
                throw new NotSupportedException();
            }
            
            public void AddRange(ICollection types) {
                throw new NotSupportedException();
            }
            
            public void Remove(IType type) {
                throw new NotSupportedException();
            }
            
            public void Insert(int index, IType type) {
                throw new NotSupportedException();
            }
            
            public void RemoveAt(int index) {
                throw new NotSupportedException();
            }
            
            public bool Contains(IType type) {
                throw new NotSupportedException();
            }
            
            public int IndexOf(IType type) {
                throw new NotSupportedException();
            }
            
            public int Count {
                get {
                    return this.arity;
                }
            }
            
            /// <summary>
            /// Bounds checking is left to the declaration's own collection.
            /// </summary>
            public IType this[int index] {
                get {
                    IMethodDeclaration declaration = this.methodReference.Resolve();
                    if ((declaration != null)) {
                        return declaration.GenericArguments[index];
                    }
                    return null;
                }
                set {
                    throw new NotSupportedException();
                }
            }
            
            public bool IsSynchronized {
                get {
                    return false;
                }
            }
            
            /// <summary>
            /// With no backing array, the collection itself serves as the lock object.
            /// </summary>
            public object SyncRoot {
                get {
                    return this;
                }
            }
            
            public void CopyTo(System.Array array, int index) {
                throw new NotSupportedException();
            }
        }
    }
}

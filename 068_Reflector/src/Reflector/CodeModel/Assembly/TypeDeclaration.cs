/*
 * Represents one type read from a module's metadata. The constructor takes the row's token,
 * attribute flags, names and the encoded base-type value. Members, nested types, interfaces,
 * generic parameters and custom attributes are attached afterwards through the internal Set and
 * Add methods, and each member array can be set only once. The public getters expose these as
 * read-only wrappers built anew on each access and substitute empty collections while nothing is
 * attached. Flags are decoded through TypeAttributes masks, and the base type, documentation and
 * attributes are fetched from the owning module on demand.
 */
namespace Reflector.CodeModel.Assembly
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Reflection;
    using System.IO;

    internal class TypeDeclaration : ITypeDeclaration, ICompilerGeneratedClass
    {
        private Module module;
        private ICustomAttribute[] customAttributes;
        private ITypeDeclaration declaringType;
        private ITypeDeclarationCollection nestedTypes;
        private IMethodDeclaration[] methods;
        private IFieldDeclaration[] fields;
        private IPropertyDeclaration[] properties;
        private IEventDeclaration[] events;
        private ITypeReferenceCollection interfaces;
        private IGenericParameter[] genericParameters;
        private uint flags;
        private string name;
        private string namespaceName;
        /// <summary>
        /// Encoded base-type value from the type row; the module decodes it only when BaseType is
        /// read.
        /// </summary>
        private int extends;
        private int token;
        private bool convertedIntoCode;

        public TypeDeclaration(Module module, int token, uint flags, string name, string namespaceName, int extends)
        {
			this.module = module;
            declaringType = null;
            nestedTypes = null;       // dynamically created as nested types are discovered
            this.flags = flags;
            this.token = token;
            this.name = name;
            this.namespaceName = namespaceName;
            this.extends = extends;
        }

        /// <summary>
        /// A declaration is already resolved, so it returns itself; TypeReference.Resolve is what
        /// maps a reference to a declaration.
        /// </summary>
        public ITypeDeclaration Resolve()
        {
            return this;
        }

        public int Token
        {
            get { return token; }
        }

        internal Module GetModule()
        {
            return module;
        }

        public object Owner
        {
            // A nested type reports its declaring type, as set through SetDeclaringType; a
            // top-level type reports the module.
            get { return declaringType != null ? (object) declaringType : module; }
            set { throw new NotSupportedException();}
        }

        public string Namespace
        {
            get { return namespaceName; }
			set { throw new NotSupportedException(); }
        }

        public string Name
        {
            get
            {
                // The arity suffix is stripped only once generic parameters have been attached;
                // e.g. "List`1" with one parameter gives "List", while the same name without
                // parameters is returned whole.
                if (genericParameters != null && genericParameters.Length > 0)
                {
                    int i = name.LastIndexOf('`');
                    // The '!' marker is tried only when the name has no backtick.
                    if (i == -1) i = name.LastIndexOf('!');
                    if (i != -1)
                    {
                        try {
                            // The parsed value is discarded; int.Parse only checks that the text
                            // after the marker is numeric. For "Foo`bar" it throws
                            // FormatException, which is caught, and the full name is returned.
                            int.Parse(name.Substring(i + 1), CultureInfo.InvariantCulture);
                            return name.Substring(0, i);
                        } catch (FormatException) { }
                    }
                }
                return name;
            }
			set { throw new NotSupportedException(); }
        }

        public bool ValueType
        {
            get
            {
                // BaseType decodes through the module on every read, so this getter repeats that
                // work each time.
                ITypeReference type = BaseType;

                if (type != null)
                {
                    // A type counts as a value type when its base is the non-generic
                    // System.ValueType or System.Enum; e.g. an enum deriving from System.Enum
                    // gives true.
                    if (type.Name == "ValueType" || type.Name == "Enum")
                    {
                        if (type.Namespace == "System" &&
                            type.GenericArguments.Count == 0)
                        {
                            // System.Enum itself derives from System.ValueType but is excluded
                            // here, so it reports false.
                            if (Name == "Enum" &&
                                Namespace == "System" &&
                                GenericArguments.Count == 0)
                            {
                                return false;
                            }

                            return true;
                        }
                    }
                }

                return false;
            }
            set { }
        }

        public ITypeReference GenericType
        {
            get { return null; }
			set { throw new NotSupportedException(); }
        }

        public ITypeCollection GenericArguments
        {
            // Wraps genericParameters directly without copying; with none attached it returns the
            // shared empty collection.
            get { return genericParameters == null ? TypeCollection.Empty : new TypeCollection(genericParameters); }
        }

        public ITypeReference BaseType
        {
            // Decoded on every access from the stored extends value, with this declaration passed
            // as context; the cast means the result must be an ITypeReference or null.
            get { return (ITypeReference) module.ReadTypeOrTypeReference(this.extends, this, null); }
			set { throw new NotSupportedException(); }
        }

        public ITypeReferenceCollection Interfaces
        {
            get
            {
                // While no interface has been added, a new empty collection is returned that is
                // not stored, so adding to it does not change this type; AddInterfaceType is what
                // fills the field.
                return interfaces == null 
                    ? new Memory.TypeReferenceCollection() 
                    : interfaces;
            }
        }

        public ITypeDeclarationCollection NestedTypes
        {
            get
            {
                // Same pattern as Interfaces: the empty fallback is a fresh, unstored collection,
                // and only AddNestedType fills the field.
                return nestedTypes == null
                   ? new Memory.TypeDeclarationCollection()
                   : nestedTypes; 
            }
        }

        public IMethodDeclarationCollection Methods
        {
            // Each access builds a new read-only wrapper over the same array, or over a fresh
            // empty array while SetMethods has not run.
            get { return new MethodDeclarationCollection(methods == null ? new IMethodDeclaration[0] : methods); }
        }

        public IFieldDeclarationCollection Fields
        {
            // Same wrapping as Methods; the array comes from SetFields.
            get { return new FieldDeclarationCollection(fields == null ? new IFieldDeclaration[0] : fields); }
        }

        public IPropertyDeclarationCollection Properties
        {
            // Same wrapping as Methods; the array comes from SetProperties.
            get { return new PropertyDeclarationCollection(properties == null ? new IPropertyDeclaration[0] : properties); }
        }

        public IEventDeclarationCollection Events
        {
            // Same wrapping as Methods; the array comes from SetEvents.
            get { return new EventDeclarationCollection(events == null ? new IEventDeclaration[0] : events); }
        }

		#region Flags

        public TypeVisibility Visibility
        {
            // VisibilityMask keeps only the visibility bits, which are cast straight to
            // TypeVisibility, so that enum's values have to follow the TypeAttributes encoding.
            get { return (TypeVisibility) (flags & (uint) TypeAttributes.VisibilityMask); }
			set { throw new NotSupportedException(); }
        }

        public bool Interface
        {
            // ClassSemanticsMask is the single interface bit in TypeAttributes, so any nonzero
            // result means an interface.
            get { return (flags & (uint) TypeAttributes.ClassSemanticsMask) != 0; }
			set { throw new NotSupportedException(); }
        }

        public bool Abstract
        {
            get { return (flags & (uint) TypeAttributes.Abstract) != 0; }
			set { throw new NotSupportedException(); }
        }

        public bool Sealed
        {
            get { return (flags & (uint) TypeAttributes.Sealed) != 0; }
			set { throw new NotSupportedException(); }
        }

        public bool SpecialName
        {
            get { return (flags & (uint) TypeAttributes.SpecialName) != 0; }
			set { throw new NotSupportedException(); }
        }

        public bool RuntimeSpecialName
        {
            get { return (flags & (uint) TypeAttributes.RTSpecialName) != 0; }
			set { throw new NotSupportedException(); }
        }

        public bool BeforeFieldInit
        {
            get { return (flags & (uint) TypeAttributes.BeforeFieldInit) != 0; }
			set { throw new NotSupportedException(); }
        }

		#endregion
		#region Extensions

        public ICustomAttributeCollection Attributes
        {
            get
            {
                // The module's custom-attribute decoding is invoked before every read;
                // customAttributes itself is filled only through AddCustomAttribute.
                module.DecodeTypeCustomAttributes();
                return customAttributes == null 
                    ? CustomAttributeCollection.Empty 
                    : new CustomAttributeCollection(customAttributes);
            }
        }

        public string Documentation
        {
            // The module looks up the documentation text for this declaration on each access.
            get { return module.GetDocumentation(this); }
			set { throw new NotSupportedException(); }
        }

		#endregion

        internal void SetFields(IFieldDeclaration[] value)
        {
            // Each member array may be set only once, and a second call throws
            // InvalidOperationException. Passing null leaves the field unset, so a later call is
            // still accepted.
            if (fields != null) throw new InvalidOperationException();
            fields = value;
        }

        internal void SetMethods(IMethodDeclaration[] value)
        {
            // Same set-once rule as SetFields.
            if (methods != null) throw new InvalidOperationException();
            methods = value;
        }

        internal void SetProperties(IPropertyDeclaration[] value)
        {
            // Same set-once rule as SetFields.
            if (properties != null) throw new InvalidOperationException();
            properties = value;
        }

        internal void SetEvents(IEventDeclaration[] value)
        {
            // Same set-once rule as SetFields.
            if (events != null) throw new InvalidOperationException();
            events = value;
        }

        internal void AddCustomAttribute(ICustomAttribute customAttribute)
        {
            // The array grows by exactly one slot per call and copies all earlier entries, so
            // after three calls it holds three attributes in arrival order.
            if (customAttributes == null)
            {
                customAttributes = new ICustomAttribute[1];
                customAttributes[0] = customAttribute;
            }
            else
            {
                ICustomAttribute[] array = customAttributes;
                customAttributes = new ICustomAttribute[array.Length + 1];
                array.CopyTo(customAttributes, 0);
                customAttributes[array.Length] = customAttribute;
            }
        }

        internal void SetDeclaringType(ITypeDeclaration declaringType)
        {
            // Only sets the link that Owner reports; it does not add this type to the parent's
            // NestedTypes.
            this.declaringType = declaringType;
        }

        internal void AddNestedType(ITypeDeclaration nestedType)
        {
            // The collection is created on the first add, which is why NestedTypes returns a fresh
            // empty collection until then.
            if (nestedTypes == null)
            {
                nestedTypes = new Memory.TypeDeclarationCollection();
            }

            nestedTypes.Add(nestedType);
        }

        internal void AddInterfaceType(ITypeReference interfaceType)
        {
            if (interfaces == null)
            {
                interfaces = new Memory.TypeReferenceCollection();
            }

            interfaces.Add(interfaceType);
        }

        /// <summary>
        /// Parameters may arrive in any order. The array is sized to index + 1 and regrown when a
        /// larger index arrives; e.g. index 2 first gives length 3, with slots 0 and 1 null until
        /// their calls come.
        /// </summary>
        internal void AddGenericParameter(int index, IGenericParameter parameter)
        {
            if (genericParameters == null)
            {
                genericParameters = new IGenericParameter[index + 1];
            }

            if (index >= genericParameters.Length)
            {
                IGenericParameter[] array = genericParameters;

                genericParameters = new IGenericParameter[index + 1];
                array.CopyTo(genericParameters, 0);
            }

            // A repeated index overwrites the earlier parameter.
            genericParameters[index] = parameter;
        }

        public override bool Equals(object obj)
        {
            // Reference identity is checked first, any other IType is compared by
            // Equality.TypeEquals, and everything else is unequal.
            if (this == obj) { return true; }
            
            IType type = (obj as IType);
            if (type != null) { return Equality.TypeEquals(this, type); }

            return false;
        }

        public override int GetHashCode()
        {
            // Hashes only Name, with the arity suffix already stripped, so types that share a
            // simple name in different namespaces get the same hash code.
            return Name.GetHashCode();
        }

        public override string ToString()
        {
            // Generic parameters are appended in index order inside angle brackets; e.g.
            // "Dictionary`2" with two parameters whose ToString gives TKey and TValue yields
            // "Dictionary<TKey, TValue>".
            ITypeCollection genericArguments = GenericArguments;
            if (genericArguments.Count > 0)
            {
                StringWriter stringWriter = new StringWriter(CultureInfo.InvariantCulture);
                for (int i = 0; i < genericArguments.Count; i++)
                {
                    if (i != 0)
                    {
                        stringWriter.Write(", ");
                    }

                    stringWriter.Write(genericArguments[i].ToString());
                }

                return Name + "<" + stringWriter.ToString() + ">";
            }

            return Name;
        }

        public int CompareTo(object obj)
        {
            // Null and any object that is not an ITypeReference sort as -1; references are ordered
            // by Equality.TypeReferenceCompareTo.
            if (this == obj) { return 0; }

            ITypeReference reference = (obj as ITypeReference);
            if (reference != null) { return Equality.TypeReferenceCompareTo(this, reference); }

            return -1;
        }

        public bool ConvertedIntoCode
        {
            get
            {
                // A plain stored flag; nothing else in this class reads or sets it.
                return this.convertedIntoCode;
            }
            set
            {
                this.convertedIntoCode = value;
            }
        }

        /// <summary>
        /// Read-only view over a field array: indexing, count, enumeration and copying go to the
        /// array, while every edit, and also Contains and IndexOf, throw NotSupportedException.
        /// </summary>
        internal class FieldDeclarationCollection : IFieldDeclarationCollection
        {
            private IFieldDeclaration[] array;

            public FieldDeclarationCollection(IFieldDeclaration[] array)
            {
                this.array = array;
            }

            public System.Collections.IEnumerator GetEnumerator()
            {
                // The array is not null here, because Fields passes an empty array in place of
                // null.
                return array.GetEnumerator();
            }

            public void Clear()
            {
                throw new NotSupportedException();
            }

            public void Add(IFieldDeclaration fieldDeclaration)
            {
                throw new NotSupportedException();
            }

            public void AddRange(System.Collections.ICollection collection)
            {
                throw new NotSupportedException();
            }


            public void Insert(int index, IFieldDeclaration fieldDeclaration)
            {
                throw new NotSupportedException();
            }

            public void Remove(IFieldDeclaration fieldDeclaration)
            {
                throw new NotSupportedException();
            }
            
            public void RemoveAt(int index)
            {
                throw new NotSupportedException();
            }

            public bool Contains(IFieldDeclaration fieldDeclaration)
            {
                throw new NotSupportedException();
            }

            public int IndexOf(IFieldDeclaration fieldDeclaration)
            {
                throw new NotSupportedException();
            }

            public IFieldDeclaration this[int index]
            {
                get { return array[index]; }
                set { throw new NotSupportedException();}
            }
            
            public int Count
            {
                get { return array.Length; }
            }

            public void CopyTo(Array array, int index)
            {
                this.array.CopyTo(array, index);
            }

            public bool IsSynchronized
            {
                get { return this.array.IsSynchronized; }
            }

            public object SyncRoot
            {
                get { return this.array.SyncRoot; }
            }
        }

        /// <summary>
        /// Same read-only wrapper for methods, but unlike the field, property and event wrappers it
        /// supports Contains and IndexOf.
        /// </summary>
        internal class MethodDeclarationCollection : IMethodDeclarationCollection
        {
            private IMethodDeclaration[] array;

            public MethodDeclarationCollection(IMethodDeclaration[] array)
            {
                this.array = array;
            }

            public System.Collections.IEnumerator GetEnumerator()
            {
                return array.GetEnumerator();
            }

            public void Clear()
            {
                throw new NotSupportedException();
            }

            public void Add(IMethodDeclaration value)
            {
                throw new NotSupportedException();
            }

            public void AddRange(System.Collections.ICollection collection)
            {
                throw new NotSupportedException();
            }

            public void Remove(IMethodDeclaration value)
            {
                throw new NotSupportedException();
            }

            public void Insert(int index, IMethodDeclaration value)
            {
                throw new NotSupportedException();
            }

            public void RemoveAt(int index)
            {
                throw new NotSupportedException();
            }

            public bool Contains(IMethodDeclaration value)
            {
                // Searches the whole array using each element's Equals.
                return Array.IndexOf(array, value, 0, array.Length) != -1;
            }

            public int IndexOf(IMethodDeclaration value)
            {
                return Array.IndexOf(array, value, 0, array.Length);
            }

            public IMethodDeclaration this[int index]
            {
                get {
                    return array[index];
                }
                set { throw new NotSupportedException(); }
            }
            
            public int Count
            {
                get { return array.Length; }
            }

            public void CopyTo(Array array, int index)
            {
                this.array.CopyTo(array, index);
            }

            public bool IsSynchronized
            {
                get { return this.array.IsSynchronized; }
            }

            public object SyncRoot
            {
                get { return this.array.SyncRoot; }
            }
        }

        /// <summary>
        /// Read-only property view with the same rules as FieldDeclarationCollection.
        /// </summary>
        internal class PropertyDeclarationCollection : IPropertyDeclarationCollection
        {
            private IPropertyDeclaration[] array;

            public PropertyDeclarationCollection(IPropertyDeclaration[] array)
            {
                this.array = array;
            }

            public System.Collections.IEnumerator GetEnumerator()
            {
                return array.GetEnumerator();
            }

            public void Clear()
            {
                throw new NotSupportedException();
            }

            public void Add(IPropertyDeclaration value)
            {
                throw new NotSupportedException();
            }

            public void AddRange(System.Collections.ICollection value)
            {
                throw new NotSupportedException();
            }

            public void Remove(IPropertyDeclaration value)
            {
                throw new NotSupportedException();
            }

            public void Insert(int index, IPropertyDeclaration value)
            {
                throw new NotSupportedException();
            }

            public void RemoveAt(int index)
            {
                throw new NotSupportedException();
            }

            public bool Contains(IPropertyDeclaration value)
            {
                throw new NotSupportedException();
            }

            public int IndexOf(IPropertyDeclaration value)
            {
                throw new NotSupportedException();
            }

            public IPropertyDeclaration this[int index]
            {
                get { return array[index]; }
                set { throw new NotSupportedException(); }
            }
            
            public int Count
            {
                get{ return array.Length; }
            }

            public void CopyTo(Array array, int index)
            {
                this.array.CopyTo(array, index);
            }

            public bool IsSynchronized
            {
                get { return this.array.IsSynchronized; }
            }

            public object SyncRoot
            {
                get { return this.array.SyncRoot; }
            }
        }

        /// <summary>
        /// Read-only event view with the same rules as FieldDeclarationCollection.
        /// </summary>
        internal class EventDeclarationCollection : IEventDeclarationCollection
        {
            private IEventDeclaration[] array;

            public EventDeclarationCollection(IEventDeclaration[] array)
            {
                this.array = array;
            }

            public System.Collections.IEnumerator GetEnumerator()
            {
                return array.GetEnumerator();
            }

            public void Clear()
            {
                throw new NotSupportedException();
            }

            public void Add(IEventDeclaration value)
            {
                throw new NotSupportedException();
            }

            public void AddRange(System.Collections.ICollection value)
            {
                throw new NotSupportedException();
            }

            public void Remove(IEventDeclaration value)
            {
                throw new NotSupportedException();
            }

            public void Insert(int index, IEventDeclaration value)
            {
                throw new NotSupportedException();
            }

            public void RemoveAt(int index)
            {
                throw new NotSupportedException();
            }

            public bool Contains(IEventDeclaration value)
            {
                throw new NotSupportedException();
            }

            public int IndexOf(IEventDeclaration value)
            {
                throw new NotSupportedException();
            }

            public IEventDeclaration this[int index]
            {
                get { return array[index]; }
                set { throw new NotSupportedException(); }
            }

            public int Count
            {
                get { return array.Length; }
            }

            public void CopyTo(Array array, int index)
            {
                this.array.CopyTo(array, index);
            }

            public bool IsSynchronized
            {
                get { return this.array.IsSynchronized; }
            }

            public object SyncRoot
            {
                get { return this.array.SyncRoot; }
            }
        }
    }
}

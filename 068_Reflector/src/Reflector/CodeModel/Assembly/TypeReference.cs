/*
 * Describes a type by owner, namespace and name, as a reference that is resolved to its
 * declaration only on demand. Initialize parses the generic arity from the name's suffix into the
 * low bits of one packed field, whose two top bits record whether the value-type flag is known and
 * what it is. Resolve asks Equality for the declaration and caches it through a weak reference.
 * GenericArguments takes its count from the packed field but fetches the actual argument types
 * from the resolved declaration.
 */
namespace Reflector.CodeModel.Assembly
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
    using System.IO;

    internal class TypeReference : ITypeReference
    {
        /// <summary>
        /// Holds the resolved declaration without keeping it alive, so Resolve repeats the lookup
        /// after it has been collected.
        /// </summary>
        private WeakReference weakReference;
        private object owner;
        private string name;
        private string namespaceName;
        private uint arity;	// 30 bits for the count, 1 bit for the value type flag, 1 for the is value type flag
        private int token;

        public TypeReference()
        {
        }

        public int Token
        {
            get { return token; }
            set { token = value; }
        }

        public TypeReference(object owner, string namespaceName, string name)
        {
            // Token -1 is stored when the reference is built from names alone.
            Initialize(owner, namespaceName, name, -1);
        }

        public TypeReference(object owner, string namespaceName, string name, bool valueType)
        {
            Initialize(owner, namespaceName, name, -1);
            // Setting ValueType after Initialize marks the flag as known, which Initialize alone
            // never does.
            ValueType = valueType;
        }

        public ITypeReference GenericType
        {
            get { return null; }
            set { throw new NotSupportedException(); }
        }

        public ITypeCollection GenericArguments
        {
			// Builds a new collection on every access, with the count taken from the low 30 bits.
			get { return new TypeCollection(this, (int) (arity & ((uint) 0x3fffffff))); }
        }

        public ITypeDeclaration Resolve()
        {
            // A missing or dead weak reference triggers a new lookup; a failed lookup returns null
            // and caches nothing, so the next call tries again.
            object reference = (weakReference == null) ? null : weakReference.Target;
            if (reference == null)
            {
                reference = Equality.ResolveTypeReference(this);
                if (reference == null) return null;

                weakReference = new WeakReference(reference);
            }

            return (ITypeDeclaration) reference;
        }

        public object Owner
        {
            get { return owner; }
			set { throw new NotSupportedException(); }
        }

        public string Name
        {
            get { return name; }
			set { throw new NotSupportedException(); }
        }

        public string Namespace
        {
            get { return namespaceName; }
            set { throw new NotSupportedException(); }
        }

        public bool ValueType
        {
            get 
			{
				// Bit 31 says whether the flag was ever set; while it is clear the answer is false
				// regardless of bit 30.
				if ((arity & (uint) 0x80000000) == 0)
				{
					return false;
				}

				return (arity & (uint) 0x40000000) != 0;
            }
            set
            {
				// Both top bits are cleared first, so setting false also clears an earlier true;
				// the count bits stay intact.
				arity &= (uint) 0x3fffffff;

				if (value)
				{
					arity |= (uint) 0x40000000;
				}

				arity |= (uint) 0x80000000;
            }
        }

        public override bool Equals(object obj)
        {
            if (this == obj) { return true; }

            IType type = (obj as IType);
            if (type != null) { return Equality.TypeEquals(this, type); }

            return false;
        }

        public override int GetHashCode()
        {
            // Name here already has its arity suffix removed by Initialize.
            return Name.GetHashCode();
        }

        public override string ToString()
        {
            ITypeCollection genericArguments = GenericArguments;
            if (genericArguments.Count > 0)
            {
                using (StringWriter stringWriter = new StringWriter(CultureInfo.InvariantCulture))
                {
                    for (int i = 0; i < genericArguments.Count; i++)
                    {
                        if (i != 0)
                        {
                            stringWriter.Write(", ");
                        }

                        IType argument = genericArguments[i];
                        if (argument != null)
                        {
                            stringWriter.Write(argument.ToString());
                        }
                        else
                        {
                            // Arguments come back null when the reference cannot be resolved, and
                            // are written as "?".
                            stringWriter.Write("?");
                        }
                    }

                    return Name + "<" + stringWriter.ToString() + ">";
                }
            }

            return Name;
        }

        public int CompareTo(object obj)
        {
            if (this == obj) { return 0; }

            ITypeReference reference = (obj as ITypeReference);
            if (reference != null) { return Equality.TypeReferenceCompareTo(this, reference); }

            return -1;
        }

        internal void AddCustomAttribute(ICustomAttribute customAttribute)
        {
        }

        internal void Initialize(object owner, string namespaceName, string name, int token)
        {
            this.owner = owner;
			// Keeps the two flag bits and clears any earlier count, so initializing again does not
			// add to it.
			arity &= (uint) 0xc0000000;
            this.name = name;
            this.namespaceName = namespaceName;
            this.token = token;

            // E.g. "List`1" sets the count to 1 and the name to "List"; with no '`' or '!' the
            // name stays whole and the count stays 0.
            int i = this.name.LastIndexOf('`');
            if (i == -1) i = this.name.LastIndexOf('!');

            if (i != -1)
            {
                try {
                    arity |= uint.Parse(name.Substring(i + 1), CultureInfo.InvariantCulture);
                    this.name = name.Substring(0, i);
                } catch (FormatException) { 
                    // CLR 2.0 bug produces this.name`1[[... instead of this.name`1. Fix it.
                    int j = name.IndexOf("[", i);
                    // For "List`1[[..." the count is read from the digits between the backtick and
                    // the first '['; if that also fails, the full name stays and the count remains
                    // 0.
                    if (j != -1)
                    {
                        try {
                            arity |= uint.Parse(name.Substring(i + 1, j - i - 1), CultureInfo.InvariantCulture);
                            this.name = name.Substring(0, i);
                        } catch (FormatException) {
                            // pass through to original this.name
                        }
                    }
                }
            }

			ITypeReference reference = (owner as ITypeReference);
			// A nested reference adds its owner's generic argument count; e.g. owner Outer`1 and
			// name "Inner`1" give a count of 2.
			if (reference != null) arity += (uint) reference.GenericArguments.Count;
        }

        /// <summary>
        /// Count comes from the stored arity without resolving anything; every other read resolves
        /// the reference again and delegates to the declaration's GenericArguments.
        /// </summary>
        internal class TypeCollection : ITypeCollection
        {
            private int arity;
            private ITypeReference typeReference;

            public TypeCollection(ITypeReference typeReference, int arity)
            {
                this.arity = arity;
                this.typeReference = typeReference;
            }

            public System.Collections.IEnumerator GetEnumerator()
            {
                // Enumeration, Contains and IndexOf dereference the resolved declaration directly,
                // so the reference has to resolve for these calls.
                return typeReference.Resolve().GenericArguments.GetEnumerator();
            }

            public void Clear()
            {
                throw new NotSupportedException();
            }

            public void Add(IType type)
            {
                throw new NotSupportedException();
            }

            public void AddRange(System.Collections.ICollection types)
            {
                throw new NotSupportedException();
            }

            public void Remove(IType type)
            {
                throw new NotSupportedException();
            }

            public void Insert(int index, IType type)
            {
                throw new NotSupportedException();
            }

            public void RemoveAt(int index)
            {
                throw new NotSupportedException();
            }

            public bool Contains(IType type)
            {
                return typeReference.Resolve().GenericArguments.Contains(type);
            }

            public int IndexOf(IType type)
            {
                return typeReference.Resolve().GenericArguments.IndexOf(type);
            }

            public int Count
            {
                get { return arity; }
            }

            public IType this[int index]
            {
                get {
                    ITypeDeclaration typeDeclaration = typeReference.Resolve();
                    // Unlike the members above, the indexer returns null when resolution fails.
                    return typeDeclaration == null ? null : typeDeclaration.GenericArguments[index];
                }
                set { throw new NotSupportedException(); }
            }

            public bool IsSynchronized
            {
                get { return false; }
            }

            public object SyncRoot
            {
                get { return this; }
            }

            public void CopyTo(Array array, int index)
            {
                // A zero count copies nothing and skips resolving.
                if (Count != 0) typeReference.Resolve().GenericArguments.CopyTo(array, index);
            }
        }
    }
}

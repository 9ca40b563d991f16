/*
 * Represents a property read from assembly metadata. The constructor decodes the property's
 * signature blob from the declaring type's module into a property type, a this-flag and the types
 * of any index parameters. The name is kept as a string index and resolved on each read of Name.
 * Parameter names are not in the signature; they are copied in when GetMethod or SetMethod is
 * assigned. Custom attributes are appended one at a time through AddCustomAttribute. Several
 * setters throw NotSupportedException; only the accessors, the initializer and the three flag
 * properties can be changed.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.IO;

namespace Reflector.CodeModel.Assembly
{
    internal class PropertyDeclaration : IPropertyDeclaration
    {
        /// <summary>
        /// flags holds the metadata property attribute bits, name is an index into the module's
        /// string data, and signature locates the signature blob. The reader is taken from the
        /// module and handed back at the end, whether or not the header matched.
        /// </summary>
        public PropertyDeclaration(TypeDeclaration declaringType, ushort flags, int name, int signature)
        {
            this.declaringType = declaringType;
            this.flags = flags;
            this.name = name;
            this.getMethod = null;
            this.setMethod = null;

            Module module = declaringType.GetModule();

            ByteArrayReader reader = module.AllocateByteArrayReader(signature);
            // The low four bits of the header must equal 8 for the blob to be parsed. For example,
            // header 0x28 passes (0x28 & 0x0f = 8), and because bit 0x20 is set, HasThis becomes
            // true. Any other header leaves propertyType and parameters null.
            int headerType = reader.ReadCompressedInt32();
            if ((headerType & 0x0f) == 8)
            {
                this.HasThis = (headerType & 0x20) != 0;

                // The parameter count comes before the property type, and one type signature per
                // index parameter follows it, so these reads must stay in this order.
                int paramCount = reader.ReadCompressedInt32();

                this.propertyType = module.ReadTypeSignature(reader, this.declaringType, null);

                if (paramCount > 0)
                {
                    this.parameters = new IParameterDeclaration[paramCount];
                    for (int paramIndex = 0; paramIndex < paramCount; paramIndex++)
                    {
                        IType parameterType = module.ReadTypeSignature(reader, this.declaringType, null);
                        // Each parameter gets only its type here; its name stays unset until an
                        // accessor is assigned.
                        this.parameters[paramIndex] = new Reflector.CodeModel.Memory.ParameterDeclaration();
                        this.parameters[paramIndex].ParameterType = parameterType;
                    }
                }
            }
            module.FreeByteArrayReader(reader);
        }

        public override bool Equals(object obj)
        {
            // Same reference short-circuits. Any other object must be an IPropertyReference, of
            // whatever implementation, to be compared by the shared Equality rules; everything
            // else, including null, is unequal.
            if (this == obj) return true;
            IPropertyReference propertyReference = obj as IPropertyReference;
            return (propertyReference != null) ? Equality.PropertyReferenceEquals(this, propertyReference) : false;
        }

        public int CompareTo(object obj)
        {
            // Unlike Equals, a non-property argument (including null) is an error rather than a
            // result.
            IPropertyReference propertyReference = obj as IPropertyReference;
            if (propertyReference == null)
                throw new ArgumentException(ExceptionStrings.CannotCompareDifferentMemberReferenceKinds);

            return Equality.PropertyReferenceCompareTo(this, propertyReference);
        }

        public override int GetHashCode()
        {
            // Only the name feeds the hash, and it is looked up in the module on every call.
            return this.Name.GetHashCode();
        }

        public override string ToString()
        {
            IParameterDeclarationCollection parameters = this.Parameters;

            // Ordinary properties print as name, suffix and type. Indexed ones put their parameter
            // types, joined by the separator, inside square brackets before the suffix; two
            // parameters of types A and B give Name[A<sep>B] followed by the suffix and the type.
            if (parameters.Count < 1)
                return this.Name + ExceptionStrings.HidenPropertyMemberSuffix + this.PropertyType;

            using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
            {
                for (int i = 0; i < parameters.Count; i++)
                {
                    if (i != 0) writer.Write(ExceptionStrings.StringCompareSeparator);
                    writer.Write(parameters[i].ParameterType.ToString());
                }

                return this.Name + ExceptionStrings.OpenSquareBracket + writer + ExceptionStrings.CloseSquareBracketSuffix + this.PropertyType;
            }
        }

        public IPropertyReference GenericProperty
        {
            get
            {
                // A declaration read from metadata does not stand for an instance of a generic
                // property, so this is always null.
                return null;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public IPropertyDeclaration Resolve()
        {
            // Already a declaration, so resolving needs no lookup.
            return this;
        }

        public IType DeclaringType
        {
            get
            {
                return this.declaringType;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public string Name
        {
            get
            {
                // The string is not cached; each read goes through the module with the stored
                // index.
                return this.declaringType.GetModule().GetString(this.name);
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public IType PropertyType
        {
            get
            {
                return this.propertyType;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public IParameterDeclarationCollection Parameters
        {
            get
            {
                // Each call wraps the same array in a new collection, so Clear on the returned
                // wrapper drops only the wrapper's reference and never this property's parameters.
                // A property without index parameters gets the shared empty collection.
                if (this.parameters == null)
                    return ParameterDeclarationCollection.Empty;

                return new ParameterDeclarationCollection(this.parameters);
            }
        }

        #region ParameterDeclarationCollection

        /// <summary>
        /// Read-only view over a parameter array in which a null array counts as empty; every
        /// mutating member except Clear throws.
        /// </summary>
        private class ParameterDeclarationCollection : IParameterDeclarationCollection
        {
            public ParameterDeclarationCollection(IParameterDeclaration[] array)
            {
                this.array = array;
            }

            public IEnumerator GetEnumerator()
            {
                return (this.array != null) ? this.array.GetEnumerator() : EmptyEnumerator.Empty;
            }

            public void Clear()
            {
                this.array = null;
            }

            #region IList Members

            public void Add(IParameterDeclaration value)
            {
                throw new NotSupportedException();
            }

            public void AddRange(System.Collections.ICollection values)
            {
                throw new NotSupportedException();
            }
            public void Remove(IParameterDeclaration value)
            {
                throw new NotSupportedException();
            }

            public void Insert(int index, IParameterDeclaration value)
            {
                throw new NotSupportedException();
            }

            public void RemoveAt(int index)
            {
                throw new NotSupportedException();
            }

            public bool Contains(IParameterDeclaration value)
            {
                // Array.IndexOf matches through Equals, so the result depends on how parameter
                // objects define equality.
                return (this.array != null) ? Array.IndexOf(this.array, value, 0, this.array.Length) != -1 : false;
            }

            public int IndexOf(IParameterDeclaration value)
            {
                return (this.array != null) ? Array.IndexOf(this.array, value, 0, this.array.Length) : -1;
            }

            public int Count
            {
                get
                {
                    return (this.array != null) ? this.array.Length : 0;
                }
            }

            public IParameterDeclaration this[int index]
            {
                get
                {
                    return this.array[index];
                }
                set
                {
                    throw new NotSupportedException();
                }
            }

            #endregion

            #region ICollection Members

            public bool IsSynchronized
            {
                get
                {
                    return (this.array != null) ? this.array.IsSynchronized : false;
                }
            }

            public object SyncRoot
            {
                get
                {
                    return (this.array != null) ? this.array.SyncRoot : null;
                }
            }

            public void CopyTo(Array array, int index)
            {
                if (this.array != null)
                    this.array.CopyTo(array, index);
            }

            #endregion

            #region Empty

            public static IParameterDeclarationCollection Empty
            {
                get
                {
                    return ParameterDeclarationCollection.empty;
                }
            }

            /// <summary>
            /// Shared by all properties without parameters; it wraps a null array, so Clear on it
            /// changes nothing.
            /// </summary>
            private static readonly IParameterDeclarationCollection empty = new ParameterDeclarationCollection(null);

            #endregion

            private IParameterDeclaration[] array;
        }

        #endregion

        public IExpression Initializer
        {
            get
            {
                return this.initializer;
            }

            // Unlike most members here, the initializer can be set freely; nothing in this class
            // assigns it.
            set
            {
                this.initializer = value;
            }
        }

        public IMethodReference SetMethod
        {
            get
            {
                return this.setMethod;
            }
            set
            {
                this.setMethod = value;

                // Setter parameters are the index parameters followed by the value, so names are
                // copied only when the setter has at least one more parameter than the property.
                // For example, an indexer with two parameters and a setter (i, j, value) gives 2
                // <= 3 - 1, and the names i and j are copied; a setter with only two parameters
                // leaves the names alone.
                if ((this.parameters != null) && (this.parameters.Length > 0))
                {
                    IParameterDeclarationCollection parameters = value.Parameters;
                    if (this.parameters.Length <= (parameters.Count - 1))
                    {
                        for (int i = 0; i < this.parameters.Length; i++)
                        {
                            this.parameters[i].Name = parameters[i].Name;
                        }
                    }
                }
            }
        }

        public IMethodReference GetMethod
        {
            get
            {
                return this.getMethod;
            }
            set
            {
                this.getMethod = value;

                // A getter takes only the index parameters, so it must have at least as many as
                // the property; names are copied position by position.
                if ((this.parameters != null) && (this.parameters.Length > 0))
                {
                    IParameterDeclarationCollection parameters = value.Parameters;
                    if (this.parameters.Length <= parameters.Count)
                    {
                        for (int i = 0; i < this.parameters.Length; i++)
                        {
                            this.parameters[i].Name = parameters[i].Name;
                        }
                    }
                }
            }
        }

        public bool SpecialName
        {
            get
            {
                return (this.flags & (ushort)PropertyAttributes.SpecialName) != 0;
            }
            set
            {
                // Clears the bit, then ORs it back only when value is true, leaving the other
                // attribute bits untouched.
                this.flags = (ushort)((this.flags & ~(ushort)PropertyAttributes.SpecialName) | (value ? (ushort)PropertyAttributes.SpecialName : (ushort)0));
            }
        }

        public bool RuntimeSpecialName
        {
            get
            {
                return (this.flags & (ushort)PropertyAttributes.RTSpecialName) != 0;
            }
            set
            {
                this.flags = (ushort)((this.flags & ~(ushort)PropertyAttributes.RTSpecialName) | (value ? (ushort)PropertyAttributes.RTSpecialName : (ushort)0));
            }
        }

        public bool HasThis
        {
            get
            {
                // HasThis lives in the same flags word as the metadata attribute bits, using
                // HasThisFlag rather than a PropertyAttributes value.
                return (this.flags & HasThisFlag) != 0;
            }
            set
            {
                this.flags = (ushort)((this.flags & ~HasThisFlag) | (value ? HasThisFlag : (ushort)0));
            }
        }

        public ICustomAttributeCollection Attributes
        {
            get
            {
                // The module's decode step runs on every access before the array is read; within
                // this class, the array is filled only through AddCustomAttribute.
                this.declaringType.GetModule().DecodeMemberCustomAttributes();

                if (this.customAttributes == null)
                    return CustomAttributeCollection.Empty;

                return new CustomAttributeCollection(this.customAttributes);
            }
        }

        public string Documentation
        {
            get
            {
                // Documentation is looked up by the module with this declaration as the key.
                return this.declaringType.GetModule().GetDocumentation(this);
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        internal void AddCustomAttribute(ICustomAttribute customAttribute)
        {
            // The array grows by exactly one element per call and keeps insertion order. Each
            // addition copies the old array, so n additions copy O(n²) elements in total.
            if (this.customAttributes == null)
            {
                this.customAttributes = new ICustomAttribute[1];
                this.customAttributes[0] = customAttribute;
            }
            else
            {
                ICustomAttribute[] newArray = this.customAttributes;

                this.customAttributes = new ICustomAttribute[newArray.Length + 1];
                newArray.CopyTo(this.customAttributes, 0);

                this.customAttributes[newArray.Length] = customAttribute;
            }
        }

        private const ushort HasThisFlag = 0x2000;

        private TypeDeclaration declaringType;
        private ICustomAttribute[] customAttributes;
        private ushort flags;
        /// <summary>
        /// Index into the module's string data, not the name itself.
        /// </summary>
        private int name;
        private IType propertyType;
        private IParameterDeclaration[] parameters;
        private IExpression initializer;
        private IMethodReference getMethod;
        private IMethodReference setMethod;
    }
}

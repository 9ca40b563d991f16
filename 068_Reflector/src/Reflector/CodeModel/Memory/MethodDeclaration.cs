/*
 * A mutable in-memory method declaration that answers as its own resolved reference. The modifier
 * booleans and the visibility share one packed integer, and the collections are created empty on
 * first read. Equality, ordering and ToString are handed to the Equality helpers, so a declaration
 * compares like any other method reference. Target and MethodIsIterator are plain stored values
 * with no logic here.
 */
using System;
using System.Runtime.InteropServices;

namespace Reflector.CodeModel.Memory
{
    public class MethodDeclaration : IMethodDeclaration, IProxyMethod, IMethodIsIterator
    {
        private string documentation;
        private ICustomAttributeCollection customAttributes;
        private IType declaringType;
        private string name;
        private IMethodReturnType returnType;
        private IMethodReferenceCollection overrides;
        private IParameterDeclarationCollection parameters;
        /// <summary>
        /// Bit layout: bits 0 to 2 hold the visibility, followed by 16 static, 32 final, 64
        /// virtual, 128 hide-by-signature, 256 new slot, 1024 abstract, 2048 special name and 4096
        /// runtime special name. Values 8 and 512 are not used by any property here.
        /// </summary>
        private int flags;
        private bool hasThis;
        private bool explicitThis;
        private MethodCallingConvention callingConvention;
        private ITypeCollection genericArguments;
        private object body;
        private int token;

        public int Token
        {
            get { return this.token; }
            set { this.token = value; }
        }
        /// <summary>
        /// Always null for a declaration; assigning a value throws NotSupportedException.
        /// </summary>
        public IMethodReference GenericMethod
        {
            get { return null; }
            set { throw new NotSupportedException(); }
        }
        public ITypeCollection GenericArguments
        {
            get
            {
                if (this.genericArguments == null)
                    this.genericArguments = new TypeCollection();
                return this.genericArguments;
            }
        }
        /// <summary>
        /// A declaration is already resolved, so it returns itself.
        /// </summary>
        public IMethodDeclaration Resolve()
        {
            return this;
        }
        public IMethodReferenceCollection Overrides
        {
            get
            {
                if (this.overrides == null)
                    this.overrides = new MethodReferenceCollection();
                return this.overrides;
            }
        }
        public object Body
        {
            get { return this.body; }
            set { this.body = value; }
        }
        public IType DeclaringType
        {
            get { return this.declaringType; }
            set { this.declaringType = value; }
        }
        public IMethodReturnType ReturnType
        {
            get { return this.returnType; }
            set { this.returnType = value; }
        }
        public IParameterDeclarationCollection Parameters
        {
            get
            {
                if (this.parameters == null)
                    this.parameters = new ParameterDeclarationCollection();
                return this.parameters;
            }
        }
        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }
        public MethodCallingConvention CallingConvention
        {
            get { return this.callingConvention; }
            set { this.callingConvention = value; }
        }
        public bool HasThis
        {
            get { return this.hasThis; }
            set { this.hasThis = value; }
        }
        public bool ExplicitThis
        {
            get { return this.explicitThis; }
            set { this.explicitThis = value; }
        }
        public MethodVisibility Visibility
        {
            // Masks the low three bits. Example: flags 86 give visibility 6, leaving 80 for static
            // and virtual.
            get { return (MethodVisibility)(this.flags & 7); }
            // Clears the low three bits and writes only the low three bits of the value, leaving
            // the boolean bits intact. Example: flags 80 set to visibility 6 become 86.
            set { this.flags = (this.flags & ~7) | ((int)value & 7); }
        }
        public bool Static
        {
            get { return ((this.flags & 16) != 0); }
            // The ushort cast keeps only 16 bits, and every bit used here is below 65536, so no
            // flag is lost. Example: flags 0 with Static set to true become 16, and then setting
            // Virtual to true gives 80.
            set { this.flags = (ushort)((this.flags & ~16) | (value ? 16 : 0)); }
        }
        public bool Final
        {
            get { return ((this.flags & 32) != 0); }
            set { this.flags = (ushort)((this.flags & ~32) | (value ? 32 : 0)); }
        }
        public bool Virtual
        {
            get { return ((this.flags & 64) != 0); }
            set { this.flags = (ushort)((this.flags & ~64) | (value ? 64 : 0)); }
        }
        public bool HideBySignature
        {
            get { return ((this.flags & 128) != 0); }
            set { this.flags = (ushort)((this.flags & ~128) | (value ? 128 : 0)); }
        }
        public bool NewSlot
        {
            get { return ((this.flags & 256) != 0); }
            set { this.flags = (ushort)((this.flags & ~256) | (value ? 256 : 0)); }
        }
        public bool Abstract
        {
            get { return ((this.flags & 1024) != 0); }
            set { this.flags = (ushort)((this.flags & ~1024) | (value ? 1024 : 0)); }
        }
        public bool SpecialName
        {
            get { return ((this.flags & 2048) != 0); }
            set { this.flags = (ushort)((this.flags & ~2048) | (value ? 2048 : 0)); }
        }
        public bool RuntimeSpecialName
        {
            get { return ((this.flags & 4096) != 0); }
            set { this.flags = (ushort)((this.flags & ~4096) | (value ? 4096 : 0)); }
        }
        public ICustomAttributeCollection Attributes
        {
            get
            {
                if (this.customAttributes == null)
                    this.customAttributes = new CustomAttributeCollection();
                return this.customAttributes;
            }
        }
        public string Documentation
        {
            get { return this.documentation; }
            set { this.documentation = value; }
        }
        /// <summary>
        /// Accepts any IMethodReference, so whether a declaration equals a reference object of
        /// another class depends on what Equality.MethodReferenceEquals decides.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (this == obj)
                return true;
            IMethodReference methodReference = obj as IMethodReference;
            if (methodReference != null)
                return Equality.MethodReferenceEquals(this, methodReference);
            return false;
        }
        /// <summary>
        /// Uses only the name, so Name must be set before hashing.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Name.GetHashCode();
        }
        public override string ToString()
        {
            return Equality.MethodReferenceToString(this);
        }
        /// <summary>
        /// The same instance gives 0, and other method references go to
        /// Equality.MethodReferenceCompareTo. Anything else, including null, throws
        /// NotSupportedException.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == this) return 0;
            IMethodReference methodReference = obj as IMethodReference;
            if (methodReference != null)
                return Equality.MethodReferenceCompareTo(this, methodReference);
            throw new NotSupportedException();
        }

        /// <summary>
        /// Stored as given; nothing in this class reads or sets it apart from the property.
        /// </summary>
        private IMethodDeclaration m_Target;
        public IMethodDeclaration Target
        {
            get { return m_Target; }
            set { m_Target = value; }
        }

        private bool m_MethodIsIterator = false;
        public bool MethodIsIterator
        {
            get { return m_MethodIsIterator; }
            set { m_MethodIsIterator = value; }
        }
    }
}

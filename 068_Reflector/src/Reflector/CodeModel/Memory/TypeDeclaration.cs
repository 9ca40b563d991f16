/*
 * A mutable in-memory description of a type declaration: name, namespace, owner, base type, member
 * collections, generic arguments and attribute flags. Member, interface, nested-type, attribute
 * and generic-argument collections are created empty on first read, so those properties never
 * return null. Visibility and the boolean attributes all share one int field, and each property
 * reads and writes only its own bits. Ordering and equality are handed to the Equality helpers,
 * while hashing uses the name alone. Resolve returns the instance itself.
 */
using System;
using System.IO;

namespace Reflector.CodeModel.Memory
{
	public class TypeDeclaration : ITypeDeclaration, ICompilerGeneratedClass
	{
		private ICustomAttributeCollection attributes;
		private object owner;
		private string name;
		private string namespaceName;
		private int flags;
		private ITypeReference baseType;
		private IMethodDeclarationCollection methods;
		private IFieldDeclarationCollection fields;
		private IPropertyDeclarationCollection properties;
		private IEventDeclarationCollection events;
		private ITypeDeclarationCollection nestedTypes;
		private ITypeReferenceCollection interfaces;
		private ITypeCollection genericArguments;
		private string documentation;

		public ITypeDeclaration Resolve()
		{
			return this;
		}

        /// <summary>
        /// The token is -1 until a caller assigns one.
        /// </summary>
        private int token = -1;

        public int Token
        {
            get { return this.token; }
            set { this.token = value; }
        }

		public object Owner
		{
			get { return this.owner; }
			set { this.owner = value; }
		}

		public string Name
		{
			get { return this.name; }
			set { this.name = value; }
		}

		public string Namespace
		{
			get { return this.namespaceName; }
			set { this.namespaceName = value; }
		}

		public bool ValueType
		{
			get 
			{
                // ValueType is derived from the base type: it is true when the base is non-generic
                // System.ValueType or System.Enum, for example a type whose base is System.Enum.
                ITypeReference baseType = this.BaseType;
                if (baseType != null)
                    if (baseType.Name == "ValueType" || baseType.Name == "Enum")
                        if (baseType.Namespace == "System" && baseType.GenericArguments.Count == 0)
                        {
                            // The exception is non-generic System.Enum itself, whose base is
                            // System.ValueType; it reports false.
                            if (this.Name == "Enum" && this.Namespace == "System" && this.GenericArguments.Count == 0)
                                return false;
                            return true;
                        }
                return false;
            }
			// This setter always throws, so a type's value-ness can be changed only through
			// BaseType.
			set { throw new NotSupportedException(Resources.TypeCannotBeConvertedToValueType); }
		}

		public ITypeReference BaseType
		{
			get { return this.baseType; }
			set { this.baseType = value; }
        }

		public IMethodDeclarationCollection Methods
        {
            get 
            { 
                // This collection and the other lazy collections below are created on first read
                // and then reused.
                if (this.methods == null) 
                    this.methods = new MethodDeclarationCollection(); 
                return this.methods; 
            }
		}

		public IFieldDeclarationCollection Fields
        {
            get 
            { 
                if (this.fields == null) 
                    this.fields = new FieldDeclarationCollection(); 
                return this.fields; 
            }
		}

		public IPropertyDeclarationCollection Properties
        {
            get 
            { 
                if (this.properties == null) 
                    this.properties = new PropertyDeclarationCollection(); 
                return this.properties; 
            }
		}

		public IEventDeclarationCollection Events
        {
            get 
            { 
                if (this.events == null) 
                    this.events = new EventDeclarationCollection(); 
                return this.events; 
            }
        }

		public ITypeReferenceCollection Interfaces
        {
            get 
            { 
                if (this.interfaces == null) 
                    this.interfaces = new TypeReferenceCollection(); 
                return this.interfaces; 
            }
		}

		public ITypeDeclarationCollection NestedTypes
        {
            get
            {
                if(this.nestedTypes == null)
                    this.nestedTypes = new TypeDeclarationCollection();
                return this.nestedTypes;
            }
		}

		public ICustomAttributeCollection Attributes
		{
            get 
            {
                if(this.attributes == null)
                    this.attributes = new CustomAttributeCollection();
                return this.attributes; 
            }
		}

		public ITypeReference GenericType
		{
			// A declaration reports no generic definition; setting one always throws.
			get { return null; }
			set { throw new NotSupportedException(Resources.TypeIsNotGenericInstance); }
		}

		public ITypeCollection GenericArguments
		{
            get
            {
                if(this.genericArguments == null)
                    this.genericArguments = new TypeCollection();
                return this.genericArguments;
            }
		}

		public TypeVisibility Visibility
		{
			// Visibility occupies the low three bits. The setter clears those bits and masks the
			// value, so an oversized value cannot touch other flags; for example, 9 is stored as
			// 1.
			get { return (TypeVisibility) (this.flags & 0x0007); }
			set { this.flags = (this.flags & ~0x0007) | ((int) value & 0x0007);
			}
		}

		public bool Interface
		{
			get { return ((this.flags & 0x0020) != 0); }
			// Each boolean setter clears its own bit and sets it again only for true, which leaves
			// every other flag unchanged.
			set { this.flags = (this.flags & ~0x0020) | (value ? 0x0020 : 0); }
		}

		public bool Abstract
		{
			get { return ((this.flags & 0x0080) != 0); }
			set { this.flags = (this.flags & ~0x0080) | (value ? 0x0080 : 0); }
		}

		public bool Sealed
		{
			get { return ((this.flags & 0x0100) != 0); }
			set { this.flags = (this.flags & ~0x0100) | (value ? 0x0100 : 0); }
		}

		public bool SpecialName
		{
			get { return ((this.flags & 0x0400) != 0); }
			set { this.flags = (this.flags & ~0x0400) | (value ? 0x0400 : 0); }
		}

		public bool RuntimeSpecialName
		{
			get { return ((this.flags & 0x0800) != 0); }
			set { this.flags = (this.flags & ~0x0800) | (value ? 0x0800 : 0); }
		}

		public bool BeforeFieldInit
		{
			// BeforeFieldInit lives in a much higher bit of the same field.
			get { return ((this.flags & 0x00100000) != 0); }
			set { this.flags = (this.flags & ~0x00100000) | (value ? 0x00100000 : 0); }
		}

		public string Documentation
		{
			get { return this.documentation; }
			set { this.documentation = value; }
		}

		public int CompareTo(object obj)
		{
			ITypeReference other = obj as ITypeReference;
			if (other != null)
				return Equality.TypeReferenceCompareTo(this, other);
			return -1;
		}

		public override bool Equals(object obj)
		{
			IType other = obj as IType;
			if (other != null)
				return Equality.TypeEquals(this, other);
			return false;
		}

		public override int GetHashCode()
		{
			// Name must be set before hashing. Types that differ only in namespace or generic
			// arguments share a hash, and Equals separates them.
			return this.Name.GetHashCode();
		}

		public override string ToString()
		{
			// Reading GenericArguments creates the collection if it does not exist yet.
			ITypeCollection arguments = this.GenericArguments;
			if (arguments.Count > 0)
			{
				using (StringWriter writer = new StringWriter(System.Globalization.CultureInfo.InvariantCulture))
				{
					for (int index = 0; index < arguments.Count; index ++)
					{
                        if (index != 0)
                            writer.Write(Resources.Comma);
                        writer.Write(arguments[index].ToString());
					}
					
					// For example, name N with arguments A and B gives N, then the generic prefix,
					// A, the comma resource, B, and the generic suffix.
					return this.Name + Resources.GenericPrefix + writer.ToString() + Resources.GenericSuffix;
				}
			}
			else
			{
				return this.Name;
			}
		}

        private bool convertedIntoCode;

        public bool ConvertedIntoCode
        {
            get { return this.convertedIntoCode; }
            set { this.convertedIntoCode = value; }
        }
	}
}

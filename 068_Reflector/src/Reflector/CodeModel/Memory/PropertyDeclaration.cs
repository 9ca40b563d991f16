/*
 * Describes a property: its name, type and declaring type, its indexer parameters, its getter and
 * setter method references, an optional initializer, documentation text and attributes. Three
 * boolean attributes share one 16-bit flags field, each owning one bit. The declaration acts as
 * its own reference, so Resolve returns the same instance. Ordering and equality go through the
 * shared Equality helpers for property references, while hashing uses only the name.
 */
namespace Reflector.CodeModel.Memory
{
    using System;
    using System.Runtime.CompilerServices;

    public class PropertyDeclaration : IPropertyDeclaration, IMemberDeclaration, ICustomAttributeProvider, IDocumentationProvider, IPropertyReference, IMemberReference, IComparable
    {
        private ICustomAttributeCollection customAttributes;
        private IType declaringType;
        private string documentation;
        /// <summary>
        /// Bit 0x2000 is HasThis, 0x400 is RuntimeSpecialName and 0x200 is SpecialName. Each setter
        /// changes only its own bit.
        /// </summary>
        private ushort flags;
        private IMethodReference getMethod;
        private IExpression initializer;
        private string name;
        private IParameterDeclarationCollection parameters;
        private IType propertyType;
        private IPropertyReference genericProperty;
        private IMethodReference setMethod;

        /// <summary>
        /// Throws NotSupportedException for anything that is not a property reference, including
        /// null.
        /// </summary>
        public int CompareTo(object obj)
        {
            IPropertyReference reference = obj as IPropertyReference;
            if (reference != null)
            {
                return Equality.PropertyReferenceCompareTo(this, reference);
            }
            throw new NotSupportedException();
        }

        public override bool Equals(object obj)
        {
            // Same instance is equal without calling the Equality helper. Any
            // non-property-reference object is unequal.
            if (this == obj)
            {
                return true;
            }
            IPropertyReference reference = obj as IPropertyReference;
            if (reference != null)
            {
                return Equality.PropertyReferenceEquals(this, reference);
            }
            return false;
        }

        public override int GetHashCode()
        {
            return this.Name.GetHashCode();
        }

        public IPropertyDeclaration Resolve()
        {
            return this;
        }

        public override string ToString()
        {
            return this.Name;
        }

        public ICustomAttributeCollection Attributes
        {
            get
            {
                if (this.customAttributes == null)
                {
                    this.customAttributes = new CustomAttributeCollection();
                }
                return this.customAttributes;
            }
        }

        public IType DeclaringType
        {
            get
            {
                return this.declaringType;
            }
            set
            {
                this.declaringType = value;
            }
        }

        public string Documentation
        {
            get
            {
                return this.documentation;
            }
            set
            {
                this.documentation = value;
            }
        }

        public bool HasThis
        {
            get
            {
                return ((this.flags & 0x2000) != 0);
            }
            set
            {
                // -8193 is ~0x2000, so the AND clears only this bit and the OR sets it again when
                // value is true. Example: flags 0x2200 with value false give 0x0200, leaving
                // SpecialName set.
                this.flags = (ushort) ((this.flags & -8193) | (value ? 0x2000 : 0));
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
            }
        }

        public IPropertyReference GenericProperty
        {
            get
            {
                return this.genericProperty;
            }
            set
            {
                this.genericProperty = value;
            }
        }

        public IExpression Initializer
        {
            get
            {
                return this.initializer;
            }
            set
            {
                this.initializer = value;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        /// <summary>
        /// Created empty on first read, so a property with no parameters reports an empty list and
        /// never null.
        /// </summary>
        public IParameterDeclarationCollection Parameters
        {
            get
            {
                if (this.parameters == null)
                {
                    this.parameters = new ParameterDeclarationCollection();
                }
                return this.parameters;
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
                this.propertyType = value;
            }
        }

        public bool RuntimeSpecialName
        {
            get
            {
                return ((this.flags & 0x400) != 0);
            }
            set
            {
                // -1025 is ~0x400: the AND clears the bit and the OR sets it when value is true.
                // Example: flags 0x0200 with true become 0x0600.
                this.flags = (ushort) ((this.flags & -1025) | (value ? 0x400 : 0));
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
            }
        }

        public bool SpecialName
        {
            get
            {
                return ((this.flags & 0x200) != 0);
            }
            set
            {
                // -513 is ~0x200. Example: flags 0x2600 set to false become 0x2400, and the other
                // two flags are kept.
                this.flags = (ushort) ((this.flags & -513) | (value ? 0x200 : 0));
            }
        }
    }
}

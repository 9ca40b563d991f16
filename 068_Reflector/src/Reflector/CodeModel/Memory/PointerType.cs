/*
 * Represents an unmanaged pointer to an element type. Ordering and hashing go through the element
 * type alone, and equality is delegated to Equality.TypeEquals. ToString appends '*' to the
 * element's text, so a pointer to a type printing as int32 prints int32*. Any object that is not
 * an IPointerType sorts after this one, because CompareTo returns -1 for it.
 */
namespace Reflector.CodeModel.Memory
{
    using System;
    using System.Runtime.CompilerServices;

    public class PointerType : IPointerType, IType, IComparable
    {
        private IType elementType;

        public int CompareTo(object obj)
        {
            IPointerType type = obj as IPointerType;
            if (type != null)
            {
                return this.elementType.CompareTo(type.ElementType);
            }
            return -1;
        }

        public override bool Equals(object obj)
        {
            IType type = obj as IType;
            if (type != null)
            {
                return Equality.TypeEquals(this, type);
            }
            return false;
        }

        public override int GetHashCode()
        {
            return this.elementType.GetHashCode();
        }

        public override string ToString()
        {
            return (this.elementType.ToString() + '*');
        }

        public IType ElementType
        {
            get
            {
                return this.elementType;
            }
            set
            {
                if (this.elementType != value)
                {
                    this.elementType = value;
                }
            }
        }
    }
}

/*
 * Represents a type carrying an optional custom modifier (modopt), stored as an element type plus
 * a modifier type reference. Ordering compares element types first and looks at the modifiers only
 * on a tie. It places this before any object that is not an IOptionalModifier. Equality for any
 * IType is delegated to Equality.TypeEquals.
 */
namespace Reflector.CodeModel.Memory
{
    using System;
    using System.Runtime.CompilerServices;

    public class OptionalModifier : IOptionalModifier, IType, IComparable
    {
        private IType elementType;
        private ITypeReference modifier;

        /// <summary>
        /// Both fields must be set for ordering. The modifier comparison decides only when the
        /// element types compare as 0.
        /// </summary>
        public int CompareTo(object obj)
        {
            IOptionalModifier modifier = obj as IOptionalModifier;
            if (modifier != null)
            {
                int comparison = this.elementType.CompareTo(modifier.ElementType);
                if (comparison == 0)
                {
                    return this.modifier.CompareTo(modifier.Modifier);
                }
                return comparison;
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
            // Hashes by element type and modifier, so two instances that are Equals produce the same
            // hash.
            int hash = (this.elementType != null) ? this.elementType.GetHashCode() : 0;
            // A null modifier adds nothing, so the hash is then the element hash alone. Example:
            // an element hash of 6 and a modifier hash of 3 give 6 ^ 3 = 5.
            if (this.modifier != null)
            {
                hash ^= this.modifier.GetHashCode();
            }
            return hash;
        }

        /// <summary>
        /// Prints the element type followed by the modifier inside modopt(...). Both must be set.
        /// </summary>
        public override string ToString()
        {
            return string.Concat(new object[] { this.elementType.ToString(), " modopt(", this.Modifier.ToString(), ")" });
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

        public ITypeReference Modifier
        {
            get
            {
                return this.modifier;
            }
            set
            {
                if (this.modifier != value)
                {
                    this.modifier = value;
                }
            }
        }
    }
}

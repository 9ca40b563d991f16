/*
 * A type with an optional modifier: the modifier type reference and the modified element type,
 * both settable.
 */
using System;

namespace Reflector.CodeModel
{
    public interface IOptionalModifier : IType, IComparable
    {
        ITypeReference Modifier
        {
            get;
            set;
        }
        IType ElementType
        {
            get;
            set;
        }
    }
}

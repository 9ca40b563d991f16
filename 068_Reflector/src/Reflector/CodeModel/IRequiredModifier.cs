/*
 * A type with a required modifier: the modifier type reference and the modified element type, both
 * settable.
 */
using System;

namespace Reflector.CodeModel
{
    public interface IRequiredModifier : IType, IComparable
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

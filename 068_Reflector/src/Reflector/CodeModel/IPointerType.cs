/*
 * A pointer type wrapping a settable element type.
 */
using System;

namespace Reflector.CodeModel
{
    public interface IPointerType : IType, IComparable
    {
        IType ElementType
        {
            get;
            set;
        }
    }
}

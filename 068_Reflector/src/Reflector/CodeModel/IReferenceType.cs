/*
 * A by-reference type wrapping a settable element type.
 */
using System;

namespace Reflector.CodeModel
{
    public interface IReferenceType : IType, IComparable
    {
        IType ElementType
        {
            get;
            set;
        }
    }
}

/*
 * Array type with a settable element type and a dimension collection; also comparable.
 */
using System;

namespace Reflector.CodeModel
{
	public interface IArrayType : IType, IComparable
	{
        IType ElementType { get; set; }

        IArrayDimensionCollection Dimensions { get; }
    }
}

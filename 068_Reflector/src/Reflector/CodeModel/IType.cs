using System;

namespace Reflector.CodeModel
{
    /// <summary>
    /// Any type a signature can name: a reference, an array, a pointer, a generic argument; types
    /// order among themselves.
    /// </summary>
    public interface IType : IComparable
    {
    }
}

/*
 * Implemented by elements that expose a get-only list of generic argument types.
 */
using System;

namespace Reflector.CodeModel
{
    public interface IGenericArgumentProvider : IComparable
    {
        ITypeCollection GenericArguments
        {
            get;
        }
    }
}

/*
 * A generic argument type identified by its owning provider and its position, with Resolve
 * returning an IType.
 */
using System;

namespace Reflector.CodeModel
{
    public interface IGenericArgument : IType, IComparable
    {
        IGenericArgumentProvider Owner
        {
            get;
            set;
        }
        int Position
        {
            get;
            set;
        }
        IType Resolve();		
    }
}

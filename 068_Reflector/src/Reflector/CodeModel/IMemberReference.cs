/*
 * The base for member references: a settable declaring type and name, and comparable.
 */
using System;

namespace Reflector.CodeModel
{
    public interface IMemberReference : IComparable
    {
        IType DeclaringType
        {
            get;
            set;
        }
        string Name
        {
            get;
            set;
        }
    }
}

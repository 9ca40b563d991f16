/*
 * A method's return type, which carries its own custom attributes.
 */
using System;

namespace Reflector.CodeModel
{
    public interface IMethodReturnType : ICustomAttributeProvider
    {
        IType Type
        {
            get;
            set;
        }
    }
}

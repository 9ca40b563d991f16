/*
 * An expression naming a method reference together with a type reference, both settable.
 */
using System;

namespace Reflector.CodeModel
{
    public interface IMethodOfExpression : IExpression, IHasIlOffset
    {
        IMethodReference Method
        {
            get;
            set;
        }
        ITypeReference Type
        {
            get;
            set;
        }
    }
}

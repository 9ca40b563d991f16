/*
 * A sizeof expression over a settable type, with an IL offset.
 */
using System;

namespace Reflector.CodeModel
{
    public interface ISizeOfExpression : IExpression, IHasIlOffset
    {
        IType Type
        {
            get;
            set;
        }
    }
}

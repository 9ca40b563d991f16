using System;
using System.Collections;

namespace Reflector.CodeModel
{
    public interface ITypedReferenceCreateExpression : IExpression, IHasIlOffset
    {
        IExpression Expression
        {
            get;
            set;
        }
    }
}

using System;
using System.Collections;

namespace Reflector.CodeModel
{
    public interface ITypeOfTypedReferenceExpression : IExpression, IHasIlOffset
    {
        IExpression Expression
        {
            get;
            set;
        }
    }
}

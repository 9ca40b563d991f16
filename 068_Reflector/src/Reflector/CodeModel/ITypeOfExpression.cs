using System;
using System.Collections;

namespace Reflector.CodeModel
{
    public interface ITypeOfExpression : IExpression, IHasIlOffset
    {
        IType Type
        {
            get;
            set;
        }
    }
}

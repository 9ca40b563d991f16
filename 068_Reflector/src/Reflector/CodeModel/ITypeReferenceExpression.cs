using System;
using System.Collections;

namespace Reflector.CodeModel
{
    public interface ITypeReferenceExpression : IExpression, IHasIlOffset
    {
        ITypeReference Type
        {
            get;
            set;
        }
    }
}

using System;
using System.Collections;

namespace Reflector.CodeModel
{
    public interface IBaseReferenceExpression : IExpression, IHasIlOffset
    {

    }
}

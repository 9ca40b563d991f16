using System;
using System.Collections;

namespace Reflector.CodeModel
{
    public interface IThisReferenceExpression : IExpression, IHasIlOffset
    {

    }
}

using System;
using System.Collections;

namespace Reflector.CodeModel
{
    public interface IArgumentListExpression : IExpression, IHasIlOffset
    {

    }
}

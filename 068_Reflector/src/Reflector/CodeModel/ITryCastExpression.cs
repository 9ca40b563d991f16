using System;
using System.Collections;

namespace Reflector.CodeModel
{
    public interface ITryCastExpression : IExpression, IHasIlOffset
    {
        IType TargetType
        {
            get;
            set;
        }
        IExpression Expression
        {
            get;
            set;
        }
    }
}

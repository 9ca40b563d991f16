using System;
using System.Collections;

namespace Reflector.CodeModel
{
    public interface IValueOfTypedReferenceExpression : IExpression, IHasIlOffset
    {
        IExpression Expression
        {
            get;
            set;
        }
        IType TargetType
        {
            get;
            set;
        }
    }
}

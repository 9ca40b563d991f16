using System;
using System.Collections;

namespace Reflector.CodeModel
{
    public interface IStackAllocateExpression : IExpression, IHasIlOffset
    {
        IType Type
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

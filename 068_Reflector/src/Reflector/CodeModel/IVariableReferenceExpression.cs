using System;
using System.Collections;

namespace Reflector.CodeModel
{
    public interface IVariableReferenceExpression : IExpression, IHasIlOffset
    {
        IVariableReference Variable
        {
            get;
            set;
        }
    }
}

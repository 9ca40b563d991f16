using System;
using System.Collections;

namespace Reflector.CodeModel
{
    public interface IThrowExceptionStatement : IStatement, IHasIlOffset
    {
        IExpression Expression
        {
            get;
            set;
        }
    }
}

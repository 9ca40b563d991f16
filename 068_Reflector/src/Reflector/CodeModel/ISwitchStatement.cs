using System;
using System.Collections;

namespace Reflector.CodeModel
{
    public interface ISwitchStatement : IStatement, IHasIlOffset
    {
        IExpression Expression
        {
            get;
            set;
        }
        ISwitchCaseCollection Cases
        {
            get;
        }
    }
}

using System;
using System.Collections;

namespace Reflector.CodeModel
{
    public interface IWhileStatement : IStatement, IHasIlOffset
    {
        IExpression Condition
        {
            get;
            set;
        }
        IBlockStatement Body
        {
            get;
            set;
        }
    }
}

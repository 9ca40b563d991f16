using System;
using System.Collections;

namespace Reflector.CodeModel
{
    public interface IUsingStatement : IStatement, IHasIlOffset
    {
        IExpression Expression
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

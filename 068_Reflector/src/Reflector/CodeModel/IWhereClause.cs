using System;
using System.Collections;

namespace Reflector.CodeModel
{
    public interface IWhereClause : IQueryClause
    {
        IExpression Expression
        {
            get;
            set;
        }
    }
}

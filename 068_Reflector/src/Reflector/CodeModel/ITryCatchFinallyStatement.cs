using System;
using System.Collections;

namespace Reflector.CodeModel
{
    public interface ITryCatchFinallyStatement : IStatement, IHasIlOffset
    {
        IBlockStatement Try
        {
            get;
            set;
        }
        ICatchClauseCollection CatchClauses
        {
            get;
        }
        IBlockStatement Finally
        {
            get;
            set;
        }
        IBlockStatement Fault
        {
            get;
            set;
        }
    }
}

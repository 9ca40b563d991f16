using System;
using System.Collections;

namespace Reflector.CodeModel
{
    public interface IMethodYieldBreakStatement : IStatement, IHasIlOffset
    {

    }
}

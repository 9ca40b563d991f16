using System;
using System.Collections;

namespace Reflector.CodeModel
{
    public interface IDebugBreakStatement : IStatement, IHasIlOffset
    {

    }
}

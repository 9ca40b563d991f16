using System;
using System.Collections;

namespace Reflector.CodeModel
{
    public interface IBreakStatement : IStatement, IHasIlOffset
    {

    }
}

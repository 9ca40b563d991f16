using System;
using System.Collections;

namespace Reflector.CodeModel
{
    public interface IContinueStatement : IStatement, IHasIlOffset
    {

    }
}

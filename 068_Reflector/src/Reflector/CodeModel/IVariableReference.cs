using System;
using System.Collections;

namespace Reflector.CodeModel
{
    public interface IVariableReference
    {
        IVariableDeclaration Resolve();
    }
}

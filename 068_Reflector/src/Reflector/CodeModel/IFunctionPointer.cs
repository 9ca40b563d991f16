using System;
using System.Collections;

namespace Reflector.CodeModel
{
    public interface IFunctionPointer : IType, IMethodSignature, IComparable
    {

    }
}

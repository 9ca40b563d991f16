using System;
using System.Collections;

namespace Reflector.CodeModel
{
    public interface IDefaultConstructorConstraint : IType, IComparable
    {

    }
}

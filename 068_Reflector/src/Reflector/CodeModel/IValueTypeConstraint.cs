using System;
using System.Collections;

namespace Reflector.CodeModel
{
    public interface IValueTypeConstraint : IType, IComparable
    {

    }
}

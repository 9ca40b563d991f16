using System;
using System.Collections;

namespace Reflector.CodeModel
{
    public interface IReferenceTypeConstraint : IType, IComparable
    {

    }
}

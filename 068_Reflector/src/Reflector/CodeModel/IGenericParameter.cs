/*
 * A generic parameter: a generic argument that also has a name, a variance, a get-only list of
 * constraint types, and custom attributes.
 */
using System;

namespace Reflector.CodeModel
{
    public interface IGenericParameter : IGenericArgument, IType, IComparable, ICustomAttributeProvider
    {
        string Name
        {
            get;
            set;
        }
        GenericParameterVariance Variance
        {
            get;
            set;
        }
        ITypeCollection Constraints
        {
            get;
        }
    }
}

using System;
using System.Collections;

namespace Reflector.CodeModel
{
    public interface ITypeReference : IType, IMetadataItem, IGenericArgumentProvider, IComparable
    {
        ITypeDeclaration Resolve();
        object Owner
        {
            get;
            set;
        }
        ITypeReference GenericType
        {
            get;
            set;
        }
        string Name
        {
            get;
            set;
        }
        string Namespace
        {
            get;
            set;
        }
        bool ValueType
        {
            get;
            set;
        }
    }
}

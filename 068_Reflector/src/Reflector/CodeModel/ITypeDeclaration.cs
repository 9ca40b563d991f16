using System;
using System.Collections;

namespace Reflector.CodeModel
{
    public interface ITypeDeclaration : ITypeReference, IMetadataItem, ICustomAttributeProvider, IDocumentationProvider, IGenericArgumentProvider, IComparable
    {
        ITypeReference BaseType
        {
            get;
            set;
        }
        IMethodDeclarationCollection Methods
        {
            get;
        }
        IFieldDeclarationCollection Fields
        {
            get;
        }
        IPropertyDeclarationCollection Properties
        {
            get;
        }
        IEventDeclarationCollection Events
        {
            get;
        }
        ITypeReferenceCollection Interfaces
        {
            get;
        }
        ITypeDeclarationCollection NestedTypes
        {
            get;
        }
        TypeVisibility Visibility
        {
            get;
            set;
        }
        bool Interface
        {
            get;
            set;
        }
        bool Abstract
        {
            get;
            set;
        }
        bool Sealed
        {
            get;
            set;
        }
        bool SpecialName
        {
            get;
            set;
        }
        bool RuntimeSpecialName
        {
            get;
            set;
        }
        bool BeforeFieldInit
        {
            get;
            set;
        }
    }
}

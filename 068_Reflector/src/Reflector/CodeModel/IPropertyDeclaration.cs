/*
 * A property declaration: get and set accessors as method references, an initializer expression,
 * and SpecialName, RuntimeSpecialName and HasThis flags. These sit on top of the member,
 * attribute, documentation and property reference contracts.
 */
using System;

namespace Reflector.CodeModel
{
    public interface IPropertyDeclaration : IMemberDeclaration, ICustomAttributeProvider, IDocumentationProvider, IPropertyReference, IMemberReference, IComparable
    {
        IMethodReference SetMethod
        {
            get;
            set;
        }
        IMethodReference GetMethod
        {
            get;
            set;
        }
        IExpression Initializer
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
        bool HasThis
        {
            get;
            set;
        }
    }
}

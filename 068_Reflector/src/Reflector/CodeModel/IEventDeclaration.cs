/*
 * An event declaration: the add, remove and invoke accessors as method references, plus
 * SpecialName and RuntimeSpecialName flags. These sit on top of the member, attribute,
 * documentation and event reference contracts.
 */
using System;

namespace Reflector.CodeModel
{
    public interface IEventDeclaration : IMemberDeclaration, ICustomAttributeProvider, IDocumentationProvider, IEventReference, IMemberReference, IComparable
    {
        IMethodReference AddMethod
        {
            get;
            set;
        }
        IMethodReference RemoveMethod
        {
            get;
            set;
        }
        IMethodReference InvokeMethod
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
    }
}

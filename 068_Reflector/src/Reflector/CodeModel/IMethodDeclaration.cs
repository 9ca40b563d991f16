/*
 * A method declaration that combines the method reference, signature, metadata, member, attribute,
 * documentation and generic argument contracts. It adds visibility, an overrides list, modifier
 * flags and a body.
 */
using System;

namespace Reflector.CodeModel
{
    public interface IMethodDeclaration : IMethodReference, IMetadataItem, IMethodSignature, IMemberDeclaration, IMemberReference, ICustomAttributeProvider, IDocumentationProvider, IGenericArgumentProvider, IComparable
    {
        IMethodReferenceCollection Overrides
        {
            get;
        }
        MethodVisibility Visibility
        {
            get;
            set;
        }
        bool Static
        {
            get;
            set;
        }
        bool Final
        {
            get;
            set;
        }
        bool Virtual
        {
            get;
            set;
        }
        bool NewSlot
        {
            get;
            set;
        }
        bool Abstract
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
        bool HideBySignature
        {
            get;
            set;
        }
        /// <summary>
        /// Typed as plain object, so the interface does not fix the body's form, and readers have
        /// to test its runtime type before use.
        /// </summary>
        object Body
        {
            get;
            set;
        }
    }
}

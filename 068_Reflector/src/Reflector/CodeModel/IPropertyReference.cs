/*
 * A property reference with its property type, a get-only parameter list, Resolve returning the
 * declaration, and a settable GenericProperty link.
 */
using System;

namespace Reflector.CodeModel
{
    public interface IPropertyReference : IMemberReference, IComparable
    {
        IPropertyDeclaration Resolve();
        IType PropertyType
        {
            get;
            set;
        }
        IParameterDeclarationCollection Parameters
        {
            get;
        }
        IPropertyReference GenericProperty
        {
            get;
            set;
        }
    }
}

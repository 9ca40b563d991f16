/*
 * A field reference with its field type, a Resolve call that returns the declaration, and a
 * settable GenericField link.
 */
using System;

namespace Reflector.CodeModel
{
    public interface IFieldReference : IMemberReference, IComparable
    {
        IFieldDeclaration Resolve();
        IType FieldType
        {
            get;
            set;
        }
        IFieldReference GenericField
        {
            get;
            set;
        }
    }
}

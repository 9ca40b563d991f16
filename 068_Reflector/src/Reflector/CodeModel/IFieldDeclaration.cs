/*
 * A field declaration: visibility, an initializer expression, and the static, literal, read-only
 * and special-name flags. These sit on top of the field reference, member, attribute and
 * documentation contracts.
 */
using System;
using System.Collections;

namespace Reflector.CodeModel
{
    public interface IFieldDeclaration : IFieldReference, IMemberDeclaration, IMemberReference, IComparable, ICustomAttributeProvider, IDocumentationProvider
    {
        FieldVisibility Visibility
        {
            get;
            set;
        }
        IExpression Initializer
        {
            get;
            set;
        }
        bool Static
        {
            get;
            set;
        }
        bool Literal
        {
            get;
            set;
        }
        bool ReadOnly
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

        /// <summary>
        /// Typed as an untyped Hashtable, so the interface constrains neither keys nor values.
        /// </summary>
        Hashtable ConstructionIlOffset { get; set; }
    }
}

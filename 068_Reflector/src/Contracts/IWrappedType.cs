/*
 * Type reference that wraps an element type with a Required or Optional ModifierKind.
 */
namespace Contracts
{
    using System.Runtime.CompilerServices;

    internal interface IWrappedType : ITypeReference2
    {
        [SpecialName]
        ModifierKind GetKind();
        [SpecialName]
        ITypeReference2 GetElementType();
    }
}

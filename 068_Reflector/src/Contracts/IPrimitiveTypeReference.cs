/*
 * Type reference whose Type property gives its PrimitiveKind.
 */
namespace Contracts
{
    internal interface IPrimitiveTypeReference : ITypeReference2
    {
        PrimitiveKind Type { get; }
    }
}

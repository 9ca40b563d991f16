/*
 * Type reference that also carries a token and reports whether it is static.
 */
namespace Contracts
{
    using System.Runtime.CompilerServices;

    internal interface ITypeDefinition : ITypeReference2, IHasToken
    {
        [SpecialName]
        bool IsStatic();
    }
}

/*
 * Function type reference that exposes its return type, its parameter count, and integer token
 * sequences for its parameters and modifiers.
 */
namespace Contracts
{
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    internal interface IFunctionType : ITypeReference2
    {
        [SpecialName]
        ITypeReference2 GetReturnType();
        [SpecialName]
        int GetParameterCount();
        [SpecialName]
        IEnumerable<int> GetParameterTokens();
        [SpecialName]
        IEnumerable<int> GetModifierTokens();
    }
}

/*
 * Generic type reference made of a target type and the sequence of type arguments that goes with
 * it.
 */
namespace Contracts
{
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    internal interface IGenericType : ITypeReference2
    {
        [SpecialName]
        ITypeReference2 GetTargetType();
        [SpecialName]
        IEnumerable<ITypeReference2> GetTypeArguments();
    }
}

/*
 * Per-type grouping: the owning ITypeDefinition, a type name string, and debug information for its
 * methods.
 */
namespace Contracts
{
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    internal interface ITypeInfo
    {
        [SpecialName]
        ITypeDefinition GetOwnerType();
        [SpecialName]
        string GetTypeName();
        IEnumerable<IMethodDebugInfo> Methods { get; }
    }
}

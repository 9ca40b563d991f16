/*
 * Token-bearing member with a Name and a Parent type definition.
 */
namespace Contracts
{
    internal interface IScopedMember : IHasToken
    {
        ITypeDefinition Parent { get; }
        string Name { get; }
    }
}

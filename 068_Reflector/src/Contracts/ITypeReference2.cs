/*
 * Base type-reference shape, with a name, a namespace and an ElementKind; several other
 * type-reference interfaces extend it.
 */
namespace Contracts
{
    internal interface ITypeReference2
    {
        string Name { get; }
        string Namespace { get; }
        ElementKind ElementType { get; }
    }
}

/*
 * Element categories for ITypeReference2.ElementType, from Void (0) through Reference (6).
 */
namespace Contracts
{
    internal enum ElementKind
    {
        Void,
        Boolean,
        Character,
        Integer,
        Real,
        Text,
        Reference
    }
}

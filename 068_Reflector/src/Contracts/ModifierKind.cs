/*
 * Two modifier kinds: Required is 0, the default value, and Optional is 1.
 */
namespace Contracts
{
    internal enum ModifierKind
    {
        Required,
        Optional
    }
}

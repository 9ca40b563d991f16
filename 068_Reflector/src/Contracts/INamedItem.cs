/*
 * Item with a Name property, plus full and display names exposed as methods.
 */
namespace Contracts
{
    using System.Runtime.CompilerServices;

    internal interface INamedItem
    {
        string Name { get; }
        [SpecialName]
        string FullName();
        [SpecialName]
        string DisplayName();
    }
}

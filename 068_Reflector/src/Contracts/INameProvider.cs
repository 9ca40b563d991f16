/*
 * Supplies a display name string through GetDisplayName.
 */
namespace Contracts
{
    using System.Runtime.CompilerServices;

    internal interface INameProvider
    {
        [SpecialName]
        string GetDisplayName();
    }
}

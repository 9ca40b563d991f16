/*
 * Anything that reports an integer token through GetToken.
 */
namespace Contracts
{
    using System.Runtime.CompilerServices;

    internal interface IHasToken
    {
        [SpecialName]
        int GetToken();
    }
}

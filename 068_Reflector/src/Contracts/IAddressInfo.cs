/*
 * Address data made of an AddressKind together with a sequence of integer values.
 */
namespace Contracts
{
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    internal interface IAddressInfo
    {
        IEnumerable<int> Values { get; }
        [SpecialName]
        AddressKind GetAddressKind();
    }
}

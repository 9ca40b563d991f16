/*
 * Named item with reflection FieldAttributes, an IAddressInfo address and an ITypeReference2 type.
 */
namespace Contracts
{
    using System.Reflection;

    internal interface IFieldInfo
    {
        string Name { get; }
        FieldAttributes Attributes { get; }
        IAddressInfo Address { get; }
        ITypeReference2 Type { get; }
    }
}

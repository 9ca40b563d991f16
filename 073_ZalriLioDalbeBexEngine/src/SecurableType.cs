/*
 * Kinds of securable with explicit values that skip numbers, so an integer cast to this type may
 * match no member.
 */
namespace ZalriLio.DalbeBex.Engine
{
    using System;

    public enum SecurableType
    {
        Database = 0,
        ObjectOrColumn = 1,
        Schema = 3,
        DatabasePrincipal = 4,
        Assembly = 5,
        Type = 6,
        XmlSchemaCollection = 10,
        MessageType = 15,
        ServiceContract = 0x10,
        Service = 0x11,
        RemoteServiceBinding = 0x12,
        Route = 0x13,
        FullTextCatalog = 0x17,
        /// <summary>
        /// SymmetricKey 24, Certificate 0x19 (25) and AsymmetricKey 0x1a (26) are not declared in
        /// numeric order.
        /// </summary>
        SymmetricKey = 24,
        AsymmetricKey = 0x1a,
        Certificate = 0x19,
        SearchPropertyList = 0x1f
    }
}

/*
 * Flags that select kinds of schema object for mapping, one bit per kind.
 */
namespace ZalriLio.DalbeBex.Engine
{
    using System;

    [Flags]
    internal enum SchemaObjectMappingCategories
    {
        None = 0,
        StoredProcedures = 1,
        Views = 2,
        Functions = 4,
        Tables = 8,
        Defaults = 0x10,
        Rules = 0x20,
        UserDefinedTypes = 0x40,
        Synonyms = 0x80,
        XmlSchemaCollections = 0x100,
        Queues = 0x200,
        Sequences = 0x400,
        SecurityPolicies = 0x800,
        /// <summary>
        /// All is -1, with every bit set, so it contains each named flag yet differs from their OR
        /// (0xFFF); test membership with a bitwise AND, not equality.
        /// </summary>
        All = -1
    }
}

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// The various options for a LOB type
    /// </summary>
    public enum LobType
    {
        /// <summary>
        /// A default Lob.
        /// </summary>
        Lob,
        /// <summary>
        /// A Varray - which store 'array' of data as a Lob.
        /// </summary>
        Varray,
        /// <summary>
        /// An XmlType LOB.
        /// </summary>
        Xmltype,
        /// <summary>
        /// An Opaque LOB.
        /// </summary>
        Opaque,
        // Kinds the scripters test for; no reader of this model sets them.
        LobIndex,
        Externally,
        IOT,
        ExternalTable,
        DataStore
    }
}

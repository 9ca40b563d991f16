namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// The possible compression options for a LOB.
    /// </summary>
    public enum LobCompression
    {
        /// <summary>
        /// No compression is specified
        /// </summary>
        None,
        /// <summary>
        /// Low compression is applied.
        /// </summary>
        Low,
        /// <summary>
        /// Medium compression is applied.
        /// </summary>
        Medium,
        /// <summary>
        /// High compression level is applied.
        /// </summary>
        High
    }
}

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// Buffer pool assignment. Default is zero, the value of an unset field.
    /// </summary>
    public enum BufferPool
    {
        /// <summary>
        /// The object is assigned to DEFAULT
        /// </summary>
        Default = 0,

        /// <summary>
        /// The object is assigned to KEEP
        /// </summary>
        Keep    = 1,
        /// <summary>
        /// The object is assigned to RECYCLE
        /// </summary>
        Recycle = 2,
    }
}

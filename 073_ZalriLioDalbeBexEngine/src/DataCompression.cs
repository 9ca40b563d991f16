
namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// Defines the compression level of index data
    /// </summary>
    // Do not change the values as we are caching this data
    public enum DataCompression : byte
    {
        /// <summary>
        /// Byte-backed with explicit values, and per the note above they must not change.
        /// </summary>
        None = 0,
        Row = 1,
        Page = 2,
        Columnstore = 3,
        ColumnstoreArchive = 4,
    }
}

namespace ZalriLio.Oracle.DataCompare.Results.Store.DiskComparisonResultStore
{
    /// <summary>
    /// The position of a single <see cref="RowComparisonResult"/> within store.
    /// </summary>
    internal class Offset
    {
        /// <summary>
        /// Position of the row among all rows when it was added.
        /// </summary>
        internal readonly int Bookmark;
        /// <summary>
        /// Byte position in the data file where this row's serialised form starts.
        /// </summary>
        internal readonly long FileOffset;
        
        internal Offset(long offset, int bookmark)
        {
            FileOffset = offset;
            Bookmark = bookmark;
        }
    }
}

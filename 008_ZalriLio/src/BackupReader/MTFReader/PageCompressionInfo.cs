namespace ZalriLio.BackupReader.MTFReader
{
    /// <summary>
    /// Stand-in for the compression-information (CI) record of a page-compressed page: its
    /// anchor record and dictionary. The CI record's layout is in no file, so a page-compressed
    /// page is refused when it is opened; row-compressed and plain pages never build one.
    /// </summary>
    internal sealed class PageCompressionInfo
    {
        public PageCompressionInfo(HobtSchema schema, byte[] pageBytes, int offset, IPageProvider pageProvider)
        {
            throw new BackupReaderException("Page-compressed data cannot be read: the page compression record format is not available.");
        }

        /// <summary>
        /// The anchor record's value for a column, or null when it has none.
        /// </summary>
        public byte[] GetAnchorRecordEntry(int colIdx) => null;

        /// <summary>
        /// The first length bytes from start of the anchor record's value for a column.
        /// </summary>
        public byte[] GetAnchorRecordEntry(int colIdx, int start, int length) => null;

        public byte[] GetDictionaryEntry(int index) => null;
    }
}

using ZalriLio.LogRescue.Engine.DBInternals;

namespace ZalriLio.BackupReader.MTFReader
{
    /// <summary>
    /// The fields of a page's 96-byte header that Page.ParseHeader fills.
    /// </summary>
    internal sealed class PageHeader
    {
        /// <summary>
        /// m_type of the page header.
        /// </summary>
        internal enum PageType : byte
        {
            DATA_PAGE = 1,
            INDEX_PAGE = 2
        }

        internal PageAndFileID m_PageId;
        internal PageAndFileID m_NextPage;
        internal PageAndFileID m_PrevPage;
        internal uint m_ObjId;
        internal byte m_Type;
        internal byte m_Level;
        internal ushort m_IndexId;
        internal byte m_TypeFlagBits;
        internal ushort m_FlagBits;
        internal ushort m_SlotCnt;
        internal ushort m_FixedLength;
        internal ushort m_FreeData;

        internal PageType Type => (PageType)m_Type;
    }
}

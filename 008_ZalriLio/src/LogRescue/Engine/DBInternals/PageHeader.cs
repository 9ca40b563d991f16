using System.Runtime.InteropServices;

namespace ZalriLio.LogRescue.Engine.DBInternals
{
    /// <summary>
    /// The start of a page's 96-byte header, laid over the raw bytes; the offsets are those
    /// Page.ParseHeader reads (type at 1, flag bits at 4, page id at 32) and the torn-bits word at 60.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    internal struct PageHeader
    {
        [FieldOffset(1)] internal byte m_Type;
        [FieldOffset(4)] internal ushort m_FlagBits;
        [FieldOffset(32)] internal PageAndFileID m_PageId;
        [FieldOffset(60)] internal uint m_TornBits;
    }
}

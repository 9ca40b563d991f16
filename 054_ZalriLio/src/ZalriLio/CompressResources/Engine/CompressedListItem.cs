/*
 * Holds one archive entry's path, sizes and version as filled in by Extract.ListItems.
 */
namespace ZalriLio.CompressResources.Engine
{
    using System;

    public class CompressedListItem
    {
        public String m_FileName;
        public Int32 m_OriginalSize;
        public Int32 m_CompressedSize;
        public Version m_Version;
    }
}

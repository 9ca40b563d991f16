using System;

namespace ZalriLio.CompressEngine
{
    /// <summary>
    /// Describes a single file stored in a compressed file
    /// </summary>
    public class CompressedListItem
    {
        public int CompressedSize;
        public string FileName;
        public int OriginalSize;
        public Version Version;
    }
}

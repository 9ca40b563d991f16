using System.IO;
using System.IO.Compression;

namespace ZalriLio.Legacy.LZ
{
    /// <summary>
    /// The RGLZ block stream under the name its older callers use; see
    /// <see cref="ZalriLio.Shared.Utils.IO.LZStream"/>.
    /// </summary>
    public class LZStream : ZalriLio.Shared.Utils.IO.LZStream
    {
        public LZStream(Stream stream, CompressionMode mode) : base(stream, mode)
        {
        }

        public LZStream(Stream stream, CompressionMode mode, bool leaveOpen) : base(stream, mode, leaveOpen)
        {
        }
    }
}

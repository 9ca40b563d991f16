/*
 * Maps a CompressionStyle value to the ICompressor that handles that format.
 */
using ZalriLio.Installer.CompressionInterfaces;

namespace ZalriLio.CompressEngine
{
    public interface ICompressorFactory
    {
        ICompressor GetCompressor(CompressionStyle compressionStyle);
    }
}

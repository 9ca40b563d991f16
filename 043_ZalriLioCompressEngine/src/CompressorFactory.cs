/*
 * Maps a compression style to a new compressor instance. Native throws NotSupportedException, and
 * any value outside the four handled cases throws ArgumentOutOfRangeException.
 */
using System;
using ZalriLio.Installer.CompressionInterfaces;
using ZalriLio.Installer.Compressors.Compressors;

namespace ZalriLio.CompressEngine
{
    public class CompressorFactory : ICompressorFactory
    {
        public ICompressor GetCompressor(CompressionStyle compressionStyle)
        {
            switch ( compressionStyle )
            {
                case CompressionStyle.Lzma7Zip:
                    return new Lzma7ZipCompressor();
                case CompressionStyle.Native:
                    throw new NotSupportedException("Native compression is currently not supported");
                case CompressionStyle.None:
                    return new NoneCompressor();
                case CompressionStyle.GZipStream:
                    return new GZipCompressor();
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}

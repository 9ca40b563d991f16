using System.IO;

namespace ZalriLio.Installer.CompressionInterfaces
{
    /// <summary>
    /// Packs a whole data stream into a compressed stream, and unpacks one from where the
    /// compressed stream stands to its end.
    /// </summary>
    public interface ICompressor
    {
        void Compress(Stream input, Stream output);

        void Decompress(Stream input, Stream output);

        byte[] Compress(byte[] data);

        byte[] Decompress(byte[] data);
    }
}

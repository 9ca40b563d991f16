using System;
using System.IO;
using System.IO.Compression;
using ZalriLio.Installer.CompressionInterfaces;

namespace ZalriLio.Installer.Compressors.Compressors
{
    /// <summary>
    /// The byte-array calls of every compressor, over its stream calls.
    /// </summary>
    public abstract class StreamCompressor : ICompressor
    {
        public abstract void Compress(Stream input, Stream output);

        public abstract void Decompress(Stream input, Stream output);

        public byte[] Compress(byte[] data)
        {
            var output = new MemoryStream();
            Compress(new MemoryStream(data), output);
            return output.ToArray();
        }

        public byte[] Decompress(byte[] data)
        {
            var output = new MemoryStream();
            Decompress(new MemoryStream(data), output);
            return output.ToArray();
        }
    }

    /// <summary>
    /// Stores the data as it is.
    /// </summary>
    public class NoneCompressor : StreamCompressor
    {
        public override void Compress(Stream input, Stream output)
        {
            input.Position = 0;
            input.CopyTo(output);
        }

        public override void Decompress(Stream input, Stream output)
        {
            input.CopyTo(output);
        }
    }

    /// <summary>
    /// LZMA: the 5 coder property bytes, the data length in 8 bytes, then the LZMA stream.
    /// </summary>
    public class Lzma7ZipCompressor : StreamCompressor
    {
        public override void Compress(Stream input, Stream output)
        {
            var encoder = new SevenZip.Compression.LZMA.Encoder();
            encoder.SetCoderProperties(
                new[] { SevenZip.CoderPropID.DictionarySize, SevenZip.CoderPropID.NumFastBytes, SevenZip.CoderPropID.EndMarker },
                new object[] { 1 << 23, 64, false });
            encoder.WriteCoderProperties(output);
            long length = input.Length;
            for (int i = 0; i < 8; i++)
                output.WriteByte((byte)(length >> (8 * i)));
            input.Position = 0;
            encoder.Code(input, output, length, -1, null);
        }

        public override void Decompress(Stream input, Stream output)
        {
            var properties = new byte[5];
            if (input.Read(properties, 0, 5) != 5)
                throw new InvalidDataException("The LZMA stream is too short");
            long length = 0;
            for (int i = 0; i < 8; i++)
            {
                int b = input.ReadByte();
                if (b < 0)
                    throw new InvalidDataException("The LZMA stream is too short");
                length |= (long)(byte)b << (8 * i);
            }
            var decoder = new SevenZip.Compression.LZMA.Decoder();
            decoder.SetDecoderProperties(properties);
            decoder.Code(input, output, -1, length, null);
        }
    }

    /// <summary>
    /// GZip over the whole data stream.
    /// </summary>
    public class GZipCompressor : StreamCompressor
    {
        public override void Compress(Stream input, Stream output)
        {
            input.Position = 0;
            using (var gzip = new GZipStream(output, CompressionMode.Compress, true))
                input.CopyTo(gzip);
        }

        public override void Decompress(Stream input, Stream output)
        {
            using (var gzip = new GZipStream(input, CompressionMode.Decompress, true))
                gzip.CopyTo(output);
        }
    }
}

// Stands in for the LZMA SDK's decoder (SevenZip.Compression.LZMA.Decoder), which is not in the
// tree and not served; the decoding itself is done by the served SharpCompress package.
using System;
using System.IO;
using SharpCompress.Compressors.LZMA;

namespace SevenZip.Compression.LZMA
{
    public class Decoder : ICoder, ISetDecoderProperties
    {
        private byte[] m_Properties;

        public void SetDecoderProperties(byte[] properties)
        {
            if (properties == null || properties.Length < 5)
                throw new ArgumentException("LZMA properties need 5 bytes", "properties");
            m_Properties = (byte[])properties.Clone();
        }

        public void Code(Stream inStream, Stream outStream, long inSize, long outSize, ICodeProgress progress)
        {
            if (m_Properties == null)
                throw new InvalidOperationException("SetDecoderProperties must be called first");
            // As in the SDK, outSize is the most to write: the stream's end marker may come first.
            using (LzmaStream lzma = new LzmaStream(m_Properties, inStream, inSize, -1))
            {
                byte[] buffer = new byte[64 * 1024];
                long written = 0;
                int read;
                while ((outSize < 0 || written < outSize)
                    && (read = lzma.Read(buffer, 0, (int)(outSize < 0 ? buffer.Length : Math.Min(buffer.Length, outSize - written)))) > 0)
                {
                    outStream.Write(buffer, 0, read);
                    written += read;
                    if (progress != null)
                        progress.SetProgress(inStream.Position, written);
                }
            }
        }
    }

    public interface ISetDecoderProperties
    {
        void SetDecoderProperties(byte[] properties);
    }
}

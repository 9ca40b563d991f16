using System;
using System.IO;
using System.IO.Compression;

namespace ZalriLio.BackupReader.SqbReader
{
    /// <summary>
    /// Thin wrapper that lets DeflateStream read zlib data by skipping the zlib framing.
    /// </summary>
    public static class ZLIB
	{
		/// <summary>
		/// Decompresses some data that was compressed using ZLIB.
		/// </summary>
        public static void Uncompress(Byte[] dest, ref Int32 destLen, Byte[] source, Int32 sourceLen)
        {
            // The dictionary flag is bit 5 of FLG, the second byte, even though the variable is
            // named cmf.
            byte cmf = source[1];

            int dataStart = 2;
            bool cmfExpectsDictionary = ((cmf & (1 << 5)) != 0);
            if (cmfExpectsDictionary)
            {
                throw new Exception("custom dictionaries for zlib not supported by DeflateStream");
            }

            // Skips the two-byte header and the four-byte Adler-32 trailer, which is never
            // checked. sourceLen must be at least 6.
            using (var memoryStream = new MemoryStream(source, dataStart, sourceLen - dataStart - 4)) // The -4 is because the "Decompress" mode treats it all as pure DEFLATE, whereas there's an adler32 checksum at the end which we don't read.
            using (var deflateStream = new DeflateStream(memoryStream, CompressionMode.Decompress))
            using (var uncompressedStream = new MemoryStream(dest, 0, destLen))
            {
                // On entry destLen is the capacity of dest; on return it is the number of bytes
                // written. Output larger than that capacity makes the MemoryStream throw.
                destLen = 0;
                byte[] buffer = new byte[4 * 1024];
                int bytesRead;
                while ((bytesRead = deflateStream.Read(buffer, 0, buffer.Length)) != 0)
                {
                    uncompressedStream.Write(buffer, 0, bytesRead);
                    destLen += bytesRead;
                }
            }
        }
    }
}

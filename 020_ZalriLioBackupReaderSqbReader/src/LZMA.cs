namespace ZalriLio.BackupReader.SqbReader
{
    /// <summary>
    /// Class to uncompress data compressed using the LZMA algorithm
    /// </summary>
    internal static class LZMA
    {
        private const int LZMA_PROPS_SIZE = 5;

        /// <summary>
        /// Uncompress LZMA-compressed data
        /// </summary>
        /// <param name="dest">the destination array to store data into</param>
        /// <param name="source">the source array containing the compressed data</param>
        /// <param name="sourceLength">the number of bytes to use from the src araary</param>
        /// <returns>the number of bytes written to dest</returns>
        public static long Uncompress(byte[] dest, byte[] source, int sourceLength)
        {
            System.IO.MemoryStream src = new System.IO.MemoryStream(source, 0, sourceLength);
            System.IO.MemoryStream dst = new System.IO.MemoryStream(dest, true);
            SevenZip.Compression.LZMA.Decoder decoder = new SevenZip.Compression.LZMA.Decoder();
            byte[] ourDecoderProps = new byte[LZMA_PROPS_SIZE];

            //read LZMA properties (==decoder params)
            if (src.Read(ourDecoderProps, 0, LZMA_PROPS_SIZE) != LZMA_PROPS_SIZE)
            {
                throw new SqbReaderException("Failed to read LZMA properties for decompression");
            }

            //the dictionary size needs to actually be the right size before you can construct decoder
            decoder.SetDecoderProperties(ourDecoderProps);

            //compressed size doesn't include LZMA properties size
            //since we had to read them to get the dictionary size, we need to substract them here
            long proj_size;
            proj_size = sourceLength - LZMA_PROPS_SIZE;

            decoder.Code(src, dst, proj_size, dest.Length, null);

            return dst.Position;
        }
    }
}

namespace ZalriLio.CompressEngine
{
    /// <summary>
    /// They compression style of the compressed file.
    /// </summary>
    public enum COMPRESSION_STYLE
    {
        /// <summary>
        /// No compression. This is useful if you have precompressed data. Such as wav or jpg files.
        /// You can still achieve significant performance improvements compared to come compression
        /// techniques.
        /// </summary>
        None = 0 ,

        /// <summary>
        /// A fast compression algorithm, comporable to Microsoft Cabs.
        /// </summary>
        Native = 1,

        /// <summary>
        /// A very high compression algorithm, comporable to Winzip 7
        /// </summary>
        LZMA_7Zip = 2,
    }
}

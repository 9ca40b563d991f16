namespace ZalriLio.SharedSSMS
{
    /// <summary>
    /// How a new query window's file name is chosen.
    /// </summary>
    public enum NameGenerationStrategy
    {
        /// <summary>The studio makes the suggested name unique, as for its own new queries.</summary>
        UniqueQueryName,
        /// <summary>The suggested name with the extension, exactly.</summary>
        PrecisePlainName,
        /// <summary>The suggested name as given, with no extension added.</summary>
        PrecisePlainNameIgnoringExtension
    }
}

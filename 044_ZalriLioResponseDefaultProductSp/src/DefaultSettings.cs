namespace ZalriLio.Response.Default.ProductSpecifics
{
    /// <summary>
    /// Define any default product settings in here.
    /// </summary>
    public static class DefaultSettings
    {
        /// <summary>
        /// These defaults are plain strings, so code comparing against them depends on this exact
        /// spelling and case.
        /// </summary>
        public static readonly string EffectiveRootLicensingLevel = "Unlicensed";
        public static readonly string PurgeLifetime = "OneWeek";
    }
}

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// An enum containing supported tesselation schemes from sys.spatial_index_tessellations
    /// </summary>
    public enum TesselationScheme : byte
    {
        /// <summary>
        /// Values follow the scheme numbers named in the summary, starting at 1.
        /// </summary>
        GeometryGrid = 1,
        GeographyGrid = 2,
        GeometryAutoGrid = 3,
        GeographyAutoGrid = 4
    }
}

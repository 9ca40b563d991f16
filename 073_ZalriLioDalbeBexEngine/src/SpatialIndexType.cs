namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// An enum containing supported types from sys.spatial_indexes
    /// </summary>
    public enum SpatialIndexType : byte
    {
        /// <summary>
        /// Values follow the index type numbers named in the summary.
        /// </summary>
        Geometry = 1,
        Geography = 2
    }
}

namespace ZalriLio.SQLDataGenerator.Engine.DataGeneration
{
    /// <summary>
    /// How a column appears in the preview grid.
    /// </summary>
    public enum PreviewColumnType
    {
        /// <summary>
        /// Indicates that the columns generator will generated values
        /// </summary>
        Generated,

        /// <summary>
        /// Indicates that the column will be filled by the server
        /// </summary>
        ServerAssigned,

        /// <summary>
        /// Indicates that no generator could be found to generate this columns values.
        /// </summary>
        ColumnNotAvailable 
    }
}

namespace ZalriLio.SQLDataGenerator.Engine.TableSources.CSV
{
    /// <summary>
    /// Column type used when reading CSV data.
    /// </summary>
    public enum CSVColumnType
    {
        General,
        Number,
        Date,
        Text
    }
}

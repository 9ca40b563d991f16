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
        Text,

        /// <summary>The type is set by the generated column and not chosen per CSV column.</summary>
        Fixed,

        // The names other versions' import screens use for the same values.
        Auto = General,
        Int = Number,
        DateTime = Date,
        String = Text,
        Varchar = Text
    }
}

namespace ZalriLio.SQLDataGenerator.Engine.TableSources.CSV
{
    /// <summary>
    /// How quote characters are escaped inside CSV fields.
    /// </summary>
    public enum CSVEscapeMode
    {
        Doubled,
        Backslash,

        // The names other versions' import screens use for the same values.
        DoubleQualifier = Doubled,
        DoubleTextQualifier = Doubled,
        Quotes = Doubled,
        Escaped = Backslash
    }
}

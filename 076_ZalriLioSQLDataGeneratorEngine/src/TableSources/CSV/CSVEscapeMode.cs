namespace ZalriLio.SQLDataGenerator.Engine.TableSources.CSV
{
    /// <summary>
    /// How quote characters are escaped inside CSV fields.
    /// </summary>
    public enum CSVEscapeMode
    {
        Doubled,
        Backslash
    }
}

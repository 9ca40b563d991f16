namespace ZalriLio.SQLDataGenerator.ExpressionGenerators.Python
{
    /// <summary>
    /// How a Python script's output is used: one value per row, or an iterable whose items are the rows.
    /// </summary>
    public enum OutputStyle
    {
        Value,
        Iterable,
        SingleValue
    }
}

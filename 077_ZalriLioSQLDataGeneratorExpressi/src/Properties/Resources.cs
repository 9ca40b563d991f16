namespace ZalriLio.SQLDataGenerator.ExpressionGenerators.Properties
{
    /// <summary>
    /// The expression generators' texts. No .resx of theirs is in the tree: each entry is written from its caller.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// The script a new Python script generator starts with: main receives the config dictionary
        /// (PythonInvocation) once a row and returns the row's value, here the row's number.
        /// </summary>
        internal static string PythonGeneratorUI_defaultCodeInNewGenerator =>
            "# config holds column_name, column_type, column_size, n_rows, seed, is_unique and row_count.\r\n" +
            "def main(config):\r\n" +
            "    return config[\"row_count\"]\r\n";
    }
}

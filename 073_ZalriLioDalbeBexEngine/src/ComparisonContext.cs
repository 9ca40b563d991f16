namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// What a comparison of two objects is made under: the comparison options and, for objects of
    /// a table or view, the mapping of that table's columns between the two databases (null when
    /// the columns are matched by name).
    /// </summary>
    public sealed class ComparisonContext
    {
        public ComparisonContext(Options options, DalbeBexTableMapping tableMapping = null)
        {
            Options = options;
            TableMapping = tableMapping;
        }

        public Options Options { get; private set; }

        public DalbeBexTableMapping TableMapping { get; private set; }

        /// <summary>
        /// The same context with other options, keeping the table mapping.
        /// </summary>
        public ComparisonContext WithOptions(Options options)
        {
            return new ComparisonContext(options, TableMapping);
        }
    }
}

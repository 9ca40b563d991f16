namespace ZalriLio.SQLDataGenerator.Engine.Generators
{
    /// <summary>
    /// Identifies a table by schema and name. Both are stored as given, null included.
    /// </summary>
    public class TableDependency
    {
        public TableDependency(string schema, string name)
        {
            Schema = schema;
            Name = name;
        }

        /// <summary> Schema of the dependency table name </summary>
        public string Schema { get; }

        /// <summary> Name of the dependency table name </summary>
        public string Name { get; }
    }
}

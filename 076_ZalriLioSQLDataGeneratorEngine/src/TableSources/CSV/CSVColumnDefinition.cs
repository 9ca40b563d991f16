namespace ZalriLio.SQLDataGenerator.Engine.TableSources.CSV
{
    /// <summary>
    /// A column of a CSV file: the name it is mapped to, how its values are read, the value used
    /// for an empty field and, for dates, the format.
    /// </summary>
    public class CSVColumnDefinition
    {
        public CSVColumnDefinition(string name, CSVColumnType type, string defaultValue, string format)
        {
            Name = name;
            CSVColumnType = type;
            DefaultValue = defaultValue;
            Format = format;
        }

        public string Name { get; set; }

        public CSVColumnType CSVColumnType { get; set; }

        public string DefaultValue { get; private set; }

        public string Format { get; set; }
    }
}

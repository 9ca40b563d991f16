using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DataStreams.Csv;
using ZalriLio.Legacy.Serialization;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Generators.Messages;
using ZalriLio.SQLDataGenerator.Engine.Project;

namespace ZalriLio.SQLDataGenerator.Engine.TableSources.CSV
{
    /// <summary>
    /// Rows read from a CSV file with the import screen's settings: one text column per column
    /// definition (an empty field gives the column's default value); serialized with the project
    /// under version 1.
    /// </summary>
    public class CSVTableDataSource : ITableDataSource
    {
        private readonly List<GeneratorMessage> m_ErrorsAndWarnings = new List<GeneratorMessage>();
        private CSVTableSchema m_TableSchema;

        public CSVTableDataSource()
        {
        }

        public CSVTableDataSource(string fileName, CSVSettings settings)
        {
            FileName = fileName;
            CSVSettings = settings;
            RefreshSchema();
        }

        public string FileName { get; private set; }

        public CSVSettings CSVSettings { get; private set; }

        public string Name => FileName;

        public ITableSchema TableSchema => m_TableSchema;

        public long? Count
        {
            get
            {
                long count = 0;
                using (IDataReader reader = ExecuteReader(0))
                {
                    while (reader.Read())
                        count++;
                }
                return count;
            }
        }

        public IEnumerable<GeneratorMessage> GetMessages()
        {
            return m_ErrorsAndWarnings;
        }

        /// <summary>
        /// Returns false, with an error message, when the file can't be read.
        /// </summary>
        public bool RefreshSchema()
        {
            try
            {
                using (IDataReader reader = ExecuteReader(0))
                {
                    reader.Read();
                }
                m_TableSchema = new CSVTableSchema(FileName, CSVSettings.ColumnSettings.Select(column => column.Name));
                return true;
            }
            catch (Exception ex)
            {
                m_ErrorsAndWarnings.Add(new Error("Error reading CSV file", ex.Message));
                return false;
            }
        }

        public IDataReader ExecuteReader(long rowCountHint)
        {
            var reader = new CsvDataReader(FileName);
            reader.Settings.Delimiter = CSVSettings.Delimiter;
            reader.Settings.TextQualifier = CSVSettings.TextQualifier;
            reader.Settings.UseTextQualifier = CSVSettings.UseTextQualifier;
            reader.Settings.TrimWhitespace = CSVSettings.TrimWhitespace;
            reader.Settings.EscapeMode = CSVSettings.EscapeMode == CSVEscapeMode.Backslash ? EscapeMode.Backslash : EscapeMode.Doubled;
            foreach (CSVColumnDefinition column in CSVSettings.ColumnSettings)
            {
                reader.Columns.Add("String", column.Name).DefaultValue = column.DefaultValue;
            }
            for (int i = 0; i < CSVSettings.RowsToSkip && reader.Read(); i++)
            {
            }
            return reader;
        }

        public int Version => 1;

        public bool Deserialize(int nVersionId, ISerializeFormatter formatter)
        {
            if (nVersionId != 1)
                return false;
            FileName = formatter.ReadString("FileName");
            var names = (List<string>)formatter.ReadList("ColumnNames");
            var types = (List<string>)formatter.ReadList("ColumnTypes");
            var defaults = (List<string>)formatter.ReadList("ColumnDefaults");
            var formats = (List<string>)formatter.ReadList("ColumnFormats");
            var columns = names.Select((name, i) => new CSVColumnDefinition(name, (CSVColumnType)Enum.Parse(typeof(CSVColumnType), types[i]), defaults[i], formats[i])).ToList();
            CSVSettings = new CSVSettings(columns, formatter.ReadInt("RowsToSkip"), formatter.ReadString("TextQualifier")[0],
                formatter.ReadBool("TrimWhitespace"), formatter.ReadBool("UseTextQualifier"), formatter.ReadString("Delimiter")[0],
                (CSVEscapeMode)Enum.Parse(typeof(CSVEscapeMode), formatter.ReadString("EscapeMode")));
            RefreshSchema();
            return true;
        }

        public void Serialize(ISerializeFormatter formatter)
        {
            formatter.AddType("List<string>", typeof(List<string>));
            formatter.Write("FileName", FileName);
            formatter.Write("ColumnNames", (System.Collections.IList)CSVSettings.ColumnSettings.Select(c => c.Name).ToList());
            formatter.Write("ColumnTypes", (System.Collections.IList)CSVSettings.ColumnSettings.Select(c => c.CSVColumnType.ToString()).ToList());
            formatter.Write("ColumnDefaults", (System.Collections.IList)CSVSettings.ColumnSettings.Select(c => c.DefaultValue).ToList());
            formatter.Write("ColumnFormats", (System.Collections.IList)CSVSettings.ColumnSettings.Select(c => c.Format).ToList());
            formatter.Write("RowsToSkip", CSVSettings.RowsToSkip);
            formatter.Write("TextQualifier", CSVSettings.TextQualifier.ToString());
            formatter.Write("TrimWhitespace", CSVSettings.TrimWhitespace);
            formatter.Write("UseTextQualifier", CSVSettings.UseTextQualifier);
            formatter.Write("Delimiter", CSVSettings.Delimiter.ToString());
            formatter.Write("EscapeMode", CSVSettings.EscapeMode.ToString());
        }

        /// <summary>
        /// The file's columns by name; a CSV file names no other tables.
        /// </summary>
        private class CSVTableSchema : ITableSchema
        {
            public CSVTableSchema(string name, IEnumerable<string> columnNames)
            {
                Name = name;
                Columns = columnNames.ToDictionary(columnName => columnName, columnName => (IColumn)new CSVColumn(columnName));
            }

            public string Name { get; }

            public IDictionary<string, IColumn> Columns { get; }

            public List<TableDependency> ListTableDependencies(string serverName, string database)
            {
                return new List<TableDependency>();
            }
        }

        /// <summary>
        /// A text column: fits any field; the value goes on as read and the server converts it.
        /// </summary>
        private class CSVColumn : IColumn
        {
            public CSVColumn(string name)
            {
                Name = name;
            }

            public string Name { get; }

            public bool CanConvertTo(SDGField field)
            {
                return true;
            }

            public object Convert(SDGField field, object value)
            {
                return value;
            }
        }
    }
}

using System.Collections.Generic;

namespace ZalriLio.SQLDataGenerator.Engine.TableSources.CSV
{
    /// <summary>
    /// How a CSV file is read: its column definitions and the reader's options. A changed option
    /// is made by building a new instance; the column definitions themselves can be edited.
    /// </summary>
    public class CSVSettings
    {
        public CSVSettings(IList<CSVColumnDefinition> columnSettings, int rowsToSkip, char textQualifier, bool trimWhitespace, bool useTextQualifier, char delimiter, CSVEscapeMode escapeMode)
        {
            ColumnSettings = columnSettings;
            RowsToSkip = rowsToSkip;
            TextQualifier = textQualifier;
            TrimWhitespace = trimWhitespace;
            UseTextQualifier = useTextQualifier;
            Delimiter = delimiter;
            EscapeMode = escapeMode;
        }

        /// <summary>
        /// One definition for each column of the file, in the file's column order.
        /// </summary>
        public IList<CSVColumnDefinition> ColumnSettings { get; private set; }

        public int RowsToSkip { get; private set; }

        public char TextQualifier { get; private set; }

        public bool TrimWhitespace { get; private set; }

        public bool UseTextQualifier { get; private set; }

        public char Delimiter { get; private set; }

        public CSVEscapeMode EscapeMode { get; private set; }
    }
}

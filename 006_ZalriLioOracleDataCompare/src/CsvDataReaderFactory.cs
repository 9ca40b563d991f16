/*
 * Turns CSV exports kept at <base>/<schema>/Data/<table>.csv into in-memory DataTables returned as
 * DbDataReaders. The out parameter is Csv when the file exists and None otherwise, and in that
 * case the reader is empty. CreateCSVReader cuts records with CSVTextReader.ReadLines, retrying
 * with a second line-break style, builds rows in ReadCsv, then records header names unknown to the
 * table and table columns absent from the CSV. SplitLine cuts fields but keeps their quotes, which
 * ReadCsv strips before mapping null markers. The two column lists are never cleared, so entries
 * gather across calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Data;
using System.Data.Common;
using System.Linq;

using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.Utils;
using ZalriLio.Oracle.DataCompare.Settings;

namespace ZalriLio.Oracle.DataCompare
{
    public class CsvDataReaderFactory : ICsvReaderFactory
    {
        private readonly DirectoryInfo m_Path;

        public CsvDataReaderFactory(DirectoryInfo path)
        {
            m_Path = path;
            NoExistingColumns = new List<KeyValuePair<string, string>>();
            ExtraColumns = new List<KeyValuePair<string, string>>();
        }

        public string LastStatement { get; private set; }

        public List<KeyValuePair<string, string>> NoExistingColumns { get; set; }

        public List<KeyValuePair<string, string>> ExtraColumns { get; set; }

        /// <summary>
        /// The first line becomes the column names and each later line becomes a row, filled from
        /// the last field back to the first. A bare null field is stored as a null value, and every
        /// double quote is removed from other fields. ReadLine breaks on CR, LF or CRLF, so each
        /// physical line is one record.
        /// </summary>
        public virtual DbDataReader CreateDataReader(IHasConstraints table, IList<string> columns, 
            out DataReaderType dataReaderType, IComparisonOptions settings, 
            IList<string> indexColumns = null,
            IList<string> extraColumns = null,
            string whereClause = null)
        {
            if (table == null)
                throw new ArgumentNullException("table");

            if (columns == null)
                throw new ArgumentNullException("columns");

            // For example, schema HR and table EMP give <base>/HR/Data/EMP.csv.
            string csvPath = Path.Combine(m_Path.FullName, table.Schema, "Data", table.Name + ".csv");
            DataTable csvData = new DataTable();
            bool firstRow = true;

            if (File.Exists(csvPath))
            {
                dataReaderType = DataReaderType.Csv;
                using (StreamReader sr = new StreamReader(csvPath))
                {
                    while (!sr.EndOfStream)
                    {
                        var currentLine = sr.ReadLine();
                        if (currentLine != null)
                        {
                            var fields = SplitLineToFields(currentLine);

                            if (firstRow)
                            {
                                firstRow = false;
                                foreach(string info in fields)
                                {
                                    csvData.Columns.Add(info);
                                }
                            }
                            else
                            {
                                DataRow row = csvData.NewRow();
                                for (int i = fields.Length - 1; i >= 0; i--)
                                {
                                    if (fields[i] == "null")
                                    {
                                        row[i] = null;
                                    }
                                    else
                                    {
                                        row[i] = fields[i].Replace("\"", "");
                                    }
                                }
                                csvData.Rows.Add(row);
                            }
                        }
                    }
                }
            }
            else
            {
                dataReaderType = DataReaderType.None;
            }

            return csvData.CreateDataReader();
        }

        /// <summary>
        /// Unlike CreateDataReader, this takes the file name from tablename, while table supplies
        /// the schema and the columns checked afterwards; quotes, escapes and null markers are
        /// handled by ReadCsv.
        /// </summary>
        public DbDataReader CreateCSVReader(IHasConstraints table, string tablename, IList<string> columns, out DataReaderType dataReaderType, IList<string> indexColumns = null, IList<string> extraColumns = null, string whereClause = null)
        {
            var schema = table.Schema;
            if (tablename == null)
                throw new ArgumentNullException("table");

            if (columns == null)
                throw new ArgumentNullException("columns");

            string csvPath = Path.Combine(m_Path.FullName, schema, "Data", tablename + ".csv");
            DataTable csvData = new DataTable();
            bool firstRow = true;

            if (File.Exists(csvPath))
            {
                dataReaderType = DataReaderType.Csv;
                // The first attempt that yields columns wins. Note that ReadLines always splits on
                // CRLF, and the LF attempt also splits on a lone LF.
                var delimiterStyles = new Char[] {'\r', '\n'};
                // For a file with only LF line breaks, the CR attempt yields no line at all,
                // because no CRLF is seen and the delimiter is not LF. No header is added, so the
                // LF attempt runs on the same, still empty, DataTable.
                foreach (var delimiterStyle in delimiterStyles)
                {
                    PrepareLinesAndReadCsv(csvPath, csvData, delimiterStyle, firstRow);
                    if (csvData.Columns.Count > 0)
                    {
                        break;
                    }
                }
            }
            else
            {
                dataReaderType = DataReaderType.None;
            }

            // Runs even when the file is missing; the CSV then has no columns, so neither list
            // gains an entry.
            AddNonExistentColumnsToList(csvData, table);
            AddExtraColumnsToList(csvData, table);
            
            return csvData.CreateDataReader();
        }
        
        private void AddNonExistentColumnsToList(DataTable csvData, IHasConstraints table)
        {
            for (int i = 0; i < csvData.Columns.Count; i++)
            {
                var columnName = csvData.Columns[i].ColumnName;
                // Each CSV header name the table cannot resolve, ROWID aside, goes to
                // NoExistingColumns as a (table name, column name) pair.
                table.Columns.TryGetValue(columnName, out var column);
                if (column == null && !ColumnIsRowId(columnName))
                {
                    AddColumnToList(table.Name, columnName, false);
                }
            }
        }

        /// <summary>
        /// Lists table columns absent from the CSV. The loop walks every table column, and only
        /// runs when the CSV has columns but no more columns than the table.
        /// </summary>
        private void AddExtraColumnsToList(DataTable csvData, IHasConstraints table)
        {
            if (csvData.Columns.Count == 0 || csvData.Columns.Count > table.Columns.Count )
                return;
            
            for (int i = 0; i < table.Columns.Count ; i++)
            {
                var columnName = table.Columns[i].Name;
                if (!csvData.Columns.Contains(columnName) && !ColumnIsRowId(columnName))
                {
                    AddColumnToList(table.Name, columnName, true);
                }
            }
        }

        /// <summary>
        /// Appends one pair, so two calls for the same column store it twice.
        /// </summary>
        private void AddColumnToList(string tableName, string columnName, bool isExtraColumn)
        {
            var columnList = new List<KeyValuePair<string, string>>();
            KeyValuePair<string, string> newItem = new KeyValuePair<string, string>(tableName, columnName);
            columnList.Add(newItem);
            
            if (isExtraColumn)
            {
                ExtraColumns.AddRange(columnList);
            }
            else
            {
                NoExistingColumns.AddRange(columnList);
            }
        }

        /// <summary>
        /// A fresh StreamReader for each attempt makes every attempt start at the beginning of the
        /// file, and firstRow arrives true, so each attempt expects its own header.
        /// </summary>
        private static void PrepareLinesAndReadCsv(string csvPath, DataTable csvData, Char delimiter, bool firstRow)
        {
            using (StreamReader file = new StreamReader(csvPath))
            {
                ReadCsv(file.ReadLines(delimiter), csvData, firstRow);
            }
        }

        /// <summary>
        /// Exact ordinal match, so rowid or RowId are not exempt.
        /// </summary>
        private static bool ColumnIsRowId(string columnName)
        {
            return string.Equals(columnName, "ROWID");
        }
        private static void ReadCsv(IEnumerable<string> lines, DataTable csvData, bool firstRow)
        {
            foreach (var currentLine in lines)
            {
                if (currentLine != null)
                {
                    var trimLine = currentLine.TrimStart('\n'); // important for SQLPlus step, so that there won't be null rows
                    var fields = SplitLineToFields(trimLine);

                    if (firstRow)
                    {
                        firstRow = false;
                        // The header is split on every comma with no regard for quotes, while data
                        // lines use the quote-aware SplitLineToFields, so a header name keeps any
                        // quotes it has.
                        foreach (var info in trimLine.Split(','))
                        {
                            csvData.Columns.Add(info);
                        }
                    }
                    else
                    {
                        var row = csvData.NewRow();
                        for (var i = fields.Length - 1; i >= 0; i--)
                        {
                            // Strips one closing quote unless it is escaped as \" or the field is
                            // a quoted null in any letter case, then one opening quote on the same
                            // terms; e.g. "abc" becomes abc, while "null" keeps its quotes.
                            if (fields[i].EndsWith("\"") && !fields[i].EndsWith("\\\"") && fields[i].ToLower() != "\"null\"")
                            {
                                fields[i] = fields[i].Remove(fields[i].Length - 1);
                            }
                            if (fields[i].StartsWith("\"") && fields[i].ToLower() != "\"null\"")
                            {
                                fields[i] = fields[i].Remove(0, 1);
                            }

                            // Only a bare, lowercase null yields a null value. A quoted "NULL" is
                            // stored as the text NULL, and a bare NULL also stays text because the
                            // match is case-sensitive.
                            if (fields[i] == "null")
                            {
                                row[i] = null;
                            }
                            else if (fields[i] == "\"null\"")
                            {
                                row[i] = "null";
                            }
                            else if (string.Equals(fields[i], "\"NULL\"", StringComparison.InvariantCulture))
                            {
                                row[i] = "NULL";
                            }
                            else if (string.Equals(fields[i], "\"Null\"", StringComparison.InvariantCulture))
                            {
                                row[i] = "Null";
                            }
                            else
                            {
                                // Restores escapes: the marker \NewLine becomes a line feed and \"
                                // becomes a plain quote, so a\NewLineb is stored as a, a line
                                // feed, then b.
                                row[i] = fields[i].Replace(@"\NewLine", "\n").Replace("\\\"", "\"");
                            }
                        }

                        csvData.Rows.Add(row);
                    }
                }
            }
        }

        /// <summary>
        /// Wraps the line in a UTF-8 stream so the TextReader-based SplitLine can walk it. An empty
        /// line gives no fields, so an empty data line adds a row with no values filled in.
        /// </summary>
        private static string[] SplitLineToFields(string singleLine)
        {
            using (var ms = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(singleLine)))
            using (var sr = new StreamReader(ms))
            {
                return sr.SplitLine(',').ToArray();
            }
        }

        /// <summary>
        /// No resources are held: every reader returned is built over an in-memory DataTable.
        /// </summary>
        public void Dispose()
        {
        }
    }

    static class CSVTextReader
    {
        /// <summary>
        /// Yields a line at each CRLF, dropping both characters, and at each LF when the
        /// delimiter is LF. A final piece without a trailing break is yielded once a break was
        /// seen or when the delimiter is LF.
        /// </summary>
        public static IEnumerable<string> ReadLines(this TextReader reader, Char delimiter)
        {
            var chars = new List<Char>();
            var lineBreakSeen = false;

            while (reader.Peek() >= 0)
            {
                var current = (Char)reader.Read();

                // Only a CR directly followed by LF ends a line here, and the LF is left unread.
                // With the CR delimiter, that LF becomes the first character of the next line,
                // which ReadCsv trims. With the LF delimiter, it ends a further, empty line.
                if (current == '\r' && reader.Peek() >= 0 && (char)reader.Peek() == '\n')
                {
                    yield return new string(chars.ToArray());
                    chars.Clear();
                    lineBreakSeen = true;
                }
                else if (current == '\n' && delimiter == '\n')
                {
                    yield return new string(chars.ToArray());
                    chars.Clear();
                    lineBreakSeen = true;
                }
                else
                {
                    chars.Add(current);
                }
            }

            // Trailing text is yielded unless it is only LF characters. For example,
            // A,B\r\n1,2\r\n under the CR delimiter yields A,B and \n1,2, and the LF left at the
            // end is dropped.
            if (chars.Any(c => c != '\n') && (lineBreakSeen || delimiter == '\n'))
            {
                yield return new string(chars.ToArray());
            }
        }
        public static IEnumerable<string> SplitLine(this TextReader reader, Char delimiter)
        {

            var chars = new List<Char>();
            var openQuote = false;

            while (reader.Peek() >= 0)
            {
                var current = (Char)reader.Read();

                // A quote as a field's first character opens quoting, so delimiters inside it are
                // kept; the next quote not preceded by a backslash closes it. Quotes stay in the
                // field, so "a,b",c gives "a,b" and c.
                if (current == '\"' && chars.Count == 0)
                {
                    openQuote = true;
                }

                if (current == '\"' && chars.Count > 0 && chars[chars.Count-1] != '\\')
                {
                    openQuote = false;
                }
                else if (current == delimiter && !openQuote)
                {
                    yield return new string(chars.ToArray());
                    chars.Clear();
                    continue;
                }

                chars.Add(current);
            }

            // The last field is yielded only if it is non-empty, so a,b, gives just a and b.
            if (chars.Count  > 0)
            {
                yield return new string(chars.ToArray());
            }
        }
    }
}

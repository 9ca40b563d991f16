/*
 * Writes compared rows as one JSON object per file, with a "header" array of column names and a
 * "rows" array holding one JSON array of cell values per row. The header, row and footer methods
 * are called in sequence, and they share the m_HasRows flag so that only rows after the first get
 * a separator. Values are serialized with the shared options, whose converters handle the Oracle
 * value types.
 */
using ZalriLio.Oracle.DataCompare.Synchronization.Converters;
using ZalriLio.Oracle.DataCompare.Results;
using System.Text.Json;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Legacy.ProgressTasks;

namespace ZalriLio.Oracle.DataCompare.Synchronization.FileSaver
{
    public class CancellableJsonDataFileSaver : TextDataFileSaver, ICancellable
    {
        /// <summary>
        /// The same options instance is used for the header and for every row, so column names and
        /// cell values go through the same converter list.
        /// </summary>
        private static readonly JsonSerializerOptions s_JsonSerializerOptions = new JsonSerializerOptions
        {
            Converters =
            {
                new DatatypeUtilsJsonConverter<Lob>(),
                new OracleBinaryJsonSerializer(),
                new DatatypeUtilsJsonConverter<ComparableOracleDate>(),
                new DatatypeUtilsJsonConverter<ComparableOracleIntervalDs>(),
                new DatatypeUtilsJsonConverter<Devart.Data.Oracle.OracleIntervalYM>(),
                new DatatypeUtilsJsonConverter<Devart.Data.Oracle.OracleNumber>(),
                new DatatypeUtilsJsonConverter<ComparableOracleString>(),
                new DatatypeUtilsJsonConverter<ComparableOracleTimestamp>(),
                new OracleXmlJsonSerializer(),
            }
        };
        private volatile bool m_Cancelled;
        private bool m_HasRows;

        internal override string FileExtension => "json";

        public void CancelOperation()
        {
            m_Cancelled = true;
        }

        public StatusEventHandler Status { get; set; }

        protected internal override string GetHeader(IEnumerable<string> columnNames)
        {
            var columnValue = JsonSerializer.Serialize(columnNames, s_JsonSerializerOptions);
            // Opens the object and the rows array but writes no row. The first call to
            // GetRowSeparator after the footer has reset m_HasRows returns an empty separator.
            return "{\r\n" +
                $"  \"header\": {columnValue},\r\n" +
                "  \"rows\":[\r\n";
        }

        protected internal override string GetFooter()
        {
            // The next file starts without a separator. The flag is reset here, not in
            // GetHeader, because a synchronized save builds a file's first row before its header.
            var footer = (m_HasRows ? "\r\n" : string.Empty) + "  ]\r\n}\r\n";
            m_HasRows = false;
            return footer;
        }

        protected internal override string GetTargetRow(RowComparisonResult row)
        {
            // Target and source rows both call GetRowSeparator, so mixing them in one file still
            // separates every row after the first.
            return GetRowSeparator() + GetRow(row.CellResults.Select(x => x.TargetValue).ToArray());
        }

        protected internal override string GetSourceRow(RowComparisonResult row)
        {
            return GetRowSeparator() + GetRow(RowToValues(row));
        }

        private static string GetRow(object[] values)
        {
            // Rows are separated by a comma written before each row after the first.
            return "    " + JsonSerializer.Serialize(values, s_JsonSerializerOptions);
        }

        private string GetRowSeparator()
        {
            // The flag is read and then set. For three rows the separators are "", ",\r\n" and
            // ",\r\n", and the footer then adds one final line break before "]".
            var separator = m_HasRows ? ",\r\n" : string.Empty;
            m_HasRows = true;
            return separator;
        }

        private static object[] RowToValues(RowComparisonResult rowComparisonResult)
        {
            return rowComparisonResult.CellResults.Select(x => x.SourceValue).ToArray();
        }
    }
}

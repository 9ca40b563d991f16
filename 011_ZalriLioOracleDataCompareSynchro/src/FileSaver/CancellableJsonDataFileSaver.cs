using ZalriLio.Oracle.DataCompare.Synchronization.Converters;
using ZalriLio.Oracle.DataCompare.Results;
using System.Text.Json;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Legacy.ProgressTasks;

namespace ZalriLio.Oracle.DataCompare.Synchronization.FileSaver
{
    /// <summary>
    /// Writes a JSON object holding a header array of column names and a rows array of value
    /// arrays.
    /// </summary>
    public class CancellableJsonDataFileSaver : TextDataFileSaver, ICancellable
    {
        /// <summary>
        /// Converters let Oracle-specific value types serialize through DatatypeUtils formatting
        /// instead of their default member layout.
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

        internal override string FileExtension => "json";

        public void CancelOperation()
        {
            m_Cancelled = true;
        }

        public StatusEventHandler Status { get; set; }

        protected internal override string GetHeader(IEnumerable<string> columnNames)
        {
            var columnValue = JsonSerializer.Serialize(columnNames, s_JsonSerializerOptions);
            // Header opens the rows array; GetFooter closes it.
            return "{\r\n" +
                $"  \"header\": {columnValue},\r\n" +
                "  \"rows\":[\r\n";
        }

        protected internal override string GetFooter()
        {
            return "  ]\r\n}\r\n";
        }

        protected internal override string GetTargetRow(RowComparisonResult row)
        {
            return GetRow(row.CellResults.Select(x => x.TargetValue).ToArray());
        }

        protected internal override string GetSourceRow(RowComparisonResult row)
        {
            return GetRow(RowToValues(row));
        }

        private static string GetRow(object[] values)
        {
            // Every row ends with a comma, so the final row is followed by a trailing comma before
            // the closing bracket.
            return "    " + JsonSerializer.Serialize(values, s_JsonSerializerOptions) + ",\r\n";
        }

        private static object[] RowToValues(RowComparisonResult rowComparisonResult)
        {
            return rowComparisonResult.CellResults.Select(x => x.SourceValue).ToArray();
        }
    }
}

/*
 * Writes compared rows as comma-separated text: a header line of column names, then one line per
 * row holding either its source or its target cell values, and an empty footer. Each line ends
 * with Environment.NewLine, and the cell formatting is shared by the source and target paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Legacy.ProgressTasks;
using ZalriLio.Oracle.DataCompare.Results;

namespace ZalriLio.Oracle.DataCompare.Synchronization.FileSaver
{
    public class CancellableCsvDataFileSaver : TextDataFileSaver, ICancellable
    {
        private volatile bool m_Cancelled;

        internal override string FileExtension => "csv";

        public void CancelOperation()
        {
            m_Cancelled = true;
        }

        StatusEventHandler ICancellable.Status { get; set; }

        protected internal override string GetHeader(IEnumerable<string> columnNames)
        {
            return string.Join(",", columnNames) + Environment.NewLine;
        }

        protected internal override string GetFooter()
        {
            return string.Empty;
        }

        protected internal override string GetTargetRow(RowComparisonResult row)
        {
            // A null cell is written as the bare word null without quotes. Every other value is
            // quoted by GetValue, so a stored text "null" stays distinguishable from a real null.
            return string.Join(",", row.CellResults.Select(c => c.TargetValue == null ? "null" : GetValue(c.TargetValue))) + Environment.NewLine;
        }

        protected internal override string GetSourceRow(RowComparisonResult row)
        {
            return string.Join(",", row.CellResults.Select(c => c.SourceValue == null ? "null" : GetValue(c.SourceValue))) + Environment.NewLine;
        }

        private static string GetValue(IComparable val)
        {
            // Embedded double quotes become backslash-quote and CRLF collapses to LF. For example,
            // a formatted value a"b is written as "a\"b".
            var str = DatatypeUtils.FormatValue(val, true).Replace("\"", "\\\"").Replace("\r\n", "\n");
            return "\"" + str + "\"";
        }
    }
}

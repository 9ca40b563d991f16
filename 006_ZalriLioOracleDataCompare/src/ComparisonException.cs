/*
 * Holds everything known about a failed row comparison: the source and target readers, their SQL,
 * row numbers, the row result being built, the table result and the underlying exception. The
 * constructor renders all of it into a text report that ToString returns, while Message passes
 * through the underlying exception's message. Each report section runs in its own try block, so a
 * section that fails appends its exception text and the sections after it still print.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using ZalriLio.Oracle.DataCompare.Results;

namespace ZalriLio.Oracle.DataCompare
{
    internal class ComparisonException : Exception
    {
        private readonly IDataReader m_SrcReader;
        private readonly string m_SrcSql;
        private readonly IDataReader m_TgtReader;
        private readonly string m_TgtSql;
        private readonly RowComparisonResultBuilder m_RowResultBuilder;
        private readonly TableComparisonResult m_TableComparisonResult;
        private readonly int m_SrcRowNum;
        private readonly int m_TgtRowNum;
        private readonly Exception m_Exception;
        private string m_Report;

        public ComparisonException(IDataReader srcReader, string srcSql, IDataReader tgtReader, string tgtSql, RowComparisonResultBuilder rowResultBuilder, TableComparisonResult tableComparisonResult, int srcRowNum, int tgtRowNum, Exception exception)
        {
            m_SrcReader = srcReader;
            m_SrcSql = srcSql;
            m_TgtReader = tgtReader;
            m_TgtSql = tgtSql;
            m_RowResultBuilder = rowResultBuilder;
            m_TableComparisonResult = tableComparisonResult;
            m_SrcRowNum = srcRowNum;
            m_TgtRowNum = tgtRowNum;
            m_Exception = exception;

            if (m_TgtSql == null)
                m_TgtSql = string.Empty;

            if (m_SrcSql == null)
                m_SrcSql = string.Empty;

            // The report is built here rather than in ToString, so reader values come from the
            // rows the readers are on at construction time.
            CreateReport();
        }

        private void CreateReport()
        {
            var sb = new StringBuilder();

            if (m_Exception != null)
            {
                sb.AppendLine("EXCEPTION");
                sb.AppendLine(m_Exception.ToString());
            }

            try
            {
                sb.AppendLine("SOURCE");
                sb.AppendLine("SQL:" + Environment.NewLine + m_SrcSql);
                sb.AppendLine("SCHEMA: ");
                // Each configured source column prints as its name followed by its Oracle type in
                // parentheses, joined by commas.
                var colNames = m_TableComparisonResult.Settings.SourceTable.Columns.Select(c => $"{c.Name} ({c.Datatype.OracleType})");
                sb.AppendLine(string.Join(", ", colNames));
            }
            catch (Exception ex)
            {
                // A failure here, such as absent settings, is written into the report in place of
                // the section's remaining lines.
                sb.AppendLine(ex.ToString());
            }
            sb.AppendLine();

            try
            {
                sb.AppendLine("ROWNUM: " + m_SrcRowNum);
                sb.AppendLine("DATA:");
                // Copies the current row's values in field order and appends each one followed by
                // a comma and a space, so the line keeps a trailing separator.
                object[] data = new object[m_SrcReader.FieldCount];
                m_SrcReader.GetValues(data);
                foreach (var item in data)
                {
                    sb.Append(item + ", ");
                }
            }
            catch (Exception ex)
            {
                sb.AppendLine(ex.ToString());
            }

            sb.AppendLine();
            sb.AppendLine();

            try
            {
                sb.AppendLine("TARGET");
                sb.AppendLine("SQL:" + Environment.NewLine + m_TgtSql);
                sb.AppendLine("SCHEMA:");
                var colNames = m_TableComparisonResult.Settings.TargetTable.Columns.Select(c => $"{c.Name} ({c.Datatype.OracleType})");
                sb.AppendLine(string.Join(", ", colNames));
            }
            catch (Exception ex)
            {
                sb.AppendLine(ex.ToString());
            }

            sb.AppendLine();

            try
            {
                sb.AppendLine("ROWNUM: " + m_TgtRowNum);
                sb.AppendLine("DATA:");
                object[] data = new object[m_TgtReader.FieldCount];
                m_TgtReader.GetValues(data);
                foreach (var item in data)
                {
                    sb.Append(item + ", ");
                }
            }
            catch (Exception ex)
            {
                sb.AppendLine(ex.ToString());
            }

            sb.AppendLine();
            sb.AppendLine();

            try
            {
                sb.AppendLine("CURRENT_ROW_COMPARISON_RESULT");
                sb.AppendLine(m_RowResultBuilder.ToString());

                sb.AppendLine("LAST_5_ROW_COMPARISON_RESULTS");
                // Walks back from the view's last row and prints at most five: RowCount 8 prints
                // indexes 7 down to 3, RowCount 3 prints 2, 1 and 0, and an empty view prints
                // nothing.
                var view = m_TableComparisonResult.GetView(RowComparisonResultType.Undefined);
                int idx = view.RowCount - 1;
                for (int i = idx; i >= 0 && i > idx - 5; i--)
                {
                    sb.AppendLine(view[i].ToString());
                }
            }
            catch (Exception ex)
            {
                sb.AppendLine(ex.ToString());
            }

            m_Report = sb.ToString();
        }

        public override string ToString()
        {
            return m_Report;
        }

        public override string Message
        {
            get
            {
                return m_Exception.Message;
            }
        }
    }
}

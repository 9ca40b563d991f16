/*
 * Holds one rejected or altered cell (its column, value and reason) and turns it into report text
 * chosen by the reason. The static helpers build a throwaway instance so a message can be
 * formatted without keeping one. The warning variant differs only in also producing text for
 * truncated values.
 */
using System;
using ZalriLio.SQLDataGenerator.Engine.Text;

namespace ZalriLio.SQLDataGenerator.Engine.DataGeneration
{
    public class InvalidCellValue
    {
        public InvalidCellValue(string columnName, object value, CellErrorReason cellErrorReason)
        {
            ColumnName = columnName;
            Value = value;
            CellErrorReason = cellErrorReason;
        }

        public string ColumnName { get; private set; }

        public object Value { get; private set; }

        public CellErrorReason CellErrorReason { get; private set; }

        public static string CellReasonToErrorText(string columnName, object value, CellErrorReason cellErrorReason)
        {
            return (new InvalidCellValue(columnName, value, cellErrorReason)).CellReasonToErrorText(false);
        }

        public static string CellReasonToWarningAndErrorText(string columnName, object value, CellErrorReason cellErrorReason)
        {
            return (new InvalidCellValue(columnName, value, cellErrorReason)).CellReasonToErrorText(true);
        }

        /// <summary>
        /// Returns an empty string for any reason without a case here, and for Truncated unless
        /// includeWarnings is true, so an empty result means there is no message to show.
        /// </summary>
        public string CellReasonToErrorText(bool includeWarnings)
        {
            string errorString = string.Empty;
            switch (CellErrorReason)
            {
                case CellErrorReason.CellToWide:
                    errorString = string.Format(GenerationReportMessages.TGSRCellToWide, Value, ColumnName);
                    break;
                case CellErrorReason.CellCanNotBeNull:
                    errorString = string.Format(GenerationReportMessages.TGSRCellCanNotBeNull, ColumnName);
                    break;
                case CellErrorReason.CellIsWrongType:
                    errorString = string.Format(GenerationReportMessages.TGSRCellIsWrongType, Value, ColumnName);
                    break;
                case CellErrorReason.Truncated:
                    if (includeWarnings)
                    {
                        errorString = String.Format("Truncated value '{0}' as it is too wide to fit into column {1}", Value, ColumnName);
                    }
                    break;
            }

            return errorString;
        }
    }
}

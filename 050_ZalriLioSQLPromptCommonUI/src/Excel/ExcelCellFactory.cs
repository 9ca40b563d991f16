using System;
using System.Globalization;
using System.Xml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using ZalriLio.SQLPrompt.CommonUI.Editor.ResultsGrid;
using ZalriLio.SqlPrompt.Cache.Scripting;
using Cell = DocumentFormat.OpenXml.Spreadsheet.Cell;

namespace ZalriLio.SQLPrompt.CommonUI.Excel
{
    /// <summary>
    /// Turns one results grid cell into an Open XML cell. CreateCellValue picks the text and
    /// ConvertToExcelCell picks the data type and style, so both must agree on which values are
    /// numbers.
    /// </summary>
    internal class ExcelCellFactory
    {
        /// <summary>
        /// en-US with user overrides turned off (false), so numbers always get '.' as the decimal
        /// separator whatever the machine locale is, as Number cells require.
        /// </summary>
        private static readonly CultureInfo _usCulture = new CultureInfo("en-US", false);

        private readonly ICustomStylesheetFactory _stylesheetFactory;

        public ExcelCellFactory(ICustomStylesheetFactory stylesheetFactory)
        {
            _stylesheetFactory = stylesheetFactory;
        }

        private static CellValue CreateCellValue(ResultsGridCell resultsGridCell)
        {
            var cellData = resultsGridCell.CellData;

            if (cellData == null)
            {
                // A null value becomes an empty value, and ConvertToExcelCell then types it as a
                // string.
                return new CellValue(string.Empty);
            }

            if (cellData is byte[]) // Gets toggled in results grid with a button press, this will be the same in Excel
            {
                return new CellValue(SqlScriptsHelper.ConvertValueToSql(cellData));
            }

            // Checked before the numeric branches. A DateTime becomes an OLE Automation number or
            // formatted text, and a DateTimeOffset always becomes text.
            if (ExcelDateTimeUtils.TryGetTemporalDataTypeString(resultsGridCell, out var dateTimeString)) // Gets converted to string in ResultsGridCell object, which does not get pairs with Excel type correctly
            {
                return new CellValue(dateTimeString);
            }

            if (cellData.Equals(new System.Data.SqlTypes.SqlDecimal(0))) // Integers get displayed in grid as '0', but the raw data is an SqlDecimal typed 0
            {
                return new CellValue("0");
            }
            
            if (cellData is double) // notation is handled in grid, but raw cell data is not formatted, we use ToString so that it doesn't get truncated
            {
                return new CellValue(((double)cellData).ToString(_usCulture.NumberFormat));
            }

            if (cellData is float) // notation is handled in grid, but raw cell data is not formatted, we use ToString so that it doesn't get truncated
            {
                return new CellValue(((float)cellData).ToString(_usCulture.NumberFormat));
            }

            if (cellData is decimal) // notation is handled in grid, but raw cell data is not formatted, we use ToString so that it doesn't get truncated
            {
                return new CellValue(((decimal)cellData).ToString(_usCulture.NumberFormat));
            }

            if (cellData is short || cellData is int || cellData is long || cellData is byte || cellData is System.Data.SqlTypes.SqlDecimal)
            {
                return new CellValue(Convert.ToString(cellData, _usCulture));
            }

            // Any other value goes through ToString and XmlConvert.EncodeName, which replaces
            // characters not allowed in XML names with _xHHHH_ escapes.
            return new CellValue(XmlConvert.EncodeName(cellData.ToString()));
        }

        public Cell ConvertToExcelCell(ResultsGridCell resultsGridCell)
        {
            var cell = new Cell { CellValue = CreateCellValue(resultsGridCell) };

            var cellData = resultsGridCell.CellData;
            if (cellData is double || cellData is float || cellData is decimal || cellData is short ||
                cellData is int || cellData is long || cellData is byte || cellData is System.Data.SqlTypes.SqlDecimal)
            {
                cell.DataType = CellValues.Number;
                cell.StyleIndex = _stylesheetFactory.DefaultStyleIndex;
                return cell;
            }

            // A null DataType is read as a number, and the date style shows only the date part of
            // the OLE Automation value written by CreateCellValue.
            if (cellData is DateTime && ExcelDateTimeUtils.IsDateOnly(resultsGridCell) && ExcelDateTimeUtils.DateTimeIsAfterOleEpoch(cellData))
            {
                cell.DataType = null;
                cell.StyleIndex = _stylesheetFactory.DateStyleIndex;
                return cell;
            }

            // A DateTime before the cutoff was written as text, so it falls through to the string
            // branch below.
            if (cellData is DateTime && ExcelDateTimeUtils.DateTimeIsAfterOleEpoch(cellData))
            {
                cell.DataType = CellValues.Number;
                cell.StyleIndex = _stylesheetFactory.CustomDateTimeStyleIndex;
                return cell;
            }

            cell.DataType = CellValues.String; // Any type we haven't binned earlier is displayed as a string type in excel
            cell.StyleIndex = _stylesheetFactory.DefaultStyleIndex;
            
            return cell;
        }
    }
}

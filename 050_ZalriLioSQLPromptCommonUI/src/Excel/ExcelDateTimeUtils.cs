/*
 * Converts DateTime and DateTimeOffset grid values into the text stored in spreadsheet cells. It
 * also tells callers whether a DateTime is date-only and whether it falls on or after 1 March 1900
 * 00:00:01. Values from that point on become OLE Automation serial numbers in invariant culture,
 * and the spreadsheet reads these as numeric dates. Earlier values and every DateTimeOffset become
 * formatted text instead. Date-only status comes from the column's type name, not from the value
 * itself.
 */
using System;
using System.Globalization;
using ZalriLio.SQLPrompt.CommonUI.Editor.ResultsGrid;

namespace ZalriLio.SQLPrompt.CommonUI.Excel
{
    internal static class ExcelDateTimeUtils
    {
        private const string _dateFormat = "yyyy-MM-dd";
        private const string _dateTimeFormat = "yyyy-MM-dd HH:mm:ss.fff";
        private const string _dateTimeOffsetFormat = "yyyy-MM-dd HH:mm:ss.fff zzz";
        /// <summary>
        /// IsDateOnly compares this with the column's TypeName using exact, case-sensitive string
        /// equality.
        /// </summary>
        private const string _dateOnlyColumnTypeName = "date"; // There is no 'dateOnly' type in SqlDataType

        public static bool DateTimeIsAfterOleEpoch(object cellData)
        {
            // The boundary is inclusive: 00:00:01 on this day counts as after the epoch, while
            // midnight does not. Callers must pass a DateTime, because the cast in
            // TryParseDateTime throws on any other type.
            var oleEpoch = new DateTime(1900, 3, 01, 0, 0, 1);
            return TryParseDateTime(cellData, out var dateTimeVal) && oleEpoch <= dateTimeVal;
        }
        
        public static bool IsDateOnly(ResultsGridCell resultsGridCell)
        {
            return resultsGridCell.Column.TypeName == _dateOnlyColumnTypeName;
        }
        
        private static bool TryParseDateTime(object cellData, out DateTime dateTimeValue)
        {
            // Formatting to milliseconds and parsing the string back drops ticks below one
            // millisecond; for example, 12:00:00.1234567 comes back as 12:00:00.123.
            return DateTime.TryParse(((DateTime)cellData).ToString(_dateTimeFormat), out dateTimeValue);
        }

        private static bool TryParseDateOnly(object cellData, out DateTime dateTimeValue)
        {
            // The date-only pattern drops the time part, so the parsed result is midnight of the
            // same day.
            return DateTime.TryParse(((DateTime)cellData).ToString(_dateFormat), out dateTimeValue);
        }

        public static bool TryGetTemporalDataTypeString(ResultsGridCell resultsGridCell, out string dateTimeString)
        {
            // DateTime is tried first; a DateTimeOffset never becomes a serial number and always
            // keeps its offset as text.
            if (resultsGridCell.CellData is DateTime && TryGetDateTimeString(resultsGridCell, out dateTimeString))
            {
                return true;
            }

            if (resultsGridCell.CellData is DateTimeOffset)
            {
                var offsetValue = (DateTimeOffset)resultsGridCell.CellData;
                dateTimeString = offsetValue.ToString(_dateTimeOffsetFormat);
                return true;
            }

            // Any other type returns false with an empty string, so the caller falls through to
            // its own conversions.
            dateTimeString = string.Empty;
            return false;
        }

        private static bool TryGetDateTimeString(ResultsGridCell resultsGridCell, out string dateTimeString)
        {
            // Date-only columns are handled first so their time part is dropped, which yields a
            // whole serial number with no fractional part.
            if (IsDateOnly(resultsGridCell) && TryGetParsableDate(resultsGridCell, out var dateValue))
            {
                // Calling ToOADate gives a float representation of DateTime since this is how it is stored in Excel
                dateTimeString = DateTimeIsAfterOleEpoch(resultsGridCell.CellData)
                    ? dateValue.ToOADate().ToString(CultureInfo.InvariantCulture)
                    : dateValue.ToString(_dateFormat);
                return true;
            }

            // Other DateTime values keep their time of day as the fraction of the serial, so a
            // value at 18:00 ends in .75.
            if (TryGetParsableDateTime(resultsGridCell.CellData, out var dateTimeValue))
            {
                // Calling ToOADate gives a float representation of DateTime since this is how it is stored in Excel
                dateTimeString = DateTimeIsAfterOleEpoch(resultsGridCell.CellData)
                    ? dateTimeValue.ToOADate().ToString(CultureInfo.InvariantCulture)
                    : dateTimeValue.ToString(_dateTimeFormat);
                return true;
            }

            dateTimeString = string.Empty;
            return false;
        }

        private static bool TryGetParsableDate(ResultsGridCell resultsGridCell, out DateTime dateValue)
        {
            if (resultsGridCell.CellData is DateTime && IsDateOnly(resultsGridCell) && TryParseDateOnly(resultsGridCell.CellData, out dateValue))
            {
                return true;
            }

            // Callers read the default DateTime only when this method returns false, and then they
            // ignore it.
            dateValue = new DateTime();
            return false;
        }

        private static bool TryGetParsableDateTime(object cellData, out DateTime dateTimeValue)
        {
            if (cellData is DateTime && TryParseDateTime(cellData, out dateTimeValue))
            {
                return true;
            }

            dateTimeValue = new DateTime();
            return false;
        }
    }
}

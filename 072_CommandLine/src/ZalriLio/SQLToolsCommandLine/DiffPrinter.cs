using System;
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.Shared.Utils.CommandLine;

namespace ZalriLio.SQLToolsCommandLine
{
    /// <summary>
    /// Widths, in characters, of the columns of the difference summary table.
    /// </summary>
    public interface IColumnWidths
    {
        int ObjectType { get; }
        int ObjectName { get; }
        int RecordsCount { get; }
        int DB1Status { get; }
        int DB2Status { get; }
    }

    /// <summary>
    /// One object of the difference summary: its type and name, and its status lines (the record
    /// count, when there is one, and the DB1 and DB2 columns, already padded).
    /// </summary>
    public interface IDifference
    {
        string ObjectTypeName { get; }
        string DifferenceName { get; }
        IDatabaseObject Obj1 { get; }
        IDatabaseObject Obj2 { get; }
        string[] DifferenceSummaryLines { get; }
    }

    /// <summary>
    /// Prints the difference summary table of the command-line tools: a header naming both
    /// databases, then one row per difference that the filter lets through.
    /// </summary>
    public abstract class DiffPrinter
    {
        protected void PrintSummary<T>(Database db1, Database db2, IList<T> differences, Predicate<T> include, IColumnWidths widths) where T : IDifference
        {
            Logger.Log(string.Format("DB1 = {0}, DB2 = {1}", CommandProcessor.GetDatabaseIdentifier(db1), CommandProcessor.GetDatabaseIdentifier(db2)));
            string rowStart = Fit("Object type", widths.ObjectType) + Fit("Name", widths.ObjectName);
            Logger.Log(rowStart + (widths.RecordsCount > 0 ? "Records".PadLeft(widths.RecordsCount - 2) + "  " : "") + Fit("DB1", widths.DB1Status) + Fit("DB2", widths.DB2Status));
            Logger.Log("".PadRight(ConsoleHelper.Columns - 1, '-'));
            foreach (T difference in differences)
            {
                if (!include(difference))
                    continue;
                // The type and name stand on the first status line only; further lines are indented.
                rowStart = Fit(difference.ObjectTypeName, widths.ObjectType) + Fit(difference.DifferenceName, widths.ObjectName);
                foreach (string line in difference.DifferenceSummaryLines)
                {
                    Logger.Log(rowStart + line);
                    rowStart = "".PadRight(widths.ObjectType + widths.ObjectName);
                }
            }
            Logger.Log("".PadRight(ConsoleHelper.Columns - 1, '-'));
        }

        private static string Fit(string text, int width)
        {
            text = text ?? "";
            return text.Length < width ? text.PadRight(width) : text.Substring(0, Math.Max(width - 1, 0)) + " ";
        }
    }
}

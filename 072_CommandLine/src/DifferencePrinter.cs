/*
 * Prints comparison results to the verbose log. PrintDifferences hands adapted differences, a row
 * filter and fixed column widths to the inherited summary printer. PrintDetails scripts every
 * selected difference and prints it line by line. Objects present on both sides are scripted twice
 * and diffed with DiffHelper, and the resulting lines are grouped into runs of one kind so each
 * run is printed under a single prefix marker. The Options passed at construction are used for
 * every script.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.Shared.Utils.CommandLine;
using ZalriLio.SQLToolsCommandLine;
using ZalriLio.Shared.Utils.Collections;
using ComparisonString = ZalriLio.SQL.Shared.DiffHelper.ComparisonString;
using DiffHelper = ZalriLio.SQL.Shared.DiffHelper;
using StringUtils = ZalriLio.Shared.Utils.StringUtils;

class DifferencePrinter : ZalriLio.SQLToolsCommandLine.DiffPrinter
{
    /// <summary>
    /// Column layout for the summary table: the type column and the two status columns are fixed,
    /// and the name column takes whatever remains of the console width.
    /// </summary>
    private sealed class ColumnWidths : IColumnWidths
    {
        private readonly int objectName;
        public ColumnWidths()
        {
            // Worked example: with an 80-column console the name column gets 80 - 24 - 4 - 4 - 1 =
            // 47, keeping rows one character short of the full width. The width is computed once
            // here, so later console resizes are not picked up.
            objectName = ConsoleHelper.Columns - this.ObjectType - this.DB1Status - this.DB2Status - 1;
        }

        #region IColumnWidths Members

        public int ObjectType
        {
            get { return 24; }
        }

        public int ObjectName
        {
            get { return objectName; }
        }

        public int RecordsCount
        {
            // No record-count column is shown, so its width is zero.
            get { return 0; }
        }

        public int DB1Status
        {
            get { return 4; }
        }

        public int DB2Status
        {
            get { return 4; }
        }

        #endregion
    }


    readonly private ZalriLio.DalbeBex.Engine.Options options;

    internal DifferencePrinter(ZalriLio.DalbeBex.Engine.Options options)
    {
        this.options = options;
    }

    private static DifferenceType GetDifferenceType(ComparisonString comparison)
    {
        // Only strings flagged as Different are split further: present on both sides gives
        // Different, left only gives OnlyIn1, and anything else gives OnlyIn2, including the case
        // where neither side is present.
        if (comparison.Different)
        {
            if (comparison.LeftStringPresent)
            {
                if (comparison.RightStringPresent)
                {
                    return DifferenceType.Different;
                }
                return DifferenceType.OnlyIn1;
            }
            return DifferenceType.OnlyIn2;
        }
        return DifferenceType.Equal;
    }

    /// <remarks>
    /// Returns the index either of the last string in the block of strings
    /// with the same difference type as the string at the specified index, or if
    /// there are no more strings in the same block, the index specified.
    /// </remarks>
    private static int GetBoundingLine(IList<ComparisonString> allComparisons, int begin)
    {
        if (begin >= allComparisons.Count)
            return -1;

        // Example: with types [Equal, Equal, Different] and begin 0, the first loop stops at index
        // 2, the second loop steps back to 1, and 1 is returned.
        int end = begin;
        DifferenceType differenceType = GetDifferenceType(allComparisons[end]);
        while ((end < allComparisons.Count) && differenceType == GetDifferenceType(allComparisons[end]))
            end++;
        // The first loop ends one past the block, possibly at Count, so this loop steps back onto
        // the block's last element.
        while ((end >= allComparisons.Count) || differenceType != GetDifferenceType(allComparisons[end]))
            end--;
        return end;
    }

    /// <summary>
    /// Prints out the differences between two ComparisonStrings, ready for output.
    /// </summary>
    private static void PrintComparisonStrings(IList<ComparisonString> lines)
    {
        // There is no increment in the header: i jumps past each whole block once it is printed,
        // so every line is printed exactly once.
        for (int i = 0; i < lines.Count; )
        {
            DifferenceType difference = GetDifferenceType(lines[i]);
            int boundingLine = GetBoundingLine(lines, i);
            switch (difference)
            {
                case DifferenceType.Equal:
                    for(int line = i; line <= boundingLine; line++)
                    {
                        Logger.Verbose("== " + lines[line].LeftString);
                    }
                    break;
                case DifferenceType.OnlyIn1:
                    for (int line = i; line <= boundingLine; line++)
                    {
                        Logger.Verbose(">> " + lines[line].LeftString);
                    }
                    break;
                case DifferenceType.OnlyIn2:
                    for (int line = i; line <= boundingLine; line++)
                    {
                        Logger.Verbose("<< " + lines[line].RightString);
                    }
                    break;
                // For changed runs each line is printed as a left/right pair, interleaved rather
                // than as two separate blocks.
                case DifferenceType.Different:
                    for (int line = i; line <= boundingLine; line++)
                    {
                        Logger.Verbose(">> " + lines[line].LeftString);
                        Logger.Verbose("<< " + lines[line].RightString);
                    }
                    break;
            }
            i = boundingLine + 1;
        }
    }

    private void PrintSingleObject(string indicator, IDatabaseObject idbObject)
    {
        if(idbObject == null)
        {
            return;
        }

        // Splitting on '\n' and trimming '\r' prints scripts with either LF or CRLF line endings
        // without stray carriage returns.
        foreach (string line in new Work().ScriptObject(idbObject, options).ToString().Split('\n'))
            Logger.Verbose(indicator + " " + line.TrimEnd('\r'));
    }

    private void PrintDifference(Difference difference)
    {
        // Identical objects produce no detail output at all.
        if (DifferenceType.Equal == difference.Type)
        {
            return;
        }

        Logger.Verbose(
            difference.DatabaseObjectType + " " + difference.Name);
        
        switch (difference.Type)
        {
            case DifferenceType.OnlyIn1:
                PrintSingleObject(">>", difference.ObjectIn1);
                break;
            case DifferenceType.OnlyIn2:
                PrintSingleObject("<<", difference.ObjectIn2);
                break;
            // Objects present in both databases: both are scripted with the same options and
            // compared, and the output marks equal lines '==' and changed lines '>>' or '<<'.
            default:
                Work worker = new Work();
                PrintComparisonStrings(
                    DiffHelper.CompareStrings(worker.ScriptObject(difference.ObjectIn1, options).ToString(),
                                              worker.ScriptObject(difference.ObjectIn2, options).ToString(),
                                              false,
                                              true).Cast<ComparisonString>().ToList()
                );
                break;
        }

        // A dash separator one character short of the console width closes each object's block.
        Logger.Verbose("".PadRight(ConsoleHelper.Columns - 1, '-'));
    }

    internal void PrintDetails(Database db1, Database db2, Differences differences)
    {
        Logger.Verbose("");
        // The heading naming both databases is fitted to the console width minus one, matching the
        // separator lines.
        Logger.Verbose(
            StringUtils.FormatFixedWidth(
                string.Format(ZalriLio.DalbeBex.CommandLine.Strings.LogDetails, CommandProcessor.GetDatabaseIdentifier(db1), CommandProcessor.GetDatabaseIdentifier(db2)),
                ConsoleHelper.Columns - 1,
                0
            )
        );

        Logger.Verbose("".PadRight(ConsoleHelper.Columns - 1, '='));
        // Only differences marked Selected are detailed; PrintDifference then skips any that are
        // identical.
        foreach (Difference difference in differences)
        {
            if (difference.Selected)
            {
                PrintDifference(difference);
            }
        }
        Logger.Verbose("");
    }

    internal void PrintDifferences(Database db1, Database db2, Differences differences, bool includeIdentical)
    {
        PrintSummary<DifferenceAdapter>(
            db1,
            db2,
            new List<Difference>(differences).ConvertAll<DifferenceAdapter>(
                delegate(Difference difference)
                {
                    return new DifferenceAdapter(difference);
                }
            ),
            delegate(DifferenceAdapter adapter)
            {
                // Identical objects are listed only when includeIdentical is set, whatever their
                // selection; other objects are listed only when Selected.
                return (adapter.GetEngineDifference().Type == DifferenceType.Equal && includeIdentical)
                       ||
                       (adapter.GetEngineDifference().Type != DifferenceType.Equal && adapter.GetEngineDifference().Selected);
            },
            new ColumnWidths()
        );
    }
}

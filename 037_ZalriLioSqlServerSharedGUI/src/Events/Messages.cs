using System.Collections.Generic;
using ZalriLio.Compare.CommonUI.Interfaces;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.SqlServer.SharedGUI.Model.Syncronization;

namespace ZalriLio.SqlServer.SharedGUI.Events
{
    // Messages sent through the event aggregator between the main window, the differences grid,
    // the difference viewers and the services.

    /// <summary>The object shown in the difference viewers has changed.</summary>
    public class DifferenceChanged
    {
        private DifferenceChanged(IDifferenceRow differenceRow, bool multipleDiffsSelected)
        {
            DifferenceRow = differenceRow;
            MultipleDiffsSelected = multipleDiffsSelected;
        }

        public IDifferenceRow DifferenceRow { get; }

        public bool MultipleDiffsSelected { get; }

        public static DifferenceChanged SingleDiff(IDifferenceRow differenceRow)
        {
            return new DifferenceChanged(differenceRow, false);
        }

        public static DifferenceChanged MultipleDiffs()
        {
            return new DifferenceChanged(null, true);
        }
    }

    public class GroupingStyleChanged
    {
        public GroupingStyleChanged(GroupingStyle groupingStyle)
        {
            GroupingStyle = groupingStyle;
        }

        public GroupingStyle GroupingStyle { get; }
    }

    public class ShowWarnings
    {
        public ShowWarnings(List<IWarning> warnings)
        {
            Warnings = warnings;
        }

        public List<IWarning> Warnings { get; }
    }

    /// <summary>A data cell of the differences grid was double-clicked.</summary>
    public class MainGridDoubleClick
    {
        public MainGridDoubleClick(string columnName)
        {
            ColumnName = columnName;
        }

        public string ColumnName { get; }
    }

    /// <summary>Rows were included or excluded.</summary>
    public class RowStateChanged
    {
        public RowStateChanged(bool include, int rowCount)
        {
            Include = include;
            RowCount = rowCount;
        }

        public bool Include { get; }

        public int RowCount { get; }
    }

    public class SelectedItemsChanged
    {
    }

    public class MainformProjectChanged
    {
    }

    public class SynchronizationDirectionChanged
    {
    }

    public class MruProjectListChanged
    {
    }

    public class ShowGridFind
    {
    }
}

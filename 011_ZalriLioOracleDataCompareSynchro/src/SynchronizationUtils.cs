using System;
using ZalriLio.Oracle.Common.Datatypes;
using ZalriLio.Oracle.DataCompare.Results;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.DataCompare.Synchronization
{
    /// <summary>
    /// Maps source/target roles onto the direction of a deployment, so callers can treat the
    /// "directed" source as the side being deployed from and the directed target as the side being
    /// written to.
    /// </summary>
    public static class SynchronizationUtils
    {
        /// <summary>
        /// In Reverse, SourceOnly and TargetOnly swap, so a row present only in the target is
        /// deployed as if it came from the source. Every other result type, including equal or
        /// different rows, is returned unchanged.
        /// </summary>
        public static RowComparisonResultType GetDirected(RowComparisonResultType rowResultType, SynchronizationDirection synchronizationDirection)
        {
            if (synchronizationDirection == SynchronizationDirection.Reverse)
            {
                switch (rowResultType)
                {
                    case RowComparisonResultType.TargetOnly:
                        return RowComparisonResultType.SourceOnly;
                    case RowComparisonResultType.SourceOnly:
                        return RowComparisonResultType.TargetOnly;
                    default:
                        return rowResultType;
                }
            }
            return rowResultType;
        }

        /// <summary>
        /// Same swap for the sort side: Source and Target trade places in Reverse, and any other
        /// identifier passes through.
        /// </summary>
        public static ColumnSortInfo.SortIdentifier GetDirected(ColumnSortInfo.SortIdentifier sortIndentifier,
                                                                SynchronizationDirection synchronizationDirection)
        {
            if (synchronizationDirection == SynchronizationDirection.Reverse)
            {
                switch (sortIndentifier)
                {
                    case ColumnSortInfo.SortIdentifier.Source:
                        return ColumnSortInfo.SortIdentifier.Target;
                    case ColumnSortInfo.SortIdentifier.Target:
                        return ColumnSortInfo.SortIdentifier.Source;
                    default:
                        return sortIndentifier;
                }
            }
            return sortIndentifier;
        }

        /// <summary>
        /// Forward returns the table's source; any other direction returns its target.
        /// </summary>
        public static IHasConstraints GetDirectedSourceTable(ReadOnlyTableComparisonSettings readOnlyTableSettings, SynchronizationDirection synchronizationDirection)
        {
            return synchronizationDirection == SynchronizationDirection.Forward ? readOnlyTableSettings.SourceTable : readOnlyTableSettings.TargetTable;
        }

        public static IHasConstraints GetDirectedTargetTable(ReadOnlyTableComparisonSettings readOnlyTableSettings, SynchronizationDirection synchronizationDirection)
        {
            return synchronizationDirection == SynchronizationDirection.Forward ? readOnlyTableSettings.TargetTable : readOnlyTableSettings.SourceTable;
        }

        /// <summary>
        /// Only Forward keeps the columns as stored; any other direction value is treated like
        /// Reverse.
        /// </summary>
        public static IColumn GetDirectedSourceColumn(ReadOnlyColumnComparisonSettings readOnlyColumnSettings, SynchronizationDirection synchronizationDirection)
        {
            return synchronizationDirection == SynchronizationDirection.Forward ? readOnlyColumnSettings.SourceColumn : readOnlyColumnSettings.TargetColumn ;
        }

        public static IColumn GetDirectedTargetColumn(ReadOnlyColumnComparisonSettings readOnlyColumnSettings, SynchronizationDirection synchronizationDirection)
        {
            return synchronizationDirection == SynchronizationDirection.Forward ? readOnlyColumnSettings.TargetColumn : readOnlyColumnSettings.SourceColumn;
        }

        /// <summary>
        /// Picks the cell value from the side being deployed from. The value can be null when the
        /// row exists on only one side.
        /// </summary>
        public static IComparable GetDirectedSourceValue(CellComparisonResult cellResult, SynchronizationDirection synchronizationDirection)
        {
            return synchronizationDirection == SynchronizationDirection.Forward ? cellResult.SourceValue : cellResult.TargetValue;
        }

        public static IComparable GetDirectedTargetValue(CellComparisonResult cellResult, SynchronizationDirection synchronizationDirection)
        {
            return synchronizationDirection == SynchronizationDirection.Forward ? cellResult.TargetValue : cellResult.SourceValue;
        }
    }
}

/*
 * Maps source and target roles to the direction a deployment runs. Forwards keeps each side as it
 * is, and Reverse swaps source and target, so later code can always treat "source" as the side
 * data comes from. The two enum overloads swap only the two side-specific members, and any other
 * value passes through unchanged. The extension methods choose one of two stored properties on the
 * table settings, column settings or cell results.
 */
using System;
using ZalriLio.Oracle.Common.Datatypes;
using ZalriLio.Oracle.DataCompare.Results;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.DataCompare.Synchronization
{
    public static class SynchronizationUtils
    {
        /// <summary>
        /// Example: a row found only in the target is TargetOnly. When deploying in Reverse it
        /// becomes SourceOnly, because the target is now where rows are copied from. Any other
        /// result type, and any direction other than Reverse, returns the input unchanged.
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
        /// This applies the same swap to sort identifiers. Any identifier other than Source or
        /// Target is returned as given.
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
        /// Unlike the enum overloads, this tests for Forwards, so any direction other than Forwards
        /// yields the target table. GetDirectedTargetTable uses the same test with the branches
        /// reversed, so the pair always returns opposite tables for one direction.
        /// </summary>
        public static IHasConstraints GetDirectedSourceTable(this ReadOnlyTableComparisonSettings readOnlyTableSettings, SynchronizationDirection synchronizationDirection)
        {
            return synchronizationDirection == SynchronizationDirection.Forwards ? readOnlyTableSettings.SourceTable : readOnlyTableSettings.TargetTable;
        }

        public static IHasConstraints GetDirectedTargetTable(this ReadOnlyTableComparisonSettings readOnlyTableSettings, SynchronizationDirection synchronizationDirection)
        {
            return synchronizationDirection == SynchronizationDirection.Forwards ? readOnlyTableSettings.TargetTable : readOnlyTableSettings.SourceTable;
        }

        /// <summary>
        /// This selects a column with the same Forwards test. Callers take both directed columns to
        /// compare where data comes from against where it goes.
        /// </summary>
        public static IColumn GetDirectedSourceColumn(this ReadOnlyColumnComparisonSettings readOnlyColumnSettings, SynchronizationDirection synchronizationDirection)
        {
            return synchronizationDirection == SynchronizationDirection.Forwards ? readOnlyColumnSettings.SourceColumn : readOnlyColumnSettings.TargetColumn ;
        }

        public static IColumn GetDirectedTargetColumn(this ReadOnlyColumnComparisonSettings readOnlyColumnSettings, SynchronizationDirection synchronizationDirection)
        {
            return synchronizationDirection == SynchronizationDirection.Forwards ? readOnlyColumnSettings.TargetColumn : readOnlyColumnSettings.SourceColumn;
        }

        /// <summary>
        /// In Reverse this returns the cell's TargetValue as the value being deployed. The result
        /// may be null when that side holds no value.
        /// </summary>
        public static IComparable GetDirectedSourceValue(this CellComparisonResult cellResult, SynchronizationDirection synchronizationDirection)
        {
            return synchronizationDirection == SynchronizationDirection.Forwards ? cellResult.SourceValue : cellResult.TargetValue;
        }

        public static IComparable GetDirectedTargetValue(this CellComparisonResult cellResult, SynchronizationDirection synchronizationDirection)
        {
            return synchronizationDirection == SynchronizationDirection.Forwards ? cellResult.TargetValue : cellResult.SourceValue;
        }
    }
}

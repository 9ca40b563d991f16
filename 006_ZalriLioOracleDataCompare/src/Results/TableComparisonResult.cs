/*
 * Wraps the result store for one table pair, together with a read-only form of its comparison
 * settings, and exposes counts and views over the stored rows. Every count and view request is
 * forwarded to the store. Each GetView overload wraps a new store view in a
 * RowComparisonResultView, and for a disk store the first such call ends write mode. Disposing the
 * result disposes the store, which for a disk store also releases the views it handed out.
 */
using System;
using System.Collections.Generic;
using ZalriLio.Oracle.DataCompare.Results.Store;
using ZalriLio.Oracle.DataCompare.Settings;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.DataCompare.Results
{
    /// <summary>
    /// Represents the result of comparing two tables.
    /// </summary>
    public sealed class TableComparisonResult : IDisposable
    {
        private readonly ReadOnlyTableComparisonSettings m_Settings;

        /// <summary>
        /// Type of reader used to get source data
        /// </summary>
        public DataReaderType SourceReaderType { get; }

        /// <summary>
        /// Type of reader used to get target data
        /// </summary>
        public DataReaderType TargetReaderType { get; }

        /// <summary>
        /// Indicates whether there was at least one row with error data during data comparison
        /// </summary>
        public bool HasInvalidData => ResultStore.HasInvalidData;

        internal ComparisonResultStore ResultStore { get; }

        /// <summary>
        /// Records which reader types produced the data; the shorter overload leaves both at their
        /// default values.
        /// </summary>
        public TableComparisonResult(TableComparisonSettings settings, ComparisonResultStore resultStore, DataReaderType sourceReaderType, DataReaderType targetReaderType) :
            this(settings, resultStore)
        {
            SourceReaderType = sourceReaderType;
            TargetReaderType = targetReaderType;
        }

        public TableComparisonResult(TableComparisonSettings settings, ComparisonResultStore resultStore)
        {
            if (settings == null) throw new ArgumentNullException("settings");
            if (resultStore == null) throw new ArgumentNullException("resultStore");
            // Kept as a read-only wrapper rather than the mutable settings object passed in.
            m_Settings = new ReadOnlyTableComparisonSettings(settings);
            ResultStore = resultStore;
        }

        public void Dispose()
        {
            ResultStore.Dispose();
        }

        public int InvalidDataRowsCount => ResultStore.InvalidDataRowsCount;

        public IEnumerable<RowComparisonResult> InvalidDataRows => ResultStore.InvalidDataRows;

        /// <summary>
        /// A null columnSortInfos gives a view ordered by the sort mode alone, and SortMode.Default
        /// with no column rules means the disk view applies no sort at all.
        /// </summary>
        public RowComparisonResultView GetView( RowComparisonResultType type, SortMode sortMode, IEnumerable<ColumnSortInfo> columnSortInfos )
        {
            return new RowComparisonResultView(
                ResultStore.GetView( type, new SortInfo( sortMode, columnSortInfos ) ) );
        }

        /// <summary>
        /// Undefined selects every row, and an empty SortInfo requests no sorting.
        /// </summary>
        public RowComparisonResultView GetView()
        {
            return new RowComparisonResultView(
                ResultStore.GetView( RowComparisonResultType.Undefined, new SortInfo() ) );
        }

        public RowComparisonResultView GetView( RowComparisonResultType type )
        {
            return new RowComparisonResultView(
                ResultStore.GetView( type, new SortInfo() ) );
        }

        public int IdenticalRowCount => ResultStore.GetRowCount(RowComparisonResultType.Identical);

        public int DifferentRowCount => ResultStore.GetRowCount(RowComparisonResultType.Different);

        public int SourceOnlyRowCount => ResultStore.GetRowCount(RowComparisonResultType.SourceOnly);

        public int TargetOnlyRowCount => ResultStore.GetRowCount(RowComparisonResultType.TargetOnly);

        /// <summary>
        /// The Undefined count covers every row, so this is the total across all types.
        /// </summary>
        public int RowCount => ResultStore.GetRowCount();

        public int GetRowCount(RowComparisonResultType resultType)
        {
            return ResultStore.GetRowCount(resultType);
        }

        public int GetColumnDifferenceCount(int columnIndex)
        {
            return ResultStore.GetColumnDifferenceCount(columnIndex);
        }

        public ReadOnlyTableComparisonSettings Settings => m_Settings;

        public override string ToString()
        {
            return string.Format("TableComparisonResult {{ {0}, {1} }}", m_Settings.SourceTable.Name,
                                                 m_Settings.TargetTable.Name);
        }
    }
}

/*
 * Shows the column mappings of one mapped table pair and lets the user change which columns are
 * included and which make up the comparison key. The table state holds all column data: the base
 * class's mapped and unmapped lists are refilled from it, and ComparisonKeys, ComparisonKey, Left
 * and Right read through it. Mapping, unmapping and restoring defaults go to the mappings service.
 * Restoring defaults replaces the whole table state, so change notifications are raised for each
 * property that reads it. Search matches column names case-insensitively on either side.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.Honeycomb.Wpf;
using ZalriLio.SqlServer.SharedGUI.Dialogs.Persistence;
using ZalriLio.SqlServer.SharedGUI.Extensions;
using ZalriLio.SqlServer.SharedGUI.Services;
using ZalriLio.SqlServer.SharedGUI.Services.Mappings;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Connection;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Mappings
{
    public class ColumnObjectMapperViewModel : ObjectMapperViewModelBase<MappedColumn, UnmappedColumn>
    {
        /// <summary>
        /// Called on each read of SynchronizationDirection, so the value follows the caller's
        /// current setting rather than a copy taken at construction.
        /// </summary>
        private readonly Func<SynchronizationDirection> m_GetSynchronizationDirection;

        private int m_SelectedColumns;

        public ColumnObjectMapperViewModel(IMappingsService mappingService, MappedTable table, IMessageBoxPresenterService messageBoxPresenter, PersistenceData persistenceData, Func<SynchronizationDirection> getSynchronizationDirection, ShowWindowViewModel showWindowViewModel) : base(showWindowViewModel, mappingService, messageBoxPresenter, persistenceData)
        {
            MappedTableState = table;
            m_GetSynchronizationDirection = getSynchronizationDirection;

            IncludeExcludeColumn = new RelayCommand(ExecIncludeExcludeColumn);
            IncludeExcludeComparisonKey = new RelayCommand(ExecIncludeExcludeComparisonKey);
            IncludeExcludeAllSelectedColumns = new RelayCommand(ExecIncludeExcludeAllSelectedColumns);
            IncludeExcludeAllSelectedColumnsInComparisonKey = new RelayCommand(ExecIncludeExcludeAllSelectedColumnsInComparisonKey);
        }

        public RelayCommand IncludeExcludeColumn { get; }
        public RelayCommand IncludeExcludeAllSelectedColumns { get; }
        public RelayCommand IncludeExcludeComparisonKey { get; }
        public RelayCommand IncludeExcludeAllSelectedColumnsInComparisonKey { get; }
        public MappedTable MappedTableState { get; private set; }

        public SynchronizationDirection SynchronizationDirection => m_GetSynchronizationDirection();
        public ObservableCollection<ComparisonKey> ComparisonKeys => MappedTableState.ComparisonKeys;

        /// <summary>
        /// The chosen key is written into the table state, so it stays with that table rather than
        /// with this view model.
        /// </summary>
        public ComparisonKey ComparisonKey
        {
            get => MappedTableState.ComparisonKey;
            set
            {
                MappedTableState.ComparisonKey = value;
                OnPropertyChanged();
            }
        }

        public TableViewModel Left => MappedTableState.Source;

        public TableViewModel Right => MappedTableState.Target;

        public override string SingleObjectName => "column";
        public override string MultipleObjectName => "columns";

        public int SelectedColumns
        {
            get => m_SelectedColumns;

            set
            {
                if (value == m_SelectedColumns)
                    return;
                m_SelectedColumns = value;
                OnPropertyChanged();
            }
        }

        public override Task RestoreDefaults()
        {
            // The unmapped tables are indexed as [0] source and [1] target. If the service returns
            // fewer than two, the indexing below throws IndexOutOfRangeException.
            var tables = MappingsService.UnmapTables(MappedTableState).Take(2).ToArray();
            MappedTableState = MappingsService.MapTables(tables[0], tables[1]);
            // The setter is private and raises nothing itself. Without these calls, bindings to
            // the key list, the key and both sides would keep showing the replaced table.
            OnPropertyChanged(nameof(MappedTableState));
            OnPropertyChanged(nameof(ComparisonKeys));
            OnPropertyChanged(nameof(ComparisonKey));
            OnPropertyChanged(nameof(Left));
            OnPropertyChanged(nameof(Right));
            
            // PopulateFromResult does not read its argument here. It refills both lists from the
            // new table state.
            PopulateFromResult(MappingsResult.EmptyMappingsResult());
            return Task.CompletedTask;
        }

        /// <summary>
        /// Fills the mapped and unmapped lists from the table given to the constructor. The empty
        /// result only satisfies the signature.
        /// </summary>
        public void Initialize()
        {
            PopulateFromResult(MappingsResult.EmptyMappingsResult());
        }


        /// <summary>
        /// The base class calls these overrides. Both are passed the current table state, so the
        /// service maps or unmaps columns within this table.
        /// </summary>
        protected override MappedColumn GetMappedObject(UnmappedColumn source, UnmappedColumn target)
        {
            return MappingsService.MapColumns(MappedTableState, source, target);
        }

        protected override IEnumerable<UnmappedColumn> GetUnmappedObjects(MappedColumn mappedObject)
        {
            return MappingsService.UnmapColumns(MappedTableState, mappedObject);
        }

        /// <summary>
        /// A mapped column matches when the name on either side matches.
        /// </summary>
        protected override bool IsMatch(MappedColumn mappedObject, string searchText)
        {
            return IsMatch(mappedObject.Source, searchText) || IsMatch(mappedObject.Target, searchText);
        }

        /// <summary>
        /// The source is checked first, so only the target name is searched when the source is
        /// null. If both sides are null, the column never matches.
        /// </summary>
        protected override bool IsMatch(UnmappedColumn unmappedObject, string searchText)
        {
            if (unmappedObject.Source != null)
            {
                return IsMatch(unmappedObject.Source, searchText);
            }

            if (unmappedObject.Target != null)
            {
                return IsMatch(unmappedObject.Target, searchText);
            }

            return false;
        }

        /// <summary>
        /// The argument is not read. NoValidDataSource is cleared, and both lists are rebuilt from
        /// the table state each time.
        /// </summary>
        protected override void PopulateFromResult(MappingsResult mappingsResult)
        {
            NoValidDataSource = false;

            m_MappedObjects.ReplaceWith(MappedTableState.MappedColumns);
            m_UnmappedObjects.ReplaceWith(MappedTableState.UnmappedColumns);
        }
        /// <summary>
        /// Both strings are lower-cased with invariant rules before a substring test, so "id"
        /// matches a column named "CustomerID". An empty search text matches every column.
        /// </summary>
        private static bool IsMatch(ColumnViewModel tableViewModel, string searchText)
        {
            return tableViewModel.Name.ToLowerInvariant().Contains(searchText.ToLowerInvariant());
        }

        /// <summary>
        /// The parameter must be a DataGrid cell that holds a MappedColumn. Any other parameter is
        /// ignored.
        /// </summary>
        private void ExecIncludeExcludeColumn(object obj)
        {
            if(obj is DataGridCellInfo cellInfo && cellInfo.Item is MappedColumn mappedColumn)
            {
                mappedColumn.Include = !mappedColumn.Include;
            }
        }

        /// <summary>
        /// The parameter is the list of selected rows, and rows with a warning are skipped. If
        /// every remaining row is already included, all are excluded; otherwise all are included.
        /// For example, with 3 rows of which 2 are included, all 3 end up included. An empty
        /// selection changes nothing.
        /// </summary>
        private void ExecIncludeExcludeAllSelectedColumns(object obj)
        {
            var columns = ((IList)obj).Cast<MappedColumn>()
                        .Where(mc => string.IsNullOrEmpty(mc.Warning)).ToList();

            var allInclude = columns.All(x => x.Include);

            foreach (var column in columns)
            {
                column.Include = !allInclude;
            }
        }

        /// <summary>
        /// The flag flips only when the current comparison key is a custom one; with any other key
        /// the click has no effect. A null ComparisonKey would throw here.
        /// </summary>
        private void ExecIncludeExcludeComparisonKey(object obj)
        {
            if (obj is DataGridCellInfo cellInfo && cellInfo.Item is MappedColumn mappedColumn)
            {
                if (ComparisonKey.IsCustomKey)
                {
                    mappedColumn.IsComparisonKey = !mappedColumn.IsComparisonKey;
                }
            }
        }

        /// <summary>
        /// The same all-or-none rule as for inclusion applies. Rows with either warning are
        /// skipped. This path does not check ComparisonKey.IsCustomKey.
        /// </summary>
        private void ExecIncludeExcludeAllSelectedColumnsInComparisonKey(object obj)
        {
            var columns = ((IList)obj).Cast<MappedColumn>()
                                .Where(mc => string.IsNullOrEmpty(mc.Warning))
                                .Where(mc => string.IsNullOrEmpty(mc.WarningForComparisonKey)).ToList();

            var allInclude = columns.All(x => x.IsComparisonKey);

            foreach (var column in columns)
            {
                column.IsComparisonKey = !allInclude;
            }
        }
    }
}

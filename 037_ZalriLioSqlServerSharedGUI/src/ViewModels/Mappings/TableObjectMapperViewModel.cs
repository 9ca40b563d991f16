/*
 * Backs the table mapping grid: it lists mapped and unmapped table pairs, lets the user map, unmap
 * and search them, and tracks which mapped tables are included in the comparison. Include changes
 * go through SetIncludeForTables, which writes the flags, informs the data mappings service and
 * recounts. The recount then sets the tri-state IncludeAll checkbox without reapplying it to the
 * tables. Editors for sub-object mappings, comparison keys, compared columns and where clauses
 * open as dialogs with their own view models. After most of them the grid is rebuilt through
 * RedrawMappings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using ZalriLio.Compare.CommonUI.Shared;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.Compare.CommonUI.Shared.ViewModels.Mappings;
using ZalriLio.Honeycomb.Wpf;
using ZalriLio.SqlServer.SharedGUI.Dialogs.Mappings.View;
using ZalriLio.SqlServer.SharedGUI.Dialogs.Persistence;
using ZalriLio.SqlServer.SharedGUI.Extensions;
using ZalriLio.SqlServer.SharedGUI.Services;
using ZalriLio.SqlServer.SharedGUI.Services.Mappings;
using ZalriLio.SqlServer.SharedGUI.Utils;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Connection;
using SmartExceptionsUI;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Mappings
{
    public class TableObjectMapperViewModel :
        ObjectMapperViewModelBase<MappedTable, UnmappedTable>
    {
        private readonly IDataMappingsService m_DataMappingsService;
        /// <summary>
        /// Passed on as a delegate to every dialog view model built here, so each one reads the
        /// direction when it needs it.
        /// </summary>
        private readonly Func<SynchronizationDirection> m_GetSynchronizationDirection;

        /// <summary>
        /// Number of mapped tables the current filter hides; only UpdateSelectedItemCount sets it.
        /// </summary>
        private int m_HiddenItems;
        /// <summary>
        /// Tri-state: true when every filtered table is included, false when none is, null when
        /// they are mixed.
        /// </summary>
        private bool? m_IncludeAll;
        private bool m_IncludeNewTables;
        private int m_ItemsSelected;


        public TableObjectMapperViewModel(
            ShowWindowViewModel showWindowViewModel,
            IMappingsService mappingsService,
            IDataMappingsService dataMappingsService,
            IMessageBoxPresenterService errorPresenter,
            PersistenceData persistenceData,
            Func<SynchronizationDirection> getSynchronizationDirection) :
            base(showWindowViewModel, mappingsService, errorPresenter, persistenceData)
        {
            m_GetSynchronizationDirection = getSynchronizationDirection;
            m_DataMappingsService = dataMappingsService;
            MapSubObjectsCommand = new RelayCommand(ExecMapSubObjects, CanExecMapSubObjects);
            WhereClauseCommand = new RelayCommand(ExecShowWhereClause, CanExecShowWhereClause);
            RefreshCommand = new RelayCommand(ExecRefresh, CanExecRefresh);
            EditComparisonKeyCommand = new RelayCommand(ExecEditComparisonKey);
            SetColumnsForComparisonCommand = new RelayCommand(ExecSetColumnsForComparison);
            OpenSubWindow = new RelayCommand(ExecOpenSubWindow);
            IncludeExcludeTable = new RelayCommand(ExecIncludeExcludeTable);
            IncludeExcludeAllSelectedTables = new RelayCommand(ExecIncludeExcludeAllSelectedTables);
            // Goes through the setter, so UpdateSelections runs here, before the CollectionChanged
            // handler is attached.
            IncludeAll = true;
            MappedObjects.CollectionChanged += OnMappedObjectsCollectionChanged;
        }

        /// <summary>
        /// Count of included mapped tables across the whole list, whether or not the filter shows
        /// them.
        /// </summary>
        public int ItemsSelected
        {
            get => m_ItemsSelected;
            set
            {
                if (value == m_ItemsSelected)
                    return;

                m_ItemsSelected = value;
                OnPropertyChanged();
            }
        }

        public int HiddenItems
        {
            get => m_HiddenItems;
            set
            {
                if (value == m_HiddenItems)
                    return;

                m_HiddenItems = value;
                OnPropertyChanged();
            }
        }

        public bool? IncludeAll
        {
            get => m_IncludeAll;
            set
            {
                if (value == m_IncludeAll)
                    return;

                m_IncludeAll = value;
                // Setting true or false pushes that value onto every table the filter currently
                // shows; null changes no table. Code that only needs to reflect the current state
                // uses SetIncludeAllWithoutUpdatingMappings instead.
                UpdateSelections();
                OnPropertyChanged();
            }
        }

        public bool IncludeNewTables
        {
	        get => m_IncludeNewTables;
            set
            {
                if (value == m_IncludeNewTables)
                    return;

                m_IncludeNewTables = value;
                // Sent to the service whenever this setter runs; loading input writes the field
                // directly, so this call is skipped then.
                m_DataMappingsService.SetIncludeBehaviourForNewTables(value);
                OnPropertyChanged();
            }
        }

        public override string SingleObjectName => "table";
        public override string MultipleObjectName => "tables";

        public RelayCommand WhereClauseCommand { get; }
        public RelayCommand RefreshCommand { get; }
        public RelayCommand EditComparisonKeyCommand { get; }
        public RelayCommand SetColumnsForComparisonCommand { get; }
        public RelayCommand MapSubObjectsCommand { get; set; }
        public RelayCommand OpenSubWindow { get; set; }
        public RelayCommand IncludeExcludeTable { get; set; }
        public RelayCommand IncludeExcludeAllSelectedTables { get; set; }


        public override async Task RestoreDefaults()
        {
            await PopulateFromInput(null, true, false);
        }

        public override async Task PopulateFromInput(MappingsInput mappingsInput)
        {
            // Failures are reported and not rethrown, so callers awaiting this never see an
            // exception.
            try
            {
                // Sets IncludeNewTables from the input first, bypassing its setter so the service
                // call there is not made.
                SetMappingOptionsWithoutUpdatingMappings(mappingsInput);
                await base.PopulateFromInput(mappingsInput);
            }
            catch (Exception e)
            {
                ExceptionReporting.Report(e);
            }
        }

        protected override bool IsMatch(MappedTable mappedObject, string searchText)
        {
            // A mapped pair matches if the owner or name of either side contains the text.
            return IsMatch(mappedObject.Source, searchText) || IsMatch(mappedObject.Target, searchText);
        }

        protected override bool IsMatch(UnmappedTable unmappedObject, string searchText)
        {
            // The source is checked when present, otherwise the target; an entry with neither side
            // never matches.
            if (unmappedObject.Source != null)
                return IsMatch(unmappedObject.Source, searchText);
            if (unmappedObject.Target != null)
                return IsMatch(unmappedObject.Target, searchText);
            return false;
        }

        protected override MappedTable GetMappedObject(UnmappedTable source, UnmappedTable target)
        {
            return MappingsService.MapTables(source, target);
        }

        protected override IEnumerable<UnmappedTable> GetUnmappedObjects(MappedTable mappedObject)
        {
            return MappingsService.UnmapTables(mappedObject);
        }

        protected override void AfterMap(MappedTable mappedObject)
        {
            // Mapping changes which tables are in the mapped list, so the counts are refreshed
            // before the base handling runs.
            UpdateSelectedItemCount();
            base.AfterMap(mappedObject);
        }

        protected override void AfterUnmap(IEnumerable<UnmappedTable> unmappedObjects)
        {
            UpdateSelectedItemCount();
            base.AfterUnmap(unmappedObjects);
        }

        protected override void PopulateFromResult(MappingsResult mappingsResult)
        {
            m_MappedObjects.ReplaceWith(mappingsResult.MappedTables);
            m_UnmappedObjects.ReplaceWith(mappingsResult.UnmappedTables);
            // Recounts after both lists are replaced, so ItemsSelected, HiddenItems and IncludeAll
            // match the new tables.
            UpdateSelectedItemCount();
        }

        private static bool IsMatch(TableViewModel tableViewModel, string searchText)
        {
            // Case-insensitive substring test on owner or name: the search "Ord" matches a table
            // named orders because both strings are lower-cased invariantly.
            return tableViewModel.Owner.ToLowerInvariant().Contains(searchText.ToLowerInvariant()) || 
                tableViewModel.Name.ToLowerInvariant().Contains(searchText.ToLowerInvariant());
        }

        /// <summary>
        /// Updates IncludeAll and notifies the view without calling UpdateSelections, so
        /// recomputing the checkbox never rewrites table include flags.
        /// </summary>
        private void SetIncludeAllWithoutUpdatingMappings(bool? value)
        {
            if (value == m_IncludeAll)
                return;

            m_IncludeAll = value;
            OnPropertyChanged(nameof(IncludeAll));
        }

        private void UpdateSelections()
        {
            // Null is the mixed state shown to the user and carries no value to apply.
            if (!m_IncludeAll.HasValue)
                return;
            // Only tables that pass the grid filter are touched; hidden ones keep their flags.
            var mappedTables =
                m_MappedObjects
                    .Where(x => MappedObjects.Filter(x))
                    .ToList();

            SetIncludeForTables(mappedTables, m_IncludeAll.Value);
        }

        private void OnMappedObjectsCollectionChanged(object o, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action != NotifyCollectionChangedAction.Reset)
                return;

            // Only a Reset triggers a recount here; map, unmap and include changes recount through
            // AfterMap, AfterUnmap and SetIncludeForTables.
            UpdateSelectedItemCount();
        }

        private void ExecMapSubObjects(object obj)
        {
            // The parameter may be a MappedTable or a grid cell whose row item is one; anything
            // else is ignored.
            var mappedTable = obj as MappedTable;
            if (mappedTable != null)
            {
                MapSubObjects(mappedTable);
            }

            if (obj is DataGridCellInfo)
            {
                var cell = (DataGridCellInfo)obj;
                var mappedTable2 = cell.Item as MappedTable;
                if (mappedTable2 != null)
                {
                    MapSubObjects(mappedTable2);
                }
            }
        }

        private bool CanExecMapSubObjects(object obj)
        {
            // Only requires a parameter; its type is checked in ExecMapSubObjects.
            return obj != null;
        }

        private void ExecSetColumnsForComparison(object obj)
        {
            // The cast throws if the parameter is not a MappedTable.
            var mappedTable = (MappedTable)obj;

            var dataColumnMappingsWindow = new DataColumnMappingsWindow();
            var vm = new ColumnObjectMapperViewModel(MappingsService, mappedTable,
                ErrorPresenter, m_PersistenceData, m_GetSynchronizationDirection,
                m_ShowWindowViewModel);

            vm.Initialize();
            dataColumnMappingsWindow.DataContext = vm;
            m_ShowWindowViewModel.ShowDialog(dataColumnMappingsWindow);

            // Continues with the table state held by the dialog's view model, which replaces the
            // local reference.
            mappedTable = vm.MappedTableState;
            mappedTable.RefreshColumnsToCompare();

            // The service is keyed by the source table's fully qualified name and receives the
            // updated column mappings.
            m_DataMappingsService.IncludeExcludeTableColumnsFromComparison(mappedTable.Source.FullQualifiedName, mappedTable.MappedColumns);

            RedrawMappings();
        }

        private void ExecOpenSubWindow(object obj)
        {
            if (obj is DataGridCellInfo)
            {
                var cell = (DataGridCellInfo)obj;
                var mappedTable = cell.Item as MappedTable;
                if (mappedTable != null)
                {
                    // The editor depends on the clicked column's display position: 0 opens the
                    // comparison key editor, 6 opens the compared columns editor, and any other
                    // does nothing. DisplayIndex is the on-screen position, so reordering columns
                    // changes which column opens which editor.
                    switch (cell.Column.DisplayIndex)
                    {
                        case 0:
                            EditComparisonKeyCommand.Execute(mappedTable);
                            break;
                        case 6:
                            SetColumnsForComparisonCommand.Execute(mappedTable);
                            break;
                    }
                }
            }
        }

        private void ExecIncludeExcludeTable(object obj)
        {
            if (obj is DataGridCellInfo)
            {
                var cell = (DataGridCellInfo)obj;
                var mappedTable = cell.Item as MappedTable;
                if (mappedTable != null)
                {
                    var mappedTables = new List<MappedTable>{mappedTable};
                    // Toggles the single clicked table; SetIncludeForTables still refuses to
                    // include a table that is not valid for mapping.
                    SetIncludeForTables(mappedTables, !mappedTable.Include);
                }
            }
        }

        private void ExecIncludeExcludeAllSelectedTables(object obj)
        {
            var selectedMappedTables =
                ((IList)obj)
                .Cast<MappedTable>()
                .Where(x => x.ValidForMapping)
                .ToList();

            // If every remaining table is included, all are excluded; otherwise all are included.
            // For example, 2 of 3 included includes all 3. An empty selection counts as all
            // included and sends an empty list to the service.
            var isIncluded = selectedMappedTables.All(x => x.Include);
            SetIncludeForTables(selectedMappedTables, !isIncluded);
        }

        private void SetIncludeForTables(List<MappedTable> mappedTables, bool include)
        {
            foreach(var mappedTable in mappedTables)
            {
                // A table not valid for mapping is always excluded, even when include is true.
                mappedTable.Include = include && mappedTable.ValidForMapping;
            }

            // The service receives the whole list after all flags are set, then the counts are
            // refreshed.
            m_DataMappingsService.IncludeExcludeTablesFromComparison(mappedTables);
            UpdateSelectedItemCount();
        }

        /// <summary>
        /// This is async void, so there is no task for a caller to observe; exceptions are caught
        /// and reported here instead.
        /// </summary>
        private async void RedrawMappings()
        {
            try
            {
                await PopulateFromInput(null, false, true);
            }
            catch (Exception ex)
            {
                ExceptionReporting.Report(ex);
            }
        }

        private void ExecEditComparisonKey(object obj)
        {
            var mappedTable = (MappedTable)obj;

            var dataComparisonKeyMappingsWindow = new DataComparisonKeyMappingsWindow();
            var vm = new ColumnObjectMapperViewModel(MappingsService, mappedTable, ErrorPresenter,
                m_PersistenceData, m_GetSynchronizationDirection, m_ShowWindowViewModel);

            vm.Initialize();
            dataComparisonKeyMappingsWindow.DataContext = vm;
            m_ShowWindowViewModel.ShowDialog(dataComparisonKeyMappingsWindow);

            mappedTable = vm.MappedTableState;
            // A changed comparison key can change whether the table is valid for mapping, so
            // validity is rechecked before the redraw.
            mappedTable.CheckValidForMapping();

            RedrawMappings();

        }

        private async void ExecRefresh(object obj)
        {
            await RefreshMappings();
        }

        private bool CanExecRefresh(object obj)
        {
            // Refresh is offered only when there is a valid data source and no mapping work is
            // pending.
            return !NoValidDataSource && MappingsPending == false;
        }

        private void ExecShowWhereClause(object obj)
        {
            // Receives the grid's selected items, which are cast to MappedTable when the dialog is
            // built.
            var selectedMappedTables = (IList) obj;
            if (selectedMappedTables == null)
                return;
            var whereClauseWindow = new WhereClauseWindow();

            var whereClauseViewModel = new WhereClauseViewModel(selectedMappedTables.Cast<MappedTable>().ToList(),
                m_GetSynchronizationDirection,
                close: r =>
                {
                    // The dialog's Save and Cancel call this to set DialogResult and close the
                    // window.
                    whereClauseWindow.DialogResult = r;
                    whereClauseWindow.Close();
                },
                leftIsLive: DataSourceAdaptorFactory.FromDataSource(m_PersistenceData.Project.LeftDataSource).DataSourceType == DataSourceType.SqlServer,
                rightIsLive: DataSourceAdaptorFactory.FromDataSource(m_PersistenceData.Project.RightDataSource).DataSourceType == DataSourceType.SqlServer);

            whereClauseWindow.DataContext = whereClauseViewModel;

            m_ShowWindowViewModel.ShowDialog(whereClauseWindow);
        }

        private bool CanExecShowWhereClause(object obj)
        {
            // Needs a live data source in the project and at least one selected row, so
            // WhereClauseViewModel always receives a non-empty list from here.
            if (!m_PersistenceData.Project.HasLiveDataSource)
                return false;
            var selectedMappedTables = (IList)obj;
            return selectedMappedTables != null && selectedMappedTables.Count > 0;
        }

        private void MapSubObjects(MappedTable mappedTable)
        {
            var vm = new ColumnObjectMapperViewModel(MappingsService, mappedTable, ErrorPresenter,
                m_PersistenceData, m_GetSynchronizationDirection, m_ShowWindowViewModel);
            vm.Initialize();
            var mappingsWindow = new SchemaColumnMappingsWindow { DataContext = vm };
            // Opens the schema column mapping dialog, then rebuilds the grid however the dialog
            // closed.
            m_ShowWindowViewModel.ShowDialog(mappingsWindow);
            RedrawMappings();
        }

        private void SetMappingOptionsWithoutUpdatingMappings(MappingsInput mappingsInput)
        {
            // Null input means the option is off.
            m_IncludeNewTables = mappingsInput?.IncludeNewTablesByDefault ?? false;
            OnPropertyChanged(nameof(IncludeNewTables));
        }

        /// <summary>
        /// Recounts in one pass. Example: 10 mapped tables, and the filter shows 4, of which 3 are
        /// included, while 2 hidden tables are also included. ItemsSelected becomes 5, HiddenItems
        /// becomes 6, and IncludeAll becomes null because 3 is neither 4 nor 0.
        /// </summary>
        private void UpdateSelectedItemCount()
        {
            var allIncluded = 0;
            var allFilteredIncluded = 0;
            var allFiltered = 0;

            foreach (var mappedObject in m_MappedObjects)
            {
                var isFiltered = MappedObjects.Filter(mappedObject);

                if (mappedObject.Include)
                {
                    allIncluded++;
                }

                if (mappedObject.Include && isFiltered)
                {
                    allFilteredIncluded++;
                }

                if (isFiltered)
                {
                    allFiltered++;
                }
            }

            ItemsSelected = allIncluded;
            HiddenItems = m_MappedObjects.Count - allFiltered;

            // Checked first, so an empty filtered view (0 of 0) sets IncludeAll to true.
            if (allFilteredIncluded == allFiltered)
            {
                SetIncludeAllWithoutUpdatingMappings(true);
            }
            else if (allFilteredIncluded == 0)
            {
                SetIncludeAllWithoutUpdatingMappings(false);
            }
            else
            {
                SetIncludeAllWithoutUpdatingMappings(null);
            }
        }
    }
}

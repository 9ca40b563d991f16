/*
 * Code-behind for a projects dialog that keeps its layout between sessions. The constructor
 * restores window size and column widths from the injected services, and once Loaded it reapplies
 * the saved sort through the column's custom sorter. On close, widths, size and the sorted column
 * are written back. Rows for invalid projects are switched to a template that shows only a
 * message, and the original template is put back when the row unloads. Double-clicking a cell of a
 * single valid project runs the compare command.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using ZalriLio.Honeycomb.Wpf.Windows;
using ZalriLio.SqlServer.SharedGUI.AttachedProperties;
using ZalriLio.SqlServer.SharedGUI.Services.WindowSize;
using ZalriLio.SqlServer.SharedGUI.ViewModels.MyProjects;

namespace ZalriLio.SqlServer.SharedGUI.Dialogs.MyProjects.View
{
    public partial class MyProjectsWindow : HoneycombDialogWindow
    {
        /// <summary>
        /// Key under which the window size is stored and read in the size service; saving and
        /// loading must use the same key.
        /// </summary>
        private const string DialogSizeSorterDialogIdentifier = "MyProjects";
        /// <summary>
        /// Parsed once in the constructor and shared by every invalid row.
        /// </summary>
        private readonly ControlTemplate m_InvalidProjectDetailsTemplate;
        private readonly IMyProjectsWindowSettings m_MyProjectsWindowSettings;
        private readonly IWindowSizeService m_WindowSizeService;

        public MyProjectsWindow(IMyProjectsWindowSettings myProjectsWindowSettings, IWindowSizeService windowSizeService)
        {
            m_MyProjectsWindowSettings = myProjectsWindowSettings;
            m_WindowSizeService = windowSizeService;
            // Must run before the grid is used, because ProjectsGrid only exists after
            // InitializeComponent.
            InitializeComponent();
            ProjectsGrid.LoadingRow += ProjectsGrid_LoadingRow;
            ProjectsGrid.UnloadingRow += ProjectsGrid_UnloadingRow;
            // Replaces the whole row with a label bound to the item's Message, so an invalid row
            // shows none of the grid's columns.
            m_InvalidProjectDetailsTemplate =
                (ControlTemplate)XamlReader.Parse(
                    "\r\n<ControlTemplate TargetType='{x:Type DataGridRow}' xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' xmlns:x='http://schemas.microsoft.com/winfx/2006/xaml'>\r\n    <Label Content=\"{Binding Message}\" />\r\n</ControlTemplate>");
            ApplySavedSize();
            PopulateColumnWidths();

            // Deferred to Loaded because sorting needs the grid's item view, which the constructor
            // cannot reach before a data context is set.
            Loaded += (o, e) => OrderColumns();
        }

        public MyProjectsViewModel DataContext
        {
            get { return base.DataContext as MyProjectsViewModel; }
            set { base.DataContext = value; }
        }

        protected override void OnClosed(EventArgs e)
        {
            // Saved here so the next instance's constructor can restore them; the sort is saved as
            // null when no column is sorted.
            m_MyProjectsWindowSettings.SaveColumnWidths(ProjectsGrid.Columns);
            m_WindowSizeService.SaveWindowSize(DialogSizeSorterDialogIdentifier, new WindowSize(Height, Width));
            var savedColumnSorting = GetColumnSortOrder();
            m_MyProjectsWindowSettings.SaveColumnSort(savedColumnSorting);
            base.OnClosed(e);
        }

        /// <summary>
        /// Walks up both the logical Parent and the TemplatedParent chains from the element under
        /// the mouse and returns true if any ancestor on either path is a DataGridCell; headers and
        /// empty grid space find none.
        /// </summary>
        private static bool FindDataGridCellParent(DependencyObject obj)
        {
            if (obj == null) return false;
            if (obj is DataGridCell) return true;
            if (FindDataGridCellParent((obj as FrameworkElement)?.Parent)) return true;
            if (FindDataGridCellParent((obj as FrameworkElement)?.TemplatedParent)) return true;
            return false;
        }

        /// <summary>
        /// A null direction counts as descending; the only caller passes columns that have a value.
        /// </summary>
        private static bool ListSortDirectionIsAscending(System.ComponentModel.ListSortDirection? listSortDirection)
        {
            return listSortDirection == System.ComponentModel.ListSortDirection.Ascending;
        }

        private static System.ComponentModel.ListSortDirection GetListSortDirection(bool ascending)
        {
            return ascending ? System.ComponentModel.ListSortDirection.Ascending : System.ComponentModel.ListSortDirection.Descending;
        }

        private void ProjectsGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // The row's own template is kept in Tag before any swap, so unloading can put it back.
            e.Row.Tag = e.Row.Template;
            if ((IProjectDetailsViewModel)e.Row.DataContext is InvalidProjectDetailsViewModel)
            {
                e.Row.Template = m_InvalidProjectDetailsTemplate;
            }
        }

        private void ProjectsGrid_UnloadingRow(object sender, DataGridRowEventArgs e)
        {
            // Restores the template saved at load; without this, a reused row could keep the
            // invalid-project template while showing a valid item.
            e.Row.Template = (ControlTemplate)e.Row.Tag;
        }

        private void ProjectsGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Ignores double-clicks outside a cell, such as on a column header.
            if (FindDataGridCellParent(e.MouseDevice.DirectlyOver as DependencyObject) == false)
                return;

            var dataGrid = sender as DataGrid;
            if (dataGrid?.SelectedItems == null || dataGrid.SelectedItems.Count != 1)
                return;

            if (DataContext == null)
                return;

            // Invalid project rows never start a compare.
            if (!(dataGrid.SelectedItem is ProjectDetailsViewModel))
                return;

            // No parameter is passed, so the command works from the state the view model already
            // holds.
            DataContext.CompareNow.Execute(null);
        }

        private void PopulateColumnWidths()
        {
            // Widths are restored only when the saved count matches the column count, for example
            // five saved widths for five columns; a mismatch or null keeps the XAML widths.
            var columnWidths = m_MyProjectsWindowSettings.GetSavedColumnWidths(ProjectsGrid.Columns.Count);
            if (columnWidths?.Count != ProjectsGrid.Columns.Count)
                return;
            for (int i = 0; i < ProjectsGrid.Columns.Count; i++)
            {
                var column = ProjectsGrid.Columns[i];
                // Keeps each column's unit type, so a star-sized column stays star-sized and uses
                // the saved value as its weight.
                column.Width = new DataGridLength(columnWidths[i], column.Width.UnitType);
            }
        }

        private void ApplySavedSize()
        {
            // With no saved size, the XAML size stays in place.
            var size = m_WindowSizeService.GetWindowSize(DialogSizeSorterDialogIdentifier);
            if (size == null)
                return;
            Height = size.Height;
            Width = size.Width;
        }

        private void OrderColumns()
        {
            var columns = ProjectsGrid.Columns;
            var savedColumnSorting = m_MyProjectsWindowSettings.GetSavedColumnSort();
            if (savedColumnSorting == null)
                return;
            // An out-of-range saved index, for example 7 when the grid has 5 columns, is ignored.
            if (savedColumnSorting.ColumnIndex < 0 || savedColumnSorting.ColumnIndex >= columns.Count)
                return;
            var column = columns[savedColumnSorting.ColumnIndex];
            var direction = GetListSortDirection(savedColumnSorting.Ascending);
            // Only a column with a custom sorter attached can have its sort restored; otherwise
            // nothing is sorted.
            var customSorter = CustomSortBehavior.GetCustomSorter(column);
            if (customSorter == null)
                return;
            var listCollectionView = (ListCollectionView)CollectionViewSource.GetDefaultView(ProjectsGrid.ItemsSource);
            CustomSortBehavior.SetCustomSort(customSorter, listCollectionView, direction, column);
        }

        /// <summary>
        /// Returns the first column, by index, that has a sort direction, or null if none has one;
        /// only that single column's sort is kept.
        /// </summary>
        private ColumnSort GetColumnSortOrder()
        {
            var columns = ProjectsGrid.Columns;
            for (int i = 0; i < columns.Count; i++)
            {
                var column = columns[i];
                if (column.SortDirection.HasValue)
                    return new ColumnSort(i, ListSortDirectionIsAscending(column.SortDirection));
            }
            return null;
        }
    }
}

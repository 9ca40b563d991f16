/*
 * Code-behind for a control with two data grids: a top grid of mapped objects and a bottom grid of
 * unmapped objects, where each bottom row has a source side, a target side or both. Columns
 * supplied through two observable collections are copied into the grids whenever those collections
 * change. Selecting in one grid clears the other, and each grid's selection is published through a
 * dependency property. Setting the unmapped property from outside reselects that pair in the grid.
 * Mouse and arrow-key handlers in the bottom grid let the user pick source and target items
 * separately, and Enter and Space in the top grid run the bound commands.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using MahApps.Metro.Controls;
using ZalriLio.SqlServer.SharedGUI.Services.Mappings;
using ZalriLio.SqlServer.SharedGUI.Styles;

namespace ZalriLio.SqlServer.SharedGUI.Dialogs.Mappings.Controls
{
    public partial class ObjectMappingsControl
    {
        /// <summary>
        /// Columns for the top grid; any change to this collection rebuilds MappedGrid.Columns from
        /// it, in order.
        /// </summary>
        public ObservableCollection<DataGridColumn> MappedColumns { get; } =
            new ObservableCollection<DataGridColumn>();

        public ObservableCollection<DataGridColumn> UnmappedColumns { get; } =
            new ObservableCollection<DataGridColumn>();

        /// <summary>
        /// Defaults to true when nothing sets it.
        /// </summary>
        public static readonly DependencyProperty HideUnmappedObjectsProperty = DependencyProperty.Register(
            nameof(HideUnmappedObjects), typeof(bool), typeof(ObjectMappingsControl), new PropertyMetadata(true));

        /// <summary>
        /// Holds the top grid's selected-items list; when a new non-empty list is assigned, its
        /// first item is scrolled into view.
        /// </summary>
        public static readonly DependencyProperty SelectedMappedObjectsProperty = DependencyProperty.Register(
            nameof(SelectedMappedObjects), typeof(object), typeof(ObjectMappingsControl),
            new PropertyMetadata(OnSelectedMappedObjectsPropertyChanged));

        public static readonly DependencyProperty EnterInTopGridProperty = DependencyProperty.Register(
            nameof(EnterInTopGrid), typeof(ICommand), typeof(ObjectMappingsControl),
            new PropertyMetadata(default(ICommand)));

        public static readonly DependencyProperty SpaceInTopGridProperty = DependencyProperty.Register(
            nameof(SpaceInTopGrid), typeof(ICommand), typeof(ObjectMappingsControl),
            new PropertyMetadata(default(ICommand)));

        /// <summary>
        /// Pair made of the first selected source-side item and the first selected target-side item
        /// in the bottom grid; either element may be null.
        /// </summary>
        public static readonly DependencyProperty SelectedUnmappedObjectsProperty = DependencyProperty.Register(
            nameof(SelectedUnmappedObjects), typeof(Tuple<object, object>),
            typeof(ObjectMappingsControl),
            new PropertyMetadata(OnSelectedUnmappedObjectsChanged));

        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register(
            nameof(Header), typeof(object), typeof(ObjectMappingsControl),
            new PropertyMetadata(default(object)));

        public ObjectMappingsControl()
        {
            MappedColumns.CollectionChanged += MappedColumnsOnCollectionChanged;
            UnmappedColumns.CollectionChanged += UnmappedColumnsCollectionChanged;
            InitializeComponent();
        }

        public ICommand SpaceInTopGrid
        {
            get => (ICommand) GetValue(SpaceInTopGridProperty);
            set => SetValue(SpaceInTopGridProperty, value);
        }

        public ICommand EnterInTopGrid
        {
            get => (ICommand) GetValue(EnterInTopGridProperty);
            set => SetValue(EnterInTopGridProperty, value);
        }

        public object Header
        {
            get => GetValue(HeaderProperty);
            set => SetValue(HeaderProperty, value);
        }

        public Tuple<object, object> SelectedUnmappedObjects
        {
            get => (Tuple<object, object>) GetValue(SelectedUnmappedObjectsProperty);
            set => SetValue(SelectedUnmappedObjectsProperty, value);
        }

        public object SelectedMappedObjects
        {
            get => GetValue(SelectedMappedObjectsProperty);
            set => SetValue(SelectedMappedObjectsProperty, value);
        }

        public bool HideUnmappedObjects
        {
            get => (bool) GetValue(HideUnmappedObjectsProperty);
            set => SetValue(HideUnmappedObjectsProperty, value);
        }

        private static void OnSelectedMappedObjectsPropertyChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            // The new value is cast to IList, so anything assigned here must be a list; null
            // values and empty lists cause no scrolling.
            if (d is ObjectMappingsControl objectMappingsControl && e.NewValue != null)
            {
                var list = (IList) e.NewValue;
                if (list.Count > 0)
                    objectMappingsControl.MappedGrid.ScrollIntoView(list[0]);
            }
        }

        private static void OnSelectedUnmappedObjectsChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            // Tuple equality compares both elements, so when the control publishes the pair it
            // already has selected, nothing is reselected; only an outside value that differs from
            // the grid's current pair replaces the selection.
            if (d is ObjectMappingsControl objectMappingsControl && e.NewValue is Tuple<object, object> value &&
                !Equals(objectMappingsControl.GetUnmappedGridSourceTarget(), value))
            {
                objectMappingsControl.UnmappedGrid.SelectedItems.Clear();
                if (value.Item1 != null)
                    objectMappingsControl.UnmappedGrid.SelectedItems.Add(value.Item1);

                if (value.Item2 != null)
                    objectMappingsControl.UnmappedGrid.SelectedItems.Add(value.Item2);

                // The target item is preferred for scrolling; the grid scrolls to the source item
                // only when no target is given.
                if (value.Item2 != null)
                    objectMappingsControl.UnmappedGrid.ScrollIntoView(value.Item2);
                else if (value.Item1 != null)
                    objectMappingsControl.UnmappedGrid.ScrollIntoView(value.Item1);
            }
        }

        /// <summary>
        /// An item counts for the left side when it has a source and for the right side when it has
        /// a target, so an item with both matches either side; an object that is not
        /// IHasSourceTarget matches neither.
        /// </summary>
        private static bool ItemIsCorrectSide(object item, bool left)
        {
            return item is IHasSourceTarget iHasSourceTarget && (iHasSourceTarget.HasSource && left ||
                                                                 iHasSourceTarget.HasTarget && !left);
        }

        private void MappedColumnsOnCollectionChanged(object sender,
            NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            // The whole column list is rebuilt on every change, whatever the change kind, so the
            // grid always mirrors the collection's order.
            MappedGrid.Columns.Clear();
            foreach (var mappedColumn in MappedColumns) MappedGrid.Columns.Add(mappedColumn);
        }

        private void UnmappedColumnsCollectionChanged(object sender,
            NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            UnmappedGrid.Columns.Clear();
            foreach (var unmappedColumn in UnmappedColumns) UnmappedGrid.Columns.Add(unmappedColumn);
            // Asks WPF to re-query CanExecute on commands now that the column set has changed.
            CommandManager.InvalidateRequerySuggested();
        }

        private void MappedGrid_OnSelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            // Only a selection that adds cells clears the other grid; clearing that grid raises
            // its handler with removed cells only, so the two handlers do not keep clearing each
            // other.
            if (e.AddedCells.Count > 0)
                UnmappedGrid.SelectedItems.Clear();

            // Publishes the grid's live SelectedItems list itself rather than a snapshot.
            SelectedMappedObjects = MappedGrid.SelectedItems;

            // When the grid has no keyboard focus, layout is updated first so the rows reflect the
            // new selection before FocusSelectedRow is called.
            if (!MappedGrid.IsFocused && !MappedGrid.IsKeyboardFocusWithin)
            {
                UpdateLayout();
                BlueDataGridStyle.FocusSelectedRow(MappedGrid);
            }

            // The selection changed, so commands re-evaluate whether they can run.
            CommandManager.InvalidateRequerySuggested();
        }

        private void UnmappedGrid_OnSelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            if (e.AddedCells.Count > 0)
                MappedGrid.SelectedItem = null;

            // Publishes the (first source, first target) pair; the change callback compares it
            // with the same pair taken from the grid and so leaves the selection as it is.
            SelectedUnmappedObjects = GetUnmappedGridSourceTarget();

            if (!UnmappedGrid.IsFocused && !UnmappedGrid.IsKeyboardFocusWithin)
            {
                UpdateLayout();
                BlueDataGridStyle.FocusSelectedRow(UnmappedGrid);
            }

            CommandManager.InvalidateRequerySuggested();
        }

        private Tuple<object, object> GetUnmappedGridSourceTarget()
        {
            // Example: with selected items A (source only), B (target only) and C (both) in that
            // order, the pair is (A, B); if C came first it would be (C, C), and an empty
            // selection gives (null, null).
            var firstSource = UnmappedGrid.SelectedItems.Cast<IHasSourceTarget>().FirstOrDefault(si => si.HasSource);
            var firstTarget = UnmappedGrid.SelectedItems.Cast<IHasSourceTarget>().FirstOrDefault(si => si.HasTarget);
            return new Tuple<object, object>(firstSource, firstTarget);
        }

        private void CustomGripper_OnDragDelta(object sender, DragDeltaEventArgs e)
        {
            // Handles a custom resize thumb in a column header: the column grows by the drag and
            // its right-hand neighbour shrinks by the same amount, so the total width stays the
            // same.
            var gripper = sender as Thumb;
            if (gripper == null)
                return;
            var columnHeader = gripper.TryFindParent<DataGridColumnHeader>();
            var grid = gripper.TryFindParent<DataGrid>();
            if (columnHeader == null || grid == null)
                return;
            var column = columnHeader.Column;
            // The neighbour is found by display position rather than by position in Columns, so
            // after columns are reordered it is still the visible neighbour that gives up width.
            var nextColumn = grid.Columns.FirstOrDefault(c => { return c.DisplayIndex == columnHeader.Column.DisplayIndex + 1; });
            if (nextColumn == null)
                return;

            if (!column.CanUserResize || !nextColumn.CanUserResize)
                return;

            // In the bottom grid, the column shown last among the unmapped columns is never
            // resized from its gripper.
            if (column.DisplayIndex == UnmappedColumns.Count - 1 && Equals(grid, UnmappedGrid))
                return;

            // A drag that would push either column past its MinWidth or MaxWidth is ignored
            // entirely rather than clamped.
            if (column.ActualWidth + e.HorizontalChange > column.MaxWidth ||
                column.ActualWidth + e.HorizontalChange < column.MinWidth)
                return;

            if (nextColumn.ActualWidth - e.HorizontalChange > nextColumn.MaxWidth ||
                nextColumn.ActualWidth - e.HorizontalChange < nextColumn.MinWidth)
                return;

            // Pixels are converted to star units as drag × total stars ÷ total star-column pixels;
            // for example, two 1* columns of 200 px each give 2 ÷ 400, so a 40 px drag moves 0.2
            // star and leaves the columns at 1.2* and 0.8*.
            var denominator = grid.Columns.Where(c => c.Width.IsStar).Sum(c => c.ActualWidth);
            var numerator = grid.Columns.Where(c => c.Width.IsStar).Sum(c => c.Width.Value);
            var starChange = e.HorizontalChange * numerator / denominator;

            column.Width = new DataGridLength(column.Width.Value + starChange, DataGridLengthUnitType.Star);
            nextColumn.Width = new DataGridLength(nextColumn.Width.Value - starChange, DataGridLengthUnitType.Star);
        }

        private void UnmappedGrid_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // This handler runs before the grid's own click handling; marking the event handled
            // below stops the default selection, so the toggle logic here alone decides what is
            // selected.
            if (e.OriginalSource is FrameworkElement originalSource &&
                e.LeftButton == MouseButtonState.Pressed)
            {
                var cell = originalSource.TryFindParent<DataGridCell>();
                var row = originalSource.TryFindParent<DataGridRow>();
                var grid = originalSource.TryFindParent<DataGrid>();
                if (row == null || grid == null)
                    return;

                var unMappedObject = (IHasSourceTarget) row.Item;
                // Drops selected items on the clicked row's side: if the clicked row has no
                // source, selected items without a source are removed, and likewise for targets.
                // For example, clicking a target-only row with a source-only item S and a
                // target-only item U selected keeps S and removes U. The list is built first
                // because removing from SelectedItems while enumerating it would fail.
                foreach (var iHasSourceTarget in grid.SelectedItems.OfType<IHasSourceTarget>().Where(i =>
                    !unMappedObject.HasSource && !i.HasSource || !unMappedObject.HasTarget && !i.HasTarget).ToList()
                ) grid.SelectedItems.Remove(iHasSourceTarget);

                row.IsSelected = !row.IsSelected;

                // Focus moves to the clicked cell only when the click landed inside a cell; clicks
                // elsewhere on the row just toggle its selection.
                if (cell != null)
                    Keyboard.Focus(cell);

                e.Handled = true;
            }
        }

        private void MappedGrid_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!(sender is DataGrid dataGrid))
                return;

            if (!dataGrid.CurrentCell.IsValid)
                return;

            // Walks up from the original source's parent looking for an ItemsPresenter named
            // DataGridItems, so keys pressed in headers or other parts of the grid are ignored and
            // only keys from the rows area reach the commands.
            var inDataGridItems = false;
            if (e.OriginalSource is DependencyObject originalSource)
                while (originalSource != null)
                {
                    originalSource = originalSource.GetParentObject();
                    if (!(originalSource is ItemsPresenter itemsPresenter) ||
                        itemsPresenter.Name != "DataGridItems") continue;
                    inDataGridItems = true;
                    break;
                }

            if (!inDataGridItems)
                return;

            // Enter passes the current cell to EnterInTopGrid and Space passes the published
            // selection list to SpaceInTopGrid; each key is marked handled only when its command
            // is bound.
            if (e.Key == Key.Return && EnterInTopGrid != null)
            {
                EnterInTopGrid.Execute(dataGrid.CurrentCell);
                e.Handled = true;
            }

            if (e.Key != Key.Space || SpaceInTopGrid == null)
                return;

            SpaceInTopGrid.Execute(SelectedMappedObjects);
            e.Handled = true;
        }

        private void UnmappedGrid_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!(sender is DataGrid dataGrid))
                return;

            if (!dataGrid.CurrentCell.IsValid)
                return;

            // The current cell's item decides the side: an item with a source counts as left even
            // if it also has a target. If the cell has no generated content or its context is not
            // IHasSourceTarget, the key is left to the grid.
            if (!(dataGrid.CurrentCell.Column.GetCellContent(dataGrid.CurrentCell.Item)?.DataContext is
                IHasSourceTarget currentItem))
                return;

            var left = currentItem.HasSource;
            if (e.Key == Key.Up)
            {
                // Scans backwards from the side's selected index for the nearest item on the same
                // side, skipping rows of the other side; for example, with left items at 0, 2 and
                // 5 and the left selection at 5, Up selects 2. If nothing is found the selection
                // stays, but the key is still handled.
                for (var i = GetSelectedIndex(dataGrid, left) - 1; i >= 0 && i < dataGrid.Items.Count; --i)
                    if (ItemIsCorrectSide(dataGrid.Items[i], left))
                    {
                        SelectedIndex(dataGrid, i, left);
                        break;
                    }

                e.Handled = true;
            }
            else if (e.Key == Key.Down)
            {
                // Scans forwards in the same way; when the side has no item, GetSelectedIndex
                // gives -1 and the scan starts at 0 without a match.
                for (var index = GetSelectedIndex(dataGrid, left) + 1; index >= 0 && index < dataGrid.Items.Count; ++index)
                    if (ItemIsCorrectSide(dataGrid.Items[index], left))
                    {
                        SelectedIndex(dataGrid, index, left);
                        break;
                    }

                e.Handled = true;
            }
            else if (e.Key == Key.Left)
            {
                // Left and Right move the current cell to that side's selected item, or to the
                // side's first item when none is selected, and leave the other side's selection
                // unchanged.
                SelectedIndex(dataGrid, GetSelectedIndex(dataGrid, left:true), left:true);
                e.Handled = true;
            }
            else if (e.Key == Key.Right)
            {
                SelectedIndex(dataGrid, GetSelectedIndex(dataGrid, left:false), left:false);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Makes the item at index the only selected item on the given side, scrolls to it, and
        /// moves the current cell and keyboard focus to its first visible cell; out-of-range
        /// indexes, including -1, do nothing.
        /// </summary>
        private void SelectedIndex(DataGrid dataGrid, int index, bool left)
        {
            if (index < 0 || index >= dataGrid.Items.Count)
                return;

            var dataGridItem = dataGrid.Items[index];
            // Existing selections on the same side are removed first, and an item with both a
            // source and a target is removed for either side.
            foreach (var iHasSourceTarget in dataGrid.SelectedItems.Cast<IHasSourceTarget>()
                .Where(i => ItemIsCorrectSide(i, left)).ToList()) dataGrid.SelectedItems.Remove(iHasSourceTarget);

            dataGrid.SelectedItems.Add(dataGridItem);
            dataGrid.ScrollIntoView(dataGridItem);
            // Columns are walked by display index rather than collection order, so the leftmost
            // visible column wins; a cell whose content is not generated or not visible is
            // skipped.
            for (var index1 = 0; index1 < dataGrid.Columns.Count; ++index1)
            {
                var dataGridColumn = dataGrid.ColumnFromDisplayIndex(index1);
                if (dataGridColumn.Visibility != Visibility.Visible)
                    continue;

                if (!(dataGridColumn.GetCellContent(dataGridItem)?.Parent is DataGridCell dataGridCell) ||
                    dataGridCell.Visibility != Visibility.Visible)
                    continue;

                dataGrid.ScrollIntoView(dataGridItem, dataGridColumn);
                dataGrid.CurrentCell = new DataGridCellInfo(dataGridCell);
                Keyboard.Focus(dataGridCell);
                return;
            }
        }

        /// <summary>
        /// Returns the Items index of the first selected item on the given side, matched by
        /// reference; if no selected item is on that side it falls back to the first item on that
        /// side, and to -1 when the grid has none.
        /// </summary>
        private int GetSelectedIndex(DataGrid dataGrid, bool left)
        {
            foreach (var dataGridItem in dataGrid.SelectedItems)
            {
                if (!ItemIsCorrectSide(dataGridItem, left))
                    continue;

                for (var index = 0; index < dataGrid.Items.Count; ++index)
                    if (dataGrid.Items[index] == dataGridItem)
                        return index;
            }

            for (var index = 0; index < dataGrid.Items.Count; ++index)
                if (dataGrid.Items[index] is IHasSourceTarget dataGridItem && (dataGridItem.HasSource && left ||
                    dataGridItem.HasTarget && !left))
                    return index;

            return -1;
        }
    }
}

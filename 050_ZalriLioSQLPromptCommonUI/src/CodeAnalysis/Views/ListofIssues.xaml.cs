/*
 * Code-behind for the list of analysis issues. The constructor hands the view model delegates for
 * grouping, sorting and reading the grid's items, so the view model drives the DataGrid's default
 * collection view through this class. Grouping type, sort column, sort direction and column order
 * are loaded once into Options and saved again whenever the user changes them. Column header
 * clicks are handled here rather than by the grid: the sort is replaced and persisted, and groups
 * that were expanded are expanded again once the view has rebuilt them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.PayloadMetrics;
using ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.ViewModels;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.FeatureUsage;
using ZalriLio.SQLPrompt.UsageReporting.UsageData;
using ZalriLio.SqlPrompt.Metadata.CodeAnalysis;
using ZalriLio.SqlPrompt.Options.CodeAnalysis;

namespace ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.Views
{
    public partial class ListOfIssuesView
    {
        /// <summary>
        /// Loaded once in the constructor and changed in place. Each change handler saves the whole
        /// object, so a setting changed by one handler is also written by the next save.
        /// </summary>
        private ListOfIssuesOptions Options { get; }
        private readonly ListOfIssuesOptionsLoader _optionsLoader = new ListOfIssuesOptionsLoader();
        private readonly ListOfIssuesOptionsSaver _optionsSaver = new ListOfIssuesOptionsSaver();

        public ListOfIssuesView(ListOfIssuesViewModel viewModel)
        {
            InitializeComponent();

            DataContext = viewModel;

            // These delegates must be set before the view model asks for grouping or sorting. The
            // grouping and sorting delegates do nothing while the grid has no ListCollectionView.
            viewModel.GroupIssues = GroupIssues;
            viewModel.SetGetIssuesFromGui(GetAnalysisIssues);
            viewModel.GetSortDescriptions = GetSortDescriptions;
            viewModel.SortIssues = SortIssues;

            Options = _optionsLoader.Load();
            _comboBox.Loaded += (sender, e) =>
            {
                // Only two positions are used: index 0 for None and 1 for any other saved
                // grouping. This assumes the combo box lists None first.
                _comboBox.SelectedIndex = Options.GroupingType == IssueGroupingType.None ? 0 : 1;
                // Setting SelectedIndex already raises SelectionChanged, so grouping can be
                // applied twice here; each Issue pass replaces the existing group description.
                GroupIssues((IssueGroupingType) _comboBox.SelectedItem);
            };
            _dataGrid.Loaded += DataGridLoaded;
            _dataGrid.ColumnDisplayIndexChanged += DataGridMovedColumns;
        }

        /// <summary>
        /// Applies the saved column order by looking up each column's SortMemberPath in the saved
        /// list. It stops at the first column the list lacks (a -1 index), so that column and the
        /// ones after it keep their XAML positions.
        /// </summary>
        private void DataGridLoaded(object sender, RoutedEventArgs e)
        {
            var columnOrder = new ColumnOrder(Options.ColumnOrder);
            foreach (var col in _dataGrid.Columns)
            {
                var loadIndex = columnOrder.GetIndexOfColumnName(col.SortMemberPath);
                if (loadIndex == -1)
                {
                    return;
                }

                col.DisplayIndex = loadIndex;
            }
        }

        /// <summary>
        /// Rebuilds the whole order on every move: columns are sorted by DisplayIndex and their
        /// SortMemberPaths are joined with colons. For example, columns A, B, C shown as B, A, C
        /// are saved as "B:A:C".
        /// </summary>
        private void DataGridMovedColumns(object sender, DataGridColumnEventArgs e)
        {
            var columnOrder = new StringBuilder();
            var listOfCols = _dataGrid.Columns.ToList();
            listOfCols.Sort((col1, col2) => col1.DisplayIndex.CompareTo(col2.DisplayIndex));
            for (var i = 0; i < _dataGrid.Columns.Count; i++)
            {
                columnOrder.Append(listOfCols[i].SortMemberPath);
                if (i != listOfCols.Count - 1)
                {
                    columnOrder.Append(":");
                }
            }

            Options.ColumnOrder = columnOrder.ToString();
            _optionsSaver.Save(Options);
        }

        /// <summary>
        /// With no descriptions given, it falls back to the saved column, named through
        /// Enum.GetName, and the saved direction; otherwise it adds the given descriptions in
        /// order. Descriptions already on the view stay in place, and the added ones rank after
        /// them.
        /// </summary>
        private void SortIssues(IList<SortDescription> sortDescriptions)
        {
            var collectionView = CollectionViewSource.GetDefaultView(_dataGrid.ItemsSource) as ListCollectionView;
            if (collectionView == null)
                return;
            
            if (!sortDescriptions.Any())
            {
                var property = Enum.GetName(typeof(ColumnName), Options.SortColumn);
                var direction = Options.SortDirection;
                collectionView.SortDescriptions.Add(new SortDescription(property, direction));
            }
            else
            {
                foreach (var sortDescription in sortDescriptions)
                {
                    collectionView.SortDescriptions.Add(sortDescription);
                }
            }
        }

        /// <summary>
        /// Yields the items in the grid's current view order, so sorting and grouping are
        /// reflected. The cast throws if any item is not an AnalysisIssueViewModel.
        /// </summary>
        private IEnumerable<AnalysisIssueViewModel> GetAnalysisIssues()
        {
            return _dataGrid.Items.Cast<AnalysisIssueViewModel>();
        }

        private void ComboBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var cm = sender as ComboBox;
            // A null selection or a sender that is not a ComboBox falls back to the enum's default
            // value.
            var selected = ((IssueGroupingType?) cm?.SelectedItem).GetValueOrDefault();

            // Before the view is loaded, a change only regroups and nothing is persisted.
            if (IsLoaded)
            {
                // The metric is sent only when the change looks user-driven (drop-down open, mouse
                // over or keyboard focus), so programmatic selections are normally not reported.
                if (cm?.IsDropDownOpen == true || cm?.IsMouseOver == true || cm?.IsKeyboardFocused == true)
                {
                    SendGroupingMetric(selected.ToString());
                }
                Options.GroupingType = selected;
                _optionsSaver.Save(Options);
            }

            GroupIssues(selected);
        }

        /// <summary>
        /// Returns a copy, so callers can keep it across later sorts. It is empty when the grid has
        /// no view.
        /// </summary>
        private List<SortDescription> GetSortDescriptions()
        {
            var collectionView = CollectionViewSource.GetDefaultView(_dataGrid.ItemsSource);
            return collectionView == null
                ? new SortDescriptionCollection().ToList()
                : collectionView.SortDescriptions.ToList();
        }


        private void GroupIssues(IssueGroupingType selectedItem)
        {
            var collectionView = CollectionViewSource.GetDefaultView(_dataGrid.ItemsSource) as ListCollectionView;
            if (collectionView == null)
                return;
            // Grouping types other than these two leave the current groups as they are.
            switch (selectedItem)
            {
                case IssueGroupingType.None:
                    collectionView.GroupDescriptions.Clear();
                    break;
                case IssueGroupingType.Issue:
                    // Each Issue selection clears existing descriptions before adding, so grouping
                    // is never nested by the same key.
                    collectionView.GroupDescriptions.Clear();
                    // Groups by the issues' Code property, so each group's Name is an issue code;
                    // GetIssueCode reads it back from there.
                    collectionView.GroupDescriptions.Add(new PropertyGroupDescription("Code"));
                    break;
            }
        }

        private void RowDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Only a left-button double-click with an issue selected asks the view model to
            // highlight that issue and reports its code.
            if (e.ChangedButton == MouseButton.Left)
            {
                if ((sender as DataGrid)?.SelectedItem is AnalysisIssueViewModel issue)
                {
                    ((ListOfIssuesViewModel)DataContext).HighlightSelectedIssue(issue);
                    SendHighlightIssueMetric(issue.Code);
                }
            }
        }

        /// <summary>
        /// Each metric sender also records one CodeAnalysisAction product usage event after its
        /// feature event.
        /// </summary>
        private static void SendHighlightIssueMetric(string issueCode)
        {
            var usageReporter = UsageReportingService.GetUsageReporter();
            var metric = FeatureUsageEventTypeFactory
                .CodeAnalysisListOfIssuesHighlightIssue(new Dictionary<string, object> {{"issueCode", issueCode}});
            usageReporter.ReportFeatureUsage(metric);
            usageReporter.ReportProductUsage(ProductUsageEventType.CodeAnalysisAction);
        }
        
        private static void SendGroupingMetric(string selectedGroup)
        {
            var usageReporter = UsageReportingService.GetUsageReporter();
            var payload = new GroupingPayload(selectedGroup);

            usageReporter.ReportFeatureUsage(FeatureUsageEventTypeFactory.CodeAnalysisListOfIssuesGrouping(payload));
            usageReporter.ReportProductUsage(ProductUsageEventType.CodeAnalysisAction);
        }

        private static void SendSortingMetric(string sortedBy)
        {
            var usageReporter = UsageReportingService.GetUsageReporter();
            // Reuses GroupingPayload to carry the clicked column's header text.
            var payload = new GroupingPayload(sortedBy);

            usageReporter.ReportFeatureUsage(FeatureUsageEventTypeFactory.CodeAnalysisListOfIssuesSorting(payload));
            usageReporter.ReportProductUsage(ProductUsageEventType.CodeAnalysisAction);
        }

        // clicking the column headers sorts the issue list
        // This method puts the collections back into their previous state after sorting.
        private void _dataGrid_OnSorting(object sender, DataGridSortingEventArgs e)
        {
            // Headers that are not non-empty strings still sort but send no metric.
            if (e.Column.Header is string header && !string.IsNullOrEmpty(header))
            {
                SendSortingMetric(header);
            }
            
            // Captured before the sort because sorting rebuilds the group items. Each expanded
            // group is remembered by its issue code.
            var expandedGroupsIssueCodes = GetGroupItems()
                .Where(groupItem => GetExpander(groupItem) != null && GetExpander(groupItem).IsExpanded)
                .Select(GetIssueCode)
                .ToList();
            var column = e.Column;
            // Marking the event handled stops the DataGrid's built-in sort, so the descriptions
            // set below are the only ones applied.
            e.Handled = true;

            var defaultDirection = _dataGrid.Items.SortDescriptions.Any()
                ? _dataGrid.Items.SortDescriptions[0].Direction
                : ListSortDirection.Ascending;

            // The new direction is the opposite of the column's current direction. A column not
            // yet sorted uses the first existing description's direction, or Ascending if there is
            // none. For example, an unsorted column in a list sorted Descending takes Descending,
            // which flips to Ascending.
            var direction = column.SortDirection ?? defaultDirection;
            direction = direction == ListSortDirection.Descending ? ListSortDirection.Ascending : ListSortDirection.Descending;
            // Clearing first makes this a single-column sort, which also replaces any sort added
            // by SortIssues.
            _dataGrid.Items.SortDescriptions.Clear();
            _dataGrid.Items.SortDescriptions.Add(new SortDescription(column.SortMemberPath, direction));

            // Requires the column's SortMemberPath to be a ColumnName member name; otherwise
            // Enum.Parse throws after the view has already been re-sorted.
            var sortingColumn = (ColumnName)Enum.Parse(typeof(ColumnName), column.SortMemberPath);
            Options.SortColumn = sortingColumn;
            Options.SortDirection = direction;
            _optionsSaver.Save(Options);
            
            // Only the clicked column keeps a sort arrow, and its SortDirection is the value the
            // next click on it will flip.
            foreach (var col in _dataGrid.Columns)
            {
                col.SortDirection = null;
            }
            column.SortDirection = direction;
            // The view rebuilds its group items after the sort, so they are read once layout has
            // run; items not loaded yet are expanded on their Loaded event.
            Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle,
                new Action(() => ExpandGroups(GetGroupItems(), expandedGroupsIssueCodes)));
        }

        /// <summary>
        /// Returns an empty string for a group with no name. That group then matches any remembered
        /// group that also had no name.
        /// </summary>
        private static string GetIssueCode(GroupItem groupItem)
        {
            var dataContext = (CollectionViewGroup) groupItem.Content;
            return dataContext?.Name == null ? "" : dataContext.Name.ToString();
        }

        /// <summary>
        /// Expects the group template's first visual child to be an Expander; the cast throws for
        /// any other element. It returns null while the template has no children yet.
        /// </summary>
        private static Expander GetExpander(GroupItem groupItem)
        {
            return System.Windows.Media.VisualTreeHelper.GetChildrenCount(groupItem) == 0
                ? null
                : (Expander)System.Windows.Media.VisualTreeHelper.GetChild(groupItem, 0);
        }

        private List<GroupItem> GetGroupItems()
        {
            return DfsChildren(_dataGrid);
        }

        /// <summary>
        /// Matches groups by issue code rather than by object, because the GroupItems present after
        /// a sort are rebuilt ones. Loaded groups are expanded at once; the others get a Loaded
        /// handler that expands them when they appear.
        /// </summary>
        private static void ExpandGroups(IEnumerable<GroupItem> newGroups, List<string> issueCodesToExpand)
        {
            foreach (var groupItem in newGroups)
            {
                var issueCode = GetIssueCode(groupItem);
                if (issueCodesToExpand.Contains(issueCode))
                {
                    if (groupItem.IsLoaded)
                    {
                        var loadedExpander = GetExpander(groupItem);
                        if (loadedExpander != null)
                        {
                            loadedExpander.IsExpanded = true;
                        }
                        continue;
                    }
                    groupItem.Loaded += (sender, e) =>
                    {
                        var expander = GetExpander(groupItem);
                        if (expander != null)
                        {
                            expander.IsExpanded = true;
                        }
                    };
                }
            }
        }

        /// <summary>
        /// Depth-first walk that returns as soon as any child's subtree yields GroupItems. The
        /// result is therefore the sibling GroupItems under the first container that holds any,
        /// found by DataGrid child order, not every GroupItem in the tree.
        /// </summary>
        private static List<GroupItem> DfsChildren(DependencyObject obj)
        {
            var groups = new List<GroupItem>();
            var children = System.Windows.Media.VisualTreeHelper.GetChildrenCount(obj);
            for (var i = 0; i < children; i++)
            {
                var child = System.Windows.Media.VisualTreeHelper.GetChild(obj, i);
                GroupItem item = child as GroupItem;
                if (item != null)
                {
                    groups.Add(item);
                }
                
                var possible_groups = DfsChildren(child);
                if (possible_groups.Count > 0)
                {
                    return possible_groups;
                }
            }
            return groups;
        }
    }
}

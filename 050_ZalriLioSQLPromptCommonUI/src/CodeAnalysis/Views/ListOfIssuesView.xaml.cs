/*
 * Code-behind for the issue list, which needs a ListOfIssuesViewModel as its DataContext because
 * each handler casts it directly. Refresh, cancel and row double-click are passed to the view
 * model's commands. The "IssuesList" CollectionViewSource is regrouped by path or by issue
 * description when the grouping combo box changes and again after each refresh. Usage metrics are
 * sent for grouping changes that look user-driven and for opening an issue from a row.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.ViewModels;
using ZalriLio.SQLPrompt.UsageReporting.UsageData;

namespace ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.Views
{
    /// <summary>
    /// Interaction logic for ListOfIssues.xaml
    /// </summary>
    public partial class ListOfIssuesView
    {
        public ListOfIssuesView()
        {
            InitializeComponent();
        }

        private void OnRefreshButtonClick(object sender, EventArgs e)
        {
            var viewModel = (ListOfIssuesViewModel)DataContext;
            viewModel.RefreshCommand.Execute(null);
            // Grouping is applied again after the refresh command runs, using the grouping type
            // the view model holds at that point.
            GroupIssues(viewModel.IssueGroupingType);
        }

        private void OnCancelButtonClick(object sender, EventArgs e)
        {
            var viewModel = (ListOfIssuesViewModel)DataContext;
            viewModel.CancelCommand.Execute(null);
        }

        private void ComboBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var comboBox = sender as ComboBox;
            // If the sender is not a ComboBox, or nothing is selected, the value is null and
            // GetValueOrDefault yields the enum's zero value.
            var selectedItem = ((IssueGroupingType?)comboBox?.SelectedItem).GetValueOrDefault();
            // The metric is sent only when the view has loaded and the box is open, hovered or
            // focused. Changes made during binding or setup therefore send nothing, but the
            // grouping below is still applied.
            if (IsLoaded
                && comboBox != null
                && (comboBox.IsDropDownOpen || comboBox.IsMouseOver || comboBox.IsKeyboardFocused))
            {
                SendGroupingMetric(selectedItem.ToString());
            }
            GroupIssues(selectedItem);
        }

        private void GroupIssues(IssueGroupingType selectedItem)
        {
            var issuesList = (CollectionViewSource)FindResource("IssuesList");
            if (issuesList == null)
            {
                return;
            }
            // Existing group descriptions are cleared first, so at most one grouping is active.
            issuesList.GroupDescriptions.Clear();

            // Any value other than Path or Issue leaves the list with no grouping.
            switch (selectedItem)
            {
                case IssueGroupingType.Path:
                    issuesList.LiveGroupingProperties.Add(nameof(AnalysisIssueViewModel.Path));
                    issuesList.GroupDescriptions.Add(new PropertyGroupDescription(nameof(AnalysisIssueViewModel.Path)));
                    break;
                case IssueGroupingType.Issue:
                    issuesList.LiveGroupingProperties.Add(nameof(AnalysisIssueViewModel.IssueDescription));
                    issuesList.GroupDescriptions.Add(new PropertyGroupDescription(nameof(AnalysisIssueViewModel.IssueDescription)));
                    break;
            }
        }

        /// <summary>
        /// Only a left-button double-click acts. It opens the grid's currently selected issue,
        /// passing the underlying issue to OpenFileCommand, and then reports that issue's code.
        /// </summary>
        private void RowDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left)
            {
                return;
            }

            var dataGrid = sender as DataGrid;
            var analysisIssue = (AnalysisIssueViewModel)dataGrid?.SelectedItem;
            if (analysisIssue != null)
            {
                var viewModel = (ListOfIssuesViewModel)DataContext;
                viewModel.OpenFileCommand.Execute(analysisIssue.Issue);

                SendHighlightIssueMetric(analysisIssue.Code);
            }
        }

        /// <summary>
        /// Each metric method sends one feature-usage event with a single payload item, followed by
        /// a CodeAnalysisAction product-usage event.
        /// </summary>
        private static void SendHighlightIssueMetric(string issueCode)
        {
            var usageReporter = UsageReportingService.GetUsageReporter(true);
            usageReporter.ReportFeatureUsage("codeanalysis.listofissues.highlight",
                new PayloadItem("issueCode", issueCode));

            usageReporter.ReportProductUsage(ProductUsageEventType.CodeAnalysisAction);
        }

        private static void SendGroupingMetric(string selectedGroup)
        {
            var usageReporter = UsageReportingService.GetUsageReporter(true);
            usageReporter.ReportFeatureUsage("codeanalysis.listofissues.grouping",
                new PayloadItem("selected_value", selectedGroup));

            usageReporter.ReportProductUsage(ProductUsageEventType.CodeAnalysisAction);
        }
    }
}

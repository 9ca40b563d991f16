using System.Collections.Generic;
using System.Windows.Input;
using ZalriLio.SqlPrompt.Metadata.UI;

namespace ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.ViewModels
{
    /// <summary>
    /// The list-of-issues pane's model: the issues of one script or folder (Path), how they are
    /// grouped, and the commands its owner wires up (refresh, cancel, export, open an issue). A bulk
    /// run reports its progress through BulkRefreshing, RefreshProgress and RefreshMessage.
    /// </summary>
    public sealed class ListOfIssuesViewModel : ViewModelBase
    {
        private string _path;
        // Empty until the first analysis ends: the export command asks Issues.Any() before that.
        private IList<AnalysisIssueViewModel> _issues = new List<AnalysisIssueViewModel>();
        private IssueGroupingType _issueGroupingType;
        private bool _bulkRefreshing;
        private int _refreshProgress;
        private string _refreshMessage;

        public string Path
        {
            get => _path;
            set => SetField(ref _path, value);
        }

        /// <summary>
        /// A refresh replaces the whole list, which the pane hears through PropertyChanged.
        /// </summary>
        public IList<AnalysisIssueViewModel> Issues
        {
            get => _issues;
            set => SetField(ref _issues, value);
        }

        public IssueGroupingType IssueGroupingType
        {
            get => _issueGroupingType;
            set => SetField(ref _issueGroupingType, value);
        }

        public bool BulkRefreshing
        {
            get => _bulkRefreshing;
            set => SetField(ref _bulkRefreshing, value);
        }

        public int RefreshProgress
        {
            get => _refreshProgress;
            set => SetField(ref _refreshProgress, value);
        }

        public string RefreshMessage
        {
            get => _refreshMessage;
            set => SetField(ref _refreshMessage, value);
        }

        public ICommand RefreshCommand { get; set; }

        public ICommand CancelCommand { get; set; }

        public ICommand ExportCommand { get; set; }

        /// <summary>
        /// Takes the IAnalysisIssue of the row to open.
        /// </summary>
        public ICommand OpenFileCommand { get; set; }
    }
}

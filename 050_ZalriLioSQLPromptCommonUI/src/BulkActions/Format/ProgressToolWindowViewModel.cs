/*
 * Holds what the progress pane shows: a progress value, status text, whether formatting is
 * running, the failed items and commands supplied by the caller. File versus tab wording is fixed
 * at construction from the path.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using ZalriLio.SqlPrompt.Metadata.UI;

namespace ZalriLio.SQLPrompt.CommonUI.BulkActions.Format
{
    public sealed class ProgressToolWindowViewModel : ViewModelBase
    {
        private readonly bool _fileFormatting;

        private int _formatProgress;
        private string _progressMessage;
        private bool _formattingInProgress;

        public bool ShowPath => _fileFormatting;

        public string Path { get; }

        public string SuccessMessage
        {
            get => _fileFormatting ? "All files formatted successfully" : "All tabs formatted successfully";
        }

        public string ErrorMessage
        {
            get => _fileFormatting ? "Some files failed to format:" : "Some tabs failed to format:";
        }

        public int FormatProgress
        {
            get => _formatProgress;
            set => SetField(ref _formatProgress, value);
        }

        public string ProgressMessage
        {
            get => _progressMessage;
            set => SetField(ref _progressMessage, value);
        }

        public ICommand CancelCommand { get; set; }

        public ICommand OpenFileCommand { get; set; }

        public bool FormattingInProgress
        {
            get => _formattingInProgress;
            set => SetField(ref _formattingInProgress, value);
        }

        /// <summary>
        /// The collection reference never changes, so the view binds once; rows are added or
        /// removed in place and ObservableCollection notifies the view.
        /// </summary>
        public ObservableCollection<ErrorRowViewModel> Errors { get; } = new ObservableCollection<ErrorRowViewModel>();

        public ProgressToolWindowViewModel(string path = "")
        {
            Path = path;
            // A null or empty path means tab formatting: ShowPath is false, and new
            // ProgressToolWindowViewModel() reports "All tabs formatted successfully".
            _fileFormatting = !string.IsNullOrEmpty(Path);
        }
    }
}

/*
 * Holds the short popup view of a connection error, and on demand builds the full dialog view
 * model from the same name and exception.
 */
using System;
using ZalriLio.SqlPrompt.Metadata.UI;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.Errors.ViewModels
{
    public class ErrorPopupViewModel : ViewModelBase, IErrorPopupViewModel
    {
        private readonly Exception _exception;
        private string _candidateName;
        private string _tooltipText;

        public string DatabaseName
        {
            get => _candidateName;
            set => SetField(ref _candidateName, value, nameof(DatabaseName));
        }
        public string ToolTipText
        {
            get => _tooltipText;
            set => SetField(ref _tooltipText, value, nameof(ToolTipText));
        }
        
        /// <summary>
        /// Each call makes a new dialog view model from the current DatabaseName, so a changed name
        /// carries over to the dialog.
        /// </summary>
        public IErrorDialogViewModel GetErrorDialogViewModel() => new ConnectionErrorDialogViewModel(_candidateName, _exception);

        public ErrorPopupViewModel(string candidateName, Exception exception)
        {
            _candidateName = candidateName;
            _exception = exception;
            _tooltipText = _exception.Message;
        }
    }
}

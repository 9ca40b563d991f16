/*
 * Holds the state of a small error popup for one database and, on request, builds the fuller
 * connection error dialog view model.
 */
using System;
using System.Runtime.CompilerServices;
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
            get { return _candidateName; }
            set { SetField(ref _candidateName, value); }
        }

        public string ToolTipText
        {
            get { return _tooltipText; }
            set { SetField(ref _tooltipText, value); }
        }

        public IErrorDialogViewModel GetErrorDialogViewModel()
        {
            // Each call builds a new dialog view model from the current name, so a changed
            // DatabaseName carries over.
            return new ConnectionErrorDialogViewModel(_candidateName, _exception);
        }

        public ErrorPopupViewModel(string candidateName, Exception exception)
        {
            _candidateName = candidateName;
            _exception = exception;
            // The constructor fills the backing fields directly, bypassing SetField. A null
            // exception throws at this line.
            _tooltipText = _exception.Message;
        }
    }
}

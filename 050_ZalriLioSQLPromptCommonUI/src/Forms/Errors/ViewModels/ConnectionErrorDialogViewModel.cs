/*
 * Backs the connection error dialog for one failed object. It holds the object name and the
 * exception, and it starts the editable error text from the exception's message. It exposes three
 * commands: one reports the exception, one clears loaded database data, and one copies the text.
 */
using System;
using System.Windows.Input;
using ZalriLio.SqlPrompt.Engine.Utils;
using ZalriLio.SqlPrompt.Metadata.Utils;
using ZalriLio.SqlPrompt.Metadata.UI;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.Errors.ViewModels
{
    public class ConnectionErrorDialogViewModel : ViewModelBase, IErrorDialogViewModel
    {
        private readonly Exception _exception;
        
        private string _objectName;
        private string _errorMessage;
        
        public string WindowTitle { get; } = "SQL Prompt connection error";
        public string ObjectName
        {
            get => _objectName;
            set => SetField(ref _objectName, value, nameof(ObjectName));
        }
        public string ErrorMessage
        {
            get => _errorMessage;
            set => SetField(ref _errorMessage, value, nameof(ErrorMessage));
        }
        public string ReportErrorButtonToolTipText { get; } = "Send this error report to Zalrilio";
        public string ClearCacheButtonToolTipText { get; } = "Clear all database suggestions from memory";
        public ICommand ReportErrorCommand { get; set; }
        public ICommand ClearCacheCommand { get; set; }

        public ICommand CopyErrorToClipboard { get; set; }
        
        /// <summary>
        /// The exception must not be null, since its Message is read here; the property setters go
        /// through SetField, inherited from ViewModelBase.
        /// </summary>
        public ConnectionErrorDialogViewModel(string objectName, Exception exception)
        {
            _exception = exception;
            ObjectName = objectName;
            ErrorMessage = exception.Message;
            
            ReportErrorCommand = new RelayCommand(DoReportErrorCommand);
            ClearCacheCommand = new RelayCommand(DoClearCacheCommand);
            CopyErrorToClipboard = new RelayCommand(DoCopyErrorToClipboardCommand);
        }

        private void DoReportErrorCommand() => ErrorReporterWithUI.ShowError(_exception);

        private void DoClearCacheCommand()
        {
            DbUtils.UnloadAllDatabases();
            // Forces a collection right after unloading, so the memory held by the unloaded
            // databases can be reclaimed at once rather than later.
            GC.Collect();
        }
        
        /// <summary>
        /// Copies the current ErrorMessage, which can differ from the exception's message if the
        /// property was reassigned.
        /// </summary>
        private void DoCopyErrorToClipboardCommand() => ClipboardWrapper.SafeSetDataObject(ErrorMessage, true, 10, 100);
    }
}

/*
 * Backs the connection error dialog for one failed object: it shows the object name and the
 * exception's message and offers three commands. These report the original exception, clear loaded
 * database data and copy the message to the clipboard. ObjectName and ErrorMessage are settable
 * through SetField, while the exception is kept only for reporting.
 */
using System;
using System.Windows.Input;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting;
using ZalriLio.SqlPrompt.Metadata.UI;
using ZalriLio.SqlPrompt.Metadata.Utils;
using ZalriLio.Utils;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.Errors.ViewModels
{
    public class ConnectionErrorDialogViewModel : ViewModelBase, IErrorDialogViewModel
    {
        private readonly Exception _exception;
        private string _objectName;
        private string _errorMessage;

        public string WindowTitle { get; } = "SQL Prompt connection error";
        public string ReportErrorButtonToolTipText { get; } = "Send this error report to Zalrilio";
        public string ClearCacheButtonToolTipText { get; } = "Clear all database suggestions from memory";
        
        public string ObjectName
        {
            get { return _objectName; }
            set { SetField(ref _objectName, value); }
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
            set { SetField(ref _errorMessage, value); }
        }

        public ICommand ReportErrorCommand { get; set; }
        public ICommand ClearCacheCommand { get; set; }
        public ICommand CopyErrorToClipboard { get; set; }

        public ConnectionErrorDialogViewModel(string objectName, Exception exception)
        {
            _exception = exception;
            ObjectName = objectName;
            // Reads exception.Message directly, so a null exception throws here.
            ErrorMessage = exception.Message;
            ReportErrorCommand = new RelayCommand(DoReportErrorCommand);
            ClearCacheCommand = new RelayCommand(DoClearCacheCommand);
            CopyErrorToClipboard = new RelayCommand(DoCopyErrorToClipboardCommand);
        }

        private void DoReportErrorCommand()
        {
            // Reports the stored exception itself, not the ErrorMessage text, which a setter may
            // have changed.
            ErrorReporter.ShowError(_exception);
        }

        private void DoClearCacheCommand()
        {
            DbUtils.UnloadAllDatabases();
            // Forces a collection right after unloading, so the freed database data is reclaimed
            // at once rather than at a later collection.
            GC.Collect();
        }

        private void DoCopyErrorToClipboardCommand()
        {
            // Copies the current ErrorMessage property, including any change made after
            // construction.
            ClipboardWrapper.SafeSetDataObject(ErrorMessage, true, 10, 100);
        }
    }
}

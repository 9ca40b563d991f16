/*
 * Error dialog view model: read-only title, object name, message and tooltip texts, with settable
 * commands for reporting the error, clearing the cache and copying to the clipboard.
 */
using System.Windows.Input;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.Errors.ViewModels
{
    public interface IErrorDialogViewModel
    {
        string WindowTitle { get; }
        string ObjectName { get; }
        string ErrorMessage { get; }
        string ReportErrorButtonToolTipText { get; }
        string ClearCacheButtonToolTipText { get; }

        ICommand ReportErrorCommand { get; set; }

        ICommand ClearCacheCommand { get; set; }

        ICommand CopyErrorToClipboard { get; set; }
    }
}

/*
 * View model contract for an object's error dialog, with settable report, clear-cache and
 * copy-to-clipboard commands and tooltip text for the report and clear-cache buttons.
 */
using System.Windows.Input;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.Errors.ViewModels {
    public interface IErrorDialogViewModel {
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

/*
 * Stands in for the connection error dialog view model with fixed sample strings for every text
 * property. The setters are private, so the values cannot change after construction. The three
 * commands stay null unless a caller assigns them, so any view that executes them directly would
 * throw.
 */
using System.Windows.Input;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.Errors.ViewModels
{
    public class FakeErrorDialogViewModel : IErrorDialogViewModel
    {
        public string WindowTitle { get; private set; }
        public string ObjectName { get; private set; }
        public string ErrorMessage { get; private set; }
        public string ReportErrorButtonToolTipText { get; private set; }
        public string ClearCacheButtonToolTipText { get; private set; }

        public ICommand ReportErrorCommand { get; set; }
        public ICommand ClearCacheCommand { get; set; }
        public ICommand CopyErrorToClipboard { get; set; }

        public FakeErrorDialogViewModel()
        {
            WindowTitle = "SQL Prompt connnection error";
            ObjectName = "Exciting database";
            // Three concatenated literals form a single message of several sentences.
            ErrorMessage =
                "This is a really long error message. This database is broken for a plethora of really exciting reasons. "
                + "The first is something to do with the credentials SQL Prompt is using. The second reason is that the database is totally "
                + "knackered through overuse, try to be more careful in future.";
            ReportErrorButtonToolTipText = "Send this error report to Zalrilio";
            ClearCacheButtonToolTipText = "Clear all database suggestions from memory";
        }
    }
}

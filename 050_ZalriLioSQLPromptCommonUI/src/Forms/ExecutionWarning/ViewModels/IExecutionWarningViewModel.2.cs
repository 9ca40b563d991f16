/*
 * Execution warning view model: a warning message, a table-name part flagged by HasTableName,
 * settable continue and don't-warn-again flags, and two settable commands.
 */
using System.Windows.Input;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.ExecutionWarning.ViewModels
{
    interface IExecutionWarningViewModel
    {
        string WarningMessage { get; }
        string WarningMessageTableName { get; }

        bool HasTableName { get; }

        bool ShouldContinueExecution { get; set; }

        bool DontWarnMeAgain { get; set; }

        ICommand DontExecuteCommand { get; set; }

        ICommand ExecuteAnywayCommand { get; set; }
    }
}

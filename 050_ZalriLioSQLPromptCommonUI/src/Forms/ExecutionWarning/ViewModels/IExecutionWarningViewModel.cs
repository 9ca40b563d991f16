/*
 * View model for a warning shown before execution, which may name a table. Settable flags record
 * whether to continue and whether to stop warning.
 */
using System.Windows.Input;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.ExecutionWarning.ViewModels {
    internal interface IExecutionWarningViewModel {
        string WarningMessage { get; }
        string WarningMessageTableName { get; }
        bool HasTableName { get; }
        bool ShouldContinueExecution { get; set; }
        bool DontWarnMeAgain { get; set; }
        ICommand DontExecuteCommand { get; set; }
        ICommand ExecuteAnywayCommand { get; set; }
    }
}

/*
 * Supplies fixed sample values for the execution warning view, matching the single DELETE case
 * with a table name; its commands stay null until assigned.
 */
using System.Windows.Input;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.ExecutionWarning.ViewModels
{
    internal class FakeExecutionWarningViewModel : IExecutionWarningViewModel
    {
        public string WarningMessage { get; set; }
        
        public string WarningMessageTableName { get; set; }
        
        /// <summary>
        /// Computed on each read, so assigning a different table name changes it at once.
        /// </summary>
        public bool HasTableName => !string.IsNullOrEmpty(WarningMessageTableName);

        public bool ShouldContinueExecution { get; set; }

        public bool DontWarnMeAgain { get; set; }

        public ICommand DontExecuteCommand { get; set; }

        public ICommand ExecuteAnywayCommand { get; set; }

        public FakeExecutionWarningViewModel()
        {
            WarningMessage = "You're about to execute a DELETE statement without a WHERE clause on:";
            WarningMessageTableName = "[An extremely longwinded and compelling table name]";
        }
    }
}

/*
 * Backs the warning dialog shown before statements that may lose data are run. The constructor
 * turns the warning statements into one fixed message, and the two commands only record the user's
 * choice in ShouldContinueExecution. WarningInfo picks the text by counting distinct statement
 * types and statements. One statement gives a type-specific message plus its table name, several
 * statements of one type give a "multiple" message, and mixed types give a general data-loss
 * message with no table name. DontWarnMeAgain is never written here. FakeExecutionWarningViewModel
 * carries fixed sample text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Metadata.UI;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.ExecutionWarning.ViewModels
{
    public class ExecutionWarningViewModel : ViewModelBase, IExecutionWarningViewModel
    {
        /// <summary>
        /// Built once in the constructor, and the message properties read from it, so the text
        /// never changes after construction.
        /// </summary>
        private readonly WarningInfo _warningInfo;

        public bool DontWarnMeAgain { get; set; }
        public bool ShouldContinueExecution { get; set; }

        /// <summary>
        /// True only for a single statement with a non-empty table name. With more than one
        /// statement, WarningInfo leaves the name null, so this is false.
        /// </summary>
        public bool HasTableName => !string.IsNullOrEmpty(_warningInfo.WarningMessageTableName);
        public string WarningMessage => _warningInfo.WarningMessage;
        public string WarningMessageTableName => _warningInfo.WarningMessageTableName;
        public ICommand DontExecuteCommand { get; set; }

        public ICommand ExecuteAnywayCommand { get; set; }

        public ExecutionWarningViewModel(IEnumerable<IExecutionWarningStatement> executionWarningStatements)
        {
            // Enumerates the input once, so the emptiness check and WarningInfo see the same
            // statements.
            var statements = executionWarningStatements.ToArray();
            // An empty sequence is rejected, so no instance exists without at least one warning
            // statement.
            if (!statements.Any())
            {
                throw new Exception("No warnings to display.");
            }

            _warningInfo = new WarningInfo(statements);

            // Neither command closes anything. Each only sets ShouldContinueExecution, which stays
            // false until ExecuteAnywayCommand runs.
            DontExecuteCommand = new RelayCommand(DontExecute);
            ExecuteAnywayCommand = new RelayCommand(ExecuteAnyway);
        }

        private void DontExecute()
        {
            ShouldContinueExecution = false;
        }

        private void ExecuteAnyway()
        {
            ShouldContinueExecution = true;
        }

        private class WarningInfo
        {
            public string WarningMessage { get; }
            public string WarningMessageTableName { get; }

            public WarningInfo(IExecutionWarningStatement[] executionWarningStatements)
            {
                // Example: two DELETE-type statements and one DROP give 2 distinct types.
                var distinctStatementTypes = executionWarningStatements.Select(x => x.StatementType).Distinct()
                    .Count();

                const int countOfOnlyOneStatementType = 1;
                // Example: three UpdateWithoutWhere statements give 1 distinct type and a length
                // of 3, so the "multiple" text is used and the table name stays null.
                if (distinctStatementTypes == countOfOnlyOneStatementType)
                {
                    if (executionWarningStatements.Length == 1)
                    {
                        WarningMessageTableName = executionWarningStatements[0].TableName;
                        WarningMessage = GetMessageForSingleStatementType(executionWarningStatements[0]);
                    }
                    else
                    {
                        WarningMessage = GetMessageForMultipleStatementTypes(executionWarningStatements[0]);
                    }

                    return;
                }

                // Reached when the types differ, or when the array is empty (count 0);
                // WarningMessageTableName stays null.
                WarningMessage = "You're about to execute multiple statements that may result in data loss.";
            }

            private static string GetMessageForMultipleStatementTypes(
                IExecutionWarningStatement executionWarningStatement)
            {
                // This is called only when every statement shares the first one's type. Truncate
                // and Drop end plainly, and every other type gets the WHERE-clause suffix after
                // its enum name in upper case.
                switch (executionWarningStatement.StatementType)
                {
                    case DestructiveStatementType.Truncate:
                    case DestructiveStatementType.Drop:
                        return "You're about to execute multiple " +
                               executionWarningStatement.StatementType.ToString().ToUpper() + " statements.";
                    default:
                        return "You're about to execute multiple " +
                               executionWarningStatement.StatementType.ToString().ToUpper() +
                               " statements without WHERE clauses.";

                }
            }

            private static string GetMessageForSingleStatementType(IExecutionWarningStatement statement)
            {
                // The Truncate, Delete and Update texts end with a colon and are shown with a
                // table name. Any other type throws, and the exception escapes the view model's
                // constructor.
                switch (statement.StatementType)
                {
                    case DestructiveStatementType.Truncate:
                        return "You're about to execute a TRUNCATE statement on:";
                    case DestructiveStatementType.Drop:
                        return "You're about to execute a DROP statement.";
                    case DestructiveStatementType.DeleteWithoutWhere:
                        return "You're about to execute a DELETE statement without a WHERE clause on:";
                    case DestructiveStatementType.UpdateWithoutWhere:
                        return "You're about to execute an UPDATE statement without a WHERE clause on:";
                    default:
                        throw new Exception($"Unknown statement type: {statement.StatementType}");
                }
            }
        }
    }

    /// <summary>
    /// Fixed sample data with no commands. HasTableName is true because the constructor sets a
    /// table name.
    /// </summary>
    class FakeExecutionWarningViewModel : IExecutionWarningViewModel
    {
        public string WarningMessage { get; set; }
        public string WarningMessageTableName { get; set; }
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

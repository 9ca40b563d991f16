/*
 * Builds the text of the warning shown before running statements that may lose data, and records
 * the user's choice. The constructor copies the statements into an array once, rejects an empty
 * list, and hands the array to WarningInfo. WarningInfo fixes the message and the optional table
 * name for the life of the view model. The two commands only set ShouldContinueExecution.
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
        /// Only stored here; nothing in this class acts on it.
        /// </summary>
        public bool DontWarnMeAgain { get; set; }

        /// <summary>
        /// Defaults to false, so it stays false unless ExecuteAnywayCommand runs.
        /// </summary>
        public bool ShouldContinueExecution { get; set; }

        /// <summary>
        /// False for both a null and an empty table name, as in the multiple-statement cases, where
        /// no table name is set.
        /// </summary>
        public bool HasTableName => !string.IsNullOrEmpty(_warningInfo.WarningMessageTableName);

        public string WarningMessage => _warningInfo.WarningMessage;

        public string WarningMessageTableName => _warningInfo.WarningMessageTableName;

        public ICommand DontExecuteCommand { get; set; }

        public ICommand ExecuteAnywayCommand { get; set; }

        private readonly WarningInfo _warningInfo;

        public ExecutionWarningViewModel(IEnumerable<IExecutionWarningStatement> executionWarningStatements)
        {
            // ToArray evaluates the sequence once, so the Any check and WarningInfo see the same
            // statements.
            var statements = executionWarningStatements.ToArray();

            if (!statements.Any())
                throw new Exception("No warnings to display.");

            _warningInfo = new WarningInfo(statements);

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
                // If there are multiple types of statements, just show a generic message.
                if (executionWarningStatements.Select(x => x.StatementType).Distinct().Count() != 1)
                {
                    // Example: one DELETE and one DROP give two distinct types, so this generic
                    // text is used and WarningMessageTableName stays null.
                    WarningMessage = "You're about to execute multiple statements that may result in data loss.";
                }
                // If there is a single statement, give a statement type and table, if it exists, in the warning message.
                else if (executionWarningStatements.Length == 1)
                {
                    // TableName is taken as is; a null or empty value makes HasTableName false.
                    WarningMessageTableName = executionWarningStatements[0].TableName;
                    WarningMessage = GetMessageForSingleStatementType(executionWarningStatements[0]);
                }
                // Otherwise, all the statements types are the same. Show a simple message displaying who many are
                // there are of this type.
                else
                {
                    // Example: three UPDATE statements give "You're about to execute multiple
                    // UPDATE statements without WHERE clauses."
                    WarningMessage = GetMessageForMultipleStatementTypes(executionWarningStatements[0]);
                }
            }

            private static string GetMessageForMultipleStatementTypes(IExecutionWarningStatement executionWarningStatement)
            {
                switch (executionWarningStatement.StatementType)
                {
                    // For statement types that always lose data
                    case DestructiveStatementType.Truncate:
                    case DestructiveStatementType.Drop:
                        // The enum name is upper-cased for the message, so Drop becomes DROP.
                        return $"You're about to execute multiple {executionWarningStatement.StatementType.ToString().ToUpper()} statements.";
                    // For a statement type that can loses data without a where clause
                    default:
                        // Reached by Delete, Update and any other type, all of which get the
                        // wording about WHERE clauses.
                        return $"You're about to execute multiple {executionWarningStatement.StatementType.ToString().ToUpper()} statements without WHERE clauses.";
                }
            }

            private static string GetMessageForSingleStatementType(IExecutionWarningStatement statement)
            {
                // Only the four known types have a message; any other type throws, and the
                // exception propagates out of the view model's constructor.
                return statement.StatementType switch
                {
                    DestructiveStatementType.Delete => "You're about to execute a DELETE statement without a WHERE clause on:",
                    DestructiveStatementType.Update => "You're about to execute an UPDATE statement without a WHERE clause on:",
                    DestructiveStatementType.Truncate => "You're about to execute a TRUNCATE statement on:",
                    DestructiveStatementType.Drop => "You're about to execute a DROP statement.",
                    _ => throw new Exception("Unknown statement type: " + statement.StatementType)
                };
            }
        }
    }
}

/*
 * Immutable record of a statement to warn about before execution: the table name, the kind of
 * destructive statement, and its selection in the editor. All three are stored as given without
 * checks.
 */
using ZalriLio.SqlPrompt.Metadata.Editor;


namespace ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces
{
    public class ExecutionWarningStatement : IExecutionWarningStatement
    {
        public string TableName { get; }

        public DestructiveStatementType StatementType { get; }

        public Selection StatementSelection { get; }

        public ExecutionWarningStatement(string tableName, DestructiveStatementType statementType, Selection statementSelection)
        {
            TableName = tableName;
            StatementType = statementType;
            StatementSelection = statementSelection;
        }
    }
}

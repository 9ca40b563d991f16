/*
 * Pairs a destructive statement kind with a table name and the Selection that covers the
 * statement.
 */
using ZalriLio.SqlPrompt.Metadata.Editor;
using ZalriLio.SqlPrompt.Metadata.Utils;

namespace ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces
{
    /// <summary>
    /// Delete is declared first, so it is the zero default of DestructiveStatementType.
    /// </summary>
    public enum DestructiveStatementType
    {
        Delete,
        Update,
        Truncate,
        Drop
    }

    public interface IExecutionWarningStatement
    {
        string TableName { get;  }
        DestructiveStatementType StatementType { get;  }
        Selection StatementSelection { get;  }
    }
}

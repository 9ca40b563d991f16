using System;
using ZalriLio.LogRescue.Scripting;

/// <summary>
/// Thrown when a test is applied to a column that doesn't support it.  For example, attempting
/// to get the length of a non-LOB column will throw this exception.
/// </summary>
internal class InvalidLobColumnException : SqlScriptException
{
    private readonly Column _column;
    internal InvalidLobColumnException(Column column) :base()
    {
        _column = column;
    }
    internal InvalidLobColumnException(string message, Column column) : base(message)
    {
        _column = column;
    }
    internal InvalidLobColumnException(string message, Exception cause, Column column) : base(message, cause)
    {
        _column = column;
    }
    public Column Column => _column;
}

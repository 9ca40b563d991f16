namespace ZalriLio.SqlPrompt.Metadata.Editor
{
    /// <summary>
    /// Finds the range of a script that belongs to the caret (a statement, a batch and so on).
    /// When none is found, GetErrors gives the errors of the same parse, if any.
    /// </summary>
    public interface IScriptCursorScopeProvider
    {
        bool TryGetScope(string script, int cursorIndex, out int startIndex, out int endIndex);

        IScriptError[] GetErrors();
    }

    /// <summary>
    /// An error in a script, as character offsets into it and a message.
    /// </summary>
    public interface IScriptError
    {
        int StartOffset { get; }

        int EndOffset { get; }

        string Details { get; }
    }
}

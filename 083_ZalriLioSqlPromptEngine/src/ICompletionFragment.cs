namespace ZalriLio.SqlPrompt.Engine
{
    /// <summary>
    /// Represents a portion of text that should be inserted into/removed from/replaced within a script
    /// to complete some SQL text.
    /// </summary>
    public interface ICompletionFragment
    {
        /// <summary>
        /// The text is exposed both as a string and as a char array.
        /// </summary>
        string ScriptFragment { get; }
        char[] ScriptFragmentChars { get; }
        /// <summary>
        /// The start and end positions bound the text being replaced; when they are equal, the edit
        /// is a plain insertion.
        /// </summary>
        CaretPosition InsertionStartPosition { get; }
        CaretPosition InsertionEndPosition { get; }
        /// <summary>
        /// Where the caret should be placed after the fragment is applied.
        /// </summary>
        CaretPosition CaretPosition { get; }
    }
}

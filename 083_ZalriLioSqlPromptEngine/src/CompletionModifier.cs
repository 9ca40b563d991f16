namespace ZalriLio.SqlPrompt.Engine
{
    /// <summary>
    /// Modifiers that instruct the completer to complete something in addition to (or instead of) the expect candidate(s).
    /// </summary>
    public enum CompletionModifier
    {
        /// <summary>
        /// No extra completion beyond the expected candidates.
        /// </summary>
        None,
        /// <summary>
        /// The join values ask the completer to add a join of that kind.
        /// </summary>
        InnerJoin,
        LeftJoin,
        RightJoin,
        FullJoin,
        CrossJoin
    }
}

namespace ZalriLio.SqlPrompt.Engine.Completion
{
    /// <summary>
    /// Represents a range of indexes for a location in a buffer, together with the indexes relative to a completion candidate.
    /// </summary>
    public interface ILocationRange
    {
        /// <summary>
        /// Gets the index relative to the candidate's complete name where the location starts.
        /// </summary>
        int RelativeStartIndex { get; }

        /// <summary>
        /// Gets the index relative to the candidate's complete name where the location ends (exclusive).
        /// </summary>
        int RelativeEndIndex { get; }

        /// <summary>
        /// Gets the index into the buffer where this location starts.
        /// </summary>
        int AbsoluteStartIndex { get; }

        /// <summary>
        /// Gets the index into the buffer where this location ends (exclusive).
        /// </summary>
        int AbsoluteEndIndex { get; }
    }
}

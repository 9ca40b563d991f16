namespace DiffMatchPatch {

    /// <summary>
    /// The kind of a diff operation.
    /// </summary>
    public enum Operation {
        /// <summary>
        /// Values of this enum are the kinds of diff edits.
        /// </summary>
        DELETE,
        INSERT,
        EQUAL
    }
}

namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    /// <summary>
    /// Describes the type of join created.
    /// </summary>
    public enum JoinConditionType
    {
        /// <summary>
        /// The way the join was found could not be determined.
        /// </summary>
        Unknown,

        /// <summary>
        /// The join condition was created from the definition of a foreign key between two tables
        /// </summary>
        ForeignKeyFull,

        /// <summary>
        /// The join condition was created from the definition of a sub-set of a foreign key between two tables
        /// </summary>
        ForeignKeyPartial,

        /// <summary>
        /// The join condition was created by matching the names of columns in both tables
        /// </summary>
        NameMatched,

        /// <summary>
        /// The join condition was created by matching the name and type of columns in both tables
        /// </summary>
        TypedMatched
    }
}

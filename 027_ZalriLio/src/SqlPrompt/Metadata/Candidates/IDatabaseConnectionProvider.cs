namespace ZalriLio.SqlPrompt.Metadata.Candidates
{
    /// <summary>
    /// When IsDatabaseOnServer is false, the database is not on the server being edited against, so
    /// the connection string here must be used.
    /// </summary>
    public interface IDatabaseConnectionProvider
    {
        /// <summary>
        /// Checks to see whether the database is from the same server the text is being edited on.
        /// </summary>
        bool IsDatabaseOnServer { get; }

        /// <summary>
        /// Returns the database connection string
        /// </summary>
        string ConnectionString { get; }

        /// <summary>
        /// Returns the name of the database
        /// </summary>
        string DatabaseName { get; }
    }
}

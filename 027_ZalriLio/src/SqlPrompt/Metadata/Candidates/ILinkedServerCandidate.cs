namespace ZalriLio.SqlPrompt.Metadata.Candidates
{ 
    /// <summary>
    /// Databases reached through this linked server rather than through the local one.
    /// </summary>
    public interface ILinkedServerCandidate : Metadata_Interfaces.IDbObject
    {
        /// <summary>
        /// A list of databases that are linked to the database
        /// </summary>
        ICandidateCollection<IDatabaseCandidate> Candidates { get; } 
    }
}

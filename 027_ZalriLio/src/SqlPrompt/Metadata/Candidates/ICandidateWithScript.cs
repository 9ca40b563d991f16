namespace ZalriLio.SqlPrompt.Metadata.Candidates
{
    /// <summary>
    /// Script throws for objects that cannot be scripted, so check the kind of object before
    /// reading it.
    /// </summary>
    public interface ICandidateWithScript
    {
        /// <summary>
        /// The script of the database object. Can only return scriptable objects else throws an exception
        /// </summary>
        string Script { get; }
    }
}

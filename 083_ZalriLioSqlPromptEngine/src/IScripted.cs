namespace ZalriLio.SqlPrompt.Engine
{
    /// <summary>
    /// Implemented by candidates defined by the text of the user's script rather than read from a
    /// database; SqlScript holds that text.
    /// </summary>
    public interface IScripted : ICandidate
    {
        string SqlScript { get; set; }
    }
}

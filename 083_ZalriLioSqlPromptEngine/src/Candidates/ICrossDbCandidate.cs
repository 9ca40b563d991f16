/*
 * Wraps another candidate, adding its database and an optional server flagged by HasServer.
 */
namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    public interface ICrossDbCandidate : ICandidate
    {
        ICandidate Wrapped { get; }

        bool HasServer { get; }
        string Server { get; }
        string Database { get; }
    }
}

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// What long reads (query results, script files, backups) ask between steps: true once the
    /// operation has been cancelled.
    /// </summary>
    public interface ICancellationStatus
    {
        bool Cancel { get; }
    }
}

namespace ZalriLio.DalbeBex.Engine.Queries
{
    // The query result readers import this namespace; its query texts are the per-version
    // providers of Registration.ReadFromSql.
}

namespace ZalriLio.DatabaseServerDiscovery.SqlServer.Logging
{
    /// <summary>
    /// The logger server discovery is handed (SqlServerCompareDISetup casts the compare tools'
    /// logger to it). Nothing in the tree calls a member of it yet.
    /// </summary>
    public interface IProgressLogger
    {
    }
}

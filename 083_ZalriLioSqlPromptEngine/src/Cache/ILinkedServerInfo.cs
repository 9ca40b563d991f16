/*
 * Exposes read-only details of a linked server: name, product, provider, data source and SQL
 * Server instance.
 */
namespace ZalriLio.SqlPrompt.Engine.Cache
{
    public interface ILinkedServerInfo
    {
        string LinkedServerName { get; }
        string Product { get; }
        string Provider { get; }
        string DataSource { get; }
        bool IsSqlServerInstance { get; }
        string SqlServerInstanceName { get; }
    }
}

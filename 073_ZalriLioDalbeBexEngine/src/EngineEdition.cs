namespace ZalriLio.Shared.SQL.Server
{
    /// <summary>
    /// A server's SERVERPROPERTY('EngineEdition'), numbered as the server numbers it (as the
    /// engine's own ReadFromSql.EngineEdition and the backup engine's EngineEdition): 5 is an Azure
    /// SQL database, 6 a data warehouse and 8 a managed instance, which backs up only to a URL.
    /// </summary>
    public enum EngineEdition
    {
        Unknown = 0,
        Personal = 1,
        Standard = 2,
        Enterprise = 3,
        Express = 4,
        AzureSqlDatabase = 5,
        SqlDataWarehouse = 6,
        EnterpriseOnDemand = 8,

        Azure = AzureSqlDatabase,
        SqlAzureDatabase = AzureSqlDatabase
    }
}

/*
 * Engine editions with fixed numeric values; 0 means Unknown, and no member has the value 7.
 */
namespace ZalriLio.SQLBackup.Engine
{
    public enum EngineEdition
    {
        Unknown = 0,
        Personal = 1,
        Standard = 2,
        Enterprise = 3,
        Express = 4,
        SqlDatabase = 5,
        SqlDataWarehouse = 6,
        AzureManagedInstance = 8
    }
}

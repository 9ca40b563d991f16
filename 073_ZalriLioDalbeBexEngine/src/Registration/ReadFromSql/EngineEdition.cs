/*
 * Server engine editions with explicit values 1 to 6, so an integer cast to this type keeps its
 * meaning whatever the member order.
 */
namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromSql
{
    internal enum EngineEdition
    {
        Personal = 1,
        Standard = 2,
        Enterprise = 3,
        Express = 4,
        AzureSQLDatabase = 5,
        SQLDataWarehouse = 6,
    }
}

/*
 * Sets a table's Include flag, then passes the table as a one-element array to
 * IncludeExcludeTablesFromComparison, so the service sees the flag already updated.
 */
namespace ZalriLio.SqlServer.SharedGUI.Services.Mappings
{
    public static class DataMappingsServiceExtensions
    {
        public static void IncludeTableInComparison(this IDataMappingsService service, MappedTable table)
        {
            table.Include = true;
            service.IncludeExcludeTablesFromComparison(new[] { table });
        }

        public static void ExcludeTableFromComparison(this IDataMappingsService service, MappedTable table)
        {
            table.Include = false;
            service.IncludeExcludeTablesFromComparison(new[] { table });
        }
    }
}

/*
 * Kinds of data source: a SQL database or a CSV file.
 */
namespace ZalriLio.SQLDataGenerator.Engine
{
    public enum DataSourceType
    {
        SQL,
        CSV
    }
}

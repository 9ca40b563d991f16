/*
 * Kinds of SQL database object: a table or a view.
 */
namespace ZalriLio.SQLDataGenerator.Engine.TableSources.SQL
{
    public enum DBObjectType
    {
        Table,
        View
    }
}

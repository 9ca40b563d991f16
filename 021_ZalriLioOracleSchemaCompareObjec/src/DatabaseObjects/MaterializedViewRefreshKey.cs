/*
 * Five materialized view refresh keys; Aggregate is the zero default.
 */
namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
    public enum MaterializedViewRefreshKey
    {
        Aggregate,
        PrimaryKey,
        Rowid,
        Complex,
        JoinView,
    }
}

/*
 * Four materialized view refresh methods; Complete is the zero default.
 */
namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
    public enum MaterializedViewRefreshMethod
    {
        Complete,
        Force,
        Fast,
        Never,
    }
}

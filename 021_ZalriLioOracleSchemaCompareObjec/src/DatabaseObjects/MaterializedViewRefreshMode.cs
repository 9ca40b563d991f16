/*
 * On-demand, on-commit and never refresh modes; OnDemand is zero.
 */
namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
    public enum MaterializedViewRefreshMode
    {
        OnDemand,
        OnCommit,
        Never,
    }
}

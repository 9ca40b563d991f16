/*
 * Three materialized view build modes; Immediate is the zero default.
 */
namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
    public enum MaterializedViewBuildMode
    {
        Immediate,
        Deferred,
        Prebuilt,
    }
}

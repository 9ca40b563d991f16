/*
 * What deleting a referenced row does: nothing, cascade, or set null.
 */
namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    public enum ForeignKeyOnDeleteAction
    {
        NoAction,
        Cascade,
        SetNull
    };
}

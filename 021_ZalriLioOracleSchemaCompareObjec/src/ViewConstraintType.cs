/*
 * Undefined is 2, so a default value reads as ReadOnly, not Undefined.
 */
namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    public enum ViewConstraintType
    {
        ReadOnly,
        CheckOption,
        Undefined
    }
}

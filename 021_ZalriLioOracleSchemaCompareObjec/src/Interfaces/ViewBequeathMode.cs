/*
 * Definer and CurrentUser bequeath modes; Definer is the zero default.
 */
namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces
{
    public enum ViewBequeathMode
    {
        Definer,
        CurrentUser
    }
}

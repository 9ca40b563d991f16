/*
 * The values are explicit, and NotApplicable, as 0, is the default.
 */
namespace ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.TablesViews.Enums
{
    public enum GeneratedAlwaysType
    {
        NotApplicable = 0,
        AsRowStart = 1,
        AsRowEnd = 2,
    }
}

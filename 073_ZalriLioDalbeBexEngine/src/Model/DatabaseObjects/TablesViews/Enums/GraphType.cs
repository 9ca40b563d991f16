/*
 * Graph role of a column; the values are implicit from None (0), so inserting a member renumbers
 * every later one.
 */
namespace ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.TablesViews.Enums
{
    public enum GraphType
    {
        None,
        GraphId,
        GraphIdComputed,
        GraphFromId,
        GraphFromObjId,
        GraphFromIdComputed,
        GraphToId,
        GraphToObjId,
        GraphToIdComputed
    };
}

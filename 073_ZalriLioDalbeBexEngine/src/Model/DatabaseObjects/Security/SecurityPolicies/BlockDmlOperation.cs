/*
 * The values are explicit (0 to 4), so reordering the members keeps the stored numbers.
 */
namespace ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.Security.SecurityPolicies
{
    public enum BlockDmlOperation
    {
        None = 0,
        AfterInsert = 1,
        AfterUpdate = 2,
        BeforeUpdate = 3,
        BeforeDelete = 4
    }
}

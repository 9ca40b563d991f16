/*
 * Kind of security policy predicate; Filter is value 0 and the default.
 */
namespace ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.Security.SecurityPolicies
{
    public enum PredicateType
    {
        Filter,
        Block
    }
}

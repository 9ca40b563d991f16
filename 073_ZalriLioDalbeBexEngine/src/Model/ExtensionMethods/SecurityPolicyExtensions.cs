/*
 * Splits the predicates of a source and a target security policy into added, dropped and altered
 * sets. Added and dropped predicates are matched by table name alone. Altered predicates share the
 * table, predicate type and blocked operation but differ in function or arguments.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.Security.SecurityPolicies;

namespace ZalriLio.DalbeBex.Engine.Model.ExtensionMethods
{
    internal static class SecurityPolicyExtensions
    {
        public static IEnumerable<SecurityPredicate> AddedSecurityPredicates(this SecurityPolicy sourceObject, SecurityPolicy targetObject)
        {
            // A source predicate counts as added only when no target predicate has the same
            // TableName. The match uses the string != operator, so it is ordinal and
            // case-sensitive. An empty target list makes every source predicate count as added.
            return sourceObject.SecurityPredicates .Where(x => targetObject.SecurityPredicates .All(y => x.TableName != y.TableName));
        }

        public static IEnumerable<SecurityPredicate> DroppedSecurityPredicates(this SecurityPolicy sourceObject, SecurityPolicy targetObject)
        {
            // This is the mirror of the added set: it returns target predicates whose table has no
            // source predicate.
            return targetObject.SecurityPredicates .Where(x => sourceObject.SecurityPredicates .All(y => x.TableName != y.TableName));
        }

        /// <summary>
        /// The same predicate (table, predicate type and blocked operation, the key the policy
        /// compare matches on) with another function or arguments.
        /// </summary>
        public static bool IsAlteredSecurityPredicate(this SecurityPredicate source, SecurityPredicate target)
        {
            return source.TableName == target.TableName && source.PredicateType == target.PredicateType && source.BlockDmlOperation == target.BlockDmlOperation
                   && (source.FunctionName != target.FunctionName || source.Arguments != target.Arguments);
        }

        public static IEnumerable<SecurityPredicate> AlteredSecurityPredicates(this SecurityPolicy sourceObject, SecurityPolicy targetObject)
        {
            // Each source predicate is tested once by Where, so it appears at most once even when
            // several target predicates match it.
            return sourceObject.SecurityPredicates .Where(x => targetObject.SecurityPredicates .Any(x.IsAlteredSecurityPredicate));
        }
    }
}

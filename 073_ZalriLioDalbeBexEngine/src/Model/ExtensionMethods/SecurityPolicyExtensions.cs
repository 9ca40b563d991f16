using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.Security.SecurityPolicies;

namespace ZalriLio.DalbeBex.Engine.Model.ExtensionMethods
{
    internal static class SecurityPolicyExtensions
    {
        /// <summary>
        /// A source predicate counts as added only when no target predicate has the same table
        /// name, so an empty target makes every source predicate added.
        /// </summary>
        public static IEnumerable<SecurityPredicate> AddedSecurityPredicates(this SecurityPolicy sourceObject, SecurityPolicy targetObject)
        {
            return sourceObject.SecurityPredicates .Where(x => targetObject.SecurityPredicates .All(y => x.TableName != y.TableName));
        }

        public static IEnumerable<SecurityPredicate> DroppedSecurityPredicates(this SecurityPolicy sourceObject, SecurityPolicy targetObject)
        {
            // Mirror of the added check: target predicates whose table name appears in no source
            // predicate.
            return targetObject.SecurityPredicates .Where(x => sourceObject.SecurityPredicates .All(y => x.TableName != y.TableName));
        }

        public static IEnumerable<SecurityPredicate> AlteredSecurityPredicates(this SecurityPolicy sourceObject, SecurityPolicy targetObject)
        {
            // A source predicate is returned once even if several target predicates match it,
            // because Any stops at the first.
            return sourceObject.SecurityPredicates .Where(x => targetObject.SecurityPredicates .Any(x.IsAlteredSecurityPredicate));
        }
    }
}

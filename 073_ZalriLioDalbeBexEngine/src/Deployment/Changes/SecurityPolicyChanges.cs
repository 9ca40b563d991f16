/*
 * Holds the security policy work planned for one deployment: policies to create, drop and alter,
 * and a dictionary pairing each policy with its counterpart. The three lists use the generic
 * DatabaseObjectCollection of SecurityPolicy, each built with the same case-sensitivity flag. The
 * imported namespace supplies the SecurityPolicy type, which PlannedChanges also names through an
 * alias.
 */
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.Security.SecurityPolicies;

namespace ZalriLio.DalbeBex.Engine.Deployment.Changes
{
    internal class SecurityPolicyChanges
    {
        public SecurityPolicyChanges(bool caseSensitive)
        {
            SecurityPoliciesToCreate = new DatabaseObjectCollection<SecurityPolicy>(caseSensitive);
            SecurityPoliciesToDrop = new DatabaseObjectCollection<SecurityPolicy>(caseSensitive);
            SecurityPoliciesToAlter = new DatabaseObjectCollection<SecurityPolicy>(caseSensitive);
            // This dictionary is not built with caseSensitive, so keys are matched by
            // SecurityPolicy's own equality.
            SecurityPolicyTargets = new Dictionary<SecurityPolicy, SecurityPolicy>();
        }

        public DatabaseObjectCollection<SecurityPolicy> SecurityPoliciesToCreate
        {
            get;
            private set;
        }

        public DatabaseObjectCollection<SecurityPolicy> SecurityPoliciesToDrop
        {
            get;
            private set;
        }

        public DatabaseObjectCollection<SecurityPolicy> SecurityPoliciesToAlter
        {
            get;
            private set;
        }

        public Dictionary<SecurityPolicy, SecurityPolicy> SecurityPolicyTargets
        {
            get;
            private set;
        }
    }
}

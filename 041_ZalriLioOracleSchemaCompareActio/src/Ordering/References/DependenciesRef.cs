/*
 * A reference resolved through object dependencies: for each operation of the parent action group,
 * the resolver returns the groups on one side of a dependency with that operation's object,
 * filtered by dependency type and action group type. ReferenceType chooses the side, either the
 * objects the operation refers to or those that refer to it. Results are produced lazily, so the
 * resolver is queried only while they are being enumerated.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Ordering.References
{
    internal class DependenciesRef : IReference
    {
        public ReferenceType ReferenceType { get; private set; }
        public DependencyType DependencyType { get; private set; }
        public ActionGroupType ActionGroupType { get; private set; }

        public DependenciesRef(ReferenceType referenceType, DependencyType dependencyType, ActionGroupType actionGroupType)
        {
            ReferenceType = referenceType;
            DependencyType = dependencyType;
            ActionGroupType = actionGroupType;
        }

        public IEnumerable<ActionGroup> GetReferences(ActionGroup parent, IReferenceResolver referenceResolver)
        {
            // Only Referenced takes this branch; every other ReferenceType value is treated as
            // referencing.
            if (ReferenceType == ReferenceType.Referenced)
            {
                // Groups are not deduplicated, so a group reached from two operations is yielded
                // twice.
                foreach (KeyValuePair<ObjectReference, ActionGroupType> kvp in parent.Operations)
                {
                    foreach (ActionGroup ag in referenceResolver.GetReferencedActionGroups(kvp.Key, DependencyType, ActionGroupType))
                    {
                        yield return ag;
                    }
                }
            }
            else
            {
                foreach (KeyValuePair<ObjectReference, ActionGroupType> kvp in parent.Operations)
                {
                    foreach (ActionGroup ag in referenceResolver.GetReferencingActionGroups(kvp.Key, DependencyType, ActionGroupType))
                    {
                        yield return ag;
                    }
                }
            }
        }
    }
}

/*
 * A reference to the action groups of one given object and action group type; it ignores the
 * parent group and passes both stored values to the resolver's GetActionGroups.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Ordering.References
{
    internal class ObjectRef : IReference
    {
        public ObjectReference ObjectReference { get; private set; }
        public ActionGroupType ActionGroupType { get; private set; }

        public ObjectRef(ObjectReference objectReference, ActionGroupType actionGroupType)
        {
            ObjectReference = objectReference;
            ActionGroupType = actionGroupType;
        }

        public IEnumerable<ActionGroup> GetReferences(ActionGroup parent, IReferenceResolver referenceResolver)
        {
            return referenceResolver.GetActionGroups(ObjectReference, ActionGroupType);
        }
    }
}

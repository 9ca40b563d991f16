/*
 * A reference that points at one fixed action group; it ignores the parent group and the resolver
 * and yields exactly the group it was built with.
 */
using System.Collections.Generic;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Ordering.References
{
    internal class ActionGroupRef : IReference
    {
        public ActionGroup ActionGroup { get; private set; }

        public ActionGroupRef(ActionGroup actionGroup)
        {
            ActionGroup = actionGroup;
        }

        public IEnumerable<ActionGroup> GetReferences(ActionGroup parent, IReferenceResolver referenceResolver)
        {
            yield return ActionGroup;
        }
    }
}

/*
 * Resolves, through a given resolver, the action groups that a reference reaches from a parent
 * group.
 */
using System.Collections.Generic;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Ordering.References
{
	internal interface IReference
	{
		IEnumerable<ActionGroup> GetReferences(ActionGroup parent, IReferenceResolver referenceResolver);
	}
}

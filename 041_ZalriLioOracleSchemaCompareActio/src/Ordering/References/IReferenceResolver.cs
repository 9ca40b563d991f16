/*
 * Looks up action groups for an ObjectReference, filtered by ActionGroupType flags, in one of
 * three ways: the object's own groups, the groups it references, or the groups that reference it
 * on a chosen dependency side.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Ordering.References
{
	internal interface IReferenceResolver
	{
		IEnumerable<ActionGroup> GetActionGroups(ObjectReference objectReference, ActionGroupType actionGroupType);

		IEnumerable<ActionGroup> GetReferencedActionGroups(ObjectReference objectReference, DependencyType dependencyType, ActionGroupType actionGroupType);

		IEnumerable<ActionGroup> GetReferencingActionGroups(ObjectReference objectReference, DependencyType dependencyType, ActionGroupType actionGroupType);
	}
}

/*
 * Defines generators that are bound to a factory and a SyncActions collection, then given
 * difference sequences from which they find sync issues, prepare actions and add actions.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.Comparison;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ActionGenerators
{
	internal interface IActionGenerator
	{
		void Initialize(ActionGeneratorFactory factory, SyncActions actions);

		void FindSyncIssues(IEnumerable<IDifference> differences, ScriptConfig.FindSyncIssuesState state);

		void PrepareActions(IEnumerable<IDifference> differences, ActionState state);

		void AddActions(IEnumerable<IDifference> differences, ActionState state);
	}
}

/*
 * Adds the drop or the create action for a table's clustering difference, depending on which phase
 * the caller asks for.
 */
using ZalriLio.Oracle.SchemaCompare.Actions.Actions;
using ZalriLio.Oracle.SchemaCompare.Actions.Ordering;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ActionGenerators.Table
{
    internal class ClusteringActionGenerator
    {
        public void AddActions(TableDifference tableDifference, ClusteringDifference difference, ActionGroup actionGroup, ActionState state, ClusteringActionType actionType)
        {
            // A Different status yields a drop in the Drop phase and a create in the Create phase,
            // so a full replacement takes two calls; Equal adds nothing in either phase.
            bool addDropAction = ((difference.ComparisonStatus == ComparisonStatus.OnlyInTarget || difference.ComparisonStatus==ComparisonStatus.Different)
                                     && actionType == ClusteringActionType.Drop);
            bool addCreateAction = ((difference.ComparisonStatus == ComparisonStatus.OnlyInSource || difference.ComparisonStatus==ComparisonStatus.Different)
                                     && actionType == ClusteringActionType.Create);
            if (addDropAction)
                actionGroup.ActionsList.AddLast(new DropClusteringAction(tableDifference, difference, state.ScriptInfo ));
            if (addCreateAction)
                actionGroup.ActionsList.AddLast(new AddClusteringAction(tableDifference, difference, state.ScriptInfo ));
        }
    }
}

/*
 * Produces actions for supplemental log group differences: a create or a drop for each difference,
 * and no modify step, because every change is rebuilt. When a column is dropped or a virtual
 * column changes, target log groups that list that column are dropped ahead of the column's action
 * and returned to the caller.
 */
using System;
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.Actions.Actions;
using ZalriLio.Oracle.SchemaCompare.Actions.Ordering;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ActionGenerators.Table
{
	internal sealed class LogGroupActionGenerator : ConstraintActionGenerator<LogGroupDifference>
	{
		public LogGroupActionGenerator(ColumnActionGenerator columnActionGenerator) : base(columnActionGenerator)
		{
		}

		/// <summary>
		/// Virtual-column changes and column drops are handled the same way here.
		/// </summary>
		protected override IEnumerable<LogGroupDifference> VirtualColumnModified(ColumnDifference modifiedColumn, ActionGroup actionGroup, LinkedListNode<Actions.Action> node, ActionState state)
		{
			return DropDependentConstraints(modifiedColumn, actionGroup, node, state);
		}

		protected override IEnumerable<LogGroupDifference> ColumnDropped(ColumnDifference droppedColumn, ActionGroup actionGroup, LinkedListNode<Actions.Action> node, ActionState state)
		{
			return DropDependentConstraints(droppedColumn, actionGroup, node, state);
		}

		/// <summary>
		/// Lazy iterator: drops are inserted before node only as results are enumerated. Log groups
		/// that are already dropped, absent from the target, or without user columns are skipped.
		/// Every match both gets a drop and is yielded.
		/// </summary>
		private IEnumerable<LogGroupDifference> DropDependentConstraints(ColumnDifference columnDifference, ActionGroup actionGroup, LinkedListNode<Actions.Action> node, ActionState state)
		{
			if (columnDifference.GetParent() is TableDifference tableDifference)
			{
				foreach (LogGroupDifference logGroup in tableDifference.SupplementalLogGroups)
				{
					if (!IsDropped(logGroup) && logGroup.ObjectInTarget != null && logGroup.ObjectInTarget.UserLogGroupColumns != null)
					{
						bool logGroupContainsColumn = false;
						foreach (Tuple<string, bool> logGroupColumn in logGroup.ObjectInTarget.UserLogGroupColumns)
						{
							// Item1 holds the column name; a match needs exact equality with the
							// column's target name, and the scan stops at the first hit.
							if (logGroupColumn.Item1 == columnDifference.ObjectInTarget.Name)
							{
								logGroupContainsColumn = true;
								break;
							}
						}

						if (logGroupContainsColumn)
						{
							actionGroup.ActionsList.AddBefore(node, new DropLogGroupAction(logGroup, state.ScriptInfo));
							yield return logGroup;
						}
					}
				}
			}
		}

		protected override bool RebuildDueToDependencies(LogGroupDifference diff, ActionGroup actionGroup, ActionState state)
		{
			return false;
		}

		protected override bool NeedToRebuild(LogGroupDifference diff, ActionGroup actionGroup, ActionState state)
		{
			// Any difference is handled by drop and create rather than an in-place change, which
			// is why Modify adds nothing.
			return true;
		}

		protected override void Create(LogGroupDifference diff, ActionGroup actionGroup, ActionState state)
		{
			actionGroup.ActionsList.AddLast(new CreateLogGroupAction(diff, state.ScriptInfo));
		}

		protected override void Modify(LogGroupDifference diff, ActionGroup actionGroup, ActionState state)
		{
		}

		protected override void Drop(LogGroupDifference diff, ActionGroup actionGroup, ActionState state)
		{
			actionGroup.ActionsList.AddLast(new DropLogGroupAction(diff, state.ScriptInfo));
		}
	}
}

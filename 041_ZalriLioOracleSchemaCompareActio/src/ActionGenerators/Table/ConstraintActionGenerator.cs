/*
 * Reacts to column changes reported by a column action generator and turns them into constraint
 * drops for a derived constraint type. Subclasses supply the matching logic through the two
 * abstract methods. Each constraint they yield is passed to AddDroppedConstraint with true.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.Actions.Ordering;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ActionGenerators.Table
{
	internal abstract class ConstraintActionGenerator<T> : ChildActionGenerator<T>
		where T : IDifference, IHasParentSchemaObjectDifference
	{
		protected ConstraintActionGenerator(ColumnActionGenerator columnActionGenerator)
		{
			// Subscribing in the constructor means only columns reported after this generator is
			// built are seen. The column generator's events also keep this instance reachable.
			columnActionGenerator.ColumnsDropped += ColumnDropsHandler;
			columnActionGenerator.ColumnsModified += ColumnModifiedHandler;
		}

		void ColumnDropsHandler(object sender, ObjectNotificationEventArgs<IEnumerable<ColumnDifference>> e)
		{
			foreach (var droppedColumn in e.NotificationObject)
			{
				foreach (var constraint in ColumnDropped(droppedColumn, e.ActionGroup, e.Node, e.ActionState))
					AddDroppedConstraint(constraint, true);
			}
		}

		void ColumnModifiedHandler(object sender, ObjectNotificationEventArgs<IEnumerable<ColumnDifference>> e)
		{
			foreach (var modifiedColumn in e.NotificationObject)
			{
				// The source definition is used when it exists, and the target one otherwise.
				// Non-virtual column modifications are ignored here, so they never cause
				// constraint drops.
				if ((modifiedColumn.ObjectInSource ?? modifiedColumn.ObjectInTarget).Virtual)
				{
					foreach (var constraint in VirtualColumnModified(modifiedColumn, e.ActionGroup, e.Node, e.ActionState))
						AddDroppedConstraint(constraint, true);
				}
			}
		}

		/// <summary>
		/// Implementations may insert drop actions into actionGroup before node and must yield each
		/// constraint they consider dropped.
		/// </summary>
		protected abstract IEnumerable<T> ColumnDropped(ColumnDifference droppedColumn, ActionGroup actionGroup,
		                                                LinkedListNode<Actions.Action> node, ActionState state);

		protected abstract IEnumerable<T> VirtualColumnModified(ColumnDifference droppedColumn, ActionGroup actionGroup,
																LinkedListNode<Actions.Action> node, ActionState state);
	}
}

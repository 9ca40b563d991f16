/*
 * Turns index-constraint differences into drop, create and modify actions inside action groups,
 * and skips constraints backed by an index-organized table (IOT) index. It also reacts to two
 * outside triggers. The first is an index rebuild raised by the table generator, which drops and
 * recreates the constraint built on that index. The second is a column drop or a virtual-column
 * change, handled by overrides that drop dependent constraints ahead of the column action. Drops
 * and rebuilds are announced through two events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.Actions.Actions;
using ZalriLio.Oracle.SchemaCompare.Actions.Ordering;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ActionGenerators.Table
{
	internal sealed class IndexConstraintActionGenerator : ConstraintActionGenerator<IndexConstraintDifference>
	{
		/// <summary>
		/// Raised only when a drop action was actually appended, and carries the action group and
		/// the node of that drop.
		/// </summary>
		public event EventHandler<ObjectNotificationEventArgs<IndexConstraintDifference>> IndexConstraintDropped;

		/// <summary>
		/// Raised after a constraint has been dropped and recreated because its index is rebuilt.
		/// </summary>
		public event EventHandler<ObjectNotificationEventArgs<IndexConstraintDifference>> IndexConstraintRebuild;

		public IndexConstraintActionGenerator(ColumnActionGenerator columnActionGenerator, TableActionGenerator tableActionGenerator) : base(columnActionGenerator)
		{
			// This subscription is how an index rebuild decided by the table generator reaches
			// IndexRebuild below.
			tableActionGenerator.IndexRebuild += IndexRebuild;
		}

		/// <summary>
		/// Finds the source table of the rebuilt index, then the constraint whose source depends on
		/// that index by name. A new Create group is opened only when the table has none yet, so a
		/// table already in a Create group does not get a second rebuild.
		/// </summary>
		private void IndexRebuild(object sender, ObjectNotificationEventArgs<IndexDifference> e)
		{
			ITableObject parentTable = e.NotificationObject.ObjectInSource.Parent;
			TableDifference tableDifference = TryGetReferencedTable(e, parentTable);
			if (tableDifference?.IndexConstraints != null)
			{
				IndexConstraintDifference indexConstraintDifference = null;
				foreach (IndexConstraintDifference indexConstraint in tableDifference.IndexConstraints)
				{
					// Constraints with no source compare unequal to a non-null index name and are
					// skipped. If several constraints match, the last one wins because the loop
					// does not stop early.
					if (indexConstraint.ObjectInSource?.DependencyIndexName == e.NotificationObject.ObjectInSource.Name)
					{
						indexConstraintDifference = indexConstraint;
					}
				}
				if (indexConstraintDifference != null && !e.ActionState.IsExistingAction(tableDifference, ActionGroupType.Create))
				{
					ActionGroup actionGroup = e.ActionState.AddActionGroup(tableDifference, ActionGroupType.Create);
					RebuildIndexConstraint(indexConstraintDifference, actionGroup, e.ActionState);
				}
			}
		}

		/// <summary>
		/// Matches on both name and schema against the source side of each table difference. Tables
		/// missing from the source are filtered out first so their null source is never
		/// dereferenced. Returns null when the parent is null or not found.
		/// </summary>
		private static TableDifference TryGetReferencedTable(ObjectNotificationEventArgs<IndexDifference> e, ITableObject parentTable)
		{
			List<TableDifference> tableDifferences = e.ActionState.Comparison.Tables.Where((TableDifference t) => t.ObjectInSource != null).ToList();
			if (parentTable != null && tableDifferences.Any((TableDifference t) => t.ObjectInSource.Name.Equals(parentTable.Name) && t.ObjectInSource.Schema.Equals(parentTable.Schema)))
			{
				return tableDifferences.First((TableDifference t) => t.ObjectInSource.Name.Equals(parentTable.Name) && t.ObjectInSource.Schema.Equals(parentTable.Schema));
			}
			return null;
		}

		private void RebuildIndexConstraint(IndexConstraintDifference diff, ActionGroup actionGroup, ActionState state)
		{
			// A constraint absent from the target has nothing to drop, so no rebuild is emitted
			// for it.
			if (diff.ObjectInTarget == null)
			{
				return;
			}
			// The drop is appended before the create, so the script removes the old definition
			// first.
			DropAction(diff, actionGroup, state);
			Create(diff, actionGroup, state);
			this.CallEventHandler(IndexConstraintRebuild, diff, state);
		}

		protected override IEnumerable<IndexConstraintDifference> ColumnDropped(ColumnDifference droppedColumn, ActionGroup actionGroup, LinkedListNode<Actions.Action> node, ActionState state)
		{
			// Passing false means a constraint on the dropped column alone gets no explicit drop;
			// only constraints spanning more than one column do.
			return DropDependentConstraints(droppedColumn, false, actionGroup, node, state);
		}

		protected override IEnumerable<IndexConstraintDifference> VirtualColumnModified(ColumnDifference modifiedColumn, ActionGroup actionGroup, LinkedListNode<Actions.Action> node, ActionState state)
		{
			// Passing true means even single-column constraints are dropped explicitly when a
			// virtual column changes.
			return DropDependentConstraints(modifiedColumn, true, actionGroup, node, state);
		}

		/// <summary>
		/// Lazy iterator: drop actions are inserted only as the caller enumerates. Each drop goes
		/// before node, so it runs ahead of the column action. Every constraint touching the column
		/// is yielded, including IOT-backed ones that get no drop. Example: dropping column B with
		/// a target constraint on (A,B) inserts a drop; with a constraint on (B) alone and the flag
		/// false, that constraint is only yielded.
		/// </summary>
		public IEnumerable<IndexConstraintDifference> DropDependentConstraints(ColumnDifference columnDifference, bool dropSingleColConstraints, ActionGroup actionGroup, LinkedListNode<Actions.Action> node, ActionState state)
		{
			if (columnDifference.GetParent() is TableDifference tableDifference)
			{
				foreach (IndexConstraintDifference diff in tableDifference.IndexConstraints)
				{
					// The column is named from the target side, falling back to the source when
					// the column is new.
					if (!IsDropped(diff) && diff.ObjectInTarget != null && diff.ObjectInTarget.Columns.Contains((columnDifference.ObjectInTarget ?? columnDifference.ObjectInSource).Name))
					{
						if ((dropSingleColConstraints || diff.ObjectInTarget.Columns.Count > 1) && !IsIndexOrganizedTableConstraint(diff.ObjectInTarget))
						{
							actionGroup.ActionsList.AddBefore(node, new DropIndexConstraintAction(diff, state.ScriptInfo));
						}
						yield return diff;
					}
				}
			}
		}

		/// <summary>
		/// Same test as NeedToRebuild but static. A null difference never needs a rebuild.
		/// </summary>
		public static bool NeedRebuild(IndexConstraintDifference diff, ActionGroup actionGroup, ActionState state)
		{
			if (diff == null)
			{
				return false;
			}
			return diff.PrimaryKeyDifferent || diff.ColumnsDifferent || IndexActionGenerator.NeedToRebuild(diff.Index, state) || diff.DeferrableDifferent;
		}

		protected override bool NeedToRebuild(IndexConstraintDifference diff, ActionGroup actionGroup, ActionState state)
		{
			// A change in primary-key status, column list or deferrability, or an index change
			// that itself needs a rebuild, forces a drop and recreate.
			return diff.PrimaryKeyDifferent || diff.ColumnsDifferent || IndexActionGenerator.NeedToRebuild(diff.Index, state) || diff.DeferrableDifferent;
		}

		protected override bool RebuildDueToDependencies(IndexConstraintDifference diff, ActionGroup actionGroup, ActionState state)
		{
			return false;
		}

		protected override void Create(IndexConstraintDifference diff, ActionGroup actionGroup, ActionState state)
		{
			// IOT-backed constraints get no separate create. Otherwise the backing index is
			// recorded as a Create operation in the group.
			if (!IsIndexOrganizedTableConstraint(diff.ObjectInSource))
			{
				actionGroup.ActionsList.AddLast(new CreateIndexConstraintAction(diff, state.ScriptInfo));
				if (diff.ObjectInSource.Index != null)
				{
					actionGroup.Operations.Add(new KeyValuePair<ObjectReference, ActionGroupType>(new ObjectReference(diff.ObjectInSource.Index), ActionGroupType.Create));
				}
			}
		}

		protected override void Modify(IndexConstraintDifference diff, ActionGroup actionGroup, ActionState state)
		{
			if (diff != null)
			{
				// A missing Index makes the nullable status fall back to the enum's default value
				// instead of throwing. A Different index gets its ModifyIndexAction placed ahead
				// of the constraint modification.
				ComparisonStatus? comparisonStatus = diff.Index?.ComparisonStatus;
				ComparisonStatus valueOrDefault = comparisonStatus.GetValueOrDefault();
				if (valueOrDefault == ComparisonStatus.Different)
				{
					actionGroup.ActionsList.AddLast(new ModifyIndexAction(diff.Index, state.ScriptInfo));
				}
			}
			actionGroup.ActionsList.AddLast(new ModifyConstraintAction(diff, state.ScriptInfo));
		}

		protected override void Drop(IndexConstraintDifference diff, ActionGroup actionGroup, ActionState state)
		{
			// IOT-backed constraints produce no node, so no notification is raised for them.
			LinkedListNode<Actions.Action> linkedListNode = DropAction(diff, actionGroup, state);
			if (linkedListNode != null)
			{
				this.CallEventHandler(IndexConstraintDropped, diff, actionGroup, linkedListNode, state);
			}
		}

		/// <summary>
		/// Returns the node of the appended drop so it can be passed on in events, or null for
		/// IOT-backed constraints. The backing target index is recorded as a Drop operation.
		/// </summary>
		private LinkedListNode<Actions.Action> DropAction(IndexConstraintDifference diff, ActionGroup actionGroup, ActionState state)
		{
			if (!IsIndexOrganizedTableConstraint(diff.ObjectInTarget))
			{
				LinkedListNode<Actions.Action> linkedListNode = actionGroup.ActionsList.AddLast(new DropIndexConstraintAction(diff, state.ScriptInfo));
				if (diff.ObjectInTarget.Index != null)
				{
					actionGroup.Operations.Add(new KeyValuePair<ObjectReference, ActionGroupType>(new ObjectReference(diff.ObjectInTarget.Index), ActionGroupType.Drop));
				}
				return linkedListNode;
			}
			return null;
		}

		/// <summary>
		/// True when the constraint has an index whose type flags include IOT. A constraint without
		/// an index is never treated as IOT.
		/// </summary>
		private static bool IsIndexOrganizedTableConstraint(IIndexConstraint c)
		{
			return c.Index != null && c.Index.IndexType.HasFlag(RelationalIndexType.IOT);
		}
	}
}

/*
 * Builds the script actions for foreign key constraints and handles foreign keys affected by
 * changes to columns, index constraints and whole tables. Index constraint events and column
 * events from the base class feed in here. Depending on the case, a dependent foreign key is
 * either dropped in place before the triggering action, or dropped in a StartActions group and
 * re-created in an EndActions group. Foreign keys dropped and re-created are also collected per
 * table in a shared dictionary. IsDropped and AddDroppedConstraint guard against handling one key
 * twice.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.Actions.Ordering;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ActionGenerators.Table
{
	internal sealed class ForeignKeyConstraintActionGenerator : ConstraintActionGenerator<ForeignKeyConstraintDifference>
	{
		/// <summary>
		/// Filled only by DropAndRecreateConstraint and keyed by the table difference that owns
		/// each foreign key, not by the referenced table.
		/// </summary>
		readonly Dictionary<TableDifference, List<ForeignKeyConstraintDifference>> m_DroppedForignKeysDueToDependencies = new Dictionary<TableDifference, List<ForeignKeyConstraintDifference>>();

		public Dictionary<TableDifference, List<ForeignKeyConstraintDifference>> DroppedForignKeysDueToDependencies
		{
			get { return m_DroppedForignKeysDueToDependencies; }
		}

		public ForeignKeyConstraintActionGenerator(ColumnActionGenerator columnActionGenerator, IndexConstraintActionGenerator indexConstraintActionGenerator) : base(columnActionGenerator)
		{
			indexConstraintActionGenerator.IndexConstraintDropped += IndexConstraintDropped;
			indexConstraintActionGenerator.IndexConstraintRebuild += IndexConstraintRebuild;
		}

		void IndexConstraintRebuild(object sender, ObjectNotificationEventArgs<IndexConstraintDifference> e)
		{
			// A rebuilt index invalidates the keys that reference it, so they are dropped before
			// the script and re-created after it.
			MakeAnActionOnForeignKey(e, (t, fk) => DropAndRecreateConstraint(t, fk, e.ActionState));
		}

		void IndexConstraintDropped(object sender, ObjectNotificationEventArgs<IndexConstraintDifference> e)
		{
			// A dropped index leaves nothing to reference, so the key's drop is inserted before
			// the index drop's node and no re-create is queued.
			MakeAnActionOnForeignKey(e, (_, fk) =>
			                                                {
			                                                	e.ActionGroup.ActionsList.AddBefore(e.Node,
			                                                	                                new Actions.DropForeignKeyConstraintAction(fk, e.ActionState.ScriptInfo));
																AddDroppedConstraint(fk, true);
			                                                });
		}

		/// <summary>
		/// Scans every table of the target database that owns the index and skips keys present on
		/// only one side. The match is by referenced index name alone, so keys referencing index
		/// "PK_A" match even when that name is reused in another schema.
		/// </summary>
		static void MakeAnActionOnForeignKey(ObjectNotificationEventArgs<IndexConstraintDifference> e, System.Action<TableDifference, ForeignKeyConstraintDifference> action)
		{
			var indexConstraintDifference = e.NotificationObject;
			var parent = e.NotificationObject.GetParent() as TableDifference;
			// An index whose parent is not a table difference has no foreign keys to visit.
			if (parent == null) return;
			foreach (var table in parent.ObjectInTarget.Database.Tables)
			{
				var tableDiff = (TableDifference) parent.Comparison.GetDifference(table);
				foreach (var foreignKeyConstraintDifference in tableDiff.ForeignKeyConstraints)
				{
					if (foreignKeyConstraintDifference.ComparisonStatus == ComparisonStatus.OnlyInSource ||
					    foreignKeyConstraintDifference.ComparisonStatus == ComparisonStatus.OnlyInTarget ||
					    foreignKeyConstraintDifference.ObjectInTarget.ReferencedIndex.Name !=
					    indexConstraintDifference.ObjectInTarget.Name) continue;
						action(tableDiff, foreignKeyConstraintDifference);
				}
			}
		}

		public void RemoveReferencesToTable(TableDifference diff, ActionState actionState)
		{
			// Unlike MakeAnActionOnForeignKey, this walks every table of the comparison and
			// matches the referenced table by schema and name.
			foreach (var table in diff.Comparison.Tables)
			{
				foreach (var foreignKeyConstraintDifference in table.ForeignKeyConstraints)
				{
					if (foreignKeyConstraintDifference.ComparisonStatus != ComparisonStatus.OnlyInSource)
					{
						var referencedParent = foreignKeyConstraintDifference.ObjectInTarget.ReferencedIndex.Parent;
						if (referencedParent.Schema == diff.ObjectInTarget.Schema && referencedParent.Name == diff.ObjectInTarget.Name)
							DropAndRecreateConstraint(table, foreignKeyConstraintDifference, actionState);
					}
					else
					{
						var referencedParent = foreignKeyConstraintDifference.ObjectInSource.ReferencedIndex.Parent;
						if (referencedParent.Schema == diff.ObjectInSource.Schema && referencedParent.Name == diff.ObjectInSource.Name)
							DropAndRecreateConstraint(table, foreignKeyConstraintDifference, actionState);
					}
				}
			}
		}

		void DropAndRecreateConstraint(TableDifference parentDifference, ForeignKeyConstraintDifference constraint, ActionState actionState)
		{
			// This stops a key reached through several dependencies from being dropped or queued
			// twice.
			if (IsDropped(constraint)) return;
			if (constraint.ComparisonStatus != ComparisonStatus.OnlyInSource)
				// If the constraint is appearing in the target then there is no need to remove it. In fact it would 
				// lead to an error, as we are trying to remove something that cannot be removed.
			{
				// The drop gets its own group in StartActions rather than going into the caller's
				// group.
				var start = new ActionGroup();
				Drop(constraint, start, actionState);
				actionState.StartActions.Add(start);
			}

			List<ForeignKeyConstraintDifference> list;
			if (!m_DroppedForignKeysDueToDependencies.TryGetValue(parentDifference, out list))
			{
				list = new List<ForeignKeyConstraintDifference>();
				m_DroppedForignKeysDueToDependencies[parentDifference] = list;
			}

			list.Add(constraint);

			// An excluded table that exists in the target is restored from its target definition;
			// otherwise the source definition is scripted. For example, an included table with a
			// key that exists only in the target gets needTarget false, ObjectInSource null, and
			// no re-create.
			var needTarget = !parentDifference.Include && parentDifference.ComparisonStatus != ComparisonStatus.OnlyInSource;
			if ((needTarget && constraint.ObjectInTarget != null) || (!needTarget && constraint.ObjectInSource != null))
			{
				var end = new ActionGroup();
				end.ActionsList.AddLast(new Actions.CreateForeignKeyConstraintAction(constraint, needTarget, actionState.ScriptInfo));
				actionState.EndActions.Add(end);
			}

			// The flag is false here, while the in-place drops in the handlers pass true.
			AddDroppedConstraint(constraint, false);
		}

		protected override IEnumerable<ForeignKeyConstraintDifference> ColumnDropped(ColumnDifference droppedColumn, ActionGroup actionGroup,
		                                                                             LinkedListNode<Actions.Action> node, ActionState state)
		{
			return DropDependentConstraints(droppedColumn, false, actionGroup, node, state);
		}

		protected override IEnumerable<ForeignKeyConstraintDifference> VirtualColumnModified(ColumnDifference modifiedColumn, ActionGroup actionGroup,
		                                                                                     LinkedListNode<Actions.Action> node, ActionState state)
		{
			return DropDependentConstraints(modifiedColumn, true, actionGroup, node, state);
		}

		/// <summary>
		/// This is a lazy iterator: no drop action is inserted until the caller enumerates it. It
		/// checks only keys on the column's own table and matches the target column name against
		/// the keys of the key's column map.
		/// </summary>
		IEnumerable<ForeignKeyConstraintDifference> DropDependentConstraints(ColumnDifference columnDifference,
		                                                                     bool dropSingleColConstraints, ActionGroup actionGroup,
		                                                                     LinkedListNode<Actions.Action> node,
		                                                                     ActionState state)
		{
			var parentDiff = columnDifference.GetParent() as TableDifference;
			if (parentDiff != null)
			{
				foreach (ForeignKeyConstraintDifference fk in parentDiff.ForeignKeyConstraints)
				{
					if (!IsDropped(fk))
					{
						if (fk.ObjectInTarget != null)
						{
							bool columnIncluded = false;
							foreach (KeyValuePair<string, string> pair in fk.ObjectInTarget.Columns)
							{
								if (pair.Key == columnDifference.ObjectInTarget.Name)
								{
									columnIncluded = true;
									break;
								}
							}

							if (columnIncluded)
							{
								// A key on columns (A, B) losing A gets an explicit drop inserted
								// before node. A key on A alone gets one only for a virtual-column
								// change, yet it is yielded either way.
								if (dropSingleColConstraints || fk.ObjectInTarget.Columns.Count > 1)
								{
									Actions.DropForeignKeyConstraintAction newAction = new Actions.DropForeignKeyConstraintAction(fk, state.ScriptInfo);

									// The check skips the insert when this group already holds an
									// action with the same type and identifier.
									if (!CheckIfExist(actionGroup, newAction))
									{
										actionGroup.ActionsList.AddBefore(node, newAction);
									}
								}

								yield return fk;
							}
						}
					}
				}
			}
		}

		static bool CheckIfExist(ActionGroup actionGroup, Actions.Action action)
		{
			return actionGroup.ActionsList.Any(x => x.ActionType == action.ActionType && x.ActionIdentifier.Equals(action.ActionIdentifier));
		}

		protected override bool NeedToRebuild(ForeignKeyConstraintDifference diff, ActionGroup actionGroup, ActionState state)
		{
			// Any of these four changes forces a drop and re-create rather than a modify.
			return diff.ReferencedIndexDifferent || diff.ColumnsDifferent || diff.OnDeleteActionDifferent || diff.DeferrableDifferent;
		}

		protected override bool RebuildDueToDependencies(ForeignKeyConstraintDifference diff, ActionGroup actionGroup, ActionState state)
		{
			// When no matching index constraint is found, null is passed on.
			return IndexConstraintActionGenerator.NeedRebuild(GetReferencedIndexDifferent(diff), actionGroup, state);
		}

		IndexConstraintDifference GetReferencedIndexDifferent(ForeignKeyConstraintDifference diff)
		{
			foreach (var table in diff.Comparison.Tables)
			{
				foreach (var indexConstraintDifference in table.IndexConstraints)
				{
					// Names are compared using the source side when present and the target
					// otherwise. The first match in table order wins, and schemas are not
					// compared.
					if ((indexConstraintDifference.ObjectInSource?.Name ?? indexConstraintDifference.ObjectInTarget.Name) == (diff.ObjectInSource?.ReferencedIndex?.Name ?? diff.ObjectInTarget.ReferencedIndex.Name))
					{
						return indexConstraintDifference;
					}
				}
			}

			return null;
		}

		protected override void Create(ForeignKeyConstraintDifference diff, ActionGroup actionGroup, ActionState state)
		{
			// false selects the source definition, matching the needTarget false path in
			// DropAndRecreateConstraint.
			actionGroup.ActionsList.AddLast(new Actions.CreateForeignKeyConstraintAction(diff, false, state.ScriptInfo));
		}

		protected override void Modify(ForeignKeyConstraintDifference diff, ActionGroup actionGroup, ActionState state)
		{
			actionGroup.ActionsList.AddLast(new Actions.ModifyConstraintAction(diff, state.ScriptInfo));
		}

		protected override void Drop(ForeignKeyConstraintDifference diff, ActionGroup actionGroup, ActionState state)
		{
			actionGroup.ActionsList.AddLast(new Actions.DropForeignKeyConstraintAction(diff, state.ScriptInfo));
		}
	}
}

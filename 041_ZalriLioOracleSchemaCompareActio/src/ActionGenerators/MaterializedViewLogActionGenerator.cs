/*
 * Builds the script actions for materialized view log differences. A changed log is either dropped
 * and created again or modified in place, and RequiresRebuild makes that choice. A log that exists
 * only in the target is dropped, unless an included target-only materialized view with the same
 * fully qualified name is also being dropped and the log is not fast-refresh. Initialize
 * subscribes to the rebuild events of the table and materialized view generators. When one of
 * those objects is rebuilt, Rebuild appends the logs based on it to that rebuild's action group.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.Actions.ActionGenerators.Table;
using ZalriLio.Oracle.SchemaCompare.Actions.Actions;
using ZalriLio.Oracle.SchemaCompare.Actions.Ordering;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.Scripters.MViews;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ActionGenerators
{
	[ActionGenerator(typeof(MaterializedViewLogDifference))]
	internal sealed class MaterializedViewLogActionGenerator : DatabaseObjectActionGenerator<IMaterializedViewLog, MaterializedViewLogDifference>
	{
		/// <summary>
		/// Both fields are set only in Initialize and stay null until it runs; the rebuild handlers
		/// depend on them.
		/// </summary>
		private Table.TableActionGenerator m_TableActionGenerator;
		private MaterializedViewActionGenerator m_MaterializedViewActionGenerator;

		public MaterializedViewLogActionGenerator() : base(MaterializedViewLogScripter.ScriptObject, false)
		{ }

		/// <summary>
		/// Allows the object to perform initialization actions once the factory has created all instances
		/// </summary>
		/// <param name="factory">The ActionGeneratorFactory</param>
		protected override void Initialize(ActionGeneratorFactory factory)
		{
			// The casts need the factory to return these exact generator types for the table and
			// materialized view differences, or an InvalidCastException is thrown.
			m_TableActionGenerator = (Table.TableActionGenerator)factory.GetGenerator<TableDifference>();
			// The handler only appends log actions to the table's rebuild group. It adds nothing
			// when no log in the comparison matches the rebuilt table.
			m_TableActionGenerator.TableRebuild += (_, e) => Rebuild(e.NotificationObject, e.ActionGroup, e.ActionState);

			m_MaterializedViewActionGenerator = (MaterializedViewActionGenerator)factory.GetGenerator<MaterializedViewDifference>();
			m_MaterializedViewActionGenerator.MaterializedViewRebuild += (_, e) => Rebuild(e.NotificationObject, e.ActionGroup, e.ActionState);
		}

		/// <summary>
		/// Collects the logs whose target version sits on the rebuilt object and keeps those that
		/// should exist after deployment. For each one it adds either a re-create of the target
		/// definition or a create from the source, then records a Create operation for that log in
		/// the same group.
		/// </summary>
		private void Rebuild<T>(TableObjectDifference<T> diff, ActionGroup actionGroup, ActionState state) where T : ITableObject
		{
			var targetObject = diff.ObjectInTarget;
			// Matches on the log's target object, so a log with no target version is never picked
			// here. The query is lazy and runs when the foreach below enumerates it.
			var logsBasedOnTargetObject = state.Comparison.MaterializedViewLogs.Where(logDiff => LogIsBasedOnTargetObject(logDiff, targetObject));
			foreach (var materializedViewLogDifference in logsBasedOnTargetObject.Where(LogShouldAppearInTarget))
			{
				IMaterializedViewLog logToAdd;
				// For example, Equal, or Different and excluded, re-creates the target's log.
				// Different and included, or only-in-source and included, creates the source's
				// log.
				if (CreatedLogShouldBeFromTarget(materializedViewLogDifference))
				{
					actionGroup.ActionsList.AddLast(new RecreateObjectAction<IMaterializedViewLog>(materializedViewLogDifference, MaterializedViewLogScripter.ScriptObject, false, state.ScriptInfo));
					logToAdd = materializedViewLogDifference.ObjectInTarget;
				}
				else
				{
					actionGroup.ActionsList.AddLast(Create(materializedViewLogDifference, state));
					logToAdd = materializedViewLogDifference.ObjectInSource;
				}
				// Records the log as created in this group, on whichever definition was chosen
				// above.
				actionGroup.Operations.Add(new KeyValuePair<ObjectReference, ActionGroupType>(new ObjectReference(logToAdd), ActionGroupType.Create));
			}
		}

		/// <summary>
		/// The rebuilt object and the log are matched by the log's target Schema and Name.
		/// </summary>
		private static bool LogIsBasedOnTargetObject<T>(MaterializedViewLogDifference logDiff, T targetObject) where T : ITableObject
		{
			return logDiff.ObjectInTarget != null && logDiff.ObjectInTarget.Schema == targetObject.Schema && logDiff.ObjectInTarget.Name == targetObject.Name;
		}

		/// <summary>
		/// A log survives when it is included source-only, excluded target-only, or present on both
		/// sides whatever its Include flag.
		/// </summary>
		private static bool LogShouldAppearInTarget(MaterializedViewLogDifference logDiff)
		{
			return (logDiff.ComparisonStatus == ComparisonStatus.OnlyInSource && logDiff.Include) ||
				   (logDiff.ComparisonStatus == ComparisonStatus.OnlyInTarget && !logDiff.Include) ||
				   logDiff.ComparisonStatus == ComparisonStatus.Equal ||
				   logDiff.ComparisonStatus == ComparisonStatus.Different;
		}

		private static bool CreatedLogShouldBeFromTarget(MaterializedViewLogDifference logDiff)
		{
			return logDiff.ComparisonStatus == ComparisonStatus.Equal ||
				   (logDiff.ComparisonStatus == ComparisonStatus.OnlyInTarget && !logDiff.Include) ||
				   (logDiff.ComparisonStatus == ComparisonStatus.Different && !logDiff.Include);
		}

		protected override void AddModifyActions(IEnumerable<MaterializedViewLogDifference> differences, ActionState state)
		{
			foreach (var difference in differences)
			{
				// The drop and the create are added as two separate actions on the same
				// difference, with the drop first.
				if (RequiresRebuild(difference))
				{
					state.AddAction(difference, new DropMaterializedViewLogAction(difference, state.ScriptInfo));
					state.AddAction(difference, Create(difference, state));
				}
				else
				{
					state.AddAction(difference, new ModifyMaterializedViewLogAction(difference, state.ScriptInfo));
				}
			}
		}

		/// <summary>
		/// Returns true when the refresh modes differ. In fast mode only the staging log is
		/// compared. Otherwise all four WITH flags must be set on both sides, or it throws.
		/// Removing a WITH option that the target has, or a deferred purge in the source, then
		/// forces a rebuild.
		/// </summary>
		private static bool RequiresRebuild(MaterializedViewLogDifference materializedViewLogDifference)
		{
			var source = materializedViewLogDifference.ObjectInSource;
			var target = materializedViewLogDifference.ObjectInTarget;

			if (source.RefreshMode != target.RefreshMode)
				return true;

			if (source.RefreshMode == ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.RefreshMode.Fast)
				return source.RefreshModeStagingLog != target.RefreshModeStagingLog;

			if (source.ObjectID == null || source.PrimaryKey == null || source.RowID == null || source.Sequence == null ||
			    target.ObjectID == null || target.PrimaryKey == null || target.RowID == null || target.Sequence == null)
			{
				throw new System.Exception("WITH options are expected to have values for Materialized View Log");
			}

			// For example, source RowID false and target RowID true needs a rebuild, while source
			// true and target false falls through to a modify.
			if ((!source.ObjectID.Value && target.ObjectID.Value) ||
			    (!source.PrimaryKey.Value && target.PrimaryKey.Value) ||
			    (!source.RowID.Value && target.RowID.Value) ||
			    (!source.Sequence.Value && target.Sequence.Value) ||
			    (source.PurgeDeferred))
				return true;

			return false;
		}


		protected override void AddDropActions(IEnumerable<MaterializedViewLogDifference> differences, ActionState state)
		{

			foreach (var difference in differences)
			{
				// Skips logs that will go implicitly with an included target-only materialized view
				// of the same fully qualified name. Fast-refresh logs are always dropped explicitly.
				if (!WillBeDroppedWithMaterializedView(difference))
					state.AddAction(difference, new DropMaterializedViewLogAction(difference, state.ScriptInfo));
			}
		}

		private static bool WillBeDroppedWithMaterializedView(MaterializedViewLogDifference d)
		{
			return d.ObjectInTarget.RefreshMode != ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.RefreshMode.Fast && MViewWithNameWillBeDropped(d, d.ObjectInTarget.FullyQualifiedName);
		}

        /// <summary>
        /// Checks every materialized view difference in the comparison for an included target-only
        /// view whose target fully qualified name equals the log's.
        /// </summary>
        private static bool MViewWithNameWillBeDropped(MaterializedViewLogDifference d, string name)
        {
            return d.Comparison.MaterializedViews.Any(x => x.Include && x.ComparisonStatus == ComparisonStatus.OnlyInTarget && x.ObjectInTarget.FullyQualifiedName == name);
        }
	}
}

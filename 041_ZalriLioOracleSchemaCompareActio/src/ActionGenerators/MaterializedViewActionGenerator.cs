/*
 * Plans script actions for materialized view differences. PrepareActions adds edition warnings and
 * decides for each difference whether the view must be dropped and re-created. It records those
 * views in state.MViewsToRebuild, keyed by target object reference. AddModifyActions then reads
 * that map to choose between a Rebuild group holding one RebuildMViewAction and an Alter group
 * with index constraint actions plus a ModifyMViewAction, so it depends on PrepareActions having
 * run first on the same state. The rebuild decision combines checks on the definition, the refresh
 * settings and the storage, and the storage checks can add partitioning warnings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.Oracle.Common.Datatypes;
using ZalriLio.Oracle.SchemaCompare.Actions.Actions;
using ZalriLio.Oracle.SchemaCompare.Actions.Ordering;
using ZalriLio.Oracle.SchemaCompare.Actions.Warnings;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.Scripters;
using ZalriLio.Oracle.SchemaCompare.Scripters.MViews;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ActionGenerators
{
	[ActionGenerator(typeof(MaterializedViewDifference))]
	internal sealed class MaterializedViewActionGenerator : DatabaseObjectActionGenerator<IMaterializedView, MaterializedViewDifference>
	{
		/// <summary>
		/// Raised through CallEventHandler once for each view that is rebuilt, carrying the
		/// difference, its Rebuild group and the rebuild action.
		/// </summary>
		public event EventHandler<ObjectNotificationEventArgs<MaterializedViewDifference>> MaterializedViewRebuild;

		public MaterializedViewActionGenerator() : base(MaterializedViewScripter.ScriptObject, false)
		{
		}

		protected override void PrepareActions(IEnumerable<MaterializedViewDifference> differences, ActionState state)
		{
			// Materialized once because the sequence is enumerated twice, here and in the base
			// call, and a lazy query would otherwise run again.
			var diffArray = differences as ICollection<MaterializedViewDifference> ?? differences.ToList();
			foreach (var diff in diffArray)
			{
				AddEditionWarnings(state, diff);
				if (NeedToRebuildMView(diff, state))
				{
					var objectReference = Utils.GetTargetObjectReference(diff, state.ScriptInfo);
					state.MViewsToRebuild.Add(objectReference, diff);
				}
			}
			base.PrepareActions(diffArray, state);
		}

		private static void AddEditionWarnings(ActionState state, MaterializedViewDifference diff)
		{
			// Only differences with a source object are checked, and only when the target is 12c
			// or later; a view that exists only in the target gets no warnings.
			if (diff.ObjectInSource == null || state.TargetVersion < ZalriLio.Oracle.Common.DatabaseVersion.TwelveC)
				return;

			var sourceEditions = FindEditions(diff.ObjectInSource);
			var targetEditions = FindEditions(diff.ObjectInTarget);
			// For example, a source with evaluation edition E1 and unusable-before E2 against a
			// target naming only E1 yields one warning, for E2.
			foreach (var edition in sourceEditions.Where(x => !targetEditions.Contains(x)))
				state.Warnings.Add(WarningType.EditionMayNotExist, diff, edition);

		}

		private static IEnumerable<string> FindEditions(IMaterializedView materializedView)
		{
			// A null view gives an empty list, so when there is no target every source edition is
			// warned about. Blank names are dropped and duplicates collapse, so an edition named
			// in two properties warns once.
			return materializedView == null ? new List<string> { } :
				new List<string> { materializedView.EvaluationEdition, materializedView.UnusableBefore, materializedView.UnusableBeginningWith }
					.Where(x => !string.IsNullOrWhiteSpace(x)).Distinct();
		}

		protected override void AddModifyActions(IEnumerable<MaterializedViewDifference> differences, ActionState state)
		{
			foreach (var diff in differences)
			{
				var targetObjectReference = Utils.GetTargetObjectReference(diff, state.ScriptInfo);
				if (state.MViewsToRebuild.ContainsKey(targetObjectReference))
				{
					var group = state.AddActionGroup(diff, ActionGroupType.Rebuild);
					var action = group.ActionsList.AddLast(new RebuildMViewAction(diff, state.ScriptInfo));
					CallEventHandler(MaterializedViewRebuild, diff, group, action, state);
				}
				else
				{
					var group = state.AddActionGroup(diff, ActionGroupType.Alter);

					// When the refresh key differs, the index constraint changes are not scripted
					// here. A change to a key other than primary key never reaches this branch,
					// because it forces a rebuild.
					if (!diff.RefreshKeyDifferent)
					{
						AddConstraintActions(diff.IndexConstraints, Create, Drop, group, state);
					}
					group.ActionsList.AddLast(new ModifyMViewAction(diff, state.ScriptInfo));
				}
			}
		}

		protected override void AddCreateChildActions(MaterializedViewDifference diff, ActionGroup actionGroup, ActionState state)
		{
			// Adds an extra allocate-extent action only when the option is on, the target is 12c
			// or later, the view exists on both sides, the source builds deferred and the target
			// segment is still deferred.
			if (state.Options[Option.IncludeDeferredSegments] &&
				state.TargetVersion >= ZalriLio.Oracle.Common.DatabaseVersion.TwelveC &&
				(diff.ComparisonStatus == ComparisonStatus.Different &&
				 diff.ObjectInSource.BuildMode == MaterializedViewBuildMode.Deferred &&
				 diff.ObjectInTarget.IsSegmentDeferred))
				// Materialize the MView if it's created from a Deferred segment state - otherwise snapshot refreshes will be no-ops. 
				state.AddAction(diff, new CreateObjectAction<IMaterializedView>(diff, MaterializedViewScripter.ScriptAllocateExtent, false, state.ScriptInfo));

			base.AddCreateChildActions(diff, actionGroup, state);
		}

		private static bool NeedToRebuildMView(MaterializedViewDifference d, ActionState state)
		{
			// Evaluated before the short-circuiting chain so its partitioning warnings are
			// recorded even when another property already forces a rebuild.
			var needsToRebuildStorage = NeedToRebuildStorage(d, state);

			return d.QueryDifferent ||
				   d.ColumnAliasesDifferent ||
				   NeedToRebuildDueToRefreshDifference(d) ||
				   d.WithReducedPrecisionsDifferent ||
				   d.UpdatableDifferent ||
				   d.BuildModeDifferent ||
					(d.TrustedConstraintsDifferent && d.ObjectInSource.TrustedConstraints) ||
					(d.UnusableBeforeDifferent && d.ObjectInSource.UnusableBefore == null && d.ObjectInTarget.Database.DatabaseVersion >= ZalriLio.Oracle.Common.DatabaseVersion.TwelveC) ||
				   needsToRebuildStorage;
		}

		private static bool NeedToRebuildDueToRefreshDifference(MaterializedViewDifference d)
		{
			// Because && binds tighter than ||, each line is a separate pair. A change forces a
			// rebuild only toward on-commit mode, the fast method, an empty Next or StartWith, or
			// a refresh key other than primary key.
			return d.RefreshModeDifferent && d.ObjectInSource.RefreshMode == MaterializedViewRefreshMode.OnCommit ||
				   d.RefreshMethodDifferent && d.ObjectInSource.RefreshMethod == MaterializedViewRefreshMethod.Fast ||
				   d.NextDifferent && string.IsNullOrWhiteSpace(d.ObjectInSource.Next) ||
				   d.StartWithDifferent && string.IsNullOrWhiteSpace(d.ObjectInSource.StartWith) ||
				   d.RefreshKeyDifferent && (d.ObjectInSource.RefreshKey != MaterializedViewRefreshKey.PrimaryKey);
		}

		private static bool NeedToRebuildStorage(MaterializedViewDifference d, ActionState state)
		{
			// No storage check applies unless the storage as a whole compares as Different.
			if (d.Storage.ComparisonStatus != ComparisonStatus.Different)
				return false;

			var iotStorageDifference = d.Storage.IotStorageDifference;
			// For index-organized storage, changes to PctFree, PctUsed or the compression level
			// cannot be altered in place here, so they force a rebuild.
			if (iotStorageDifference?.IndexStorage != null)
				if (iotStorageDifference.IndexStorage.PctFreeDifferent || iotStorageDifference.IndexStorage.PctUsedDifferent || iotStorageDifference.IndexStorage.CompressionLevelDifferent)
					return true;
			if (NeedToRebuildDueToGeneralStorageDifferences(d))
				return true;

			if (d.Storage.StorageTypeDifferent || Table.TableActionGenerator.HasAnyDifferenceOtherThanAutomaticness(d.Storage.PartitionedHeapTableStorageDifference) || NeedToRebuildIndexOrganizedTablePartitionStorage(d.Storage.IotStorageDifference))
			{
				// System partitioning only gets a warning and no rebuild from this branch; the
				// general storage checks above can still have returned true.
				if (d.Storage.PartitionedHeapTableStorageDifference != null && d.Storage.PartitionedHeapTableStorageDifference.ObjectInSource.PartitioningType == PartitioningType.System)
				{
					state.Warnings.Add(WarningType.SystemPartitioningChange, d);
					return false;
				}
				state.Warnings.Add(WarningType.PartitioningChange, d);
				return true;
			}

			return false;
		}

		private static bool NeedToRebuildDueToGeneralStorageDifferences(MaterializedViewDifference d)
		{
			// The `as` binds tighter than `??`, so heap storage is preferred. Otherwise the IOT
			// index storage is used, and it yields null when it is not an
			// ISegmentStorageDifference.
			var storageDiff = d.Storage.HeapTableStorageDifference ?? d.Storage.IotStorageDifference?.IndexStorage as ISegmentStorageDifference;

			if (storageDiff == null)
				return false;

			if (NeedToRebuildSecurefileToBasicfile(storageDiff.LobPartitions))
				return true;

			if (storageDiff.FreelistGroupsDifferent || storageDiff.MinExtentsDifferent || storageDiff.MaxExtentsDifferent || storageDiff.NextExtentDifferent)
				return true;

			var sourceLobPartitions = storageDiff.ObjectInSource.LobPartitions;
			var targetLobPartitions = storageDiff.ObjectInTarget.LobPartitions;
			// For each VARRAY column still typed as a VARRAY in the target, a rebuild is needed
			// when the column has LOB partitions on one side but not the other. For example,
			// source column A has LOB partitions and target A has none. A target that lost the
			// datatype also forces a rebuild.
			foreach (var columnDiff in d.Columns)
			{
				var dtDiff = columnDiff.Datatype;
				if (dtDiff == null || !(dtDiff.ObjectInSource is Varray))
					continue;

				Datatype targetDataType = dtDiff.ObjectInTarget;
				if (targetDataType == null)
					return true;
				if (!(targetDataType is Varray))
					continue;

				if (sourceLobPartitions.ContainsKey(columnDiff.ObjectInSource.Name) == targetLobPartitions.ContainsKey(columnDiff.ObjectInTarget.Name))
					continue;

				return true;
			}
			return false;
		}

		private static bool NeedToRebuildIndexOrganizedTablePartitionStorage(IotStorageDifference diff)
		{
			if (diff == null)
				return false;
			// The IOT needs a rebuild when its storage type changes, or when an overflow segment
			// is added or removed while the partitioned index storage also differs.
			return diff.StorageTypeDifferent ||
				   ((diff.OverflowStorage.ComparisonStatus == ComparisonStatus.OnlyInSource || diff.OverflowStorage.ComparisonStatus == ComparisonStatus.OnlyInTarget) && (diff.IndexStorage is PartitionedIndexStorageDifference) &&
				   diff.IndexStorage.ComparisonStatus == ComparisonStatus.Different);
		}

		private static bool NeedToRebuildSecurefileToBasicfile(IEnumerable<LobPartitionDifference> lobDiffs)
		{
			// True only when the SecureFile setting differs, the source exists and the target
			// currently uses SecureFile, meaning the LOB moves from SecureFile to basic file.
			return lobDiffs.Any(lobDiff => lobDiff.SecureFileDifferent && lobDiff.ObjectInSource != null && lobDiff.ObjectInTarget is { SecureFile: true });
		}

		private static void Create(IndexConstraintDifference diff, ActionGroup actionGroup, ActionState state)
		{
			actionGroup.ActionsList.AddLast(new CreateIndexConstraintAction(diff, state.ScriptInfo));
		}

		private static void Drop(IndexConstraintDifference diff, ActionGroup actionGroup, ActionState state)
		{
			actionGroup.ActionsList.AddLast(new DropIndexConstraintAction(diff, state.ScriptInfo));
		}

		private static void AddConstraintActions<T>(IEnumerable<T> differences, Action<T, ActionGroup, ActionState> create, Action<T, ActionGroup, ActionState> drop, ActionGroup actionGroup, ActionState state) where T : IConstraintDifference
		{
			// A Different constraint is dropped before its replacement is created so that the two
			// do not coexist. Statuses other than the three listed add nothing.
			foreach (var diff in differences)
				switch (diff.ComparisonStatus)
				{
					case ComparisonStatus.OnlyInSource:
						create(diff, actionGroup, state);
						break;
					case ComparisonStatus.Different:
						drop(diff, actionGroup, state);
						create(diff, actionGroup, state);
						break;
					case ComparisonStatus.OnlyInTarget:
						drop(diff, actionGroup, state);
						break;
			}
		}
	}
}

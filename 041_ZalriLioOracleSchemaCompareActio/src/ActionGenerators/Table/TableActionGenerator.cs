/*
 * Turns table differences from a schema comparison into script actions and warnings.
 * FindSyncIssues flags source constraints and constraint-backed indexes whose mapped names already
 * exist in the target. PrepareActions decides which tables must be rebuilt rather than altered,
 * queues renamed dependency indexes, and records version, storage and feature warnings. AddActions
 * then emits rebuild, drop, create and alter groups. The shared ActionState carries
 * TablesToRebuild and IndexesToRebuild from preparation into action generation, so PrepareActions
 * must run before AddActions, and column, constraint, log group and clustering work is delegated
 * to child generators that share one column generator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.Common.Datatypes;
using ZalriLio.Oracle.SchemaCompare.Actions.Actions;
using ZalriLio.Oracle.SchemaCompare.Actions.Ordering;
using ZalriLio.Oracle.SchemaCompare.Actions.ScriptConfig;
using ZalriLio.Oracle.SchemaCompare.Actions.Scripters;
using ZalriLio.Oracle.SchemaCompare.Actions.Warnings;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;
using ZalriLio.Oracle.SchemaCompare.Scripters;
using ZalriLio.Oracle.Utils;
using ZalriLio.Shared.Utils;
using ZalriLio.Shared.Utils.Logging;
using Action = ZalriLio.Oracle.SchemaCompare.Actions.Actions.Action;
using StringUtils = ZalriLio.Oracle.Utils.StringUtils;
using ZalriLio.Oracle.Common;
using RegionCollection = ZalriLio.Oracle.SchemaCompare.Scripters.RegionCollection;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ActionGenerators.Table
{
	/// <summary>
	/// Owns the child generators used for table members and exposes two events, raised when a table
	/// or an index is scheduled for rebuild, so other code can attach work to the rebuild's action
	/// group.
	/// </summary>
	[ActionGenerator(typeof (TableDifference))]
	internal sealed class TableActionGenerator : DatabaseObjectActionGenerator<ITable, TableDifference>
	{
		private static readonly IMessageLogger s_Logger = LogManager.GetLogger("TableActionGenerator");

		/// <summary>
		/// One instance is shared by the index constraint, foreign key, log group and check
		/// constraint generators built in the constructor.
		/// </summary>
		private readonly ColumnActionGenerator m_ColumnActionGenerator;
		private readonly IndexConstraintActionGenerator m_IndexConstraintActionGenerator;
		private readonly ForeignKeyConstraintActionGenerator m_ForeignKeyConstraintActionGenerator;
		private readonly LogGroupActionGenerator m_LogGroupActionGenerator;
		private readonly CheckConstraintActionGenerator m_CheckConstraintActionGenerator;
		private readonly ClusteringActionGenerator m_ClusteringActionGenerator;

		/// <summary>
		/// Raised from AddRebuildTableActions with the Rebuild group and the list node of its
		/// RebuildTableAction.
		/// </summary>
		public event EventHandler<ObjectNotificationEventArgs<TableDifference>> TableRebuild;
		/// <summary>
		/// Raised from AddRebuildIndexActions for each queued index difference, and from
		/// CallIndexRebuildEvent.
		/// </summary>
		public event EventHandler<ObjectNotificationEventArgs<IndexDifference>> IndexRebuild;

		public TableActionGenerator()
			: base(TableScripter.ScriptObject, false)
		{
			m_ColumnActionGenerator = new ColumnActionGenerator();
			// The index constraint generator receives this instance, and the foreign key generator
			// receives the index constraint generator, so these fields must be assigned in this
			// order.
			m_IndexConstraintActionGenerator = new IndexConstraintActionGenerator(m_ColumnActionGenerator, this);
			m_ForeignKeyConstraintActionGenerator = new ForeignKeyConstraintActionGenerator(m_ColumnActionGenerator, m_IndexConstraintActionGenerator);
			m_LogGroupActionGenerator = new LogGroupActionGenerator(m_ColumnActionGenerator);
			m_CheckConstraintActionGenerator = new CheckConstraintActionGenerator(m_ColumnActionGenerator);
			m_ClusteringActionGenerator = new ClusteringActionGenerator();
		}

		/// <summary>
		/// Raises IndexRebuild with only the difference and state, without a group or action node,
		/// unlike AddRebuildIndexActions.
		/// </summary>
		internal void CallIndexRebuildEvent(IndexDifference diff, ActionState state)
		{
			CallEventHandler(IndexRebuild, diff, state);
		}

		/// <summary>
		/// Adds an issue for each constraint or index that would be created under a name the target
		/// already uses. Source names are qualified with the schema they map to through
		/// ObjectMapper, so a constraint moved to another schema is checked against that schema.
		/// </summary>
		protected override void FindSyncIssues(IEnumerable<TableDifference> differences, ScriptConfig.FindSyncIssuesState state)
		{
			// Keys are built from the target side's tables: every check, foreign key and index
			// constraint, qualified by its parent's schema. Dictionary.Add throws if two of them
			// produce the same qualified name.
			var srcConstraintByFullyQualifiedName = new Dictionary<string, IConstraint>();
			foreach (ITable table in state.Comparison.Target.Tables)
			{
				foreach (ICheckConstraint constraint in ((IHasConstraints)table).CheckConstraints)
					srcConstraintByFullyQualifiedName.Add(StringUtils.BuildFullyQualifiedName(((ISchemaObject)constraint.Parent).Schema, constraint.Name), constraint);
				foreach (IForeignKeyConstraint constraint in ((IHasConstraints)table).ForeignKeyConstraints)
					srcConstraintByFullyQualifiedName.Add(StringUtils.BuildFullyQualifiedName(((ISchemaObject)constraint.Parent).Schema, constraint.Name), constraint);
				foreach (IIndexConstraint constraint in ((IHasConstraints)table).IndexConstraints)
					srcConstraintByFullyQualifiedName.Add(StringUtils.BuildFullyQualifiedName(((ISchemaObject)constraint.Parent).Schema, constraint.Name), constraint);
			}

			// Target indexes keyed by FullyQualifiedName; null entries are dropped first, and
			// ToDictionary throws if two share a name.
			Dictionary<string, IIndex> indices = state.Comparison.Target.Indexes.Where(index => index != null).ToDictionary(index => index.FullyQualifiedName);

			foreach (ITable table in state.Comparison.Target.Tables)
			{
				// Adds indexes reachable only through target index constraints, skipping names
				// already present so the dictionary never receives a duplicate key.
				foreach (IIndexConstraint indexConstraint in table.IndexConstraints.Where(indexConstraint => indexConstraint.Index != null && !indices.ContainsKey(indexConstraint.Index.FullyQualifiedName)))
					indices.Add(indexConstraint.Index.FullyQualifiedName, indexConstraint.Index);
			}

			foreach (TableDifference diff in differences)
			{
				m_ColumnActionGenerator.FindSyncIssues(diff.Columns, state);

				foreach (CheckConstraintDifference constraintDiff in diff.CheckConstraints)
				{
					// Only constraints that will be created, either new in the source or renamed,
					// can collide with an existing target name.
					if (constraintDiff.ComparisonStatus == ComparisonStatus.OnlyInSource || (constraintDiff.ComparisonStatus == ComparisonStatus.Different && constraintDiff.NameDifferent))
					{
						// Qualifies the source constraint's name with the target schema its source
						// schema maps to, matching how the keys above were built.
						string fullyQualifiedName = StringUtils.BuildFullyQualifiedName(state.ObjectMapper.GetMappedSchema(((ISchemaObject)constraintDiff.ObjectInSource.Parent).Schema), constraintDiff.ObjectInSource.Name);
						if (srcConstraintByFullyQualifiedName.ContainsKey(fullyQualifiedName))
							state.Issues.AddDifferenceIssue(new ConstraintNameAlreadyInTargetIssue(fullyQualifiedName, constraintDiff));
					}
				}
				foreach (ForeignKeyConstraintDifference constraintDiff in diff.ForeignKeyConstraints)
				{
					// Same mapped-name collision check, applied to foreign keys.
					if (constraintDiff.ComparisonStatus == ComparisonStatus.OnlyInSource || (constraintDiff.ComparisonStatus == ComparisonStatus.Different && constraintDiff.NameDifferent))
					{
						string fullyQualifiedName = StringUtils.BuildFullyQualifiedName(state.ObjectMapper.GetMappedSchema(((ISchemaObject)constraintDiff.ObjectInSource.Parent).Schema), constraintDiff.ObjectInSource.Name);
						if (srcConstraintByFullyQualifiedName.ContainsKey(fullyQualifiedName))
							state.Issues.AddDifferenceIssue(new ConstraintNameAlreadyInTargetIssue(fullyQualifiedName, constraintDiff));
					}
				}
				foreach (IndexConstraintDifference constraintDiff in diff.IndexConstraints)
				{
					// Same mapped-name collision check, applied to index constraints.
					if (constraintDiff.ComparisonStatus == ComparisonStatus.OnlyInSource || (constraintDiff.ComparisonStatus == ComparisonStatus.Different && constraintDiff.NameDifferent))
					{
						string fullyQualifiedName = StringUtils.BuildFullyQualifiedName(state.ObjectMapper.GetMappedSchema(((ISchemaObject)constraintDiff.ObjectInSource.Parent).Schema), constraintDiff.ObjectInSource.Name);
						if (srcConstraintByFullyQualifiedName.ContainsKey(fullyQualifiedName))
							state.Issues.AddDifferenceIssue(new ConstraintNameAlreadyInTargetIssue(fullyQualifiedName, constraintDiff));
					}
				}

				// For Index Constraints, checks if an existing index on target has a duplicate index name
				foreach (IndexConstraintDifference constraintDiff in diff.IndexConstraints)
				{
					// IsNameDifferent alone is enough here, so a differing name counts whatever
					// the constraint's status, unlike the checks above that also require Different
					// status.
					if (constraintDiff.ComparisonStatus == ComparisonStatus.OnlyInSource || constraintDiff.IsNameDifferent)
					{
						// A constraint without a backing index has no index name that could clash.
						if (constraintDiff.ObjectInSource.Index != null)
						{
							// GetMappedFQN gives the name the index will carry in the target,
							// which is looked up among the target index names gathered above.
							string fullyQualifiedName = state.ObjectMapper.GetMappedFQN(constraintDiff.ObjectInSource.Index);
							if (indices.ContainsKey(fullyQualifiedName))
								state.Issues.AddDifferenceIssue(new IndexNameAlreadyInTargetIssue(fullyQualifiedName, constraintDiff));
						}
					}
				}
			}
		}

		/// <summary>
		/// Runs over all table differences before actions are added: sets index flags, fills
		/// state.TablesToRebuild and state.IndexesToRebuild, and records warnings, then passes the
		/// same differences to the base class.
		/// </summary>
		protected override void PrepareActions(IEnumerable<TableDifference> differences, ActionState state)
		{
			var diffs = differences;
			// Materialized so this loop and the base call enumerate the same items without running
			// a deferred query twice.
			var tableDifferences = diffs as ICollection<TableDifference> ?? diffs.ToList();
			foreach (TableDifference diff in tableDifferences)
			{
				if (diff.IndexConstraints?.Count > 0)
				{
					foreach (var index in diff.IndexConstraints)
					{
						if (index.Index != null)
						{
							// BecomeReplaced is set to match DependencyIndexNameDifferent, so
							// false is written too and overwrites any earlier value.
							index.Index.BecomeReplaced = index.DependencyIndexNameDifferent;
						}
					}
				}
				// The last check in NeedToRebuildTable looks for this difference among the
				// TablesToRebuild values, so entries already present when it is called can force a
				// rebuild.
				if (NeedToRebuildTable(diff, state))
				{
					// The target reference is the key FilterTablesThatNeedRebuilding later looks
					// up; references to the table are then removed through the foreign key
					// generator.
					var targetTable = Utils.GetTargetObjectReference(diff, state.ScriptInfo);
					state.TablesToRebuild.Add(targetTable, diff);
					m_ForeignKeyConstraintActionGenerator.RemoveReferencesToTable(diff, state);
				}
				foreach (var constraint in diff.IndexConstraints)
				{
					// Only constraints whose backing index changed name, and only when the
					// comparison has index differences, look up the index pair.
					if (constraint.DependencyIndexNameDifferent && constraint.Comparison.Indexes.Count > 0)
					{
						try
						{
							// The first search accepts only index differences marked Include,
							// matched by the dependency index name recorded on each side of the
							// constraint.
							var sourceIndex = constraint.Comparison.Indexes?.FirstOrDefault(x => x.ObjectInSource?.Name == constraint.ObjectInSource?.DependencyIndexName && x.Include)?.ObjectInSource;
							var targetIndex = constraint.Comparison.Indexes?.FirstOrDefault(x => x.ObjectInTarget?.Name == constraint.ObjectInTarget?.DependencyIndexName && x.Include)?.ObjectInTarget;
							// If neither included search finds a match the constraint is left
							// alone; otherwise a missing side is searched again without the
							// Include filter.
							if (sourceIndex != null || targetIndex != null)
							{
								if (sourceIndex == null)
								{
									sourceIndex = constraint.Comparison.Indexes?.FirstOrDefault(x => x.ObjectInSource?.Name == constraint.ObjectInSource?.DependencyIndexName)?.ObjectInSource;
								}
								if (targetIndex == null)
								{
									targetIndex = constraint.Comparison.Indexes?.FirstOrDefault(x => x.ObjectInTarget?.Name == constraint.ObjectInTarget?.DependencyIndexName)?.ObjectInTarget;
								}
								// With both indexes known, a renamed IndexDifference is queued
								// under the target table and later becomes a ModifyIndexAction.
								// Example: source dependency index IX_A and target IX_B both found
								// gives one queued difference with NameDifferent set.
								if (sourceIndex != null && targetIndex != null)
								{
									var targetTable = Utils.GetTargetObjectReference(diff, state.ScriptInfo);
									var add = new IndexDifference(diff.Comparison, sourceIndex, targetIndex) { NameDifferent = true };
									state.IndexesToRebuild.Add(targetTable, add);
								}
								else if (sourceIndex == null && targetIndex != null && constraint.Index != null)
								{
									// Only the target index exists, so the constraint's index is
									// flagged for removal instead of being queued.
									constraint.Index.BecomeRemoved = true;
								}
							}
						}
						catch (Exception e)
						{
							// If it fails then continue to update the index based on IndexNameDifferent.
							s_Logger.Trace("Adding Dependency to Index with IndexNameDifferent: ", e);
						}
					}
				}

				if (diff.ComparisonStatus == ComparisonStatus.Different)
				{
					// This looks for an identity column added to an existing nullable column,
					// which has to become NOT NULL. Columns absent from the target do not match.
					ColumnDifference identityColumn = diff.Columns.FirstOrDefault(c => c.IdentitySequence.ComparisonStatus == ComparisonStatus.OnlyInSource && c.ObjectInTarget?.Nullable == true);
					// A column is found only when ObjectInTarget is non-null, so the target column
					// is the one reported.
					if (identityColumn != null)
						state.Warnings.Add(WarningType.AddNotNullIdentityColumn, diff, (IColumn)identityColumn.ObjectInTarget ?? identityColumn.ObjectInSource);
				}

				if (diff.ComparisonStatus == ComparisonStatus.Different)
				{
					// Any ref constraint that is not Equal, whether added, dropped or changed,
					// gives one warning for the table.
					if (diff.RefConstraints.Any(d => !(d.ComparisonStatus == ComparisonStatus.Equal)))
						state.Warnings.Add(WarningType.RefConstraintChange, diff);
				}
				// potential issue of missing table spaces
				AddWarningAboutRequiredReferencedSchema(diff, state, diff.ForeignKeyConstraints);
				// Tablespace warnings apply only with the storage tablespace option, to tables not
				// only in the target, and never to temporary source tables.
				if (state.Options.HasStorageOption(Option.IncludeStorageTablespace) && diff.ComparisonStatus != ComparisonStatus.OnlyInTarget &&
					!(diff.ObjectInSource?.Temporary == true))
				{
					var tablespaces = new List<string>();
					// A new table or a changed storage type means the whole source storage is
					// scanned; otherwise only parts whose tablespace differs are collected.
					if (diff.Storage.StorageTypeDifferent || diff.ComparisonStatus == ComparisonStatus.OnlyInSource)
						AddStorageWarnings(diff.ObjectInSource.Storage, tablespaces, diff, state);
					else if (diff.ComparisonStatus == ComparisonStatus.Different)
						AddStorageWarnings(diff.Storage, tablespaces, diff, state);
					if (tablespaces.Count > 0)
					{
						// Distinct gives one warning per tablespace even when several segments use
						// it.
						foreach (var t in tablespaces.Distinct())
						{
							state.Warnings.Add(WarningType.NonstandardTablespace, diff, t);
						}
					}
				}
				if (state.Options.HasStorageOption(Option.IncludeStoragePartitioning) &&
					diff.ComparisonStatus != ComparisonStatus.OnlyInTarget &&
					diff.ObjectInSource != null)
				{
					bool warn = false;
					// Null when the source table is not partitioned, which skips the version check
					// below.
					var partStorage = ((ITableStoredObject)diff.ObjectInSource).Storage as IPartitionedStorage;
					// Before ElevenG only Range, List or Hash partitioning pass, with
					// subpartitioning allowed only as Range-List or Range-Hash. Example: List
					// partitions with Hash subpartitions warn, while Range partitions with Hash
					// subpartitions do not.
					if (partStorage != null && state.TargetVersion < DatabaseVersion.ElevenG)
					{
						if (!(partStorage.PartitioningType == PartitioningType.Range ||
							partStorage.PartitioningType == PartitioningType.List ||
							partStorage.PartitioningType == PartitioningType.Hash) ||
							(partStorage.PartitioningType != PartitioningType.Range && partStorage.SubpartitioningType != PartitioningType.None) ||
							(partStorage.PartitioningType == PartitioningType.Range && partStorage.SubpartitioningType != PartitioningType.None && partStorage.SubpartitioningType != PartitioningType.List && partStorage.SubpartitioningType != PartitioningType.Hash))
						{
							warn = true;
						}
					}
					if (((ITableStoredObject)diff.ObjectInSource).TableOrganization == TableOrganization.Index)
					{
						// The cast relies on index-organized tables carrying IIOTStorage; the
						// partitioning checked here is that of the index segment.
						partStorage = ((IIOTStorage)((ITableStoredObject)diff.ObjectInSource).Storage).IndexStorage as IPartitionedStorage;
						// List partitioning of an index-organized table warns on NineI and earlier
						// targets.
						if (partStorage != null && state.TargetVersion <= DatabaseVersion.NineI)
						{
							if (partStorage.PartitioningType == PartitioningType.List)
							{
								warn = true;
							}
						}
					}
					// Both checks share one flag, so at most one partitioning warning is added per
					// table.
					if (warn)
						state.Warnings.Add(WarningType.PartitioningTypeUnsupported, diff);
				}
				if (state.TargetVersion < DatabaseVersion.ElevenG)
				{
					if (diff.ObjectInSource != null)
					{
						if (diff.ObjectInSource.Readonly)
						{
							// A read-only source table warns on targets before ElevenG.
							state.Warnings.Add(WarningType.ReadonlyTableUnsupported, diff);
						}
					}
				}
				if (state.TargetVersion <= DatabaseVersion.NineI)
				{
					foreach (var item in diff.SupplementalLogGroups)
					{
						// On NineI and earlier only log groups of type All pass; each other source
						// log group adds its own warning.
						if (item.ObjectInSource != null && item.ObjectInSource.LogGroupType != LogGroupType.All)
							state.Warnings.Add(WarningType.LogGroupTypeUnsupported, diff, item.ObjectInSource);
					}
				}
				m_ColumnActionGenerator.AddUpgradeDowngradeWarnings(diff.Columns, state);
				// These helpers run for every difference whatever its status, and handle a missing
				// source object themselves.
				AddEditionWarnings(state, diff);
				AddEncryptionWarnings(state, diff);
				AddInMemoryColumnWarnings(state, diff);
				AddIlmWarnings(state, diff);
			}
			// The base class receives the materialized collection enumerated above.
			base.PrepareActions(tableDifferences, state);
		}

		/// <summary>
		/// One warning per table when any source ILM policy has a Storage action; target-only
		/// tables have no source and are skipped.
		/// </summary>
		private static void AddIlmWarnings(ActionState state, TableDifference diff)
		{
			if(diff.ObjectInSource != null)
			{
				if (diff.ObjectInSource.IlmPolicies.Any(ShouldWarnAboutIlm))
				{
					state.Warnings.Add(WarningType.IlmReadFromBuggyDictionaryView, diff);
				}
			}
		}

		private static bool ShouldWarnAboutIlm(IIlmPolicy ilmPolicy)
		{
			return ilmPolicy.ActionType == IlmPolicyActionType.Storage;
		}

		private static void AddInMemoryColumnWarnings(ActionState state, TableDifference diff)
		{
			if (ShouldWarnAboutInMemoryColumns(diff))
			{
				state.Warnings.Add(WarningType.InMemoryColumns, diff);
			}
		}

		/// <summary>
		/// Target-only tables give false; otherwise the source table's InMemoryWarning flag
		/// decides.
		/// </summary>
		private static bool ShouldWarnAboutInMemoryColumns(TableDifference diff)
		{
			if (diff.ComparisonStatus == ComparisonStatus.OnlyInTarget)
			{
				return false;
			}

			var table = diff.ObjectInSource;
			return table != null && table.InMemoryWarning;
		}

		private static void AddEncryptionWarnings(ActionState state, TableDifference diff)
		{
			if (ShouldWarnAboutEncryption(diff))
			{
				state.Warnings.Add(WarningType.EncryptedData, diff);
			}
		}

		/// <summary>
		/// Encryption on either side of any column is enough, so a column encrypted only in the
		/// target also warns.
		/// </summary>
		private static bool ShouldWarnAboutEncryption(TableDifference diff)
		{
			return diff.Columns.Any(x => x.ObjectInSource?.Encrypt == true || x.ObjectInTarget?.Encrypt == true);
		}

		/// <summary>
		/// Warns once for each edition named by source columns that no target column names.
		/// Example: source columns naming E1 and E2 and target columns naming only E2 give one
		/// EditionMayNotExist warning, for E1.
		/// </summary>
		private static void AddEditionWarnings(ActionState state, TableDifference diff)
		{
			var sourceColumns = diff.Columns.Where(x => x.ObjectInSource != null).Select(x=>x.ObjectInSource).ToList();
			var targetColumns = diff.Columns.Where(x => x.ObjectInTarget != null).Select(x => x.ObjectInTarget).ToList();

			var sourceEditions = GetEditions(sourceColumns);
			var targetEditions = GetEditions(targetColumns);

			var missingEditions = sourceEditions.Where(x => !targetEditions.Contains(x)).Distinct();

			foreach (var missingEdition in missingEditions)
			{
				state.Warnings.Add(WarningType.EditionMayNotExist, diff, missingEdition);
			}
		}

		private static IEnumerable<string> GetEditions(List<IColumn> columns)
		{
			// Collects the EvaluateUsing, UnusableBeginningWith and UnusableBefore values; Union
			// removes repeats and null or blank values are dropped.
			var allEditions = columns.Select(x => x.EvaluateUsing).Union(columns.Select(x => x.UnusableBeginningWith)).Union(columns.Select(x => x.UnusableBefore));
			return allEditions.Where(x => !string.IsNullOrWhiteSpace(x));
		}

		/// <summary>
		/// Walks a whole source storage tree, used for new tables and changed storage types. Heap,
		/// index-organized and partitioned heap storage add their tablespaces and version warnings;
		/// any other storage type adds nothing.
		/// </summary>
		private static void AddStorageWarnings(IDatabaseObjectStorage storage, ICollection<string> tablespaces, ISchemaObjectDifference diff, ActionState state)
		{
			if (storage is IHeapTableStorage heapStorage)
			{
				DatabaseObjectActionGenerator<ITable, TableDifference>.AddStorageWarnings((ISegmentStorage)heapStorage, tablespaces, diff, state);
				// Advanced row-store compression warns on targets before TwelveC.
				if (state.TargetVersion < DatabaseVersion.TwelveC && heapStorage.CompressionLevel == CompressionLevel.RowStoreAdvanced)
				{
					state.Warnings.Add(WarningType.TableCompressionUnsupported, diff);
				}
			}
			else if (storage is IIOTStorage iotStorage)
			{
				// Index-organized storage is checked with the index generator's rules, plus the
				// overflow segment when one exists.
				IndexActionGenerator.AddStorageWarnings(iotStorage.IndexStorage, tablespaces, diff, state);
				if (iotStorage.OverflowStorage != null)
					DatabaseObjectActionGenerator<ITable, TableDifference>.AddStorageWarnings(iotStorage.OverflowStorage, tablespaces, diff, state);
			}
			else if (storage is IPartitionedHeapTableStorage partStorage)
			{
				DatabaseObjectActionGenerator<ITable, TableDifference>.AddStorageWarnings((ISegmentStorage)partStorage, tablespaces, diff, state);
				// Each partition, subpartition and LOB subpartition contributes its tablespace,
				// and Warnings.Add is called for every occurrence of compression or SecureFile
				// settings unsupported on older targets.
				foreach (var p in partStorage.Partitions)
				{
					DatabaseObjectActionGenerator<ITable, TableDifference>.AddStorageWarnings((ISegmentStorage)p, tablespaces, diff, state);
					if (state.TargetVersion < DatabaseVersion.TwelveC && p.CompressionLevel == CompressionLevel.RowStoreAdvanced)
					{
						state.Warnings.Add(WarningType.TableCompressionUnsupported, diff);
					}
					foreach (var s in p.Subpartitions)
					{
						FindNonstandardTablespaces(s.Tablespace, tablespaces);
						if (state.TargetVersion < DatabaseVersion.TwelveC && s.CompressionLevel == CompressionLevel.RowStoreAdvanced)
						{
							state.Warnings.Add(WarningType.TableCompressionUnsupported, diff);
						}
						foreach (var l in s.LobSubpartitions)
						{
							FindNonstandardTablespaces(l.Tablespace, tablespaces);
							if (state.TargetVersion < DatabaseVersion.ElevenG && l.SecureFile)
								state.Warnings.Add(WarningType.SecurefileLobUnsupported, diff);
						}
					}
				}
				// Subpartition template tablespaces are collected as well, without any compression
				// check.
				foreach (var s in partStorage.SubpartitionTemplate)
				{
					FindNonstandardTablespaces(s.Tablespace, tablespaces);
				}
			}
		}

		/// <summary>
		/// Difference-based walk: uses the heap, index-organized or partitioned heap difference,
		/// whichever is set first in that order, and collects only tablespaces that differ from the
		/// target.
		/// </summary>
		private static void AddStorageWarnings(DatabaseObjectStorageDifference storageDiff, ICollection<string> tablespaces, ISchemaObjectDifference diff, ActionState state)
		{
			if (storageDiff.HeapTableStorageDifference != null)
				AddStorageWarnings((ISegmentStorageDifference)storageDiff.HeapTableStorageDifference, tablespaces, diff, state);
			else if (storageDiff.IotStorageDifference != null)
				AddStorageWarnings(storageDiff.IotStorageDifference, tablespaces, diff, state);
			else if (storageDiff.PartitionedHeapTableStorageDifference != null)
			{
				AddStorageWarnings((ISegmentStorageDifference)storageDiff.PartitionedHeapTableStorageDifference, tablespaces, diff, state);
				foreach (HeapTablePartitionDifference partDiff in storageDiff.PartitionedHeapTableStorageDifference.Partitions)
				{
					AddStorageWarnings((ISegmentStorageDifference)partDiff, tablespaces, diff, state);
					foreach (HeapTableSubpartitionDifference subpartDiff in partDiff.Subpartitions)
					{
						// Subpartitions absent from the source are skipped, since they bring no
						// tablespace into the script.
						if (subpartDiff.ObjectInSource != null)
						{
							if (subpartDiff.TablespaceDifferent)
								FindNonstandardTablespaces(subpartDiff.ObjectInSource.Tablespace, tablespaces);
							foreach (LobSubpartitionDifference lobDiff in subpartDiff.LobSubpartitions)
							{
								if (lobDiff.ObjectInSource != null)
								{
									if (lobDiff.TablespaceDifferent)
										FindNonstandardTablespaces(lobDiff.ObjectInSource.Tablespace, tablespaces);
									// SecureFile LOB subpartitions in the source warn before
									// ElevenG even when their tablespace is unchanged.
									if (state.TargetVersion < DatabaseVersion.ElevenG && lobDiff.ObjectInSource.SecureFile)
										state.Warnings.Add(WarningType.SecurefileLobUnsupported, diff);
								}
							}
						}
					}
				}
				foreach (SubpartitionDifference subpartTemplate in storageDiff.PartitionedHeapTableStorageDifference.SubpartitionTemplate)
				{
					if (subpartTemplate.ObjectInSource != null && subpartTemplate.TablespaceDifferent)
						FindNonstandardTablespaces(subpartTemplate.ObjectInSource.Tablespace, tablespaces);
				}
			}
		}

		/// <summary>
		/// A changed storage type checks the full source index storage; otherwise the index
		/// segment, its partitions and subpartitions are checked by difference, and the overflow
		/// segment only when it is not Equal.
		/// </summary>
		private static void AddStorageWarnings(IotStorageDifference storageDiff, ICollection<string> tablespaces, ISchemaObjectDifference diff, ActionState state)
		{
			if (storageDiff.StorageTypeDifferent)
				IndexActionGenerator.AddStorageWarnings(storageDiff.ObjectInSource.IndexStorage, tablespaces, diff, state);
			else
			{
				AddStorageWarnings((ISegmentStorageDifference)storageDiff.IndexStorage, tablespaces, diff, state);
				if (storageDiff.IndexStorage is PartitionedIndexStorageDifference indexStorageDiff)
				{
					foreach (IndexPartitionDifference partDiff in indexStorageDiff.Partitions)
					{
						AddStorageWarnings((ISegmentStorageDifference)partDiff, tablespaces, diff, state);

						foreach (IndexSubpartitionDifference subpartDiff in partDiff.Subpartitions)
						{
							if (subpartDiff.ObjectInSource != null && subpartDiff.TablespaceDifferent)
								FindNonstandardTablespaces(subpartDiff.ObjectInSource.Tablespace, tablespaces);
						}
					}
				}
				// This path expects OverflowStorage to be non-null.
				if (storageDiff.OverflowStorage.ComparisonStatus != ComparisonStatus.Equal)
					AddStorageWarnings((ISegmentStorageDifference)storageDiff.OverflowStorage, tablespaces, diff, state);
			}
		}

		/// <summary>
		/// Checks the segment's own tablespace, then each of its LOB partition differences.
		/// </summary>
		private static void AddStorageWarnings(ISegmentStorageDifference storageDiff, ICollection<string> tablespaces, ISchemaObjectDifference diff, ActionState state)
		{
			FindNonstandardTablespaces(storageDiff, tablespaces);
			foreach (LobPartitionDifference lobDiff in storageDiff.LobPartitions)
				AddStorageWarnings(lobDiff, tablespaces, diff, state);
		}

		private static void AddStorageWarnings(LobPartitionDifference storageDiff, ICollection<string> tablespaces, ISchemaObjectDifference diff, ActionState state)
		{
			FindNonstandardTablespaces(storageDiff, tablespaces);
			// Source SecureFile LOBs warn before ElevenG whether or not their tablespace differs.
			if (state.TargetVersion < DatabaseVersion.ElevenG && storageDiff.ObjectInSource != null && (storageDiff.ObjectInSource).SecureFile)
				state.Warnings.Add(WarningType.SecurefileLobUnsupported, diff);
		}

		/// <summary>
		/// Only a differing tablespace on an object present in the source is passed to the
		/// base-class collector.
		/// </summary>
		private static void FindNonstandardTablespaces(IStorageDifference diff, ICollection<string> tablespaces)
		{
			if (diff.TablespaceDifferent && diff.ObjectInSource != null)
			{
				DatabaseObjectActionGenerator<ITable, TableDifference>.FindNonstandardTablespaces(diff.ObjectInSource, tablespaces);
			}
		}

		/// <summary>
		/// Emits rebuild and ordinary actions, queued index renames, function-based index rebuilds
		/// and system-name requests. The base call receives a lazy filter, so rebuild groups are
		/// created while the base class enumerates it.
		/// </summary>
		protected override void AddActions(IEnumerable<TableDifference> differences, ActionState state)
		{
			base.AddActions(FilterTablesThatNeedRebuilding(differences, state), state);

			// AddRebuildIndexActions walks every entry in IndexesToRebuild, so all queued renames
			// are emitted at the first table owning any of them, and the flag stops repeats for
			// later tables.
			bool indexesRebuilt = false;
			foreach (TableDifference diff in differences)
			{
				ObjectReference targetTable = Utils.GetTargetObjectReference(diff, state.ScriptInfo);

				if (state.IndexesToRebuild.ContainsKey(targetTable))
				{
					if (!indexesRebuilt)
						AddRebuildIndexActions(diff, state);
					indexesRebuilt = true;
				}
				else if (diff.ComparisonStatus == ComparisonStatus.Different && diff.Comparison.Indexes != null)
				{
					// Filter to unmodified columns
					var sameColumns = diff.Columns
					                      .Where(c => c.ComparisonStatus == ComparisonStatus.Different);
					// Find function-based indexes on this table
					foreach (var index in diff.Comparison.Indexes.Where(i =>
						(i.ComparisonStatus == ComparisonStatus.Different || i.ComparisonStatus == ComparisonStatus.Equal)
						 && i.ObjectInSource.IndexType == RelationalIndexType.Function && !i.IndexTypeDifferent
						 && i.ObjectInSource.Parent == diff.ObjectInSource))
					{
						// For each function-based index difference on this table whose index type
						// is unchanged, the target index is checked against the columns whose
						// status is Different.
						var indexInTarget = index.ObjectInTarget;
						foreach (var column in sameColumns)
						{
							string columnName = column.ObjectInSource.FullyQualifiedName;
							// A match needs a target index column entry whose Column equals the
							// column's fully qualified source name and whose Name equals the
							// target table's name, compared case-insensitively in the current
							// culture.
							if (indexInTarget.Columns.Any(
								x => IsEqual(x.Item1.Column, columnName) &&
									 IsEqual(x.Item1.Name, indexInTarget.Parent.Name)))
							{
								AddRebuildFunctionIndexActions(state, index);
								// Stops at the first matching column so each index gets one drop
								// and one create.
								break;
							}
						}
					}
				}
			}

			m_ForeignKeyConstraintActionGenerator.AddMissingActions(state);
			// Every ConstraintNameAlreadyInTarget issue not resolved as Skip registers its
			// qualified name through AddConstraintThatNeedSystemName.
			foreach (Issue issue in state.ScriptInfo.Issues)
			{
				if (issue.IssueType == IssueType.ConstraintNameAlreadyInTarget)
				{
					string constraintName = ((ConstraintNameAlreadyInTargetIssue)issue).FullyQualifiedName;
					if (issue.ResolutionType != ResolutionType.Skip)
						state.ScriptInfo.AddConstraintThatNeedSystemName(constraintName);
				}
			}
		}

		/// <summary>
		/// Throws if a is null; a null b gives false.
		/// </summary>
		private static bool IsEqual(string a, string b)
		{
			return a.Equals(b, StringComparison.CurrentCultureIgnoreCase);
		}

		/// <summary>
		/// Rebuilds a function-based index with a Drop group and a Create group for the same index
		/// difference, each action placed first in its group.
		/// </summary>
		private static void AddRebuildFunctionIndexActions(ActionState state, IndexDifference indexDifference)
		{
			ActionGroup dropGroup = state.AddActionGroup(indexDifference, ActionGroupType.Drop);
			dropGroup.ActionsList.AddFirst(new DropObjectAction<IIndex>(indexDifference, state.ScriptInfo));

			ActionGroup createGroup = state.AddActionGroup(indexDifference, ActionGroupType.Create);
			createGroup.ActionsList.AddFirst(new CreateIndexAction(indexDifference, state.ScriptInfo));
		}

		/// <summary>
		/// For each dropped table, adds the DropTableAction and a DropTable warning, prepends an
		/// enabling step when the target table is read-only or lock-disabled, and lists the table's
		/// indexes as Drop operations of its group.
		/// </summary>
		protected override void AddDropActions(IEnumerable<TableDifference> differences, ActionState state)
		{
			foreach (TableDifference diff in differences)
			{
				ActionGroup actionGroup = state.AddAction(diff, new DropTableAction(diff, state.ScriptInfo));
				state.Warnings.Add(WarningType.DropTable, diff);
				if (ModificationsDisabled(diff.ObjectInTarget))
				{
					actionGroup.ActionsList.AddFirst(EnableTableChanges(diff, state.ScriptInfo));
				}
				// Both target indexes whose parent is this table and indexes backing its index
				// constraints are listed.
				foreach (IIndex index in state.Comparison.Target.Indexes)
				{
					if (index.Parent == diff.ObjectInTarget)
						actionGroup.Operations.Add(new KeyValuePair<ObjectReference, ActionGroupType>(new ObjectReference(index), ActionGroupType.Drop));
				}
				foreach (IIndexConstraint constraint in diff.ObjectInTarget.IndexConstraints)
				{
					if (constraint.Index != null)
						actionGroup.Operations.Add(new KeyValuePair<ObjectReference, ActionGroupType>(new ObjectReference(constraint.Index), ActionGroupType.Drop));
				}
				state.ObjectProcessed();
			}
		}

		/// <summary>
		/// Lists each source index constraint's backing index as a Create operation of the table's
		/// group.
		/// </summary>
		protected override void AddCreateChildActions(TableDifference diff, ActionGroup actionGroup, ActionState state)
		{
			foreach (IIndexConstraint constraint in diff.ObjectInSource.IndexConstraints)
			{
				if (constraint.Index != null)
					actionGroup.Operations.Add(new KeyValuePair<ObjectReference, ActionGroupType>(new ObjectReference(constraint.Index), ActionGroupType.Create));
			}
		}

		/// <summary>
		/// Adds a DefaultOptionAssumed warning for the first column whose source IdentityFail flag
		/// is set, naming it as schema.table(column), for example HR.EMP(ID), then returns the
		/// CreateTableAction. Each column difference is expected to have a source object here.
		/// </summary>
		protected override Action Create(TableDifference d, ActionState state)
		{
			IColumn doggyColumn = d.Columns.FirstOrDefault(x => x.ObjectInSource.IdentityFail)?.ObjectInSource;
			if (doggyColumn != null)
			{
				state.ScriptInfo.Warnings.Add(WarningType.DefaultOptionAssumed, d, "{ ALWAYS/BY DEFAULT } option", d.ObjectInSource.Schema + "." + d.ObjectInSource.Name + "(" + doggyColumn.Name + ")",
											  "insufficient privileges");
			}
			return new CreateTableAction(d, state.ScriptInfo);
		}

		/// <summary>
		/// Iterator: tables found in TablesToRebuild get rebuild actions as a side effect of
		/// enumeration and are withheld; all others are yielded.
		/// </summary>
		private IEnumerable<TableDifference> FilterTablesThatNeedRebuilding(IEnumerable<TableDifference> differences, ActionState state)
		{
			foreach (TableDifference diff in differences)
			{
				ObjectReference targetTable = Utils.GetTargetObjectReference(diff, state.ScriptInfo);
				if (state.TablesToRebuild.ContainsKey(targetTable))
					AddRebuildTableActions(diff, state);
				else
					yield return diff;
			}
		}

		/// <summary>
		/// Returns true when a change needs the table rebuilt. Checks run in order and the first
		/// match decides, so the partitioning branch can return false before the TablesToRebuild
		/// check is reached.
		/// </summary>
		private static bool NeedToRebuildTable(TableDifference t, ActionState state)
		{
			// can't rebuild what doesn't exist (represents bug)
			if (t.ComparisonStatus != ComparisonStatus.Different)
				return false;

			// if we're keeping other tables in sync, then just write repeat
			// statements for all the rows to maintain the order.
			if (state.Options[ZalriLio.Oracle.SchemaCompare.ObjectModel.Option.ForceColumnOrder]
				&& t.ColumnOrderDifferent)
				return true;

			if (t.TableTypeDifferent || t.ObjectTableTypeSchemaDifferent || t.ObjectTableTypeNameDifferent)
			{
				return true;
			}

			if (t.RowDependenciesDifferent)
				return true;

			// if the table is redefined to become temporary
			if (t.TemporaryDifferent || t.TemporaryDataDurationDifferent)
				return true;

			// if ignoring external access stuff that shouldn't be an interfering difference
			if (!state.Options[ZalriLio.Oracle.SchemaCompare.ObjectModel.Option.IgnoreExternalTableLocation]
				&& t.ExternalInformation is var externalDiff && externalDiff?.ComparisonStatus == ComparisonStatus.Different && externalDiff.ExternalAccessDriverDifferent)
			{
				return true;
			}

			// if the table is an IOT without primary key then it has pseudocolumns
			if (t.TableOrganizationDifferent
				|| (t.ObjectInSource.TableOrganization == TableOrganization.Index && t.PrimaryKeyDifference.ColumnsDifferent))
				return true;

			// should we recreate (could be drop and create) a column for some reason?
			if (ColumnActionGenerator.NeedsTableRebuild(t, state))
				return true;

			// Storage is different and cannot be applied after object creation
			if (t.Storage.ComparisonStatus == ComparisonStatus.Different || (t.Storage.IotStorageDifference != null && t.Storage.IotStorageDifference.StorageTypeDifferent))
			{
				// For index-organized tables, a change in the index segment's PctFree, PctUsed or
				// compression level forces a rebuild.
				if (t.Storage.IotStorageDifference != null)
				{
					var iotStorageDiff = t.Storage.IotStorageDifference;
					if (iotStorageDiff.IndexStorage != null)
					{
						if (iotStorageDiff.IndexStorage.PctFreeDifferent || iotStorageDiff.IndexStorage.PctUsedDifferent || iotStorageDiff.IndexStorage.CompressionLevelDifferent)
							return true;
					}
				}

				// Uses the heap storage difference if present, otherwise the IOT index storage
				// difference; partitioned heap storage leaves this null and skips the checks
				// below.
				ISegmentStorageDifference storageDiff = (ISegmentStorageDifference)t.Storage.HeapTableStorageDifference ?? t.Storage.IotStorageDifference?.IndexStorage;
				if (storageDiff != null)
				{
					// A LOB that is SecureFile in the target and differs in that setting from the
					// source forces a rebuild.
					if (NeedToRebuildSecurefileToBasicfile(storageDiff.LobPartitions))
						return true;

					// Freelist group and extent differences force a rebuild.
					if (storageDiff.FreelistGroupsDifferent || storageDiff.MinExtentsDifferent || storageDiff.MaxExtentsDifferent || storageDiff.NextExtentDifferent)
						return true;

					// LOB partitions keyed by column name on each side; both storage objects are
					// expected to be non-null here.
					var sourceLobPartitions = storageDiff.ObjectInSource.LobPartitions;
					var targetLobPartitions = storageDiff.ObjectInTarget.LobPartitions;

					foreach (var columnDiff in t.Columns)
					{
						var sourceColumn = columnDiff.Datatype.ObjectInSource;
						var targetColumn = columnDiff.Datatype.ObjectInTarget;

						// A varray on both sides rebuilds only when one side has LOB storage for
						// the column and the other does not; a source varray with no target
						// datatype also rebuilds. Other datatypes are ignored.
						if (sourceColumn is Varray)
						{
							if (targetColumn is Varray)
							{
								if (sourceLobPartitions.ContainsKey(columnDiff.ObjectInSource.Name) !=
									targetLobPartitions.ContainsKey(columnDiff.ObjectInTarget.Name))
									return true;

								continue;
							}

							if (targetColumn == null)
								return true;
						}
					}
				}

				// rebuild if partition storage changed
				if (t.Storage.StorageTypeDifferent ||
					HasAnyDifferenceOtherThanAutomaticness(t.Storage.PartitionedHeapTableStorageDifference) ||
					NeedToRebuildIndexOrganizedTablePartitionStorage(t.Storage.IotStorageDifference))
				{
					// The table is then altered rather than rebuilt, and only the
					// SystemPartitioningChange warning is recorded.
					if (t.Storage.PartitionedHeapTableStorageDifference?.ObjectInSource.PartitioningType == PartitioningType.System)
					{
						// INTERVAL-SYSTEM partitioning can't have its interval defined so can't be re-built.
						state.Warnings.Add(WarningType.SystemPartitioningChange, t);
						return false;
					}

					// Any other partitioning change warns and rebuilds.
					state.Warnings.Add(WarningType.PartitioningChange, t);
					return true;
				}
			}

			// If any added child tables reference this table then rebuild
			if (state.TablesToRebuild.ContainsValue(t))
				return true;

			return false;
		}

		/// <summary>
		/// Tells whether a partitioned heap storage difference holds anything beyond a change in
		/// automatic partitioning. Null gives false; a non-Equal status without an automaticness
		/// change gives true; otherwise every public bool property except IsAutomaticDifferent is
		/// read by reflection, then nested collections are walked. Example: only
		/// IsAutomaticDifferent true, all other flags false and nested items Equal gives false.
		/// </summary>
		internal static bool HasAnyDifferenceOtherThanAutomaticness(PartitionedHeapTableStorageDifference diff)
		{
			if (diff == null)
				return false;
			if (!diff.IsAutomaticDifferent && diff.ComparisonStatus != ComparisonStatus.Equal)
				return true;
			return diff.GetType().GetProperties()
				.Where(x => x.PropertyType == typeof(bool))
				.Where(x => x.Name != nameof(PartitionedHeapTableStorageDifference.IsAutomaticDifferent))
				.Count(x => (bool)x.GetValue(diff)) > 0 || CompareDifferences(diff);
		}

		/// <summary>
		/// Recursive walk for HasAnyDifferenceOtherThanAutomaticness. Other objects are searched
		/// through properties typed as IEnumerable&lt;object&gt;; string properties never match, as
		/// IEnumerable&lt;char&gt; is not IEnumerable&lt;object&gt;. DatabaseComparison values are
		/// skipped.
		/// </summary>
		private static bool CompareDifferences(object diff)
		{
			// A nested difference decides by its own status. The partitioned storage difference
			// itself is let through so the elements of its collection properties are walked instead.
			if (diff is IDifference temp && diff is not PartitionedHeapTableStorageDifference)
			{
				return temp.ComparisonStatus != ComparisonStatus.Equal;
			}
			// Any stops at the first nested difference that is not Equal.
			return diff.GetType().GetProperties()
				.Where(x => typeof(IEnumerable<object>).IsAssignableFrom(x.PropertyType))
				.Select(x => x.GetValue(diff))
				.Where(x => x is not DatabaseComparison)
				.SelectMany(x => (IEnumerable<object>)x)
				.Any(x => CompareDifferences(x));
		}

		/// <summary>
		/// Null gives false and a changed storage type gives true. Otherwise an overflow segment
		/// that is Equal or only in the source leaves the decision to the index storage, which
		/// rebuilds only when partitioned and Different; any other overflow status rebuilds.
		/// </summary>
		private static bool NeedToRebuildIndexOrganizedTablePartitionStorage(IotStorageDifference diff)
		{
			if (diff != null)
			{
				if (!diff.StorageTypeDifferent)
				{
					if (diff.OverflowStorage.ComparisonStatus == ComparisonStatus.Equal ||
						diff.OverflowStorage.ComparisonStatus == ComparisonStatus.OnlyInSource)
					{
						return diff.IndexStorage is PartitionedIndexStorageDifference && diff.IndexStorage.ComparisonStatus == ComparisonStatus.Different;
					}
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// True when any LOB exists on both sides, differs in SecureFile, and is SecureFile in the
		/// target.
		/// </summary>
		private static bool NeedToRebuildSecurefileToBasicfile(IEnumerable<LobPartitionDifference> lobDiffs)
		{
			return lobDiffs.Any(lobDiff => lobDiff.SecureFileDifferent && lobDiff.ObjectInSource != null && lobDiff.ObjectInTarget != null && lobDiff.ObjectInTarget.SecureFile);
		}

		/// <summary>
		/// Adds a RebuildTable warning and a Rebuild group with one RebuildTableAction, given the
		/// foreign keys the foreign key generator dropped for dependencies, then raises
		/// TableRebuild with that group and action node.
		/// </summary>
		private void AddRebuildTableActions(TableDifference diff, ActionState state)
		{
			state.Warnings.Add(WarningType.RebuildTable, diff);
			ActionGroup group = state.AddActionGroup(diff, ActionGroupType.Rebuild);
			LinkedListNode<Action> action = group.ActionsList.AddLast(new RebuildTableAction(diff, m_ForeignKeyConstraintActionGenerator.DroppedForignKeysDueToDependencies, state.ScriptInfo));
			CallEventHandler(TableRebuild, diff, group, action, state);
		}

		/// <summary>
		/// Adds one Create group per queued index difference, each attached to this table's
		/// difference and holding a ModifyIndexAction, and raises IndexRebuild for each.
		/// </summary>
		private void AddRebuildIndexActions(TableDifference diff, ActionState state)
		{
			foreach (IndexDifference indexDiff in state.IndexesToRebuild.Values)
			{
				ActionGroup group = state.AddActionGroup(diff, ActionGroupType.Create);
				LinkedListNode<Action> action = group.ActionsList.AddLast(new ModifyIndexAction(indexDiff, state.ScriptInfo));
				CallEventHandler(IndexRebuild, indexDiff, group, action, state);
			}
		}

		/// <summary>
		/// Creates each new table with its child operations, then adds actions for index
		/// constraints naming both a dependency index and its schema, excluding those only in the
		/// target or Different.
		/// </summary>
		protected override void AddCreateActions(IEnumerable<TableDifference> differences, ActionState state)
		{
			foreach (TableDifference diff in differences)
			{
				ActionGroup actionGroup = state.AddAction(diff, Create(diff, state));
				AddCreateChildActions(diff, actionGroup, state);
				IEnumerable<IndexConstraintDifference> temp = diff.IndexConstraints.Where(x => x.ObjectInSource.DependencyIndexName != null && x.ObjectInSource.DependencyIndexSchema != null);
				m_IndexConstraintActionGenerator.AddActions(NonModificationsDrops(temp), actionGroup, state);
				state.ObjectProcessed();
			}
		}

		/// <summary>
		/// Builds one Alter group per table in a fixed order: enabling step, drops of members,
		/// not-null constraints and clustering, column changes, table modification, modified
		/// members, remaining members, new clustering, and finally property reset, ILM and period
		/// handling.
		/// </summary>
		protected override void AddModifyActions(IEnumerable<TableDifference> differences, ActionState state)
		{
			foreach (TableDifference diff in differences)
			{
				ActionGroup actionGroup = state.AddActionGroup(diff, ActionGroupType.Alter);
				if (ModificationsDisabled(diff.ObjectInTarget))
				{
					actionGroup.ActionsList.AddFirst(EnableTableChanges(diff, state.ScriptInfo));
				}
				var notNullConstraints = new List<CheckConstraintDifference>();
				// Object tables get no column actions below, so changed NOT NULL constraints of
				// their Different columns are collected and handled with the check constraints.
				if (((diff.ObjectInSource ?? diff.ObjectInTarget)).TableType == TableType.Object)
				{
					foreach (var column in diff.Columns)
					{
						if (column.ComparisonStatus == ComparisonStatus.Different && column.NotNullConstraint.ComparisonStatus != ComparisonStatus.Equal)
							notNullConstraints.Add(column.NotNullConstraint);
					}
				}
				// Drops of members that exist only in the target are added before any change or
				// addition.
				m_IndexConstraintActionGenerator.AddActions(Drops(diff.IndexConstraints), actionGroup, state);
				m_ForeignKeyConstraintActionGenerator.AddActions(Drops(diff.ForeignKeyConstraints), actionGroup, state);
				m_LogGroupActionGenerator.AddActions(Drops(diff.SupplementalLogGroups), actionGroup, state);
				m_CheckConstraintActionGenerator.AddActions(Drops(diff.CheckConstraints), actionGroup, state);
				m_CheckConstraintActionGenerator.AddActions(Drops(notNullConstraints), actionGroup, state);
				m_ClusteringActionGenerator.AddActions(diff, diff.Clustering, actionGroup, state, ClusteringActionType.Drop);
				// Column actions run only for relational tables.
				if ((diff.ObjectInSource ?? diff.ObjectInTarget).TableType == TableType.Relational)
				{
					m_ColumnActionGenerator.AddActions(diff, diff.Columns, actionGroup, state);
				}
				// A ModifyTableAction is added for storage, partition indexing, table property,
				// comment or external differences, or for columns matching
				// ColumnDifferenceRequiresTableToBeModified.
				if ((diff.Storage.ComparisonStatus == ComparisonStatus.Different || diff.PartitionIndexingDifferent || diff.TablePropertiesDifferent || diff.CommentDifferent
					|| diff.Columns.Any(ColumnDifferenceRequiresTableToBeModified())
					|| (diff.ExternalInformation != null && diff.ExternalInformation.ComparisonStatus == ComparisonStatus.Different)))
				{
					actionGroup.ActionsList.AddLast(new ModifyTableAction(diff, state.ScriptInfo));
				}
				m_IndexConstraintActionGenerator.AddActions(Modifications(diff.IndexConstraints), actionGroup, state);
				m_ForeignKeyConstraintActionGenerator.AddActions(Modifications(diff.ForeignKeyConstraints), actionGroup, state);
				m_LogGroupActionGenerator.AddActions(Modifications(diff.SupplementalLogGroups), actionGroup, state);
				m_CheckConstraintActionGenerator.AddActions(Modifications(diff.CheckConstraints), actionGroup, state);
				m_CheckConstraintActionGenerator.AddActions(Modifications(notNullConstraints), actionGroup, state);
				// Members that are neither only in the target nor Different, which includes those
				// only in the source, are added after the modifications.
				m_IndexConstraintActionGenerator.AddActions(NonModificationsDrops(diff.IndexConstraints), actionGroup, state);
				m_ForeignKeyConstraintActionGenerator.AddActions(NonModificationsDrops(diff.ForeignKeyConstraints), actionGroup, state);
				m_LogGroupActionGenerator.AddActions(NonModificationsDrops(diff.SupplementalLogGroups), actionGroup, state);
				m_CheckConstraintActionGenerator.AddActions(NonModificationsDrops(diff.CheckConstraints), actionGroup, state);
				m_CheckConstraintActionGenerator.AddActions(NonModificationsDrops(notNullConstraints), actionGroup, state);
				m_ClusteringActionGenerator.AddActions(diff, diff.Clustering, actionGroup, state, ClusteringActionType.Create);
				// A group holding a single ModifyTableProperties action, such as the enabling step
				// alone, is replaced by one AlterTableProperties action; otherwise a read-only or
				// lock-disabled source table gets its properties reset at the end.
				if (actionGroup.ActionsList.Count == 1 && actionGroup.ActionsList.First.Value.ActionType == ActionType.ModifyTableProperties)
				{
					actionGroup.ActionsList.Clear();
					actionGroup.ActionsList.AddLast(AlterTableProperties(diff, state.ScriptInfo));
				}
				else if (ModificationsDisabled(diff.ObjectInSource))
				{
					actionGroup.ActionsList.AddLast(ResetTableChanges(diff, state.ScriptInfo));
				}
				// From TwelveC, ILM and period-for actions are added to every modified table; the
				// period drop goes first, ahead of the enabling step, and the period create goes
				// last.
				if (state.ScriptInfo.TargetDatabaseVersion >= DatabaseVersion.TwelveC)
				{
					actionGroup.ActionsList.AddLast(AlterTableIlmPolicies(diff, state.ScriptInfo));
					actionGroup.ActionsList.AddFirst(DropTablePeriodFor(diff, state.ScriptInfo));
					actionGroup.ActionsList.AddLast(CreateTablePeriodFor(diff, state.ScriptInfo));
				}
			}
		}

		/// <summary>
		/// Matches Different columns whose integrity or encryption algorithm, in-memory or
		/// in-memory compression setting changed.
		/// </summary>
		private static Func<ColumnDifference, bool> ColumnDifferenceRequiresTableToBeModified()
		{
			return x => x.ComparisonStatus == ComparisonStatus.Different && (x.IntegrityAlgorithmDifferent || x.EncryptAlgorithmDifferent || x.InMemoryDifferent || x.InMemoryMemCompressDifferent);
		}

		/// <summary>
		/// Members only in the target.
		/// </summary>
		private static IEnumerable<T> Drops<T>(IEnumerable<T> differences) where T : IDifference
		{
			return differences.Where(difference => difference.ComparisonStatus == ComparisonStatus.OnlyInTarget);
		}

		/// <summary>
		/// Members present on both sides with a difference.
		/// </summary>
		private static IEnumerable<T> Modifications<T>(IEnumerable<T> differences) where T : IDifference
		{
			return differences.Where(difference => difference.ComparisonStatus == ComparisonStatus.Different);
		}

		/// <summary>
		/// Everything that is neither only in the target nor Different, such as OnlyInSource and
		/// Equal.
		/// </summary>
		private static IEnumerable<T> NonModificationsDrops<T>(IEnumerable<T> differences) where T : IDifference
		{
			return differences.Where(difference => difference.ComparisonStatus != ComparisonStatus.OnlyInTarget && difference.ComparisonStatus != ComparisonStatus.Different);
		}

		/// <summary>
		/// A null table counts as modifiable; a table blocks changes when read-only or when its
		/// table lock is disabled.
		/// </summary>
		private static bool ModificationsDisabled(ITable t)
		{
			return t != null && (t.Readonly || !t.TableLock);
		}

		/// <summary>
		/// Scripts the region enabling changes on the target table; it is placed first in drop and
		/// alter groups.
		/// </summary>
		private static Action EnableTableChanges(TableDifference td, SyncScriptInformation scriptInfo)
		{
			return new ModifyObjectAction<ITable, TableDifference>(td, scriptInfo,
			                                                       (d, si) => new RegionCollection { TableScripter.EnableTableChangesRegion(d.ObjectInTarget, si) }, ActionType.ModifyTableProperties, false);
		}

		/// <summary>
		/// Scripts the source table's properties region, added at the end of an alter group to
		/// restore a read-only or lock-disabled setting.
		/// </summary>
		private static Action ResetTableChanges(TableDifference td, SyncScriptInformation scriptInfo)
		{
			return new ModifyObjectAction<ITable, TableDifference>(td, scriptInfo,
			                                                       (d, si) => new RegionCollection { TableScripter.TablePropertiesRegion(d.ObjectInSource, si) }, ActionType.ModifyTableProperties, false);
		}

		private static Action AlterTableProperties(TableDifference td, SyncScriptInformation scriptInfo)
		{
			return new ModifyObjectAction<ITable, TableDifference>(td, scriptInfo,
			                                                       (TableDifferenceScripter.AlterTableProperties), ActionType.ModifyTableProperties, false);
		}

		private static Action AlterTableIlmPolicies(TableDifference td, SyncScriptInformation scriptInfo)
		{
			return new ModifyObjectAction<ITable, TableDifference>(td, scriptInfo,
			                                                       (TableDifferenceScripter.AlterTableIlmProperties), ActionType.ModifyTableProperties, false);
		}

		private static Action DropTablePeriodFor(TableDifference td, SyncScriptInformation scriptInfo)
		{
			return new ModifyObjectAction<ITable, TableDifference>(td, scriptInfo,
			                                                       (TableDifferenceScripter.DropTablePeriodForProperties), ActionType.ModifyTableProperties, false);
		}

		private static Action CreateTablePeriodFor(TableDifference td, SyncScriptInformation scriptInfo)
		{
			return new ModifyObjectAction<ITable, TableDifference>(td, scriptInfo,
			                                                       (TableDifferenceScripter.CreateTablePeriodForProperties), ActionType.ModifyTableProperties, false);
		}
	}
}

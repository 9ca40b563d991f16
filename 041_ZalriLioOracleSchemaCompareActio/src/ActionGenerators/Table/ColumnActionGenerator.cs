/*
 * Turns the column differences of one table comparison into ordered script actions and sync
 * issues. NeedsTableRebuild decides from the column differences and recorded issues whether the
 * table can be altered in place. FindSyncIssues records issues in the shared issue collection,
 * which NeedsTableRebuild and TryRessolvePossibleIssues later read through ScriptInfo.Issues.
 * AddActions sorts differences into drop, rename, add, modify and virtual-add groups and appends
 * one action per non-empty group to the action group's list. Each appended action raises the
 * matching event with its list node so listeners can place related actions around it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.Common.Datatypes;
using ZalriLio.Oracle.Common.ObjectModel;
using ZalriLio.Oracle.Compare.EngineController.Shared;
using ZalriLio.Oracle.SchemaCompare.Actions.Actions;
using ZalriLio.Oracle.SchemaCompare.Actions.Ordering;
using ZalriLio.Oracle.SchemaCompare.Actions.ScriptConfig;
using ZalriLio.Oracle.SchemaCompare.Actions.Warnings;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ActionGenerators.Table
{
	internal sealed class ColumnActionGenerator
	{
		/// <summary>
		/// Returns true at the first column that rules out an in-place alter; otherwise it counts
		/// rebuild-style columns and then checks recorded issues.
		/// </summary>
		public static bool NeedsTableRebuild(TableDifference tableDifference, ActionState state)
		{
			// Counts columns that AddActions would drop and re-add (RebuildColumn) plus virtual
			// columns that exist only in the target.
			var virtualColumns = 0;
			foreach (var columnDifference in tableDifference.Columns)
			{
				if (columnDifference.ComparisonStatus == ComparisonStatus.Different
				    && DatatypeConversions.GetConversionType(columnDifference.Datatype.ObjectInSource, columnDifference.Datatype.ObjectInTarget, state.ScriptInfo) != ConversionType.Implicit)
					return true;
				// For an index-organized source table, any non-equal column forces a rebuild, but
				// only when the table itself differs.
				if (tableDifference.ComparisonStatus == ComparisonStatus.Different && ((ITable) tableDifference.ObjectInSource).TableOrganization == TableOrganization.Index && columnDifference.ComparisonStatus != ComparisonStatus.Equal)
					return true;
				if (columnDifference.ComparisonStatus == ComparisonStatus.OnlyInTarget && columnDifference.ObjectInTarget.IdentityDefaultOnNull)
					return true;
				// Switching a DEFAULT ON NULL identity to ALWAYS forces a rebuild only when the
				// target database is 12c.
				if (columnDifference.ComparisonStatus == ComparisonStatus.Different && columnDifference.ObjectInSource.IdentityAlways && columnDifference.ObjectInTarget.IdentityDefaultOnNull
				    && ((IOracleDatabase)columnDifference.Comparison.Target).DatabaseVersion == DatabaseVersion.TwelveC)
					return true;
				if (ConvertToIdentityColumn(columnDifference))
					return true;
				if (RebuildColumn(columnDifference) || (columnDifference.ComparisonStatus == ComparisonStatus.OnlyInTarget && columnDifference.ObjectInTarget.Virtual))
					virtualColumns++;
			}
			var columnCount = ColumnCount(tableDifference.ObjectInTarget);
			// If every visible target column would be dropped or rebuilt, the table is rebuilt.
			// Example: 3 visible columns, all virtual and target-only, gives 3 == 3. With no
			// visible columns and none counted, 0 == 0 also returns true.
			if (virtualColumns == columnCount)
				return true;
			// Issues whose resolution asks for input data, lost scale or precision and datatype
			// conversions, also force a rebuild.
			foreach (var diff in tableDifference.Columns)
			{
				DifferenceIssues issues;
				if (!state.ScriptInfo.Issues.TryGetValue(diff, out issues))
					continue;
				foreach (var issue in issues)
				{
					if (issue.IssueType == IssueType.LossScalePrecision && issue.ResolutionType == Shared.Utils.ResolutionType.InputData)
						return true;
					if (issue.IssueType == IssueType.DatatypeConversion && issue.ResolutionType == Shared.Utils.ResolutionType.InputData)
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Hidden columns are left out, so this matches the column list a user sees.
		/// </summary>
		static int ColumnCount(ITableObject table)
		{
			return table.Columns.Count(column => !column.Hidden);
		}

		/// <summary>
		/// Each rule below runs on its own, so one difference can produce a NOT NULL issue and both
		/// conversion issues.
		/// </summary>
		public void FindSyncIssues(IEnumerable<ColumnDifference> differences, FindSyncIssuesState state) 
		{
			foreach (var diff in differences)
			{
				if (diff.GetParent().ComparisonStatus == ComparisonStatus.Different)
				{
					// Applies when an existing column becomes NOT NULL, or a new NOT NULL column
					// is added, to a table that already differs. Virtual, identity and expression
					// columns are skipped.
					if ((diff.ComparisonStatus == ComparisonStatus.Different && !diff.ObjectInSource.Nullable && diff.ObjectInTarget.Nullable) || 
						(diff.ComparisonStatus == ComparisonStatus.OnlyInSource && !diff.ObjectInSource.Nullable))
					{
						if (!diff.ObjectInSource.Virtual && diff.ObjectInSource.IdentitySequence == null && diff.ObjectInSource.Expression == null)
						{
							state.Issues.AddDifferenceIssue(new AddNotNullIssue(diff, state));
						}
					}
				}
				if (diff.ComparisonStatus == ComparisonStatus.Different)
				{
					bool? require;
					// require comes back non-null only when a conversion issue applies; its value
					// decides whether a placeholder value argument is put into the format.
					var function = DatatypeConversions.GetConversionFunction(diff.Datatype.ObjectInSource, diff.Datatype.ObjectInTarget, state.ObjectMapper, out require);
					if (require != null)
					{
						// The function string is formatted with the target column's qualified name
						// as {0} and the optional ", '<value>'" text as {1}.
						state.Issues.AddDifferenceIssue(new DatatypeConversionIssue(diff) 
							{ Data = string.Format(function, diff.ObjectInTarget.FullyQualifiedName, require.Value ? ", '<value>'" : null) });
					}
				}
				if (diff.ComparisonStatus == ComparisonStatus.Different)
				{
					// A null function means the datatype change loses no scale or precision.
					var percisonScaleConversionFunction = DatatypeConversions.GetPercisonScaleConversionFunction(diff.Datatype.ObjectInSource, diff.Datatype.ObjectInTarget, state.ObjectMapper);
					if (percisonScaleConversionFunction != null)
					{
						state.Issues.AddDifferenceIssue(new LossScalePrecisionIssue(diff) { Data = string.Format(percisonScaleConversionFunction, diff.ObjectInTarget.FullyQualifiedName) });
					}
				}
			}
		}

		/// <summary>
		/// Warns when the target is older than 11g and a visible, non-XML virtual column would be
		/// scripted; other differences add nothing.
		/// </summary>
		public void AddUpgradeDowngradeWarnings(IEnumerable<ColumnDifference> differences, ActionState state)
		{
			IOracleDatabase database = state.Comparison.Target;
			DatabaseVersion databaseVersion = database.DatabaseVersion;

			foreach(ColumnDifference diff in differences)
			{
				if (databaseVersion < DatabaseVersion.ElevenG)
				{
					var sourceColumn = diff.ObjectInSource;
					if (sourceColumn != null)
					{
						if (sourceColumn.Virtual && !sourceColumn.Hidden && !sourceColumn.Datatype.IsXML)
						{
							state.Warnings.Add(WarningType.VirtualColumnUnsupported, diff.GetParent(), diff.ObjectInSource);
						}
					}
				}
			}
		}

		#region Actions

		/// <summary>
		/// A column changing between virtual and real, or a virtual column that differs, is dropped
		/// and re-added. The exception is when both sides are XML.
		/// </summary>
		static bool RebuildColumn(ColumnDifference d)
		{
			return d.ComparisonStatus == ComparisonStatus.Different 
				&& (!d.ObjectInSource.Datatype.IsXML || !d.ObjectInTarget.Datatype.IsXML)
				&& (d.VirtualDifferent || d.ObjectInSource.Virtual);
		}

		/// <summary>
		/// True when a plain target column must become an identity column.
		/// </summary>
		static bool ConvertToIdentityColumn(ColumnDifference d)
		{
			return d.ComparisonStatus == ComparisonStatus.Different
				&& d.ObjectInSource.IdentitySequence != null
				&& d.ObjectInTarget.IdentitySequence == null;
		}

		#region event handling

		/// <summary>
		/// Each event is raised right after its action is appended, passing the affected columns,
		/// the group, the new list node and the state.
		/// </summary>
		public event EventHandler<ObjectNotificationEventArgs<IEnumerable<ColumnDifference>>> ColumnsDropped;
		public event EventHandler<ObjectNotificationEventArgs<IEnumerable<ColumnDifference>>> ColumnsModified;
		public event EventHandler<ObjectNotificationEventArgs<IEnumerable<ColumnDifference>>> ColumnsAdded;
		public event EventHandler<ObjectNotificationEventArgs<IEnumerable<ColumnDifference>>> ColumnsRenamed;

		void DropColumns(ActionGroup actionGroup, ISchemaObjectDifference parent, ICollection<ColumnDifference> columns, ActionState state, bool setUnused)
		{
			var node = actionGroup.ActionsList.AddLast(new DropColumnAction(columns, state.ScriptInfo, setUnused));

			// With SET UNUSED a warning lists the affected target columns, so they are reported on
			// the table difference.
			if (setUnused)
			{
				int i = 0;
				var colsAffected = new object[columns.Count];

				foreach (var column in columns)
				{
					colsAffected[i++] = column.ObjectInTarget;
				}

				state.Warnings.Add(WarningType.CompressedTableDropColumn, parent, colsAffected); 
			}

			CallEventHandler(ColumnsDropped, columns, actionGroup, node, state);
		}

		void AddColumns(ActionGroup actionGroup, IList<ColumnDifference> columns, ActionState state)
		{
			var node = actionGroup.ActionsList.AddLast(new CreateColumnAction(columns, state.ScriptInfo));

			CallEventHandler(ColumnsAdded, columns, actionGroup, node, state);
		}
		
		void RenameColumns(ActionGroup actionGroup, IList<ColumnDifference> columns, ActionState state)
		{
			var node = actionGroup.ActionsList.AddLast(new RenameColumnAction(columns, state.ScriptInfo));

			CallEventHandler(ColumnsRenamed, columns, actionGroup, node, state);
		}

		void ModifyColumns(ActionGroup actionGroup, IList<KeyValuePair<ColumnDifference, DifferenceIssues>> columns, ActionState state)
		{
			var node = actionGroup.ActionsList.AddLast(new ModifyColumnAction(columns, state.ScriptInfo));

			CallEventHandler(ColumnsModified, columns.Select(kvp => kvp.Key), actionGroup, node, state);
		}

		/// <summary>
		/// Nothing is raised when no listener is attached.
		/// </summary>
		void CallEventHandler<TEv>(EventHandler<ObjectNotificationEventArgs<TEv>> handler, TEv obj, ActionGroup actionGroup, LinkedListNode<Actions.Action> node, ActionState state)
		{
			if (handler != null)
				handler(this, new ObjectNotificationEventArgs<TEv>(obj, actionGroup, node, state));
		}

		/// <summary>
		/// The groups are emitted in a fixed order: drops, renames, optional early plain drops,
		/// adds, plain drops, modifies, then virtual adds.
		/// </summary>
		public void AddActions(TableDifference tableDifference, IEnumerable<ColumnDifference> differences, ActionGroup actionGroup, ActionState state)
		{
			var drops = new List<ColumnDifference>();
			var virtualDrops = new List<ColumnDifference>();
			var renames = new List<ColumnDifference>();
			var adds = new List<ColumnDifference>();
			var modifies = new List<KeyValuePair<ColumnDifference, DifferenceIssues>>();
			var virtualAdds = new List<ColumnDifference>();

			foreach (ColumnDifference diff in differences)
			{
				// New virtual columns are held back so they are added after all plain columns.
				if (diff.ComparisonStatus == ComparisonStatus.OnlyInSource)
				{
					if (diff.ObjectInSource.Virtual)
					{
						virtualAdds.Add(diff);
					}
					else
					{
						adds.Add(diff);
					}
					continue;
				}
				// Target-only virtual columns go to drops, which run first. Target-only
				// non-virtual columns go to virtualDrops, which may use SET UNUSED and produce a
				// DropColumn warning.
				if (diff.ComparisonStatus == ComparisonStatus.OnlyInTarget)
				{
					if (diff.ObjectInTarget.Virtual)
					{
						drops.Add(diff);
					}
					else
					{
						virtualDrops.Add(diff);
					}
					continue;
				}
				if (diff.ComparisonStatus == ComparisonStatus.Different)
				{
					// A rebuilt column goes into both drops and virtualAdds, so it is removed
					// first and re-created at the end.
					if (RebuildColumn(diff))
					{
						drops.Add(diff);
						virtualAdds.Add(diff);
						continue;
					}
					if (diff.NameDifferent)
					{
						renames.Add(diff);
					}
					// A rename does not end the case. The difference is re-checked after issue
					// resolution, and a modify is added only if more than the name still differs.
					ColumnDifference changedDiff = diff;
					var issues = TryRessolvePossibleIssues(state, diff, ref changedDiff);
					if (changedDiff.ComparisonStatus == ComparisonStatus.Equal || changedDiff.JustNameDifferent)
						continue;
					modifies.Add(new KeyValuePair<ColumnDifference, DifferenceIssues>(changedDiff, issues));
					continue;
				}
				// An equal column is only modified when, after issue resolution, its comment
				// differs.
				if (diff.ComparisonStatus == ComparisonStatus.Equal)
				{
					ColumnDifference changedDiff = diff;
					var issues = TryRessolvePossibleIssues(state, diff, ref changedDiff);
					if (changedDiff.JustNameDifferent || !changedDiff.CommentDifferent)
						continue;
					modifies.Add(new KeyValuePair<ColumnDifference, DifferenceIssues>(changedDiff, issues));
					continue;
				}
			}

			if (drops.Count > 0)
			{
				DropColumns(actionGroup, tableDifference, drops, state, false);
			}
			// The warning lists each rename as "old to new", using the target name then the source
			// name.
			if (renames.Count > 0)
			{
				RenameColumns(actionGroup, renames, state);
				state.Warnings.Add(WarningType.ColumnRename, tableDifference, 
					string.Join(", ", renames.Select(
							cd => string.Format("{0} to {1}",
							StringUtils.QualifyName(cd.ObjectInTarget.Name),
							StringUtils.QualifyName(cd.ObjectInSource.Name)
							))
						));
			}
			var columnCount = tableDifference.ObjectInTarget == null ? 0 : ColumnCount(tableDifference.ObjectInTarget);
			var useSetUnusedInsteadOfDrop = TargetMustUseSetUnusedInsteadOfDrop(tableDifference);
			// Oracle allows at most 1000 columns per table, so when adds would pass that, the
			// plain drops run before the adds. Example: 998 visible columns, 5 adds and 4 drops
			// give 1003, so the drops go first, leaving 994 and then 999.
			if (columnCount + adds.Count > 1000 && virtualDrops.Count > 0)
			{
				// A copy is passed so the list given to the action and the listeners is not
				// emptied by the Clear that follows.
				DropColumns(actionGroup, tableDifference, new List<ColumnDifference>(virtualDrops), state, useSetUnusedInsteadOfDrop);
				state.Warnings.Add(WarningType.DropColumn, tableDifference, 
					string.Join(", ", virtualDrops.Select(cd => StringUtils.QualifyName(cd.ObjectInTarget.Name)))
					);
				virtualDrops.Clear();
			}
			if (adds.Count > 0)
			{
				AddColumns(actionGroup, adds, state);
			}
			// Otherwise the plain drops run after the adds, which keeps the table from losing all
			// its columns before new ones exist.
			if (virtualDrops.Count > 0) 
			{
				DropColumns(actionGroup, tableDifference, virtualDrops, state, useSetUnusedInsteadOfDrop);
				state.Warnings.Add(WarningType.DropColumn, tableDifference,
					string.Join(", ", virtualDrops.Select(cd => StringUtils.QualifyName(cd.ObjectInTarget.Name)))
					);
			}
			if (modifies.Count > 0)
			{
				ModifyColumns(actionGroup, modifies, state);
			}
			// Virtual columns come last, after every plain column has been added or modified.
			if (virtualAdds.Count > 0)
			{
				AddColumns(actionGroup, virtualAdds, state);
			}
		}

		/// <summary>
		/// When issues are recorded for diff, colDiff is replaced by a fresh comparison between a
		/// replacement source column, built from the issues, and the same target column. Otherwise
		/// colDiff stays as passed and the default value is returned.
		/// </summary>
		static DifferenceIssues TryRessolvePossibleIssues(ActionState state, ColumnDifference diff, ref ColumnDifference colDiff)
		{
			DifferenceIssues differences;
			if (state.ScriptInfo.Issues.TryGetValue(diff, out differences))
			{
				var replacementColumn = new ReplacementColumn(diff.ObjectInSource, differences, false);
				colDiff = new ColumnDifference(diff.Comparison, replacementColumn, diff.ObjectInTarget);
				colDiff.Compare(new ComparisonState(state.Options));
			}
			return differences;
		}

		/// <summary>
		/// Only heap tables qualify. Index-organized tables, a missing target and other storage
		/// types return false.
		/// </summary>
		static bool TargetMustUseSetUnusedInsteadOfDrop(DifferenceBase<ITable> tableDiff)
		{
			var tgtTable = tableDiff.ObjectInTarget;
			if (tgtTable != null && tgtTable.TableOrganization == TableOrganization.Heap)
			{
				IHeapTableStorage heapTableStorage = tgtTable.Storage as IHeapTableStorage;
				if (heapTableStorage != null)
				{
					return HasCompressionRequiringSetUnused(heapTableStorage.CompressionLevel);
				}
				IPartitionedHeapTableStorage heapPartitionedTable = tgtTable.Storage as IPartitionedHeapTableStorage;
				if (heapPartitionedTable != null)
				{
					// A partitioned table uses SET UNUSED only if every partition and every
					// subpartition needs it. With no partitions, result stays true.
					bool result = true;

					foreach (IHeapTablePartition partition in heapPartitionedTable.Partitions)
					{
						result &= HasCompressionRequiringSetUnused(partition.CompressionLevel);
						result &= partition.Subpartitions.All(heapSubPartition => HasCompressionRequiringSetUnused(heapSubPartition.CompressionLevel));
					}

					return result;
				}
			}
			return false;
		}

		/// <summary>
		/// A null level, NOCOMPRESS and advanced row-store compression allow a normal drop; any
		/// other level requires SET UNUSED.
		/// </summary>
		private static bool HasCompressionRequiringSetUnused(SchemaCompare.ObjectModel.Interfaces.Enums.CompressionLevel compressionLevel)
		{
			return compressionLevel != null  
				&& compressionLevel != SchemaCompare.ObjectModel.Interfaces.Enums.CompressionLevel.NoCompress
				&& compressionLevel != SchemaCompare.ObjectModel.Interfaces.Enums.CompressionLevel.RowStoreAdvanced;
		}

		#endregion
		#endregion
	}
}

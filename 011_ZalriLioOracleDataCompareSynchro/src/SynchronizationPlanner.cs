/*
 * Turns a data comparison result into an ordered synchronization plan of actions against the
 * target side picked by the synchronization direction. Execute runs each step once. It finds
 * unique-index clashes that need placeholder values and splits each table's columns into
 * foreign-key columns that can be filled later and the rest. It optionally brackets the work with
 * constraint and trigger disable/enable actions, then emits inserts and updates in sorted table
 * order, deletes in reverse order and finally duplicate fix-ups. Actions gather in two field
 * lists, the post-fix list appended last, and the finished plan is readable only through Plan.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.Common.Datatypes;
using ZalriLio.Oracle.DataCompare.Results;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.Utils;
using ZalriLio.Shared.Utils;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.Shared.Utils.Logging;
using ZalriLio.Shared.Utils.Sorting;

namespace ZalriLio.Oracle.DataCompare.Synchronization
{
	/// <summary>
	/// Single-use: the constructor fixes the directed row types and sort sides, and a second
	/// successful Execute throws.
	/// </summary>
	public sealed class SynchronizationPlanner : ProgressCancellable
	{
		/// <summary>
		/// SourceOnly resolved through the synchronization direction; selects the rows that inserts
		/// and foreign-key follow-up updates act on.
		/// </summary>
		private readonly RowComparisonResultType m_SourceOnlyResultType;
		/// <summary>
		/// Sort side used to order rows by the values being copied from when scanning for duplicate
		/// values.
		/// </summary>
		private readonly ColumnSortInfo.SortIdentifier m_SourceSortIdentifier;
		private readonly SynchronizationSettings m_SynchronizationSettings;
		/// <summary>
		/// TargetOnly resolved through the direction; selects the rows that are deleted.
		/// </summary>
		private readonly RowComparisonResultType m_TargetOnlyResultType;
		/// <summary>
		/// Sort side used to order rows by the values already present on the target when scanning
		/// for duplicate values.
		/// </summary>
		private readonly ColumnSortInfo.SortIdentifier m_TargetSortIdentifier;
		/// <summary>
		/// Ordered list of every action the plan will run; Execute appends in a fixed sequence.
		/// </summary>
		private readonly List<ISynchronizationAction> m_Actions;
		/// <summary>
		/// Re-enable actions for constraints and triggers; appended to m_Actions only after all
		/// data actions.
		/// </summary>
		private readonly List<ISynchronizationAction> m_PostFixActions;
		/// <summary>
		/// Null until Execute finishes, so it doubles as the executed flag.
		/// </summary>
		private SynchronizationPlan m_Plan;

		public SynchronizationPlanner(SynchronizationSettings synchronizationSettings)
		{
			if (synchronizationSettings == null)
			{
				throw new ArgumentNullException("synchronizationSettings");
			}
			m_SynchronizationSettings = synchronizationSettings;
			// Resolved once so every later step can ask for source-only rows, target-only rows and
			// sort sides in terms of the chosen direction.
			m_SourceOnlyResultType = SynchronizationUtils.GetDirected(RowComparisonResultType.SourceOnly, m_SynchronizationSettings.SynchronizationDirection);
			m_TargetOnlyResultType = SynchronizationUtils.GetDirected(RowComparisonResultType.TargetOnly, m_SynchronizationSettings.SynchronizationDirection);
			m_SourceSortIdentifier = SynchronizationUtils.GetDirected(ColumnSortInfo.SortIdentifier.Source, m_SynchronizationSettings.SynchronizationDirection);
			m_TargetSortIdentifier = SynchronizationUtils.GetDirected(ColumnSortInfo.SortIdentifier.Target, m_SynchronizationSettings.SynchronizationDirection);
			m_Actions = new List<ISynchronizationAction>();
			m_PostFixActions = new List<ISynchronizationAction>();
		}

		public SynchronizationPlan Plan
		{
			get
			{
				// Also null after a run that was cancelled during duplicate analysis.
				if (m_Plan == null)
				{
					throw new InvalidOperationException("Plan has not yet been initialised.  Call Execute() first.");
				}
				return m_Plan;
			}
		}

		public void Execute()
		{
			// A run cancelled during duplicate analysis returns before any action is added and
			// leaves m_Plan null, so only a completed run blocks another call.
			if (m_Plan != null)
			{
				throw new InvalidOperationException("Already executed.  Cannot execute more than once.");
			}
			MultiDictionary<TableComparisonResult, DuplicateReplacementInfo> tableDuplicateReplacementInfos;
			// Any exception in the duplicate analysis is swallowed and replaced by an empty map,
			// so the plan is built with no placeholder values and no duplicate fix-up updates.
			try
			{
				tableDuplicateReplacementInfos = BuildTableReplacementInfos();
			}
			catch (Exception)
			{
				tableDuplicateReplacementInfos = new MultiDictionary<TableComparisonResult, DuplicateReplacementInfo>();
			}
			if (Cancelled)
			{
				return;
			}
			LogDependentSchema();
			var tableColumnIndicesNoBreakableForeignKeys = new MultiDictionary<TableComparisonResult, int>();
			var tableColumnIndicesNoKeys = new MultiDictionary<TableComparisonResult, int>();
			var tableColumnIndicesBreakableForeignKeys = new MultiDictionary<TableComparisonResult, int>();
			// Each map holds, per table, positions in ColumnComparisonSettings, which are also the
			// cell indices of the row results.
			BuildColumnIndexLists(tableColumnIndicesBreakableForeignKeys, tableColumnIndicesNoBreakableForeignKeys, tableColumnIndicesNoKeys);
			if (m_SynchronizationSettings.DisableConstraints)
			{
				// One disable action covers every compared table, including tables with no rows to
				// change.
				ProcessConstraints(m_SynchronizationSettings, m_SynchronizationSettings.ComparisonResult.TableResults);
			}
			if (m_SynchronizationSettings.DisableTriggers)
			{
				ProcessTriggers(m_SynchronizationSettings, m_SynchronizationSettings.ComparisonResult.TableResults);
			}
			// A copy is sorted; if sorting fails, this list in comparison order is what the later
			// steps use.
			var tableResults = new List<TableComparisonResult>(m_SynchronizationSettings.ComparisonResult.TableResults);
			try
			{
				// The comparer gets the breakable foreign-key map, and an
				// InvalidOperationException from the sort is reported as a foreign-key cycle.
				tableResults = TopologicalSort.Sort(tableResults, new TableResultTopologicalComparer(tableColumnIndicesBreakableForeignKeys));
			}
			catch (InvalidOperationException)
			{
				// With constraints disabled or deferred the cycle is tolerated and tables keep
				// their comparison order.
				if (!m_SynchronizationSettings.DisableConstraints && !m_SynchronizationSettings.DeferConstraints)
				{
					throw new InvalidOperationException("Your database contains tables that are connected by foreign keys in a cycle." + " Data cannot be inserted as one of these constraints will violated. " + "To allow the data to be inserted please break the cycle by disabling one of the foreign keys.");
				}
			}
			ProcessInsertsAndUpdates(tableColumnIndicesBreakableForeignKeys, tableColumnIndicesNoBreakableForeignKeys, tableColumnIndicesNoKeys, tableResults, tableDuplicateReplacementInfos);
			List<TableComparisonResult> reverseSortedTableResults = new List<TableComparisonResult>(tableResults);
			// Deletes walk the reverse of the insert order, so a table is handled before the
			// tables the sort put ahead of it.
			reverseSortedTableResults.Reverse();
			ProcessDeletes(tableColumnIndicesBreakableForeignKeys, reverseSortedTableResults);
			// Duplicate fix-ups come after every insert, update and delete.
			ProcessDuplicateUpdates(tableResults, tableDuplicateReplacementInfos);
			// Re-enable actions go last; the same list is also passed to the plan on its own,
			// which the log reports as rollback actions.
			m_Actions.AddRange(m_PostFixActions);
			var fileActions = new List<TableComparisonResult>();
			var insertedTables = (from x in m_Actions.Where((ISynchronizationAction x) => x.ActionType == SynchronizationActionType.InsertRows).OfType<InsertRowsAction>()
								select x.TableComparisonResult).ToList();
			var updatedTables = (from x in m_Actions.Where((ISynchronizationAction x) => x.ActionType == SynchronizationActionType.UpdateRows).OfType<UpdateRowsAction>()
								select x.TableComparisonResult).ToList();
			var deletedTables = (from x in m_Actions.Where((ISynchronizationAction x) => x.ActionType == SynchronizationActionType.DeleteRows).OfType<DeleteRowsAction>()
								select x.TableComparisonResult).ToList();
			// Each table appears once: tables with inserts first, then those only updated, then
			// those only deleted. Example: inserts into A, updates to B and A, deletes from C give
			// [A, B, C].
			fileActions.AddRange(insertedTables.Where((TableComparisonResult x) => !fileActions.Contains(x)));
			fileActions.AddRange(updatedTables.Where((TableComparisonResult x) => !fileActions.Contains(x)));
			fileActions.AddRange(deletedTables.Where((TableComparisonResult x) => !fileActions.Contains(x)));

			m_Plan = new SynchronizationPlan(m_Actions, m_PostFixActions, m_SynchronizationSettings.SynchronizationDirection, new SynchronizationWarnings(m_SynchronizationSettings), fileActions);
			LogSyncPlan();
		}

		private void ProcessConstraints(SynchronizationSettings synchronizationSettings, IEnumerable<TableComparisonResult> tableResults)
		{
			var targetTables = new List<IHasConstraints>();
			foreach (TableComparisonResult tableResult in tableResults)
			{
				// All target tables are gathered into a single disable action and a single
				// matching enable action.
				targetTables.Add(SynchronizationUtils.GetDirectedTargetTable(tableResult.Settings, synchronizationSettings.SynchronizationDirection));
			}
			var disableAction = new DisableConstraintsAction(targetTables);
			m_Actions.Add(disableAction);
			var enableAction = new EnableConstraintsAction(targetTables);
			m_PostFixActions.Add(enableAction);
		}

		private void ProcessTriggers(SynchronizationSettings synchronizationSettings, IEnumerable<TableComparisonResult> tableResults)
		{
			foreach (TableComparisonResult tableResult in tableResults)
			{
				// Tables with no included rows keep their triggers as they are.
				if (synchronizationSettings.TableSynchronizationSettings[tableResult].RowIncludeStates.IncludedRowCount == 0)
				{
					continue;
				}
				var directedTargetTable = SynchronizationUtils.GetDirectedTargetTable(tableResult.Settings, synchronizationSettings.SynchronizationDirection);
				// Triggers come from the whole database and are matched to this table by the fully
				// qualified name of their base object.
				var tableTriggers = directedTargetTable.Database.Triggers.Where((ITrigger t) => ZalriLio.Oracle.Utils.StringUtils.BuildFullyQualifiedName(t.BaseObjectSchema, t.BaseObjectName).Equals(directedTargetTable.FullyQualifiedName)).ToList();
				if (tableTriggers.Count((ITrigger t) => t.Enabled) != 0)
				{
					DisableTriggersAction disableAction = new DisableTriggersAction(directedTargetTable);
					m_Actions.Add(disableAction);
					EnableTriggersAction enableAction;
					// If some triggers were already disabled, the enable action names only the
					// ones that were enabled, so disabled triggers stay disabled; otherwise the
					// whole table's triggers are enabled.
					if (tableTriggers.Any((ITrigger t) => !t.Enabled))
					{
						enableAction = new EnableTriggersAction(directedTargetTable, tableTriggers.Where((ITrigger t) => t.Enabled).ToList());
					}
					else
					{
						enableAction = new EnableTriggersAction(directedTargetTable);
					}
					m_PostFixActions.Add(enableAction);
				}
			}
		}

		private void LogDependentSchema()
		{
			// Both logging methods do nothing unless the log level includes Verbose.
			if (!ZalriLio.Shared.Utils.Utils.Log.Level.HasFlag(LogLevel.Verbose))
			{
				return;
			}
			ZalriLio.Shared.Utils.Utils.Log.Trace("SynchronizationPlanner, dependent schema:");
			foreach (TableComparisonResult tableResult in m_SynchronizationSettings.ComparisonResult.TableResults)
			{
				IHasConstraints directedTargetTable = SynchronizationUtils.GetDirectedTargetTable(tableResult.Settings, m_SynchronizationSettings.SynchronizationDirection);
				foreach (ICheckConstraint checkConstraint in directedTargetTable.CheckConstraints)
				{
					ZalriLio.Shared.Utils.Utils.Log.Trace("CheckConstraints: {0}", checkConstraint);
				}
				foreach (IIndexConstraint indexConstraint in directedTargetTable.IndexConstraints)
				{
					ZalriLio.Shared.Utils.Utils.Log.Trace("IndexConstraints: {0}", indexConstraint);
				}
			}
		}

		private void LogSyncPlan()
		{
			if (!ZalriLio.Shared.Utils.Utils.Log.Level.HasFlag(LogLevel.Verbose))
			{
				return;
			}
			ZalriLio.Shared.Utils.Utils.Log.Trace("SynchronizationPlanner, created plan: Direction={0}, Actions.Count={1}, RollBackActions.Count={2}, Warnings.Count={3}", m_SynchronizationSettings.SynchronizationDirection, m_Plan.Actions.Count, m_Plan.RollbackActions.Count, m_Plan.SyncWarnings.Count);
			foreach (ISynchronizationAction action in m_Plan.Actions)
			{
				ZalriLio.Shared.Utils.Utils.Log.Trace("Actions: {0}", action);
			}
			foreach (ISynchronizationAction rollbackAction in m_Plan.RollbackActions)
			{
				ZalriLio.Shared.Utils.Utils.Log.Trace("RollBackActions: {0}", rollbackAction);
			}
			foreach (var syncWarning in m_Plan.SyncWarnings)
			{
				ZalriLio.Shared.Utils.Utils.Log.Trace("Warnings: {0}", syncWarning);
			}
		}

		/// <summary>
		/// Builds, per table, placeholder information for unique indexes other than the comparison
		/// key, where copied values could clash with existing target rows. Only tables with
		/// included source-only or different rows are checked. For each eligible index a
		/// replacement column is picked, and BuildReplacementInfo scans the rows for clashes. A
		/// table may get several infos, but no column serves two indexes. Cancellation stops the
		/// scan and returns what was built so far.
		/// </summary>
		private MultiDictionary<TableComparisonResult, DuplicateReplacementInfo> BuildTableReplacementInfos()
		{
			var replacementInfos = new MultiDictionary<TableComparisonResult, DuplicateReplacementInfo>();
			foreach (TableComparisonResult tableResult in m_SynchronizationSettings.ComparisonResult.TableResults)
			{
				if (Cancelled)
				{
					break;
				}
				TableSynchronizationSettings tableSettings = m_SynchronizationSettings.TableSynchronizationSettings[tableResult];
				if (!TableHasIncludedRows(tableResult, tableSettings, m_SourceOnlyResultType) && !TableHasIncludedRows(tableResult, tableSettings, RowComparisonResultType.Different))
				{
					continue;
				}
				IHasConstraints directedTargetTable = SynchronizationUtils.GetDirectedTargetTable(tableResult.Settings, m_SynchronizationSettings.SynchronizationDirection);
				IEnumerable<string> comparisonKeyColumnNames = GetComparisonKeyColumnNames(tableResult);
				// Maps each directed target column to its directed source column; Add throws if a
				// target column repeats.
				Dictionary<IColumn, IColumn> targetToSourceColumns = new Dictionary<IColumn, IColumn>();
				foreach (ReadOnlyColumnComparisonSettings columnComparisonSetting in tableResult.Settings.ColumnComparisonSettings)
				{
					targetToSourceColumns.Add(SynchronizationUtils.GetDirectedTargetColumn(columnComparisonSetting, m_SynchronizationSettings.SynchronizationDirection), SynchronizationUtils.GetDirectedSourceColumn(columnComparisonSetting, m_SynchronizationSettings.SynchronizationDirection));
				}
				Set<IColumn> replacedColumns = new Set<IColumn>();
				// Names come from every foreign key on the target table, with no Enabled check, so
				// even a disabled foreign key keeps its columns from being replaced.
				Set<string> foreignKeyColumnNames = new Set<string>();
				foreach (IForeignKeyConstraint foreignKeyConstraint in directedTargetTable.ForeignKeyConstraints)
				{
					foreach (KeyValuePair<string, string> column in foreignKeyConstraint.Columns)
					{
						foreignKeyColumnNames.AddIfNotExists(column.Key);
					}
				}
				// With constraints disabled, only plain indexes are listed; otherwise indexes
				// behind index constraints are added too. Indexes of other tables are filtered out
				// through Parent below.
				foreach (IIndex index in ListIndexes(directedTargetTable.Database.Indexes, directedTargetTable.IndexConstraints, !m_SynchronizationSettings.DisableConstraints))
				{
					if (Cancelled)
					{
						break;
					}
					// Skips indexes of other tables, non-unique indexes and indexes whose columns
					// are exactly the comparison key columns.
					if (index.Parent != directedTargetTable || !index.Unique || ColumnsMatchComparisonKey(index, comparisonKeyColumnNames))
					{
						continue;
					}
					IColumn replacementColumn = null;
					var columnPairs = new List<Tuple<IColumn, IColumn>>();
					foreach (Tuple<ITableColumn, Order> indexColumn in index.Columns)
					{
						bool shouldSkip = false;
						List<string> columnNames = new List<string>
						{
							indexColumn.Item1.Column
						};
						// A name that is not a table column is treated as an expression, and the
						// column names inside it are parsed out.
						if (!directedTargetTable.Columns.ContainsKey(columnNames[0]))
						{
							columnNames = ComparisonSettings.GetExpressionColumnNames(indexColumn.Item1.Column);
						}
						foreach (string item in columnNames)
						{
							IColumn targetColumn = directedTargetTable.Columns[item];
							if (targetToSourceColumns.ContainsKey(targetColumn))
							{
								// The replacement column is the first mapped column, in index
								// order, that is not a comparison key. Example: index (ID, CODE)
								// with key ID picks CODE.
								if (replacementColumn == null && !comparisonKeyColumnNames.Contains(item))
								{
									replacementColumn = targetColumn;
								}
								// Source/target pairs are kept for every index column and become
								// the sort keys of the two views.
								columnPairs.Add(new Tuple<IColumn, IColumn>(targetToSourceColumns[targetColumn], targetColumn));
								continue;
							}
							// One unmapped column drops the whole index.
							shouldSkip = true;
							break;
						}
						if (shouldSkip)
						{
							break;
						}
					}
					// An index is skipped when any of its columns is unmapped (the inner break
					// leaves columnPairs short) or no non-key column exists. It is also skipped when its
					// column was already chosen for another index, or when the column takes part
					// in a foreign key, because a placeholder there could break referential
					// integrity.
					if (columnPairs.Count != index.Columns.Count || replacementColumn == null || replacedColumns.Contains(replacementColumn) || foreignKeyColumnNames.Contains(replacementColumn.Name))
					{
						continue;
					}
					// Only numeric and date columns get a replacement info; an index whose
					// replacement column has any other type gets none.
					switch (replacementColumn.Datatype.OracleType)
					{
					case OracleType.Number:
					case OracleType.Float:
					case OracleType.Double:
					case OracleType.Decimal:
					case OracleType.Int32:
					case OracleType.UInt32:
					case OracleType.Int16:
					case OracleType.UInt16:
					case OracleType.Byte:
					case OracleType.SByte:
					case OracleType.Date:
					{
						replacementInfos.Add(tableResult, BuildReplacementInfo(tableResult, columnPairs, new Tuple<IColumn, IColumn>(targetToSourceColumns[replacementColumn], replacementColumn)));
						// Recorded so a later index cannot pick the same column.
						replacedColumns.AddIfNotExists(replacementColumn);
						break;
					}
					}
				}
			}
			return replacementInfos;
		}

		/// <summary>
		/// Lazily yields every index of the database, then, when asked, the index behind each index
		/// constraint, skipping constraints with no index.
		/// </summary>
		private static IEnumerable<IIndex> ListIndexes(IEnumerable<IIndex> indexes, IEnumerable<IIndexConstraint> indexConstraints, bool includeIndexConstraints)
		{
			foreach (IIndex index in indexes)
			{
				yield return index;
			}
			if (!includeIndexConstraints)
			{
				yield break;
			}
			foreach (IIndexConstraint indexConstraint in indexConstraints.Where((IIndexConstraint x) => x.Index != null))
			{
				yield return indexConstraint.Index;
			}
		}

		/// <summary>
		/// Merges two views of the table's rows, one sorted by the index columns' source-side
		/// values and one by their target-side values, comparing the replacement column's values.
		/// Every value seen on either side is registered as used in a FreeValueSet, whose
		/// enumerator later yields unused values. When a source value equals a target value on rows
		/// with different IDs, the source row's ID is recorded as a duplicate.
		/// </summary>
		private DuplicateReplacementInfo BuildReplacementInfo(TableComparisonResult tableResult, IList<Tuple<IColumn, IColumn>> columns, Tuple<IColumn, IColumn> replacementColumn)
		{
			IHasConstraints directedTargetTable = SynchronizationUtils.GetDirectedTargetTable(tableResult.Settings, m_SynchronizationSettings.SynchronizationDirection);
			Dictionary<IColumn, int> targetColumnResultIndices = new Dictionary<IColumn, int>();
			// Cell index equals position in ColumnComparisonSettings, counted from 0.
			int resultIndex = -1;
			foreach (ReadOnlyColumnComparisonSettings columnComparisonSetting in tableResult.Settings.ColumnComparisonSettings)
			{
				IColumn directedTargetColumn = SynchronizationUtils.GetDirectedTargetColumn(columnComparisonSetting, m_SynchronizationSettings.SynchronizationDirection);
				targetColumnResultIndices.Add(directedTargetColumn, ++resultIndex);
			}
			int columnIndex = targetColumnResultIndices[replacementColumn.Item2];
			HashSet<long> rowIDs = new HashSet<long>();
			FreeValueSet freeValueSet = new FreeValueSet(directedTargetTable.Columns[columnIndex].Datatype);
			var sourceSortInfos = (from columnPair in columns
									select new ColumnSortInfo(targetColumnResultIndices[columnPair.Item2], m_SourceSortIdentifier, SortDirection.Ascending)).ToList();
			var targetSortInfos = (from columnPair in columns
									 select new ColumnSortInfo(targetColumnResultIndices[columnPair.Item2], m_TargetSortIdentifier, SortDirection.Ascending)).ToList();
			// Both views use the Undefined row type and the default sort mode; they differ only in
			// which side's values they sort by.
			using (RowComparisonResultView sourceView = tableResult.GetView(RowComparisonResultType.Undefined, SortMode.Default, sourceSortInfos))
			{
				using (RowComparisonResultView targetView = tableResult.GetView(RowComparisonResultType.Undefined, SortMode.Default, targetSortInfos))
				{
					IEnumerator<RowComparisonResult> sourceRows = sourceView.GetEnumerator();
					IEnumerator<RowComparisonResult> targetRows = targetView.GetEnumerator();
					bool hasSourceRow = sourceRows.MoveNext();
					bool hasTargetRow = targetRows.MoveNext();
					// Example: source values 1, 3, 5 and target values 3, 4. 1 < 3 advances
					// source; 3 = 3 advances both and records the source ID if the rows differ; 5
					// > 4 advances target; then source alone drains.
					while (hasSourceRow || hasTargetRow)
					{
						RowComparisonResult sourceRow = (hasSourceRow ? sourceRows.Current : null);
						RowComparisonResult targetRow = (hasTargetRow ? targetRows.Current : null);
						IComparable directedSourceValue = (hasSourceRow ? SynchronizationUtils.GetDirectedSourceValue(sourceRow.CellResults[columnIndex], m_SynchronizationSettings.SynchronizationDirection) : null);
						IComparable directedTargetValue = (hasTargetRow ? SynchronizationUtils.GetDirectedTargetValue(targetRow.CellResults[columnIndex], m_SynchronizationSettings.SynchronizationDirection) : null);
						if (hasSourceRow)
						{
							freeValueSet.RegisterUsedValue(directedSourceValue);
						}
						if (hasTargetRow)
						{
							freeValueSet.RegisterUsedValue(directedTargetValue);
						}
						if (hasSourceRow && hasTargetRow)
						{
							// Math.Sign folds any comparer result into -1, 0 or 1.
							switch (Math.Sign(DatatypeUtils.CompareValues(directedSourceValue, directedTargetValue)))
							{
							case -1:
								hasSourceRow = sourceRows.MoveNext();
								break;
							case 1:
								hasTargetRow = targetRows.MoveNext();
								break;
							default:
								hasSourceRow = sourceRows.MoveNext();
								hasTargetRow = targetRows.MoveNext();
								// Equal values on the same row ID are one row's own source and
								// target cells, so they are not a clash.
								if (sourceRow.ID != targetRow.ID)
								{
									rowIDs.Add(sourceRow.ID);
								}
								break;
							}
							continue;
						}
						// Once one side is exhausted, the other is drained only to register its
						// remaining values.
						if (hasSourceRow)
						{
							hasSourceRow = sourceRows.MoveNext();
						}
						if (hasTargetRow)
						{
							hasTargetRow = targetRows.MoveNext();
						}
					}
				}
			}
			// The info carries the duplicate source row IDs, an enumerator of unused values built
			// from every registered value, and the replaced cell index.
			return new DuplicateReplacementInfo(rowIDs, freeValueSet.GetEnumerator(), columnIndex);
		}

		/// <summary>
		/// Splits each table's compared columns into three index lists. A column in an enabled
		/// foreign key that is not required is breakable: it is left out of inserts and written by
		/// a later update. Every other column is non-breakable, and those that are not comparison
		/// keys are also the columns updated for different rows. Required columns are covered by
		/// enabled not-null checks, enabled primary keys or multi-column index constraints,
		/// multi-column unique indexes, or a column not-null constraint.
		/// </summary>
		private void BuildColumnIndexLists(MultiDictionary<TableComparisonResult, int> tableColumnIndicesBreakableForeignKeys, MultiDictionary<TableComparisonResult, int> tableColumnIndicesNoBreakableForeignKeys, MultiDictionary<TableComparisonResult, int> tableColumnIndicesNoKeys)
		{
			foreach (TableComparisonResult tableResult in m_SynchronizationSettings.ComparisonResult.TableResults)
			{
				IHasConstraints directedTargetTable = SynchronizationUtils.GetDirectedTargetTable(tableResult.Settings, m_SynchronizationSettings.SynchronizationDirection);
				Set<IColumn> requiredColumns = new Set<IColumn>();
				foreach (ICheckConstraint checkConstraint in directedTargetTable.CheckConstraints)
				{
					// The expression test is a case-sensitive substring match on "IS NOT NULL".
					if ((!checkConstraint.IsNotNull && !checkConstraint.Expression.Contains("IS NOT NULL")) || !((IConstraint)checkConstraint).Enabled)
					{
						continue;
					}
					foreach (string column in checkConstraint.Columns)
					{
						requiredColumns.AddIfNotExists(directedTargetTable.Columns[column]);
					}
				}
				foreach (IIndexConstraint indexConstraint in directedTargetTable.IndexConstraints)
				{
					// A single-column index constraint does not make its column required unless it
					// is the primary key.
					if ((!indexConstraint.PrimaryKey && indexConstraint.Columns.Count <= 1) || !((IConstraint)indexConstraint).Enabled)
					{
						continue;
					}
					foreach (string constraintColumnName in indexConstraint.Columns)
					{
						requiredColumns.AddIfNotExists(directedTargetTable.Columns[constraintColumnName]);
					}
				}
				foreach (IIndex index in directedTargetTable.Database.Indexes)
				{
					if (index.Parent != directedTargetTable || !index.Unique || index.Columns.Count <= 1)
					{
						continue;
					}
					foreach (Tuple<ITableColumn, Order> indexColumn in index.Columns)
					{
						// Expression entries are skipped because their text is not a column name.
						if (!indexColumn.Item1.Expression)
						{
							requiredColumns.AddIfNotExists(directedTargetTable.Columns[indexColumn.Item1.Column]);
						}
					}
				}
				foreach (IColumn tableColumn in directedTargetTable.Columns)
				{
					if (tableColumn?.NotNullConstraint?.IsNotNull ?? false)
					{
						requiredColumns.AddIfNotExists(tableColumn);
					}
				}
				Set<IColumn> foreignKeyColumns = new Set<IColumn>();
				foreach (IForeignKeyConstraint foreignKeyConstraint in directedTargetTable.ForeignKeyConstraints)
				{
					if (!((IConstraint)foreignKeyConstraint).Enabled)
					{
						continue;
					}
					foreach (KeyValuePair<string, string> foreignKeyColumn in foreignKeyConstraint.Columns)
					{
						foreignKeyColumns.AddIfNotExists(directedTargetTable.Columns[foreignKeyColumn.Key]);
					}
				}
				int columnIndex = 0;
				foreach (ReadOnlyColumnComparisonSettings columnComparisonSetting in tableResult.Settings.ColumnComparisonSettings)
				{
					bool comparisonKey = columnComparisonSetting.ComparisonKey;
					IColumn directedTargetColumn = SynchronizationUtils.GetDirectedTargetColumn(columnComparisonSetting, m_SynchronizationSettings.SynchronizationDirection);
					// Example: nullable PARENT_ID in an enabled foreign key is breakable; if it
					// were also in a multi-column unique index it would be non-breakable and
					// inserted directly. A column with no directed target is non-breakable.
					if (directedTargetColumn != null && foreignKeyColumns.Contains(directedTargetColumn) && !requiredColumns.Contains(directedTargetColumn))
					{
						tableColumnIndicesBreakableForeignKeys.Add(tableResult, columnIndex);
					}
					else
					{
						tableColumnIndicesNoBreakableForeignKeys.Add(tableResult, columnIndex);
						if (!comparisonKey)
						{
							tableColumnIndicesNoKeys.Add(tableResult, columnIndex);
						}
					}
					columnIndex++;
				}
			}
		}

		/// <summary>
		/// Emits, per table in sorted order, the inserts and updates of non-breakable columns plus
		/// LOB and XML follow-ups. A second pass then writes the breakable foreign-key columns for
		/// every table. Replacement infos go to each insert and update so clashing unique values
		/// can be replaced.
		/// </summary>
		private void ProcessInsertsAndUpdates(MultiDictionary<TableComparisonResult, int> tableColumnIndicesBreakableForeignKeys, MultiDictionary<TableComparisonResult, int> tableColumnIndicesNoBreakableForeignKeys, MultiDictionary<TableComparisonResult, int> tableColumnIndicesNoKeys, IList<TableComparisonResult> sortedTableResults, MultiDictionary<TableComparisonResult, DuplicateReplacementInfo> tableDuplicateReplacementInfos)
		{
			foreach (TableComparisonResult sortedTableResult in sortedTableResults)
			{
				TableSynchronizationSettings tableSynchronizationSettings = m_SynchronizationSettings.TableSynchronizationSettings[sortedTableResult];
				// Inserts need included source-only rows and at least one non-breakable column;
				// updates need included different rows and at least one non-key, non-breakable
				// column.
				bool hasInserts = TableHasIncludedRows(sortedTableResult, tableSynchronizationSettings, m_SourceOnlyResultType) && tableColumnIndicesNoBreakableForeignKeys[sortedTableResult].Count > 0;
				bool hasUpdates = TableHasIncludedRows(sortedTableResult, tableSynchronizationSettings, RowComparisonResultType.Different) && tableColumnIndicesNoKeys[sortedTableResult].Count > 0;
				if (hasInserts)
				{
					m_Actions.Add(new InsertRowsAction(sortedTableResult, tableColumnIndicesNoBreakableForeignKeys[sortedTableResult], tableDuplicateReplacementInfos[sortedTableResult], m_SourceOnlyResultType, new ActionRowIncludeStates(tableSynchronizationSettings.RowIncludeStates, m_SourceOnlyResultType)));
				}
				if (hasUpdates)
				{
					m_Actions.Add(new UpdateRowsAction(sortedTableResult, tableColumnIndicesNoKeys[sortedTableResult], tableDuplicateReplacementInfos[sortedTableResult], RowComparisonResultType.Different, new ActionRowIncludeStates(tableSynchronizationSettings.RowIncludeStates, RowComparisonResultType.Different)));
				}
				if (!hasInserts && !hasUpdates)
				{
					continue;
				}
				// LOB and XML extend actions follow the table's insert or update, one per kind of
				// row written. Column types are read from the comparison's source column, not the
				// directed one.
				List<int> lobColumnIndices = GetLobColumnIndices(sortedTableResult);
				if (lobColumnIndices.Count > 0)
				{
					if (hasInserts)
					{
						m_Actions.Add(new ExtendLobsAction(sortedTableResult, lobColumnIndices, m_SourceOnlyResultType, new ActionRowIncludeStates(tableSynchronizationSettings.RowIncludeStates, m_SourceOnlyResultType)));
					}
					if (hasUpdates)
					{
						m_Actions.Add(new ExtendLobsAction(sortedTableResult, lobColumnIndices, RowComparisonResultType.Different, new ActionRowIncludeStates(tableSynchronizationSettings.RowIncludeStates, RowComparisonResultType.Different)));
					}
				}
				List<int> xmlLobColumnIndices = GetXmlLobColumnIndices(sortedTableResult);
				if (!xmlLobColumnIndices.Any())
				{
					continue;
				}
				if (hasInserts)
				{
					m_Actions.Add(new ExtendXmlLobsAction(sortedTableResult, xmlLobColumnIndices, m_SourceOnlyResultType, new ActionRowIncludeStates(tableSynchronizationSettings.RowIncludeStates, m_SourceOnlyResultType), m_SynchronizationSettings));
				}
				if (hasUpdates)
				{
					m_Actions.Add(new ExtendXmlLobsAction(sortedTableResult, xmlLobColumnIndices, RowComparisonResultType.Different, new ActionRowIncludeStates(tableSynchronizationSettings.RowIncludeStates, RowComparisonResultType.Different), m_SynchronizationSettings));
				}
			}
			// Runs after every table's inserts, so the rows that breakable foreign keys point at
			// already exist whatever order the tables took, even when they form a cycle.
			foreach (TableComparisonResult sortedTableResult in sortedTableResults)
			{
				TableSynchronizationSettings tableSynchronizationSettings = m_SynchronizationSettings.TableSynchronizationSettings[sortedTableResult];
				if (tableColumnIndicesBreakableForeignKeys[sortedTableResult].Count > 0)
				{
					if (TableHasIncludedRows(sortedTableResult, tableSynchronizationSettings, m_SourceOnlyResultType))
					{
						m_Actions.Add(new UpdateRowsAction(sortedTableResult, tableColumnIndicesBreakableForeignKeys[sortedTableResult], tableDuplicateReplacementInfos[sortedTableResult], m_SourceOnlyResultType, new ActionRowIncludeStates(tableSynchronizationSettings.RowIncludeStates, m_SourceOnlyResultType)));
					}
					if (TableHasIncludedRows(sortedTableResult, tableSynchronizationSettings, RowComparisonResultType.Different))
					{
						m_Actions.Add(new UpdateRowsAction(sortedTableResult, tableColumnIndicesBreakableForeignKeys[sortedTableResult], tableDuplicateReplacementInfos[sortedTableResult], RowComparisonResultType.Different, new ActionRowIncludeStates(tableSynchronizationSettings.RowIncludeStates, RowComparisonResultType.Different)));
					}
				}
			}
		}

		/// <summary>
		/// For each table with replacement infos, gathers the replaced cell indices and all
		/// duplicate row IDs. It then adds updates of just those columns, limited to those rows,
		/// with no replacement info, for source-only and for different rows.
		/// </summary>
		private void ProcessDuplicateUpdates(IEnumerable<TableComparisonResult> sortedTableResults, MultiDictionary<TableComparisonResult, DuplicateReplacementInfo> tableDuplicateReplacementInfos)
		{
			foreach (TableComparisonResult sortedTableResult in sortedTableResults)
			{
				TableSynchronizationSettings tableSynchronizationSettings = m_SynchronizationSettings.TableSynchronizationSettings[sortedTableResult];
				ICollection<DuplicateReplacementInfo> replacementInfos = tableDuplicateReplacementInfos[sortedTableResult];
				if (replacementInfos.Count <= 0)
				{
					continue;
				}
				var replacedColumnIndices = new UniqueList<int>();
				var duplicateRowIDs = new HashSet<long>();
				foreach (DuplicateReplacementInfo item in replacementInfos)
				{
					replacedColumnIndices.Add(item.ColumnIndex);
					foreach (long duplicateSourceRowID in item.DuplicateSourceRowIDs)
					{
						duplicateRowIDs.Add(duplicateSourceRowID);
					}
				}
				if (TableHasIncludedRows(sortedTableResult, tableSynchronizationSettings, m_SourceOnlyResultType))
				{
					m_Actions.Add(new UpdateRowsAction(sortedTableResult, replacedColumnIndices, null, m_SourceOnlyResultType, new ActionRowIncludeStates(tableSynchronizationSettings.RowIncludeStates, m_SourceOnlyResultType), duplicateRowIDs));
				}
				if (TableHasIncludedRows(sortedTableResult, tableSynchronizationSettings, RowComparisonResultType.Different))
				{
					m_Actions.Add(new UpdateRowsAction(sortedTableResult, replacedColumnIndices, null, RowComparisonResultType.Different, new ActionRowIncludeStates(tableSynchronizationSettings.RowIncludeStates, RowComparisonResultType.Different), duplicateRowIDs));
				}
			}
		}

		/// <summary>
		/// First adds, for tables with breakable foreign-key columns, an update of those columns
		/// over target-only rows; all such updates come before any delete. Then the delete actions
		/// follow, in the same reversed order.
		/// </summary>
		private void ProcessDeletes(MultiDictionary<TableComparisonResult, int> tableColumnIndicesBreakableForeignKeys, IList<TableComparisonResult> reverseSortedTableResults)
		{
			foreach (TableComparisonResult reverseSortedTableResult in reverseSortedTableResults)
			{
				TableSynchronizationSettings tableSynchronizationSettings = m_SynchronizationSettings.TableSynchronizationSettings[reverseSortedTableResult];
				if (tableColumnIndicesBreakableForeignKeys[reverseSortedTableResult].Count > 0 && TableHasIncludedRows(reverseSortedTableResult, tableSynchronizationSettings, m_TargetOnlyResultType))
				{
					m_Actions.Add(new UpdateRowsAction(reverseSortedTableResult, tableColumnIndicesBreakableForeignKeys[reverseSortedTableResult], null, m_TargetOnlyResultType, new ActionRowIncludeStates(tableSynchronizationSettings.RowIncludeStates, m_TargetOnlyResultType)));
				}
			}
			foreach (TableComparisonResult reverseSortedTableResult in reverseSortedTableResults)
			{
				TableSynchronizationSettings tableSynchronizationSettings = m_SynchronizationSettings.TableSynchronizationSettings[reverseSortedTableResult];
				if (TableHasIncludedRows(reverseSortedTableResult, tableSynchronizationSettings, m_TargetOnlyResultType))
				{
					m_Actions.Add(new DeleteRowsAction(reverseSortedTableResult, m_TargetOnlyResultType, new ActionRowIncludeStates(tableSynchronizationSettings.RowIncludeStates, m_TargetOnlyResultType)));
				}
			}
		}

		/// <summary>
		/// Positions count every compared column, so they match cell indices; a column with no
		/// source side is never a LOB.
		/// </summary>
		private static List<int> GetLobColumnIndices(TableComparisonResult tableResult)
		{
			List<int> indices = new List<int>();
			int columnIndex = 0;
			using (IEnumerator<ReadOnlyColumnComparisonSettings> enumerator = tableResult.Settings.ColumnComparisonSettings.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					switch (enumerator.Current.SourceColumn?.Datatype.OracleType)
					{
					case OracleType.Blob:
					case OracleType.Clob:
					case OracleType.NClob:
						indices.Add(columnIndex);
						break;
					}
					columnIndex++;
				}
				return indices;
			}
		}

		/// <summary>
		/// Same position counting as the LOB scan, selecting XMLType source columns.
		/// </summary>
		private static List<int> GetXmlLobColumnIndices(TableComparisonResult tableResult)
		{
			List<int> indices = new List<int>();
			int columnIndex = 0;
			foreach (ReadOnlyColumnComparisonSettings columnComparisonSetting in tableResult.Settings.ColumnComparisonSettings)
			{
				if (columnComparisonSetting.SourceColumn?.Datatype.OracleType == OracleType.XmlType)
				{
					indices.Add(columnIndex);
				}
				columnIndex++;
			}
			return indices;
		}

		/// <summary>
		/// True only if rows of the type exist and that type is not Excluded. Example: 5 different
		/// rows that are Excluded give false, and 0 rows give false whatever the setting.
		/// </summary>
		private static bool TableHasIncludedRows(TableComparisonResult tableResult, TableSynchronizationSettings tableSettings, RowComparisonResultType rowResultType)
		{
			if (tableResult.GetRowCount(rowResultType) > 0)
			{
				return tableSettings.RowIncludeStates[rowResultType] != TypeIncludeState.Excluded;
			}
			return false;
		}

		/// <summary>
		/// True only when the index's column names are exactly the key set. Example: key {ID}:
		/// index (ID) gives true, (ID, CODE) gives false, and (CODE) gives false.
		/// </summary>
		private static bool ColumnsMatchComparisonKey(IIndex index, IEnumerable<string> comparisonKeyColumnNames)
		{
			bool result = true;
			Set<string> remainingKeyColumnNames = new Set<string>(comparisonKeyColumnNames);
			foreach (Tuple<ITableColumn, Order> column in index.Columns)
			{
				if (remainingKeyColumnNames.Contains(column.Item1.Column))
				{
					remainingKeyColumnNames.Remove(column.Item1.Column);
					continue;
				}
				result = false;
				break;
			}
			return result && remainingKeyColumnNames.Count == 0;
		}

		/// <summary>
		/// Names come from each key column's TargetColumn; UniqueList drops repeats.
		/// </summary>
		private static UniqueList<string> GetComparisonKeyColumnNames(TableComparisonResult tableResult)
		{
			UniqueList<string> uniqueList = new UniqueList<string>();
			foreach (ReadOnlyColumnComparisonSettings columnComparisonSetting in tableResult.Settings.ColumnComparisonSettings)
			{
				if (columnComparisonSetting.ComparisonKey)
				{
					uniqueList.Add(columnComparisonSetting.TargetColumn.Name);
				}
			}
			return uniqueList;
		}
	}
}

/*
 * Turns index differences from a schema comparison into script actions: create, drop, alter in
 * place, or drop and recreate, along with sync issues and warnings. FindSyncIssues flags name
 * clashes and cluster indexes before any scripting. PrepareActions adds warnings before the base
 * class gets the list. NeedToRebuild decides whether a changed index is altered or dropped and
 * recreated, and a recreated index is reported to the table generator. Separately, Rebuild runs
 * whenever the table or materialized view generator raises its rebuild event, recreating every
 * index of that object from its target or source form. Initialize must run before
 * AddModifyActions, because that is where the table generator reference is set.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.Actions.Actions;
using ZalriLio.Oracle.SchemaCompare.Actions.ActionGenerators.Table;
using ZalriLio.Oracle.SchemaCompare.Actions.Ordering;
using ZalriLio.Oracle.SchemaCompare.Actions.ScriptConfig;
using ZalriLio.Oracle.SchemaCompare.Actions.Warnings;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.Scripters;
using ZalriLio.Shared.Utils;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ActionGenerators
{
    /// <summary>
    /// Registered for IndexDifference items; the base constructor receives
    /// IndexScripter.ScriptObject as the scripter for each index.
    /// </summary>
    [ActionGenerator(typeof(IndexDifference))]
    [SuppressMessage("ReSharper", "PossibleMultipleEnumeration", Justification = "Cannot fix this, Linq extensions mean we cannot avoid potentially evaluating the iterators multiple times.")]
    internal sealed class IndexActionGenerator : DatabaseObjectActionGenerator<IIndex, IndexDifference>
    {
        /// <summary>
        /// Set in Initialize and used both to subscribe to TableRebuild and to raise the index
        /// rebuild event in AddModifyActions, so it stays null until Initialize has run.
        /// </summary>
        TableActionGenerator m_TableActionGenerator;
        /// <summary>
        /// Set in Initialize and used only to subscribe to MaterializedViewRebuild.
        /// </summary>
        MaterializedViewActionGenerator m_MaterializedViewActionGenerator;

        protected override void FindSyncIssues(IEnumerable<IndexDifference> differences, ScriptConfig.FindSyncIssuesState state)
        {
            // ToDictionary throws if two non-null target indexes share a FullyQualifiedName; null
            // entries are filtered out first.
            Dictionary<string, IIndex> targetIndexes = state.Comparison.Target.Indexes.Where(index => index != null).ToDictionary(index => index.FullyQualifiedName);
            // Indexes reached only through table index constraints are added as well, so a name
            // held by a constraint's index also counts as taken; the first entry for a name is
            // kept.
            foreach (var table in state.Comparison.Target.Tables)
            {
                foreach (var indexConstraint in table.IndexConstraints)
                {
                    if (indexConstraint.Index != null && !targetIndexes.ContainsKey(indexConstraint.Index.FullyQualifiedName))
                    {
                        targetIndexes.Add(indexConstraint.Index.FullyQualifiedName, indexConstraint.Index);
                    }
                }
            }

            foreach (var diff in differences)
            {
                // Only new and renamed indexes bring a new name into the target. The name is
                // checked after object mapping, so a source index that maps to a name already
                // present in the target gets IndexNameAlreadyInTargetIssue.
                if (diff.ComparisonStatus == ComparisonStatus.OnlyInSource ||
                    (diff.ComparisonStatus == ComparisonStatus.Different && diff.NameDifferent))
                {
                    string mappedNameFQN = state.ObjectMapper.GetMappedFQN(diff.ObjectInSource);
                    if (targetIndexes.ContainsKey(mappedNameFQN))
                    {
                        state.Issues.AddDifferenceIssue(new IndexNameAlreadyInTargetIssue(mappedNameFQN, diff));
                    }
                }

                // The bitwise test still matches when the cluster flag is combined with other type
                // flags. The issue is raised for a new cluster index or one whose parent name
                // changes, not for one staying on the same parent.
                if (diff.ObjectInSource != null && (diff.ObjectInSource.IndexType & RelationalIndexType.Cluster) == RelationalIndexType.Cluster &&
                    (diff.ObjectInTarget == null || diff.ObjectInTarget.Parent.Name != diff.ObjectInSource.Parent.Name))
                {
                    state.Issues.AddDifferenceIssue(new ClustersNotSupportedIssue(state.ObjectMapper.GetMappedFQN(diff.ObjectInSource), diff));
                }
            }
        }

        /// <summary>
        /// Warns for the whole segment storage and then for each partition; subpartitions only have
        /// their tablespace passed to FindNonstandardTablespaces, which collects names into the
        /// list.
        /// </summary>
        internal static void AddStorageWarnings(IIndexStorage storage, ICollection<string> tablespaces, ISchemaObjectDifference diff, ActionState state)
        {
            DatabaseObjectActionGenerator<IIndex, IndexDifference>.AddStorageWarnings((ISegmentStorage)storage, tablespaces, diff, state);

            var partitioneds = storage as IPartitionedIndexStorage;
            if (partitioneds != null)
            {
                foreach (var idxPartition in partitioneds.Partitions)
                {
                    DatabaseObjectActionGenerator<IIndex, IndexDifference>.AddStorageWarnings((ISegmentStorage)idxPartition, tablespaces, diff, state);
                    foreach (var idxSub in idxPartition.Subpartitions)
                    {
                        FindNonstandardTablespaces(idxSub.Tablespace, tablespaces);
                    }
                }
            }
        }

        public IndexActionGenerator()
            : base(IndexScripter.ScriptObject, false)
        {
        }

        /// <summary>
        /// The casts throw if the factory returns a generator of another type. Both rebuild events
        /// route to Rebuild with the rebuilt object's IndexConstraints, so indexes on a rebuilt
        /// table or materialized view are scripted again.
        /// </summary>
        protected override void Initialize(ActionGeneratorFactory factory)
        {
            this.m_TableActionGenerator = (TableActionGenerator)factory.GetGenerator<TableDifference>();
            this.m_TableActionGenerator.TableRebuild += (_, e) => Rebuild(e.NotificationObject, e.NotificationObject.IndexConstraints, e.ActionGroup, e.ActionState);
            this.m_MaterializedViewActionGenerator = (MaterializedViewActionGenerator)factory.GetGenerator<MaterializedViewDifference>();
            this.m_MaterializedViewActionGenerator.MaterializedViewRebuild += (_, e) => Rebuild(e.NotificationObject, e.NotificationObject.IndexConstraints, e.ActionGroup, e.ActionState);
        }

        protected override void PrepareActions(IEnumerable<IndexDifference> differences, ActionState state)
        {
            // Materialize the differences so that they are only enumerated once.
            var diffs = (differences as ICollection<IndexDifference>) ?? differences.ToList();

            foreach (var diff in diffs)
            {
                // StorageTypeDifferent alone makes NeedToRebuild return true at its first check,
                // so this call always yields true here and cannot add the PartitioningChange
                // warning.
                if (diff.ComparisonStatus == ComparisonStatus.Different &&
                    diff.StorageTypeDifferent &&
                    NeedToRebuild(diff, state))
                {
                    state.Warnings.Add(WarningType.RebuildDependentsToIndex, diff);
                }

                // The domain index warning applies only when the source index is a domain index,
                // meaning it has a non-empty type name.
                if (diff.DomainIndexParametersDifferent &&
                    diff.ObjectInSource != null &&
                    !string.IsNullOrEmpty(diff.ObjectInSource.DomainIndexTypeName))
                {
                    state.Warnings.Add(WarningType.DomainIndexPreferenceMayExistNotSupported, diff);
                }

                switch (diff.ComparisonStatus)
                {
                    // These are the statuses that create the index from source; AddCreateActions
                    // leaves out the same unique indexes warned about here.
                    case ComparisonStatus.Different:
                    case ComparisonStatus.OnlyInSource:
                        if (UniqueIndexIsCreatedInTable(diff))
                        {
                            state.Warnings.Add(WarningType.UniqueIndexCreatedInTable, diff);
                        }
                        break;
                }
            }

            // The base class receives the materialized list, so the input is enumerated only once.
            base.PrepareActions(diffs, state);
        }

        /// <summary>
        /// Called for one rebuilt table or materialized view; appends recreate or create actions
        /// for its indexes, and for the primary key constraints tied to them, onto the shared
        /// action group.
        /// </summary>
        void Rebuild<T>(
            TableObjectDifference<T> diff,
            List<IndexConstraintDifference> indexConstraintDifferences,
            ActionGroup actionGroup,
            ActionState state)
            where T : IHasConstraints
        {
            var table = (ISchemaObject)diff.ObjectInTarget;

            // Scans every index difference in the comparison, not just the ones passed to this
            // generator. A diff is kept only when its target index sits on the rebuilt object with
            // the same schema and name, so a diff with no target index is always skipped here.
            foreach (var indexDiff in state.Comparison.Indexes)
            {
                if (indexDiff.ObjectInTarget == null
                    || indexDiff.ObjectInTarget.Parent.Schema != table.Schema
                    || indexDiff.ObjectInTarget.Parent.Name != table.Name)
                {
                    continue;
                }

                // Keeps OnlyInSource when included, OnlyInTarget when excluded, and every Equal or
                // Different diff; included OnlyInTarget and excluded OnlyInSource diffs are passed
                // over.
                if (!(indexDiff.ComparisonStatus == ComparisonStatus.OnlyInSource && indexDiff.Include
                    || indexDiff.ComparisonStatus == ComparisonStatus.OnlyInTarget && !indexDiff.Include
                    || (indexDiff.ComparisonStatus == ComparisonStatus.Equal || indexDiff.ComparisonStatus == ComparisonStatus.Different)))
                {
                    continue;
                }

                // The target form is kept when the index is unchanged or excluded from sync. For
                // example, a Different diff with Include false is recreated from the target, while
                // with Include true it falls to the else branch and is created from the source.
                if (indexDiff.ComparisonStatus == ComparisonStatus.Equal ||
                    (indexDiff.ComparisonStatus == ComparisonStatus.OnlyInTarget && !indexDiff.Include) ||
                    (indexDiff.ComparisonStatus == ComparisonStatus.Different && !indexDiff.Include))
                {
                    // Recreate the index as is in the target.
                    actionGroup.ActionsList.AddLast(
                        new RecreateObjectAction<IIndex>(indexDiff, IndexScripter.ScriptObject, false, state.ScriptInfo));

                    // Records a create operation against the target object so the ordering code
                    // sees this index as produced by the group.
                    actionGroup.Operations.Add(new KeyValuePair<ObjectReference, ActionGroupType>(
                        new ObjectReference(indexDiff.ObjectInTarget), ActionGroupType.Create));

                    // Find any invalidated constraints that are associated with this index
                    // so we can ensure they are now valid

                    foreach (var indexConstraint in diff.ObjectInTarget.IndexConstraints)
                    {
                        // Matches only primary key constraints that point to a separately named
                        // index (Index is null) with this index's name and schema. The constraint
                        // diff is looked up by target name and re-created only if it also has a
                        // source side.
                        if (indexConstraint.Index == null
                            && indexDiff.ObjectInTarget.Name == indexConstraint.DependencyIndexName
                            && indexDiff.ObjectInTarget.Schema == indexConstraint.DependencyIndexSchema
                            && indexConstraint.PrimaryKey)
                        {
                            var tableIndexConstraintsDiff = indexConstraintDifferences.FirstOrDefault(x => x.ObjectInTarget?.Name == indexConstraint.Name);
                            if (tableIndexConstraintsDiff?.ObjectInSource != null)
                            {
                                actionGroup.ActionsList.AddLast(new CreateIndexConstraintAction(tableIndexConstraintsDiff, state.ScriptInfo));
                            }
                        }
                    }
                }
                else
                {
                    // Create the index as in the source.
                    actionGroup.ActionsList.AddLast(Create(indexDiff, state));

                    // Here the operation is recorded against the source object, since the index is
                    // built from its source definition.
                    actionGroup.Operations.Add(new KeyValuePair<ObjectReference, ActionGroupType>(
                        new ObjectReference(indexDiff.ObjectInSource), ActionGroupType.Create));

                    // Find any new / altered constraints that are associated with this table index
                    // so we can ensure they are now valid
                    foreach (var indexConstraint in diff.ObjectInSource.IndexConstraints)
                    {
                        // Same match against the source table's constraints, looked up by source
                        // name; any constraint diff found is added, whether or not it has a target
                        // side.
                        if (indexConstraint.Index == null
                            && indexDiff.ObjectInSource.Name == indexConstraint.DependencyIndexName
                            && indexDiff.ObjectInSource.Schema == indexConstraint.DependencyIndexSchema
                            && indexConstraint.PrimaryKey)
                        {
                            var tableIndexConstraintsDiff = indexConstraintDifferences.FirstOrDefault(x => x.ObjectInSource?.Name == indexConstraint.Name);
                            if (tableIndexConstraintsDiff != null)
                            {
                                actionGroup.ActionsList.AddLast(new CreateIndexConstraintAction(tableIndexConstraintsDiff, state.ScriptInfo));
                            }
                        }
                    }
                }
            }
        }

        protected override void AddCreateActions(IEnumerable<IndexDifference> differences, ActionState state)
        {
            // Leaves out diffs whose cluster issue is resolved as Skip and unique indexes created
            // in the table, which PrepareActions has already warned about.
            var diffs = differences.Where(d => !SkipIgnoreClusterIssue(state, d) && !UniqueIndexIsCreatedInTable(d)).ToList();
            var indexes = new List<IndexDifference>();
            foreach (var filtered in diffs)
            {
                // Leaves out any diff that shares a source name or a target name with an entry in
                // IndexesToRebuild. Names are compared without schema, and two null names count as
                // equal, so a diff with no target index is left out whenever some entry also lacks
                // one.
                if (state.IndexesToRebuild.Values.All(x => x.ObjectInSource?.Name != filtered.ObjectInSource?.Name && x.ObjectInTarget?.Name != filtered.ObjectInTarget?.Name))
                {
                    indexes.Add(filtered);
                }
            }

            base.AddCreateActions(indexes, state);

            if (state.Options.HasStorageOption(Option.IncludeStorageTablespace))
            {
                // Goes over the filtered list before the IndexesToRebuild check, so indexes held
                // back for rebuild still get tablespace warnings.
                foreach (var diff in diffs)
                {
                    List<string> tablespaces = new List<string>();
                    AddStorageWarnings(diff.ObjectInSource.Storage, tablespaces, diff, state);
                    if (tablespaces.Count > 0)
                    {
                        // Removing duplicates and sorting gives one warning per tablespace per
                        // diff, in a stable order.
                        var tablespaceNames = tablespaces.Distinct().ToList();
                        tablespaceNames.Sort(StringComparer.InvariantCulture);
                        tablespaceNames.ForEach(ts => state.Warnings.Add(WarningType.NonstandardTablespace, diff, ts));
                    }
                }
            }
        }

        protected override void AddCreateChildActions(IndexDifference diff, ActionGroup actionGroup, ActionState state)
        {
            // Makes this index's action group come after a target index on the same table that has
            // the same column definition but a different name.
            var diffIndex = diff.ObjectInSource;

            // Ensure that every index is added in the correct order. A target index on the same table with the same
            // definition is placed before this one, otherwise the drop and add operations on each index could cause errors
            // due to other indexes referencing the index being dropped too early.
            foreach (IIndex index in state.Comparison.Target.Indexes)
            {
                // The target table must match the source table's mapped schema and its name.
                // Indexes with the same name or a different column count are ruled out before
                // comparing columns.
                if (index.Parent.Schema != state.ScriptInfo.GetMappedSchema(diffIndex.Parent.Schema) ||
                    index.Parent.Name != diffIndex.Parent.Name ||
                    index.Name == diffIndex.Name ||
                    index.Columns.Count != diffIndex.Columns.Count)
                {
                    continue;
                }

                // Columns are compared by position, so the same columns in a different order do
                // not match.
                bool sameDifinition = true;
                for (int i = 0; i < diffIndex.Columns.Count; i++)
                {
                    // A position matches only if Column, Expression and Name are equal, and the
                    // target Column also equals GetMappedSchema applied to the source Column.
                    if (index.Columns[i].Item1.Column != state.ScriptInfo.GetMappedSchema(diffIndex.Columns[i].Item1.Column) ||
                        index.Columns[i].Item1.Expression != diffIndex.Columns[i].Item1.Expression ||
                        index.Columns[i].Item1.Name != diffIndex.Columns[i].Item1.Name ||
                        index.Columns[i].Item1.Column != diffIndex.Columns[i].Item1.Column)
                    {
                        sameDifinition = false;
                        break;
                    }
                }

                if (sameDifinition)
                {
                    // Only the first matching target index is set as a predecessor; the loop stops
                    // there.
                    actionGroup.AddNodeBeforeThisOne(new ObjectReference(index), ActionGroupType.All);
                    break;
                }
            }
        }

        protected override void AddModifyActions(IEnumerable<IndexDifference> differences, ActionState state)
        {
            foreach (var diff in differences)
            {
                // Diffs whose cluster issue is resolved as Skip get no action, and neither do
                // indexes whose target table is in TablesToRebuild.
                if (SkipIgnoreClusterIssue(state, diff) || ParentRebuilt(diff, state))
                {
                    continue;
                }

                // The drop is added before the create so the old index is removed first. The table
                // generator's index rebuild event is then raised for this diff.
                if (NeedToRebuild(diff, state))
                {
                    this.AddDropActions(diff.MakeEnumerable(), state);
                    this.AddCreateActions(diff.MakeEnumerable(), state);
                    m_TableActionGenerator.CallIndexRebuildEvent(diff, state);
                }
                else
                {
                    // If no rebuild is needed, the index is altered in place with a single
                    // ModifyIndexAction.
                    state.AddAction(diff, new Actions.ModifyIndexAction(diff, state.ScriptInfo));
                }
            }
        }

        static bool SkipIgnoreClusterIssue(ActionState state, IndexDifference diff)
        {
            if (state.ScriptInfo.Issues.TryGetValue(diff, out DifferenceIssues differenceIssues) && differenceIssues.Count > 0)
            {
                var issue = differenceIssues.FirstOrDefault(i => i.IssueType == IssueType.ClustersNotSupported);
                // If no ClustersNotSupported issue is found, FirstOrDefault returns null and the
                // pattern test fails, so the diff is not skipped.
                return issue is ClustersNotSupportedIssue && issue.ResolutionType == ResolutionType.Skip;
            }

            return false;
        }

        protected override void AddDropActions(IEnumerable<IndexDifference> differences, ActionState state)
        {
            foreach (var diff in differences)
            {
                // Indexes whose table is in TablesToRebuild get no drop here, and neither do
                // target-only indexes that a table constraint depends on.
                if (ParentRebuilt(diff, state) || IndexIsPartOfConstraint(diff))
                {
                    continue;
                }

                switch (diff.ComparisonStatus)
                {
                    case ComparisonStatus.Different:
                        // The Different case uses the same name filter as AddCreateActions, so a
                        // diff held out of one is also held out of the other.
                        if (state.IndexesToRebuild.Values.All(x => x.ObjectInSource?.Name != diff.ObjectInSource?.Name && x.ObjectInTarget?.Name != diff.ObjectInTarget?.Name))
                        {
                            AddDropAction(state, diff);
                        }

                        break;
                    case ComparisonStatus.OnlyInSource:
                        // OnlyInSource and OnlyInTarget are each checked against a single side of
                        // the IndexesToRebuild entries. Other statuses, such as Equal, produce no
                        // drop.
                        if (state.IndexesToRebuild.Values.All(x => x.ObjectInSource?.Name != diff.ObjectInSource?.Name))
                        {
                            AddDropAction(state, diff);
                        }

                        break;
                    case ComparisonStatus.OnlyInTarget:
                        if (state.IndexesToRebuild.Values.All(x => x.ObjectInTarget?.Name != diff.ObjectInTarget?.Name))
                        {
                            AddDropAction(state, diff);
                        }

                        break;
                }
            }
        }

        void AddDropAction(ActionState state, IndexDifference d)
        {
            state.AddAction(d, Drop(d, state));
            // Each drop also marks one object as processed on the state.
            state.ObjectProcessed();
        }

        static bool ParentRebuilt(IndexDifference indexDifference, ActionState state)
        {
            IIndex index = indexDifference.ObjectInTarget;
            // False when there is no target index or it has no parent; otherwise the parent's
            // ObjectReference is looked up in TablesToRebuild.
            return index != null && index.Parent != null && state.TablesToRebuild.ContainsKey(new ObjectReference(indexDifference.ObjectInTarget.Parent));
        }

        static bool IndexIsPartOfConstraint(IndexDifference indexDifference)
        {
            // Applies only to target-only diffs on a table that is neither replaced nor removed.
            if (indexDifference != null && indexDifference.ObjectInSource == null)
            {
                IIndex index = indexDifference.ObjectInTarget;
                if (index != null && index.Parent is ITable &&
                    !indexDifference.BecomeReplaced && !indexDifference.BecomeRemoved)
                {
                    // Matches the constraint's dependency index by name alone; the schema is not
                    // compared.
                    return ((ITable)index.Parent).IndexConstraints.Any(indexConstraint => indexConstraint.DependencyIndexName == indexDifference.ObjectInTarget.Name);
                }
            }

            return false;
        }

        /// <summary>
        /// Any true check forces a drop and recreate; a false result leads AddModifyActions to an
        /// in-place modify. Null returns false.
        /// </summary>
        public static bool NeedToRebuild(IndexDifference d, ActionState state)
        {
            if (d == null)
            {
                return false;
            }

            if (d.ColumnsDifferent ||
                d.IndexTypeDifferent ||
                d.UniqueDifferent ||
                d.StorageTypeDifferent ||
                d.ParentDifferent ||
                d.DomainIndexParametersDifferent ||
                d.DomainIndexTypeNameDifferent ||
                d.DomainIndexTypeSchemaDifferent)
            {
                return true;
            }

            // A changed partitioning scheme also adds a PartitioningChange warning as a side
            // effect, which AddModifyActions can trigger.
            var ipsd = d.Storage as PartitionedIndexStorageDifference;
            if (ipsd != null && ipsd.ComparisonStatus == ComparisonStatus.Different)
            {
                state.Warnings.Add(WarningType.PartitioningChange, d);
                return true;
            }

            if (d.Storage != null)
            {
                // These storage attribute differences on the index force a rebuild; other storage
                // differences fall through to the later checks.
                if (d.Storage.FreelistGroupsDifferent ||
                    d.Storage.MinExtentsDifferent ||
                    d.Storage.MaxExtentsDifferent ||
                    d.Storage.NextExtentDifferent)
                {
                    return true;
                }
            }

            // This rule rebuilds only when the source index is usable. For example, a target index
            // marked unusable whose source is usable is rebuilt; if the source is the unusable
            // one, this rule does not apply.
            if (d.UnusableDifferent && d.ObjectInSource.Unusable == false)
            {
                return true;
            }

            if (d.JoinedColumnsDifferent)
            {
                return true;
            }

            if (d.IndexingDifferent)
            {
                return true;
            }

            return false;
        }

        static bool UniqueIndexIsCreatedInTable(IndexDifference indexDifference)
        {
            // True only for a normal unique index that shares its name with a table index
            // constraint whose first listed table column is virtual.
            var idx = indexDifference.ObjectInSource;
            var table = indexDifference.ObjectInSource.Parent as ITable;
            if (table != null && table.IndexConstraints.TryGetValue(idx.Name, out var indexConstraint) &&
                idx.IndexType == RelationalIndexType.Normal &&
                idx.Unique)
            {
                // Only the first table column, in table column order, that the constraint names is
                // tested. For example, with constraint columns (A, V), A earlier in the table and
                // V virtual, the result is false.
                var virtualCol = ((ITableObject)table).Columns.FirstOrDefault(x => indexConstraint.Columns.Any(y => y == x.Name));
                return virtualCol != null && virtualCol.Virtual;
            }

            return false;
        }
    }
}

/*
 * Decides which indexes and statistics on a table must be created, dropped, altered or rebuilt,
 * writing the results into a shared IndexesChanges and adding target-version warnings to a shared
 * Messages. CalculateWork compares each source index with its name-matched target index. Then,
 * unless all indexes are ignored, it queues unmatched target indexes for drop. Pairs that compare
 * equal go through further checks: a change of inlining, recording for a later partition-scheme
 * pass, and rebuilding around user-defined type rebinding, which can also queue check constraints.
 * RebuildDueToPartitionSchemeChanges reads the pairs recorded by CalculateWork, so it only acts
 * after CalculateWork has run.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.SqlServerRules;
using ZalriLio.DalbeBex.Engine.Model;
using ZalriLio.DalbeBex.Engine.Model.ExtensionMethods;

namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.SubObjects {
    [SuppressMessage("ReSharper", "ParameterTypeCanBeEnumerable.Local")]
    internal class IndexChangesCalculator {
        readonly Messages m_Warnings;
        readonly IndexesChanges m_IndexesChanges;
        /// <summary>
        /// These are field bindings whose user-defined type is being removed or rebound. Equal
        /// indexes that touch those fields on the target table are dropped or recreated.
        /// </summary>
        readonly FieldBindings m_UdTsToRemoveFromFields;
        readonly FieldBindings m_UdTsToRebindToFields;
        readonly CheckConstraintChangesCalculator m_CheckConstraintChangesCalculator;

        readonly FulltextChangesCalculator m_FulltextChangesCalculator;
        readonly FilestreamIndexCalculator m_FilestreamIndexMemoizer;

        readonly DalbeBexTableMappings m_TableMappings;
        readonly Options m_Options;
        readonly ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning.IFeatureChecker m_TargetFeatures;
        readonly bool m_GeneratingScriptActions;
        /// <summary>
        /// CalculateWork fills this with equal index pairs whose target is partitioned.
        /// RebuildDueToPartitionSchemeChanges reads it.
        /// </summary>
        readonly List<PartitionIndex> m_EqualPartitionedIndexes = new List<PartitionIndex>();

        public IndexChangesCalculator(Messages warnings, IndexesChanges indexesChanges, FieldBindings udTsToRemoveFromFields, FieldBindings udTsToRebindToFields, CheckConstraintChangesCalculator checkConstraintChangesCalculator, FulltextChangesCalculator fulltextChangesCalculator, FilestreamIndexCalculator filestreamIndexMemoizer, DalbeBexTableMappings tableMappings, Options options, ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning.IFeatureChecker targetFeatures, bool generatingScriptActions) {
            m_Warnings = warnings;
            m_IndexesChanges = indexesChanges;
            m_UdTsToRemoveFromFields = udTsToRemoveFromFields;
            m_UdTsToRebindToFields = udTsToRebindToFields;
            m_CheckConstraintChangesCalculator = checkConstraintChangesCalculator;
            m_FulltextChangesCalculator = fulltextChangesCalculator;
            m_FilestreamIndexMemoizer = filestreamIndexMemoizer;
            m_TableMappings = tableMappings;
            m_Options = options;
            m_TargetFeatures = targetFeatures;
            m_GeneratingScriptActions = generatingScriptActions;
        }

        /// <summary>
        /// This sets only the warnings, the change collection, the options and the feature checker.
        /// The other calculators, bindings and mappings stay null, so only members that avoid them
        /// can run, such as QueueObjectForCreate, QueueObjectForDrop, DropIndexes and
        /// DropStatistics.
        /// </summary>
        public IndexChangesCalculator(Messages warnings, IndexesChanges indexesChanges, Options options, ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning.IFeatureChecker targetFeatures) {
            m_Warnings = warnings;
            m_IndexesChanges = indexesChanges;
            m_Options = options;
            m_TargetFeatures = targetFeatures;
        }

        public void CalculateWork(Table sourceTable, Table targetTable) {
            foreach (var sourceIndex in sourceTable.Indexes) {
                CalculateWorkTableIndex(sourceIndex, sourceTable, targetTable);
            }

            // Source indexes are still examined when every index is ignored. Only the drop of
            // unmatched target indexes is skipped.
            if (m_Options.AreAllEnabled(Options.IgnoreIndexes)) {
                return;
            }

            foreach (var targetIndex in targetTable.Indexes) {
                var sourceIndex = sourceTable.Indexes.GetMatchForSystemNameableObject(targetIndex, m_Options);

                // Unmatched target indexes that the options mark as ignored are left in place.
                if (sourceIndex == null && !targetIndex.ShouldBeIgnored(m_Options)) {
                    QueueObjectForDrop(targetIndex);
                }
            }
        }

        void CalculateWorkTableIndex(Index sourceIndex, Table sourceTable, Table targetTable) {
            var targetIndex = targetTable.Indexes.GetMatchForSystemNameableObject(sourceIndex, m_Options);

            if (targetIndex == null) {
                // A source index with no target match is not created when TableChangesCalculator
                // judges it to be the filestream unique index, using the shared filestream
                // memoizer.
                var isFilestreamUniqueIndex = TableChangesCalculator.IsProbablyFilestreamUniqueIndex(m_FilestreamIndexMemoizer, m_Options, sourceIndex, sourceTable, targetTable);

                if (!isFilestreamUniqueIndex) {
                    QueueObjectForCreate(sourceIndex);
                }
                return;
            }

            // The comparison context carries the options and the table mapping looked up from the
            // target table's fully qualified name.
            var indexDiffs = sourceIndex.CompareWith(targetIndex, new ComparisonContext(m_Options, m_TableMappings.FromTwo(targetTable.FullyQualifiedName))).ToList();

            // Any difference besides "Index is disabled" forces a rebuild. If "Index is disabled"
            // is the only difference, the index is altered instead. For example, that difference
            // plus any other one gives a rebuild.
            if (indexDiffs.Any(x => x.Name != "Index is disabled")) {
                QueueObjectForRebuild(sourceIndex, targetIndex, targetTable);
            } else if (indexDiffs.Any(x => x.Name == "Index is disabled")) {
                QueueObjectForAlter(sourceIndex, targetIndex, indexDiffs);
            } else if (m_GeneratingScriptActions) {
                if (ChangeOfInlining(targetTable, sourceTable, targetIndex, m_Options)) {
                    m_IndexesChanges.IndexesToCreate.AddIfNotExists(sourceIndex);
                    QueueObjectForDrop(targetIndex);
                }
            }
            else {
                // track these for later analysis - maybe they're being rebound to a different partition scheme
                if (targetIndex.IsPartitioned) {
                    m_EqualPartitionedIndexes.Add(new PartitionIndex(sourceIndex, targetIndex));
                }

                RebuildAroundUDTRebinding(sourceIndex, sourceTable, targetTable);
            }
        }

        internal void QueueObjectForDrop(Index index) {
            m_IndexesChanges.IndexesToDrop.AddIfNotExists(index);
        }

        /// <summary>
        /// Pairs a source index with its equal target index for the later partition-scheme pass.
        /// </summary>
        class PartitionIndex
        {
            public Index Source { get; }
            public Index Target { get; }

            public PartitionIndex(Index source, Index target) {
                Source = source;
                Target = target;
            }
        }

        /// <summary>
        /// Ignored indexes, statistics when statistics are ignored, and indexes already queued are
        /// all skipped. An unsupported columnstore or incremental feature only adds a warning, and
        /// the index is still queued.
        /// </summary>
        public void QueueObjectForCreate(Index index, Options? optionsParam = null) {
            // Options supplied by the caller replace the calculator's own for the ignore checks
            // and the filegroups check.
            var options = optionsParam ?? m_Options;
            if (index.ShouldBeIgnored(options)) {
                return;
            }

            if (index.Statistics && options.AreAnyEnabled(Options.IgnoreStatistics)) {
                return;
            }

            // An already queued index returns here, before any warnings are built again.
            if (m_IndexesChanges.IndexesToCreate.Contains(index)) {
                return;
            }

            var relationalIndex = index as RelationalIndex;
            // The clustered columnstore case is tested first. A clustered columnstore index on a
            // target lacking both features gets only the clustered warning.
            if (relationalIndex != null && relationalIndex.Columnstore && relationalIndex.Clustered && !m_TargetFeatures.SupportsClusteredColumnstoreIndexes) {
                m_Warnings.AddIfNotExists(new Message(
                    "TargetUnsupportedClusteredColumnstoreIndex",
                    "Clustered columnstore index not supported",
                    index,
                    WarningSeverity.Serious,
                    "The clustered columnstore index {0} on table {1} is not supported in the target database version.",
                    index.FullyQualifiedName,
                    index.Parent.FullyQualifiedName));
            }
            else if (relationalIndex != null && relationalIndex.Columnstore && !m_TargetFeatures.SupportsColumnstoreIndexes) {
                m_Warnings.AddIfNotExists(new Message(
                    "TargetUnsupportedColumnstoreIndex",
                    "Columnstore index not supported",
                    index,
                    WarningSeverity.Serious,
                    "The columnstore index {0} on table {1} is not supported in the target database version.",
                    index.FullyQualifiedName,
                    index.Parent.FullyQualifiedName));
            }

            // Incremental statistics raise a warning in two cases: the target lacks the feature,
            // or the feature is supported but filegroups and partition schemes are being ignored.
            if (index.Incremental) {
                if (m_TargetFeatures.SupportsIncrementalStatistics) {
                    if (options.AreAllEnabled(Options.IgnoreFileGroups)) {
                        m_Warnings.AddIfNotExists(new Message(
                            "StatisticIncrementalWithIgnoreFileGroups",
                            "Deploying incremental statistics while ignoring partitions",
                            index,
                            WarningSeverity.Serious,
                            "Indexes using the STATISTICS_INCREMENTAL option and statistics using the INCREMENTAL option are only supported on partitioned tables.\r\n\r\nThe 'Ignore filegroups, partition schemes and partition functions' option is selected, so partition schemes will be ignored.This may cause the deployment of {0} on {1} to fail.\r\n\r\nTo stop ignoring partition schemes, clear the 'Ignore filegroups, partition schemes and partition functions' option.\r\n",
                            index.FullyQualifiedName,
                            index.Parent.FullyQualifiedName));
                    }
                }
                else {
                    m_Warnings.AddIfNotExists(new Message(
                        "TargetUnsupportedStatisticIncremental",
                        "Incremental statistics not supported",
                        index,
                        WarningSeverity.Serious,
                        "The STATISTICS_INCREMENTAL option for indexes and the INCREMENTAL option for statistics aren't supported in previous versions of SQL Server (SQL Server 2012 and earlier) and Microsoft Azure SQL Database. The deployment script will not include the incremental statistics option for {0} on {1}.",
                        index.FullyQualifiedName,
                        index.Parent.FullyQualifiedName));
                }
            }

            m_IndexesChanges.IndexesToCreate.AddIfNotExists(index);
        }

        void QueueObjectForAlter(Index sourceIndex, Index targetIndex, List<EqualityDifference> indexDiffs) {
            m_IndexesChanges.IndexesToAlter.Add(ObjectToAlter.Create(sourceIndex,targetIndex,indexDiffs));
        }

        /// <summary>
        /// The source index is queued for create first. The target index is dropped only when it is
        /// not ignored, and full-text indexes that depend on it are passed for rebuild before its
        /// drop is queued.
        /// </summary>
        void QueueObjectForRebuild(Index sourceIndex, Index targetIndex, Table targetTable) {
            QueueObjectForCreate(sourceIndex);

            if (!targetIndex.ShouldBeIgnored(m_Options)) {
                m_FulltextChangesCalculator.RebuildDependentFullTextIndexes(targetTable, targetIndex);

                QueueObjectForDrop(targetIndex);
            }
        }

        internal void RebuildDueToPartitionSchemeChanges(PartitionScheme partitionScheme) {
            foreach (var partitionIndex in m_EqualPartitionedIndexes) {
                var sourceIndex = partitionIndex.Source;
                var targetIndex = partitionIndex.Target;
                

                // The index's filegroup-or-scheme name is built into a fully qualified name with a
                // null first part and compared with the scheme's name under the options. A match
                // drops and recreates the pair.
                if (sourceIndex.FileGroupOrPartitionScheme != null && Utils.IdenticalStrings(partitionScheme.FullyQualifiedName, Utils.BuildFullyQualifiedName(null, sourceIndex.FileGroupOrPartitionScheme), m_Options)) {
                    QueueObjectForDrop(targetIndex);
                    m_IndexesChanges.IndexesToCreate.AddIfNotExists(sourceIndex);
                }
            }
        }

        /// <summary>
        /// An empty sequence returns before the filestream lookup. Otherwise the target's best
        /// filestream index is found once for all the indexes.
        /// </summary>
        internal void QueueForDropIfNotFilestreamIndex(IEnumerable<Index> indexes, Table table, Table tableInSource) {
            if (!indexes.Any()) {
                return;
            }

            var filestreamIndex = m_FilestreamIndexMemoizer.GetBestFilestreamIndexInTarget(table, tableInSource, m_Options, new ComparisonContext(m_Options, m_TableMappings.FromTwo(table.FullyQualifiedName)));

            foreach (var index in indexes) {
                var relationalIndex = index as RelationalIndex;
                // && binds tighter than ||, so a relational index is kept if it has the filestream
                // index's name or it is a history-table clustered index.
                if (relationalIndex != null && filestreamIndex != null && Utils.IdenticalStrings(filestreamIndex.Name, relationalIndex.Name, m_Options) ||
                    relationalIndex != null && relationalIndex.IsHistoryTableClusteredIndex()) {
                    continue;
                }

                QueueObjectForDrop(index);
            }
        }

        /// <summary>
        /// The filestream check always uses the calculator's own options. optionsParam only reaches
        /// QueueObjectForCreate.
        /// </summary>
        internal void QueueForCreateIfNotFilestreamIndex(IList<Index> indexes, Table sourceTable, Table targetTable, Options? optionsParam = null) {
            if (indexes.Count == 0) {
                return;
            }

            foreach (var index in indexes) {
                var isFilestreamUniqueIndex = TableChangesCalculator.IsProbablyFilestreamUniqueIndex(m_FilestreamIndexMemoizer, m_Options, index, sourceTable, targetTable);

                if (!isFilestreamUniqueIndex) {
                    QueueObjectForCreate(index, optionsParam);
                }
            }
        }

        internal void DropIndexes(ViewTableSuperClass targetTable) {
            // Statistics and system-generated graph indexes are not dropped here.
            foreach (var index in targetTable.Indexes.Where(index => !index.Statistics && !index.IsSystemGeneratedGraphIndex)) {
                QueueObjectForDrop(index);
            }
        }

        /// <summary>
        /// Only statistics are dropped here. Other indexes go through DropIndexes.
        /// </summary>
        internal void DropStatistics(Table table) {
            foreach (var statistic in table.Indexes.Statistics) {
                m_IndexesChanges.IndexesToDrop.AddIfNotExists(statistic);
            }
        }

        internal bool AnyIndexesBeingDroppedForPrimaryKeys(Table targetTable) {
            // Reads drops already queued, so the result depends on which calculations ran before
            // the call.
            return m_IndexesChanges.IndexesToDrop.Relational.Any(i => i.Parent == targetTable && i.PrimaryKey);
        }

        internal bool AnyIndexesBeingCreatedForPrimaryKeys(Table targetTable) {
            return m_IndexesChanges.IndexesToCreate.Relational.Any(i => i.Parent == targetTable && i.PrimaryKey);
        }

        /// <summary>
        /// The exclusive-or is true when the index's current place disagrees with where it should
        /// go. For example, an index inline in the target that the rules would not inline, and that
        /// is not the source filestream index, gives true ^ false = true, so it is rebuilt.
        /// </summary>
        bool ChangeOfInlining(Table targetTable, Table sourceTable, Index index, Options options) {
            var inlineRules = InlineRules.Create(options, targetTable.Database.GetSupportedFeatures());

            var isInlineInTarget = targetTable.ScriptSource.IsCovering(index.ScriptSourceForDefinition);

            var bestFilestreamIndexInSource = m_FilestreamIndexMemoizer.GetBestFilestreamIndexInSource(sourceTable, targetTable, options);
            // An index is expected inline if the inline rules say so, or if its name matches the
            // best filestream index in the source.
            var shouldBeInlined = inlineRules.WillBeInlined(index) ||
                                  (bestFilestreamIndexInSource != null && Utils.IdenticalStrings(index.Name, bestFilestreamIndexInSource.Name, options));

            return isInlineInTarget ^ shouldBeInlined;
        }

        /// <summary>
        /// Bindings are matched to the target table, and fields are matched by name against the
        /// source index.
        /// </summary>
        void RebuildAroundUDTRebinding(Index sourceIndex, Table sourceTable, Table targetTable) {
            if (m_UdTsToRemoveFromFields.Count > 0) {
                foreach (var udTToRemove in m_UdTsToRemoveFromFields) {
                    if (udTToRemove.Field.Table == targetTable) {
                        // Statistics are skipped when statistics are ignored, the same filter
                        // QueueObjectForCreate applies.
                        if (sourceIndex.Statistics && m_Options.AreAnyEnabled(Options.IgnoreStatistics)) {
                            continue;
                        }

                        if (sourceIndex.Fields.ContainsField(udTToRemove.Field.Name)) {
                            QueueObjectForDrop(sourceIndex);
                        }
                    }
                }
            }

            if (m_UdTsToRebindToFields.Count > 0) {
                // Collects every field of each index recreated for a rebound type. Case
                // sensitivity follows the object-definition option.
                var fieldsToDependOn = new Fields(m_Options.AreAnyEnabled(Options.CaseSensitiveObjectDefinition));
                foreach (var udTToRebindTo in m_UdTsToRebindToFields) {
                    if (udTToRebindTo.Field.Table == targetTable &&
                        sourceIndex.Fields.ContainsField(udTToRebindTo.Field.Name)) {
                        QueueObjectForCreate(sourceIndex);

                        foreach (IndexField field in sourceIndex.Fields) {
                            fieldsToDependOn.AddIfNotExists(field.Field);
                        }
                    }
                }

                if (fieldsToDependOn.Count > 0) {
                    foreach (var sourceCheckConstraint in sourceTable.CheckConstraints) {
                        // Only constraints with no bound fields but with text are scanned. The
                        // first element of each reference parsed from the expression is looked up
                        // among the collected fields, and a match queues the constraint for
                        // create.
                        if (sourceCheckConstraint.Fields.Count == 0 && !String.IsNullOrEmpty(sourceCheckConstraint.Text)) {
                            foreach (string[] referencedFieldArray in
                                DependenciesHelper.GetDependenciesFromComputedColumnExpression(sourceCheckConstraint.Text)) {
                                if (fieldsToDependOn.ContainsField(referencedFieldArray[0])) {
                                    m_CheckConstraintChangesCalculator.QueueObjectForCreate(sourceCheckConstraint);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}

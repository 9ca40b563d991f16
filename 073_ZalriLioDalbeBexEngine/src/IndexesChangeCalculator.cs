/*
 * Works out which indexes must be created, dropped or altered when a table is compared with its
 * counterpart, and writes the results into a shared IndexesChanges passed in by the caller.
 * CalculateWorkTableIndexes pairs each source index with its target match, passes new or changed
 * indexes to the IndexWarningsCalculator and queues drops. Side effects spill into full-text,
 * check constraint and user-defined type work. Unchanged partitioned indexes on targets other than
 * script folders are remembered in a private list, so RebuildDueToPartitionSchemeChanges must run
 * after the per-table passes.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Model;
using ZalriLio.DalbeBex.Engine.Model.ExtensionMethods;
using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.SqlServerRules;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;

namespace ZalriLio.DalbeBex.Engine
{
    public class IndexesChangeCalculator
    {
        readonly CheckConstraintChangesCalculator m_CheckConstraintChangesCalculator;
        readonly PartitionSchemesChanges m_PartitionSchemeChanges;
        readonly FilestreamIndexCalculator m_FilestreamIndexCalculator;
        readonly FulltextChanges m_FulltextChanges;
        readonly IndexWarningsCalculator m_IndexWarningsCalculator;
        /// <summary>
        /// Filled only for partitioned target indexes that match their source with no difference on
        /// a target that is not a script folder; RebuildDueToPartitionSchemeChanges reads it later.
        /// </summary>
        readonly List<PartitionIndex> m_EqualPartitionedIndexes;
        readonly FieldBindings m_UdTsToRemoveFromFields;
        readonly FieldBindings m_UdTsToRebindToFields;
        readonly IndexesChanges m_IndexesChanges;

        public IndexesChangeCalculator(IndexWarningsCalculator indexWarningsCalculator, FieldBindings udTsToRemoveFromFields,
            FieldBindings udTsToRebindToFields, 
            CheckConstraintChangesCalculator checkConstraintChangesCalculator, IndexesChanges indexesChanges,
            PartitionSchemesChanges partitionSchemeChanges, FilestreamIndexCalculator filestreamIndexCalculator,
            FulltextChanges fulltextChanges)
        {
            m_IndexWarningsCalculator = indexWarningsCalculator;
            m_IndexesChanges = indexesChanges;
            m_UdTsToRemoveFromFields = udTsToRemoveFromFields;
            m_UdTsToRebindToFields = udTsToRebindToFields;
            m_CheckConstraintChangesCalculator = checkConstraintChangesCalculator;
            m_PartitionSchemeChanges = partitionSchemeChanges;
            m_FilestreamIndexCalculator = filestreamIndexCalculator;
            m_FulltextChanges = fulltextChanges;
            m_EqualPartitionedIndexes = new List<PartitionIndex>();
        }

        /// <summary>
        /// Reads drops already queued, so the answer is only complete once the index passes for
        /// this table have run.
        /// </summary>
        public bool AnyIndexesBeingDroppedForPrimaryKeys(Table targetTable)
        {
            return m_IndexesChanges.IndexesToDrop.Relational.Any(i => i.Parent==targetTable && i.PrimaryKey);
        }

        public bool AnyIndexesBeingCreatedForPrimaryKeys(Table targetTable)
        {
            return m_IndexesChanges.IndexesToCreate.Relational.Any(i => i.Parent==targetTable && i.PrimaryKey);
        }

        /// <summary>
        /// Returns true when the index's inlining state would flip. One side is whether the target
        /// table's script source covers the index's script source; the other is whether the rules
        /// inline it, or its name matches the best source filestream index. For example, covered
        /// true and would-inline false gives true, so the caller drops and recreates the index.
        /// </summary>
        bool ChangeOfInlining(Table targetTable, Table sourceTable, Index index, Options options)
        {
            var rules = InlineRules.Create(options, targetTable.Database.GetSupportedFeatures());

            var indexCoveredByTable = targetTable.ScriptSource.IsCovering(index.ScriptSource);
            var bestFilestreamIndexInSource = m_FilestreamIndexCalculator.GetBestFilestreamIndexInSource(sourceTable, targetTable, options);
            var indexWouldBeInlinedInTable = rules.WillBeInlined(index) || 
                (bestFilestreamIndexInSource!=null && Utils.IdenticalStrings(index.Name, bestFilestreamIndexInSource.Name, options));
            var inliningOf = indexCoveredByTable ^ indexWouldBeInlinedInTable;
            return inliningOf;
        }

        /// <summary>
        /// Runs the per-index comparison for every source index. Unless IgnoreIndexes is fully on,
        /// it then queues for drop each target index that has no source match and is not itself
        /// ignored. AddIfNotExists prevents a second entry when an index was already queued.
        /// </summary>
        public void CalculateWorkTableIndexes(Table sourceTable, Table targetTable, IDatabase targetDatabase, Fields fieldsToModify, Options options, ComparisonContext context)
        {
            if (sourceTable.Indexes.Count > 0)
            {
                //calculate CREATE, ALTER and DROP of indexes for each table we want to alter
                foreach (var sourceIndex in sourceTable.Indexes)
                {
                    CalculateWorkTableIndex(sourceIndex, sourceTable, targetTable, targetDatabase, fieldsToModify, context);
                }
            }

            if (!options.AreAllEnabled(Options.IgnoreIndexes))
            {
                foreach (var index in targetTable.Indexes)
                {
                    var match = sourceTable.Indexes.GetMatchForSystemNameableObject(index, options);
                    if (match == null && !index.ShouldBeIgnored(options))
                    {
                        m_IndexesChanges.IndexesToDrop.AddIfNotExists(index);
                    }
                }
            }
        }

        /// <summary>
        /// Handles one source index. No target match means passing it to the warnings calculator,
        /// unless it looks like a filestream unique index. Real differences mean re-adding it and
        /// dropping the old index. A difference only in the disabled state becomes an alter. No
        /// difference can still trigger rebuilds for inlining, partition or user-defined type
        /// reasons.
        /// </summary>
        void CalculateWorkTableIndex(Index sourceIndex, Table sourceTable, Table targetTable, IDatabase targetDatabase, Fields fieldsToModify, ComparisonContext context)
        {
            var options = context.Options;
            var targetIndex = targetTable.Indexes.GetMatchForSystemNameableObject(sourceIndex, options);

            if (targetIndex == null)
            {
                var filestreamIndex = TableChangesCalculator.IsProbablyFilestreamUniqueIndex(
                    m_FilestreamIndexCalculator, options, sourceIndex, sourceTable, targetTable);

                if (!filestreamIndex)
                {
                    m_IndexWarningsCalculator.TryAddOrWarnAboutIndex(sourceIndex, targetDatabase, options);
                }
            }
            else
            {
                var difference = sourceIndex.CompareWith(targetIndex, context).ToList();

                // Checked before the disabled-only branch, so mixed differences never take the
                // cheaper alter path. For example, differences of a disabled state plus a column
                // change land here.
                if (difference.Any(x => x.Name != "Index is disabled"))
                {
                    m_IndexWarningsCalculator.TryAddOrWarnAboutIndex(sourceIndex, targetDatabase, options);

                    // An ignored target index is neither dropped nor allowed to trigger full-text
                    // rebuilds.
                    if (!targetIndex.ShouldBeIgnored(options))
                    {
                        RebuildDependentFullTextIndexes(targetTable, targetIndex);
                        m_IndexesChanges.IndexesToDrop.AddIfNotExists(targetIndex);
                    }
                }
                else if (difference.Any(x => x.Name == "Index is disabled"))
                {
                    // Only the disabled state differs, so an alter carrying the difference list is
                    // enough.
                    m_IndexesChanges.IndexesToAlter.Add(ObjectToAlter.Create(sourceIndex, targetIndex, difference));
                }
                else
                {
                    // Script folder targets only check whether the index moves into or out of the
                    // table's script; partition and type rebinding checks run only for other
                    // targets.
                    if (targetDatabase.DatabaseSource == DatabaseSource.ScriptFolder)
                    {
                        if (ChangeOfInlining(targetTable, sourceTable, targetIndex, options))
                        {
                            m_IndexesChanges.IndexesToCreate.AddIfNotExists(sourceIndex);
                            m_IndexesChanges.IndexesToDrop.AddIfNotExists(targetIndex);
                        }
                    }
                    else
                    {
                        // Saved so the later partition-scheme pass knows which unchanged indexes
                        // sit on a scheme that may be dropped.
                        if (targetIndex.IsPartitioned)
                        {
                            m_EqualPartitionedIndexes.Add(new PartitionIndex(sourceIndex, targetIndex));
                        }
                        RebindUserDefineTypes(sourceIndex, sourceTable, targetTable, targetDatabase, options);
                    }
                }
            }
        }

        /// <summary>
        /// Acts only when the index is the table's full-text key index. It queues every full-text
        /// column of the table for creation, and queues the table for full-text drop, create and
        /// add, so the full-text index follows the key index's rebuild.
        /// </summary>
        void RebuildDependentFullTextIndexes(Table targetTable, Index targetIndex)
        {
            if (targetTable.KeyIndexForFullTextIndex == targetIndex)
            {
                foreach (var field in targetTable.Fields)
                {
                    if (field.IsIncludedInFullTextIndex)
                    {
                        m_FulltextChanges.FullTextColumnsToCreate.AddIfNotExists(field);
                    }
                }
                m_FulltextChanges.FullTextViewsAndTablesToDrop.AddIfNotExists(targetTable);
                m_FulltextChanges.FullTextViewsAndTablesToCreate.AddIfNotExists(targetTable);
                m_FulltextChanges.FullTextViewsAndTablesToAdd.AddIfNotExists(targetTable);
            }
        }

        /// <summary>
        /// An unchanged partitioned index is dropped and recreated when its scheme name, built as a
        /// fully qualified name with a null first part, matches a scheme being dropped. For
        /// example, with the source on scheme PS1 and PS1 in the drop list, the target is queued
        /// for drop and the source for create.
        /// </summary>
        internal void RebuildDueToPartitionSchemeChanges(Options options)
        {
            if (m_PartitionSchemeChanges.PartitionSchemesToDrop.Count > 0)
            {
                foreach (var indexes in m_EqualPartitionedIndexes)
                {
                    var sourceIndex = indexes.Source;
                    var targetIndex = indexes.Target;

                    if ((sourceIndex.FileGroupOrPartitionScheme != null) && m_PartitionSchemeChanges.PartitionSchemesToDrop.Any(
                        x=>Utils.IdenticalStrings(x.FullyQualifiedName, Utils.BuildFullyQualifiedName(null, sourceIndex.FileGroupOrPartitionScheme), options)))
                    {
                        m_IndexesChanges.IndexesToDrop.AddIfNotExists(targetIndex);
                        m_IndexesChanges.IndexesToCreate.AddIfNotExists(sourceIndex);
                    }
                }
            }
        }

        /// <summary>
        /// For a type removal on this table, the source index is queued for drop when it contains
        /// the field. For a rebind, the index goes to the warnings calculator and all its fields
        /// are collected. Any collected fields make the table's check constraints drop and
        /// recreate.
        /// </summary>
        void RebindUserDefineTypes(Index sourceIndex, Table sourceTable, Table targetTable, IDatabase targetDatabase, Options options)
        {
            if (m_UdTsToRemoveFromFields.Count > 0)
            {
                foreach (var fieldBinding in m_UdTsToRemoveFromFields)
                {
                    if (fieldBinding.Field.Table==targetTable)
                    {
                        //If we are ignoring statistics then we should ignore this is as well...
                        if ((!sourceIndex.Statistics || !options.AreAnyEnabled(Options.IgnoreStatistics)) &&
                            sourceIndex.Fields.ContainsField(fieldBinding.Field.Name))
                        {
                            m_IndexesChanges.IndexesToDrop.AddIfNotExists(sourceIndex);
                        }
                    }
                }
            }

            // Case sensitivity follows CaseSensitiveObjectDefinition; AddIfNotExists keeps each
            // field once even when several bindings hit the same index.
            var fields = new Fields(options.AreAnyEnabled(Options.CaseSensitiveObjectDefinition));
            if (m_UdTsToRebindToFields.Count > 0)
            {
                foreach (var fieldBinding in m_UdTsToRebindToFields)
                {
                    if (fieldBinding.Field.Table == targetTable)
                    {
                        if (sourceIndex.Fields.ContainsField(fieldBinding.Field.Name))
                        {
                            m_IndexWarningsCalculator.TryAddOrWarnAboutIndex(sourceIndex, targetDatabase, options);

                            foreach (var field in sourceIndex.Fields)
                            {
                                fields.AddIfNotExists(field.Field);
                            }
                        }
                    }
                }

                if (fields.Count > 0)
                {
                    //Constraints need to be recreated also
                    m_CheckConstraintChangesCalculator.DropAndRecreateTableConstraints(sourceTable.CheckConstraints, targetTable.CheckConstraints,
                                             null, null, fields, false);
                }
            }
        }

        /// <summary>
        /// Queues each index for drop except a relational index named like the best filestream
        /// index in the target. For example, with that index named IX_A, a relational IX_A is kept,
        /// while any non-relational index is dropped. An empty input returns before the filestream
        /// lookup.
        /// </summary>
        public void DropIndexesIfNeeded(IEnumerable<Index> indexes, Table table, Table tableInSource, Options options, ComparisonContext context)
        {
            if (!indexes.Any())
            {
                return;
            }

            var bestFilestreamIndexInTarget = m_FilestreamIndexCalculator.GetBestFilestreamIndexInTarget(table, tableInSource, options, context);

            foreach (var index in indexes)
            {
                var relationalIndex = index as RelationalIndex;
                if (relationalIndex == null || bestFilestreamIndexInTarget == null || !Utils.IdenticalStrings(bestFilestreamIndexInTarget.Name,relationalIndex.Name, options))
                {
                    m_IndexesChanges.IndexesToDrop.AddIfNotExists(index);
                }
            }
        }

        /// <summary>
        /// Applies the no-match rule of CalculateWorkTableIndex to a whole collection, skipping
        /// probable filestream unique indexes.
        /// </summary>
        public void TryAddOrWarnAboutIndexes(Database targetDatabase, Options options, Indexes indexes, Table sourceTable, Table targetTable)
        {
            if (indexes.Count == 0)
                return;

            foreach (var index in indexes)
            {
                var filestreamIndex = TableChangesCalculator.IsProbablyFilestreamUniqueIndex(
                    m_FilestreamIndexCalculator, options, index, sourceTable, targetTable);

                if (!filestreamIndex)
                {
                    m_IndexWarningsCalculator.TryAddOrWarnAboutIndex(index, targetDatabase, options);
                }
            }
        }

        public void TryAddOrWarnAboutIndex(Index index, IDatabase targetDatabase, Options options)
        {
            m_IndexWarningsCalculator.TryAddOrWarnAboutIndex(index, targetDatabase, options);
        }

        /// <summary>
        /// Queues indexes for drop ahead of a table drop, leaving out statistics and
        /// system-generated graph indexes.
        /// </summary>
        public void DropIndexes(Table targetTable)
        {
            foreach (var index in targetTable.Indexes.Where(CanBeDroppedPriorToTableDrop))
            {
                m_IndexesChanges.IndexesToDrop.AddIfNotExists(index);
            }
        }

        static bool CanBeDroppedPriorToTableDrop(Index index)
        {
            // in SQL2005 dropping the heap index drops the table, this is valid for later releases as well
            return !index.Statistics && !index.IsSystemGeneratedGraphIndex;
        }

        /// <summary>
        /// Covers the statistics entries that DropIndexes leaves out.
        /// </summary>
        public void DropStatistics(Table table)
        {
            foreach (var statistics in table.Indexes.Statistics)
            {
                m_IndexesChanges.IndexesToDrop.AddIfNotExists(statistics);
            }
        }
        /// <summary>
        /// Pairs a source index with its equal target so the partition-scheme pass can drop one and
        /// create the other.
        /// </summary>
        class PartitionIndex
        {
            public PartitionIndex(Index source, Index target)
            {
                Source = source;
                Target = target;
            }

            public Index Source { get; }

            public Index Target { get; }
        }
    }
}

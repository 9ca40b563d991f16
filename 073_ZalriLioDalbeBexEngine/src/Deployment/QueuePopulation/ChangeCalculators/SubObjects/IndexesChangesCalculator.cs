/*
 * Decides, table by table, which indexes and statistics to drop, create or alter, writing the
 * results into the IndexesChanges and FulltextChanges it holds. Most new or changed source indexes
 * reach the create list through IndexWarningsCalculator, which filters them and records warnings
 * before queuing them. Dropping the target index that serves as the table's full-text key also
 * queues a full-text rebuild. Unchanged partitioned index pairs are remembered, so that
 * RebuildDueToPartitionSchemeChanges, called once the partition schemes to drop are known, can
 * recreate those on a dropped scheme. Unchanged indexes are also checked against pending
 * user-defined type bindings, which can drop them and recreate check constraints.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Model;
using ZalriLio.DalbeBex.Engine.Model.ExtensionMethods;

namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.SubObjects
{
    public class IndexesChangesCalculator
    {
        private readonly CheckConstraintChangesCalculator m_CheckConstraintChangesCalculator;
        private readonly PartitionSchemesChanges m_PartitionSchemeChanges;
        private readonly SqlServerRules.FilestreamIndexCalculator m_FilestreamIndexCalculator;
        private readonly FulltextChanges m_FulltextChanges;
        private readonly WarningGenerators.IndexWarningsCalculator m_IndexWarningsCalculator;
        /// <summary>
        /// Collects unchanged partitioned index pairs from CalculateWorkTableIndex across every
        /// table processed; only RebuildDueToPartitionSchemeChanges reads this list.
        /// </summary>
        private readonly List<PartitionIndex> m_EqualPartitionedIndexes;
        /// <summary>
        /// User-defined type bindings being removed. An index with a field named like a bound
        /// target-table column is queued for drop.
        /// </summary>
        private readonly FieldBindings m_UdTsToRemoveFromFields;
        /// <summary>
        /// Bindings being re-applied. Indexes over those columns are offered for create again, and
        /// the check constraints over their fields are dropped and recreated.
        /// </summary>
        private readonly FieldBindings m_UdTsToRebindToFields;
        private readonly IndexesChanges m_IndexesChanges;

        public IndexesChangesCalculator(
            WarningGenerators.IndexWarningsCalculator indexWarningsCalculator,
            FieldBindings udTsToRemoveFromFields,
            FieldBindings udTsToRebindToFields, 
            CheckConstraintChangesCalculator checkConstraintChangesCalculator, 
            IndexesChanges indexesChanges, 
            PartitionSchemesChanges partitionSchemeChanges, 
            SqlServerRules.FilestreamIndexCalculator filestreamIndexCalculator, 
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

        public bool AnyIndexesBeingDroppedForPrimaryKeys(Table targetTable)
        {
            // Answers only from what is already queued, so the result depends on which tables were
            // processed before the call.
            return m_IndexesChanges.IndexesToDrop.Relational.Any(i => i.Parent == targetTable && i.PrimaryKey);
        }

        public bool AnyIndexesBeingCreatedForPrimaryKeys(Table targetTable)
        {
            return m_IndexesChanges.IndexesToCreate.Relational.Any(i => i.Parent == targetTable && i.PrimaryKey);
        }

        /// <summary>
        /// Returns true when the index's inlining would change. isInlined says whether its
        /// definition currently sits inside the table's script. will_be_inlined says whether the
        /// inline rules, or a name match with the source's filestream unique index, would put it
        /// there. XOR yields the change: inlined now but not later gives true ^ false = true, while
        /// inlined both times gives false.
        /// </summary>
        private bool ChangeOfInlining(Table targetTable, Table sourceTable, Index index, Options options)
        {
            var inlineChecker = SqlServerRules.InlineRules.Create(options, targetTable.Database.GetSupportedFeatures());
            bool isInlined = targetTable.ScriptSource.IsCovering(index.ScriptSourceForDefinition);
            var filestreamTableIndexInSource = m_FilestreamIndexCalculator.GetBestFilestreamIndexInSource(sourceTable,
                targetTable, options);
            var will_be_inlined = (inlineChecker.WillBeInlined(index) || 
                                  (filestreamTableIndexInSource != null && Utils.IdenticalStrings(index.Name, filestreamTableIndexInSource.Name, options)));
            return (isInlined ^ will_be_inlined);
        }

        public void CalculateWorkTableIndexes(Table sourceTable, Table targetTable, IDatabase targetDatabase, Fields fieldsToModify, Options options, ComparisonContext context)
        {
            if (sourceTable.Indexes.Count > 0)
            {
                foreach (Index sourceIndex in sourceTable.Indexes)
                {
                    // This loop runs before the IgnoreIndexes check, so that check only skips the
                    // reverse pass below.
                    CalculateWorkTableIndex(sourceIndex, sourceTable, targetTable, targetDatabase, fieldsToModify, context);
                }
            }

            if (options.AreAllEnabled(Options.IgnoreIndexes))
            {
                return;
            }

            foreach (Index targetIndex in targetTable.Indexes)
            {
                var sourceIndex = sourceTable.Indexes.GetMatchForSystemNameableObject(targetIndex, options);
                // A target index with no source counterpart is dropped, unless its own ignore
                // rules exclude it.
                if (sourceIndex == null && !targetIndex.ShouldBeIgnored(options))
                {
                    m_IndexesChanges.IndexesToDrop.AddIfNotExists(targetIndex);
                }
            }
        }

        private void CalculateWorkTableIndex(Index sourceIndex, Table sourceTable, Table targetTable,
            IDatabase targetDatabase, Fields fieldsToModify, ComparisonContext context)
        {
            var options = context.Options;
            Index targetIndex = targetTable.Indexes.GetMatchForSystemNameableObject(sourceIndex, options);
            if (targetIndex == null)
            {
                // A source index missing from the target is offered for create through the
                // warnings calculator, unless it looks like the filestream unique index.
                if (!TableChangesCalculator.IsProbablyFilestreamUniqueIndex(m_FilestreamIndexCalculator, options, sourceIndex, sourceTable, targetTable))
                {
                    m_IndexWarningsCalculator.TryAddOrWarnAboutIndex(sourceIndex, targetDatabase, options);
                }
                return;
            }

            List<EqualityDifference> differences = sourceIndex.CompareWith(targetIndex, context).ToList();

            // Any difference other than the disabled flag means a rebuild: the source index is
            // offered for create and the target index is dropped. For example, {Index is disabled}
            // alone goes to the alter branch, while that plus any other named difference comes
            // here.
            if (differences.Any(x => x.Name != "Index is disabled"))
            {
                m_IndexWarningsCalculator.TryAddOrWarnAboutIndex(sourceIndex, targetDatabase, options);
                // For an ignored target index, the drop and any full-text rebuild are skipped,
                // though the source index was still offered for create above.
                if (!targetIndex.ShouldBeIgnored(options))
                {
                    // If the dropped index is the table's full-text key, the table's full-text
                    // index is queued to be rebuilt along with it.
                    RebuildDependentFullTextIndexes(targetTable, targetIndex);
                    m_IndexesChanges.IndexesToDrop.AddIfNotExists(targetIndex);
                }
            }
            else if (differences.Any(x => x.Name == "Index is disabled"))
            {
                m_IndexesChanges.IndexesToAlter.Add(ObjectToAlter.Create(sourceIndex, targetIndex, differences));
            }
            else if (targetDatabase.DatabaseSource == DatabaseSource.ScriptFolder)
            {
                // An identical index in a script-folder target is only moved when its inlining
                // changes, by dropping the target and creating the source.
                if (ChangeOfInlining(targetTable, sourceTable, targetIndex, options))
                {
                    m_IndexesChanges.IndexesToCreate.AddIfNotExists(sourceIndex);
                    m_IndexesChanges.IndexesToDrop.AddIfNotExists(targetIndex);
                }
            }
            else
            {
                // For an identical index in a live database, partitioned pairs are remembered for
                // the partition scheme check, and then every index is checked against the pending
                // type bindings.
                if (targetIndex.IsPartitioned)
                {
                    m_EqualPartitionedIndexes.Add(new PartitionIndex(sourceIndex, targetIndex));
                }

                RebindUserDefineTypes(sourceIndex, sourceTable, targetTable, targetDatabase, options);
            }
        }

        private void RebuildDependentFullTextIndexes(Table targetTable, Index targetIndex)
        {
            // Only the table's full-text key index triggers this; for any other index nothing is
            // queued.
            if (targetTable.KeyIndexForFullTextIndex == targetIndex)
            {
                foreach (IField field in targetTable.Fields)
                {
                    if (field.IsIncludedInFullTextIndex)
                    {
                        m_FulltextChanges.FullTextColumnsToCreate.AddIfNotExists(field);
                    }
                }

                // Every target column that is included in full-text has been queued for create
                // again, and the table now goes on the drop, create and add lists together.
                m_FulltextChanges.FullTextViewsAndTablesToDrop.AddIfNotExists(targetTable);
                m_FulltextChanges.FullTextViewsAndTablesToCreate.AddIfNotExists(targetTable);
                m_FulltextChanges.FullTextViewsAndTablesToAdd.AddIfNotExists(targetTable);
            }
        }

        internal void RebuildDueToPartitionSchemeChanges(Options options)
        {
            // When no schemes are being dropped, no remembered pair can be affected.
            if (m_PartitionSchemeChanges.PartitionSchemesToDrop.Count <= 0) return;

            foreach (var pair in m_EqualPartitionedIndexes)
            {
                Index sourceIndex = pair.Source;
                Index targetIndex = pair.Target;
                // A pair is rebuilt when the source index's filegroup or partition scheme, built
                // into a fully qualified name with null as the first part, equals under the
                // options the name of a scheme being dropped. In that case the unchanged index is
                // dropped from the target and created from the source.
                if (sourceIndex.FileGroupOrPartitionScheme != null &&
                    m_PartitionSchemeChanges.PartitionSchemesToDrop.Any(x=>Utils.IdenticalStrings(x.FullyQualifiedName, Utils.BuildFullyQualifiedName(null, sourceIndex.FileGroupOrPartitionScheme), options)))
                {
                    m_IndexesChanges.IndexesToDrop.AddIfNotExists(targetIndex);
                    m_IndexesChanges.IndexesToCreate.AddIfNotExists(sourceIndex);
                }
            }
        }

        private void RebindUserDefineTypes(Index sourceIndex, Table sourceTable, Table targetTable, IDatabase targetDatabase, Options options)
        {
            if (m_UdTsToRemoveFromFields.Count > 0)
            {
                foreach (FieldBinding udt in m_UdTsToRemoveFromFields)
                {
                    if (udt.Field.Table == targetTable)
                    {
                        // This check skips only a statistics object while IgnoreStatistics is on;
                        // plain indexes always pass.
                        if (!sourceIndex.Statistics || !options.AreAnyEnabled(Options.IgnoreStatistics))
                        {
                            if (sourceIndex.Fields.ContainsField(udt.Field.Name))
                            {
                                // Queues sourceIndex for drop when any of its fields shares a name
                                // with the field being unbound.
                                m_IndexesChanges.IndexesToDrop.AddIfNotExists(sourceIndex);
                            }
                        }
                    }
                }
            }

            // Gathers the fields of every index that touches a rebound column; the collection's
            // case sensitivity follows CaseSensitiveObjectDefinition.
            var fieldsWhichHaveIndexesWhichReferenceUndefinedUDT = new Fields(options.AreAnyEnabled(Options.CaseSensitiveObjectDefinition));
            if (m_UdTsToRebindToFields.Count > 0)
            {
                foreach (FieldBinding udt in m_UdTsToRebindToFields)
                {
                    if (udt.Field.Table == targetTable && sourceIndex.Fields.ContainsField(udt.Field.Name))
                    {
                        // This runs once per matching binding. Later calls for the same index stop
                        // at the warnings calculator's create-list check once the index has been
                        // queued.
                        m_IndexWarningsCalculator.TryAddOrWarnAboutIndex(sourceIndex, targetDatabase, options);
                        foreach (IndexField fld in sourceIndex.Fields)
                        {
                            fieldsWhichHaveIndexesWhichReferenceUndefinedUDT.AddIfNotExists(fld.Field);
                        }
                    }
                }
                if (fieldsWhichHaveIndexesWhichReferenceUndefinedUDT.Count > 0)
                {
                    // Runs only when at least one binding matched this index; the check
                    // constraints of both tables over the gathered fields are dropped and
                    // recreated.
                    m_CheckConstraintChangesCalculator.DropAndRecreateTableConstraints(sourceTable.CheckConstraints, targetTable.CheckConstraints, fieldsWhichHaveIndexesWhichReferenceUndefinedUDT, null, null, false);
                }
            }
        }

        public void DropIndexesIfNeeded(IEnumerable<Index> indexes, Table table, Table tableInSource, Options options, ComparisonContext context)
        {
            // Empty input returns before the filestream lookup is computed and cached.
            if (!indexes.Any())
            {
                return;
            }

            var filestreamIndexInTarget = m_FilestreamIndexCalculator.GetBestFilestreamIndexInTarget(table, tableInSource,
                options, context);
            
            foreach (var index in indexes)
            {
                var iRelationalIndex = index as RelationalIndex;
                // Non-relational indexes are always dropped. Relational ones are kept when their
                // name matches the target's best filestream index, or when they are a history
                // table's clustered index.
                if (iRelationalIndex == null || (!(filestreamIndexInTarget != null && Utils.IdenticalStrings(filestreamIndexInTarget.Name, iRelationalIndex.Name, options)) && !iRelationalIndex.IsHistoryTableClusteredIndex()))
                {
                    m_IndexesChanges.IndexesToDrop.AddIfNotExists(index);
                }
            }
        }

        public void TryAddOrWarnAboutIndexes(Database targetDatabase, Options options, Indexes indexes, Table sourceTable, Table targetTable)
        {
            if (indexes.Count == 0)
            {
                return;
            }

            foreach (Index index in indexes)
            {
                // Indexes that look like the filestream unique index are left out; every other
                // index goes through the warnings calculator, which may queue it.
                if (!TableChangesCalculator.IsProbablyFilestreamUniqueIndex(m_FilestreamIndexCalculator, options, index, sourceTable, targetTable))
                {
                    m_IndexWarningsCalculator.TryAddOrWarnAboutIndex(index, targetDatabase, options);
                }
            }
        }

        public void TryAddOrWarnAboutIndex(Index index, IDatabase targetDatabase, Options options)
        {
            m_IndexWarningsCalculator.TryAddOrWarnAboutIndex(index, targetDatabase, options);
        }

        public void DropIndexes(Table targetTable)
        {
            // Prepares for a table drop. Statistics and system-generated graph indexes are left
            // out, and only the other indexes are queued.
            foreach (Index index in targetTable.Indexes.Where(CanBeDroppedPriorToTableDrop))
            {
                m_IndexesChanges.IndexesToDrop.AddIfNotExists(index);
            }
        }

        private static bool CanBeDroppedPriorToTableDrop(Index index)
        {
            return (!index.Statistics && !index.IsSystemGeneratedGraphIndex);
        }

        public void DropStatistics(Table table)
        {
            // Queues every statistics object on the table, whatever the IgnoreStatistics option
            // says.
            foreach (Statistics index in table.Indexes.Statistics)
            {
                m_IndexesChanges.IndexesToDrop.AddIfNotExists(index);
            }
        }

        /// <summary>
        /// Pairs a source index with its unchanged target counterpart for the partition scheme
        /// check.
        /// </summary>
        private class PartitionIndex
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

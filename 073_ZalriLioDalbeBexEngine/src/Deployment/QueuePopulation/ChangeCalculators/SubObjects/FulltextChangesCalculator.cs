/*
 * Decides what full-text index work a table or view needs by comparing source and target and
 * filling the shared FulltextChanges lists. If the index exists on only one side, it is added or
 * dropped. If the file group, key index or catalog differs, the index is rebuilt, and columns
 * indexed on both sides are re-queued. Other differences (change tracking, stoplist, search
 * property list) produce an alter. Extra entry points handle new tables, single columns, key index
 * rebuilds and views whose inline-created columns are dropped.
 */
using System.Linq;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;

namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.SubObjects
{
    public class FulltextChangesCalculator
    {
        private readonly FulltextChanges m_FulltextChanges;
        private readonly Options m_Options;
        private readonly IFeatureChecker m_TargetFeatures;
        private readonly IFeatureChecker m_SourceFeatures;

        public FulltextChangesCalculator(FulltextChanges fulltextChanges, Options options, IFeatureChecker targetFeatures, IFeatureChecker sourceFeatures)
        {
            this.m_FulltextChanges = fulltextChanges;
            this.m_Options = options;
            this.m_TargetFeatures = targetFeatures;
            this.m_SourceFeatures = sourceFeatures;
        }

        public void CalculateWorkFulltexts(ViewTableSuperClass sourceVtsc, ViewTableSuperClass targetVtsc,
            Fields fieldsToDrop = null, Fields fieldsToRename = null)
        {
            // Neither side has a full-text index, so no work is needed.
            if (!sourceVtsc.HasFullTextIndex && !targetVtsc.HasFullTextIndex)
                return;

            // The index exists only in the target, so it is dropped and no further comparison is
            // done.
            if (!sourceVtsc.HasFullTextIndex && targetVtsc.HasFullTextIndex)
            {
                m_FulltextChanges.FullTextViewsAndTablesToDrop.AddIfNotExists(targetVtsc);
                return;
            }

            // The index exists only in the source, so it is queued in the add list.
            if (sourceVtsc.HasFullTextIndex && !targetVtsc.HasFullTextIndex)
            {
                m_FulltextChanges.FullTextViewsAndTablesToAdd.Add(sourceVtsc);
                return;
            }

            // Without a key index on both sides the two cannot be compared, so nothing is queued.
            if (sourceVtsc.KeyIndexForFullTextIndex == null || targetVtsc.KeyIndexForFullTextIndex == null)
                return;

            // File group changes count only when IgnoreFileGroups is off.
            var fileGroupDifferent = !this.m_Options.AreAnyEnabled(Options.IgnoreFileGroups) &&
                                     !Utils.IdenticalStrings(sourceVtsc.FullTextFileGroup, targetVtsc.FullTextFileGroup,
                                         this.m_Options);

            var keyIndexDifferent = !Utils.IdenticalStrings(sourceVtsc.KeyIndexForFullTextIndex.Name,
                targetVtsc.KeyIndexForFullTextIndex.Name, this.m_Options);

            var catalogDifferent = !Utils.IdenticalStrings(sourceVtsc.CatalogUsedForFullTextIndex.Name,
                targetVtsc.CatalogUsedForFullTextIndex.Name, this.m_Options);

            // Any one of these differences forces a full drop and create instead of an alter.
            if (fileGroupDifferent || keyIndexDifferent || catalogDifferent)
            {
                QueueObjectForRebuild(sourceVtsc, targetVtsc,
                    fieldsToDrop, fieldsToRename);
                return;
            }
            QueueObjectForAlter(sourceVtsc, targetVtsc);
        }

        private void QueueObjectForAlter(ViewTableSuperClass sourceVtsc, ViewTableSuperClass targetVtsc)
        {
            bool changeTrackingDifferent = sourceVtsc.FullTextChangeTracking != targetVtsc.FullTextChangeTracking;
            // Stoplists are compared only when both servers support them. They differ when the
            // types differ, or when both are user-defined with different qualified names.
            bool stoplistDifferent =
                m_SourceFeatures.SupportsFulltextStoplists && m_TargetFeatures.SupportsFulltextStoplists &&
                (sourceVtsc.FullTextStoplistType != targetVtsc.FullTextStoplistType ||
                 (sourceVtsc.FullTextStoplistType == FullTextStoplistType.UserDefined &&
                  !Utils.IdenticalStrings(sourceVtsc.FullTextStoplist.FullyQualifiedName,
                      targetVtsc.FullTextStoplist.FullyQualifiedName, m_Options)));

            // The null-conditional names let a missing search property list on either side count
            // as a difference when the other side has one.
            bool searchPropertyListDifferent = m_SourceFeatures.SupportsSearchPropertyLists && m_TargetFeatures.SupportsSearchPropertyLists &&
                                               !Utils.IdenticalStrings(sourceVtsc.FullTextSearchPropertyList?.Name,
                                               targetVtsc.FullTextSearchPropertyList?.Name, m_Options);

            if (changeTrackingDifferent || stoplistDifferent || searchPropertyListDifferent)
            {
                m_FulltextChanges.FullTextViewsAndTablesToAlter.AddIfNotExists(sourceVtsc);
            }
        }

        /// <summary>
        /// Queues the source index for create and the target index for drop, then re-queues
        /// columns. A column is re-queued only if it is indexed in both source and target and is
        /// not being dropped or renamed. For example, with source columns A, B and C all indexed, B
        /// being dropped and C not indexed in the target, only A is re-queued.
        /// </summary>
        private void QueueObjectForRebuild(ViewTableSuperClass sourceVtsc, ViewTableSuperClass targetVtsc, Fields fieldsToDrop, Fields fieldsToRename)
        {
            m_FulltextChanges.FullTextViewsAndTablesToCreate.AddIfNotExists(sourceVtsc);
            m_FulltextChanges.FullTextViewsAndTablesToDrop.AddIfNotExists(targetVtsc);
            foreach (var sourceField in sourceVtsc.Fields)
            {
                if(!sourceField.IsIncludedInFullTextIndex)
                    continue;
                if(fieldsToDrop != null && fieldsToDrop.ContainsField(sourceField.Name))
                    continue;
                if(fieldsToRename != null && fieldsToRename.ContainsField(sourceField.Name))
                    continue;
                
                var targetField = targetVtsc.Fields[sourceField.Name];
                if (targetField != null && targetField.IsIncludedInFullTextIndex)
                {
                    m_FulltextChanges.FullTextColumnsToCreate.AddIfNotExists(sourceField);
                }
            }
        }

        /// <summary>
        /// The table-level create is added with Add, not AddIfNotExists. Columns are added
        /// separately unless InlineTableObjects is fully enabled.
        /// </summary>
        internal void QueueForNewTableOrView(ViewTableSuperClass sourceVtsc)
        {
            if (sourceVtsc.HasFullTextIndex)
            {
                this.m_FulltextChanges.FullTextViewsAndTablesToCreate.Add(sourceVtsc);
            }

            if (this.m_Options.AreAllEnabled(Options.InlineTableObjects))
                return;

            foreach (var field in sourceVtsc.Fields.Where(f => f.IsIncludedInFullTextIndex))
            {
                this.m_FulltextChanges.FullTextColumnsToCreate.Add(field);
            }
        }

        internal void CalculateWorkForField(Table sourceTable, IField sourceField, IField targetField)
        {
            // Nothing is queued when tables are scripted inline, when full-text is ignored, or
            // when membership in the index is the same on both sides.
            if (this.m_Options.AreAllEnabled(Options.InlineTableObjects) ||
                this.m_Options.AreAnyEnabled(Options.IgnoreFullTextIndexing) ||
                sourceField.IsIncludedInFullTextIndex == targetField.IsIncludedInFullTextIndex)
            {
                return;
            }

            if (sourceField.IsIncludedInFullTextIndex)
            {
                this.AddFullTextColumnToCreate(sourceField);
            }
            else
            {
                this.AddFullTextColumnToDrop(targetField);
                // Dropping a column that was added inline also alters the table, provided its
                // index is not already being dropped and it has a key index.
                if (targetField.IsFullTextFromInlineCreate &&
                    !this.m_FulltextChanges.FullTextViewsAndTablesToDrop.Contains(sourceTable) && sourceTable.KeyIndexForFullTextIndex != null)
                {
                    this.m_FulltextChanges.FullTextViewsAndTablesToAlter.AddIfNotExists(sourceTable);
                }
            }
        }

        internal void AddCreateForFullText(ViewTableSuperClass vtsc)
        {
            m_FulltextChanges.FullTextViewsAndTablesToCreate.Add(vtsc);
        }

        internal void AddFullTextColumnToDrop(IField field)
        {
            m_FulltextChanges.FullTextColumnsToDrop.AddIfNotExists(field);
        }

        internal void AddFullTextColumnToCreate(IField field)
        {
            m_FulltextChanges.FullTextColumnsToCreate.AddIfNotExists(field);
        }

        internal void AddDropForFullText(ViewTableSuperClass vtsc)
        {
            m_FulltextChanges.FullTextViewsAndTablesToDrop.AddIfNotExists(vtsc);
        }

        /// <summary>
        /// Acts only when the index being rebuilt is this table's full-text key index. Every
        /// indexed column is re-queued, and the index is dropped, created and added to the add
        /// list.
        /// </summary>
        internal void RebuildDependentFullTextIndexes(Table targetTable, Index targetIndex)
        {
            if (targetTable.KeyIndexForFullTextIndex != targetIndex)
                return;

            foreach (var field in targetTable.Fields)
            {
                if (field.IsIncludedInFullTextIndex)
                {
                    this.AddFullTextColumnToCreate(field);
                }
            }

            this.AddDropForFullText(targetTable);
            this.AddCreateForFullText(targetTable);
            this.m_FulltextChanges.FullTextViewsAndTablesToAdd.AddIfNotExists(targetTable);
        }

        internal void AlterIfNoDrop(View sourceView, View targetView)
        {
            // Any inline-created column of this view queued for drop triggers an alter of the
            // view unless its full-text index is being dropped.
            foreach (var field in m_FulltextChanges.FullTextColumnsToDrop)
            {
                // ReferenceEquals requires the queued field to be the very object in this target
                // view's fields, not just a field with the same name on another object.
                if (field.IsFullTextFromInlineCreate && ReferenceEquals(targetView.Fields[field.Name], field) &&
                    !m_FulltextChanges.FullTextViewsAndTablesToDrop.Contains(targetView))
                {
                    m_FulltextChanges.FullTextViewsAndTablesToAlter.AddIfNotExists(sourceView);
                }
            }
        }
    }
}

/*
 * Compares the full-text index settings of a view or table between source and target and sorts the
 * object into the lists of a shared FulltextChanges. CalculateWorkFulltexts handles an object
 * known on both sides. An index on one side only becomes an add or a drop. A differing filegroup,
 * key index or catalog forces a drop and recreate, while change tracking, stoplist or search
 * property list differences lead to an alter. CalculateWorkFullTextVtscCreate queues an object
 * that is being newly created.
 */
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;

namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.SubObjects
{
    public class ViewTableFulltextChangesCalculator
    {
        private readonly FulltextChanges m_FulltextChanges;

        public ViewTableFulltextChangesCalculator(FulltextChanges fulltextChanges)
        {
            m_FulltextChanges = fulltextChanges;
        }

        /// <summary>
        /// The add, drop and compare branches exclude each other. fieldsToDrop and fieldsToRename
        /// may be null and are only used on a recreate.
        /// </summary>
        public void CalculateWorkFulltexts(ViewTableSuperClass vtsc, ViewTableSuperClass targetVtsc, IDatabase sourceDatabase, IDatabase targetDatabase, Fields fieldsToDrop, Fields fieldsToRename, Options options)
        {
            if (vtsc.HasFullTextIndex && !targetVtsc.HasFullTextIndex)
            {
                m_FulltextChanges.FullTextViewsAndTablesToAdd.AddIfNotExists(vtsc);
            }

            var viewTablesToDrop = m_FulltextChanges.FullTextViewsAndTablesToDrop;
            if (!vtsc.HasFullTextIndex && targetVtsc.HasFullTextIndex)
            {
                viewTablesToDrop.AddIfNotExists(targetVtsc);
            }

            // Nothing more is compared unless both sides have an index and a key index.
            if (vtsc.HasFullTextIndex && targetVtsc.HasFullTextIndex && vtsc.KeyIndexForFullTextIndex != null && targetVtsc.KeyIndexForFullTextIndex != null)
            {
                // Filegroup, key index name and catalog name are checked in that order. The first
                // difference queues a recreate and returns, which skips every alter check below.
                if (!options.AreAnyEnabled(Options.IgnoreFileGroups) && !Utils.IdenticalStrings(vtsc.FullTextFileGroup, targetVtsc.FullTextFileGroup, options))
                {
                    DropAndCreateFullTextIndexes(vtsc, targetVtsc, fieldsToDrop, fieldsToRename);
                    return;
                }
                if (!Utils.IdenticalStrings(vtsc.KeyIndexForFullTextIndex.Name, targetVtsc.KeyIndexForFullTextIndex.Name, options))
                {
                    DropAndCreateFullTextIndexes(vtsc, targetVtsc, fieldsToDrop, fieldsToRename);
                    return;
                }
                if (!Utils.IdenticalStrings(vtsc.CatalogUsedForFullTextIndex.Name, targetVtsc.CatalogUsedForFullTextIndex.Name, options))
                {
                    DropAndCreateFullTextIndexes(vtsc, targetVtsc, fieldsToDrop, fieldsToRename);
                    return;
                }

                var sourceFeatureChecker = sourceDatabase.GetSupportedFeatures();
                var targetFeatureChecker = targetDatabase.GetSupportedFeatures();

                // Several differences below may each hit the alter list, and AddIfNotExists leaves
                // the object there only once.
                if (vtsc.FullTextChangeTracking != targetVtsc.FullTextChangeTracking)
                {
                    m_FulltextChanges.FullTextViewsAndTablesToAlter.AddIfNotExists(vtsc);
                }

                // Stoplists are compared only when both databases support them, and search
                // property lists also need support on both sides.
                if (sourceFeatureChecker.SupportsFulltextStoplists && targetFeatureChecker.SupportsFulltextStoplists)
                {
                    // Names only matter for user-defined stoplists; two UserDefined stoplists with
                    // different names queue an alter.
                    if (vtsc.FullTextStoplistType != targetVtsc.FullTextStoplistType
                        || (vtsc.FullTextStoplistType == FullTextStoplistType.UserDefined && !Utils.IdenticalStrings(vtsc.FullTextStoplist.FullyQualifiedName, targetVtsc.FullTextStoplist.FullyQualifiedName, options)))
                    {
                        m_FulltextChanges.FullTextViewsAndTablesToAlter.AddIfNotExists(vtsc);
                    }

                    if (sourceFeatureChecker.SupportsSearchPropertyLists && targetFeatureChecker.SupportsSearchPropertyLists)
                    {
                        // A missing search property list yields a null name instead of being
                        // dereferenced.
                        string sourceSearchPropertyListName = vtsc.KeyIndexForFullTextIndex == null ? null : vtsc.FullTextSearchPropertyList == null ? null : vtsc.FullTextSearchPropertyList.Name;
                        string targetSearchPropertyListName = targetVtsc.KeyIndexForFullTextIndex == null ? null : targetVtsc.FullTextSearchPropertyList == null ? null : targetVtsc.FullTextSearchPropertyList.Name;

                        if (!Utils.IdenticalStrings(sourceSearchPropertyListName, targetSearchPropertyListName, options))
                        {
                            m_FulltextChanges.FullTextViewsAndTablesToAlter.AddIfNotExists(vtsc);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Queues the source object for creation and the target object for dropping, then picks the
        /// columns whose full-text membership is recreated.
        /// </summary>
        private void DropAndCreateFullTextIndexes(ViewTableSuperClass vtsc, ViewTableSuperClass targetVtsc, Fields fieldsToDrop, Fields fieldsToRename)
        {
            m_FulltextChanges.FullTextViewsAndTablesToCreate.AddIfNotExists(vtsc);
            m_FulltextChanges.FullTextViewsAndTablesToDrop.AddIfNotExists(targetVtsc);
            foreach (IField field in vtsc.Fields)
            {
                if (field.IsIncludedInFullTextIndex)
                {
                    // A column is kept only if it is not being dropped or renamed, matched by
                    // name, and the target field with the same name is also indexed. Example: the
                    // source indexes Title and Body and Body is being renamed, so only Title is
                    // added, and only if the target indexes Title.
                    if (fieldsToDrop != null && fieldsToDrop.ContainsField(field.Name))
                        continue;
                    if (fieldsToRename != null && fieldsToRename.ContainsField(field.Name))
                        continue;
                    var targetField = targetVtsc.Fields[field.Name];
                    if (targetField != null && targetField.IsIncludedInFullTextIndex)
                    {
                        m_FulltextChanges.FullTextColumnsToCreate.AddIfNotExists(field);
                    }
                }
            }
        }

        /// <summary>
        /// Handles a newly created object, which is queued with plain Add when it has an index.
        /// </summary>
        public void CalculateWorkFullTextVtscCreate(ViewTableSuperClass vtsc, Options options)
        {
            if (vtsc.HasFullTextIndex)
            {
                m_FulltextChanges.FullTextViewsAndTablesToCreate.Add(vtsc);
            }
            // Unless InlineTableObjects is enabled, every field marked IsIncludedInFullTextIndex
            // is queued as a column to create, whether or not the object itself was queued above.
            if (!options.AreAllEnabled(Options.InlineTableObjects))
            {
                var fields = vtsc.Fields;
                foreach (IField field in System.Linq.Enumerable.Where(fields,
                                                                       f => f.IsIncludedInFullTextIndex))
                {
                    m_FulltextChanges.FullTextColumnsToCreate.Add(field);
                }
            }
        }
    }
}

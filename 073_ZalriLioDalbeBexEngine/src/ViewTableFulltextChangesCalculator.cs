/*
 * Plans full-text index work for a paired view or table, where neither side may be null. An index
 * present only in the source is added, and one present only in the target is dropped. When both
 * sides have an index with a key index, a different key index name or catalog name means drop and
 * recreate. Full-text columns are queued for creation only when they are indexed on both sides and
 * are not being dropped or renamed. Otherwise only change tracking, stoplist and search property
 * list differences queue an alter, and the last two need support on both databases.
 * CalculateWorkFullTextVtscCreate handles objects that are created outright.
 */
using System.Linq;
using ZalriLio.DalbeBex.Engine.Model;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;

namespace ZalriLio.DalbeBex.Engine
{
    public class ViewTableFulltextChangesCalculator
    {
        private readonly FulltextChanges m_FulltextChanges;

        public ViewTableFulltextChangesCalculator(FulltextChanges fulltextChanges)
        {
            m_FulltextChanges = fulltextChanges;
        }

        public void CalculateWorkFulltexts(ViewTableSuperClass vtsc, ViewTableSuperClass targetVtsc,
                                           IDatabase sourceDatabase, IDatabase targetDatabase,
                                           Fields fieldsToDrop, Fields fieldsToRename, Options options)
        {
            if (vtsc.HasFullTextIndex && !targetVtsc.HasFullTextIndex)
                m_FulltextChanges.FullTextViewsAndTablesToAdd.AddIfNotExists(vtsc);

            ViewsAndTables fullTextViewsAndTablesToDrop = m_FulltextChanges.FullTextViewsAndTablesToDrop;
            if (!vtsc.HasFullTextIndex && targetVtsc.HasFullTextIndex)
                fullTextViewsAndTablesToDrop.AddIfNotExists(targetVtsc);

            // Given that sys.fulltext_index_columns has the index column that should be used for
            // uniqueness, it's unnecessary to compare KeyIndexForFullTextIndex.IndexColumns
            if (vtsc.HasFullTextIndex && targetVtsc.HasFullTextIndex
                && vtsc.KeyIndexForFullTextIndex != null && targetVtsc.KeyIndexForFullTextIndex != null)
            {
                FlatFieldList fullTextColumnsToCreate = m_FulltextChanges.FullTextColumnsToCreate;
                ViewsAndTables fullTextVtscsToCreate = m_FulltextChanges.FullTextViewsAndTablesToCreate;
                // The key index names are compared under the options. Example: source key index
                // IX_A against target IX_B means the target's index is dropped and the source's
                // recreated.
                if (!Utils.IdenticalStrings(vtsc.KeyIndexForFullTextIndex.Name, targetVtsc.KeyIndexForFullTextIndex.Name, options))
                {
                    fullTextVtscsToCreate.AddIfNotExists(vtsc);
                    fullTextViewsAndTablesToDrop.AddIfNotExists(targetVtsc);
                    foreach (IField field in vtsc.Fields)
                    {
                        // A column is re-added only if it is indexed in the source, survives the
                        // column drop and rename, and exists and is indexed in the target. A
                        // column indexed only in the source is not added here.
                        if (field.IsIncludedInFullTextIndex
                            && (fieldsToDrop == null || !fieldsToDrop.ContainsField(field.Name))
                            && (fieldsToRename == null || !fieldsToRename.ContainsField(field.Name)))
                        {
                            IField match = targetVtsc.Fields[field.Name];
                            if (match != null && match.IsIncludedInFullTextIndex)
                                fullTextColumnsToCreate.AddIfNotExists(field);
                        }
                    }
                }
                else if (!Utils.IdenticalStrings(vtsc.CatalogUsedForFullTextIndex.Name,
                                                 targetVtsc.CatalogUsedForFullTextIndex.Name, options))
                {
                    fullTextVtscsToCreate.AddIfNotExists(vtsc);
                    fullTextViewsAndTablesToDrop.AddIfNotExists(targetVtsc);
                    foreach (IField field in vtsc.Fields)
                    {
                        if (field.IsIncludedInFullTextIndex
                            && (fieldsToDrop == null || !fieldsToDrop.ContainsField(field.Name))
                            && (fieldsToRename == null || !fieldsToRename.ContainsField(field.Name)))
                        {
                            IField match = targetVtsc.Fields[field.Name];
                            if (match != null && match.IsIncludedInFullTextIndex)
                                fullTextColumnsToCreate.AddIfNotExists(field);
                        }
                    }
                }
                else
                {
                    // From here the index is kept and only altered. Several differences may each
                    // call AddIfNotExists on the same object.
                    var sourceFeatures = sourceDatabase.GetSupportedFeatures();
                    var targetFeatures = targetDatabase.GetSupportedFeatures();

                    ViewsAndTables fullTextViewsAndTablesToAlter = m_FulltextChanges.FullTextViewsAndTablesToAlter;
                    if (vtsc.FullTextChangeTracking != targetVtsc.FullTextChangeTracking)
                        fullTextViewsAndTablesToAlter.AddIfNotExists(vtsc);

                    // Stoplists are compared only when both databases support them. A stoplist
                    // type change always alters the index. User-defined stoplists of the same type
                    // alter it when their fully qualified names differ.
                    if (sourceFeatures.SupportsFulltextStoplists && targetFeatures.SupportsFulltextStoplists)
                    {
                        if (vtsc.FullTextStoplistType != targetVtsc.FullTextStoplistType
                            || (vtsc.FullTextStoplistType == FullTextStoplistType.UserDefined
                                && !Utils.IdenticalStrings(vtsc.FullTextStoplist.FullyQualifiedName,
                                                           targetVtsc.FullTextStoplist.FullyQualifiedName, options)))
                            fullTextViewsAndTablesToAlter.AddIfNotExists(vtsc);

                        if (sourceFeatures.SupportsSearchPropertyLists && targetFeatures.SupportsSearchPropertyLists)
                        {
                            // A missing key index or a missing property list gives a null name,
                            // and the two names are then compared under the options.
                            string sourceSearchPropertyListName =
                                vtsc.KeyIndexForFullTextIndex != null
                                ? (vtsc.FullTextSearchPropertyList != null ? vtsc.FullTextSearchPropertyList.Name : null)
                                : null;

                            string targetSearchPropertyListName =
                                targetVtsc.KeyIndexForFullTextIndex != null
                                ? (targetVtsc.FullTextSearchPropertyList != null
                                    ? targetVtsc.FullTextSearchPropertyList.Name : null)
                                : null;

                            if (!Utils.IdenticalStrings(sourceSearchPropertyListName,
                                                        targetSearchPropertyListName, options))
                                fullTextViewsAndTablesToAlter.AddIfNotExists(vtsc);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Used for an object created from scratch: its full-text index is queued only if it has
        /// one. Its full-text columns are queued separately unless InlineTableObjects is enabled,
        /// and that happens whether or not the index itself was queued.
        /// </summary>
        public void CalculateWorkFullTextVtscCreate(ViewTableSuperClass vtsc, Options options)
        {
            if (vtsc.HasFullTextIndex)
            {
                m_FulltextChanges.FullTextViewsAndTablesToCreate.Add(vtsc);
            }

            if (!options.AreAllEnabled(Options.InlineTableObjects))
            {
                foreach (IField fullTextColumn in vtsc.Fields.Where(f => f.IsIncludedInFullTextIndex))
                {
                    m_FulltextChanges.FullTextColumnsToCreate.Add(fullTextColumn);
                }
            }
        }
    }
}

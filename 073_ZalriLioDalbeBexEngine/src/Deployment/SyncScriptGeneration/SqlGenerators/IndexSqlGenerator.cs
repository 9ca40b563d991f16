/*
 * Emits the script section that creates indexes, primary keys, unique constraints and statistics,
 * and records a message for each object scripted. CreateIndexes sets the order: filtered-index
 * warnings first, then clustered relational indexes, then the non-clustered and non-relational
 * ones except XML, optionally full-text indexes, then XML indexes, and one error-handling block at
 * the end. Each index is routed by kind to its own statement type, followed by a disable statement
 * where the index is marked disabled. The shared WorkFields supply the planned full-text changes
 * and collect messages and warnings, and each scripted index is flagged AlreadyDone.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;
using ZalriLio.DalbeBex.Engine.Model.XmlIndexes;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators
{
    internal class IndexSqlGenerator
    {
        /// <summary>
        /// Shared work state, read for planned full-text changes and appended to with messages and
        /// warnings.
        /// </summary>
        private readonly WorkFields m_WorkFields;
        /// <summary>
        /// Receives the selected full-text tables, views and columns and writes their full-text
        /// index SQL.
        /// </summary>
        private readonly FullTextIndexSqlGenerator m_FullTextIndexSqlGenerator;

        public IndexSqlGenerator(WorkFields workFields, FullTextIndexSqlGenerator fullTextIndexSqlGenerator)
        {
            m_WorkFields = workFields;
            m_FullTextIndexSqlGenerator = fullTextIndexSqlGenerator;
        }

        /// <summary>
        /// parentName may be null, in which case each index's own parent name is used; when it is
        /// set, every statement targets that name.
        /// </summary>
        public void CreateIndexes(IList<Index> indexesToCreate, ISqlSectionBuilder sqlBuilder, Options options,
                                  string parentName, IFeatureChecker targetFeatures)
        {
            // Warnings are added for every relational index before any SQL is written, and they do
            // not stop a filtered index from being scripted.
            foreach (RelationalIndex relationalIndex in indexesToCreate.Where(i => i.Relational).Cast<RelationalIndex>())
            {
                AddFilteredIndexUnsupportedOnTargetWarningIfNecessary(options, relationalIndex, targetFeatures);
            }

            // Create Clustered
            List<RelationalIndex> clusteredIndexesToCreate = indexesToCreate.Where(i => i.Relational).Cast<RelationalIndex>().Where(i => i.Clustered).ToList();
            // The returned name is parentName when it is given, otherwise the parent of the last
            // clustered index, or null when there are none.
            var calcParentName = CreateClusteredIndexes(clusteredIndexesToCreate, sqlBuilder, options, parentName);

            // Create Non-Clustered (or not Clustering type)
            var nonClusteredIndexesToCreate = indexesToCreate.Where(i => !i.Relational || !((RelationalIndex)i).Clustered).Where(i => !i.Xml).ToList();
            CreateNonClusteredIndexes(sqlBuilder, options, parentName, nonClusteredIndexesToCreate, calcParentName);
            // Full-text indexes are only scripted in this method when the NoTransactions option is
            // enabled.
            if (options.AreAllEnabled(Options.NoTransactions))
                CreateFullTextIndexes(parentName, sqlBuilder, options, targetFeatures);

            var xmlIndexesToCreate = indexesToCreate.Where(i => i.Xml).Cast<XmlIndex>().ToList();
            // XML indexes come after the clustered pass; SQL Server requires a clustered primary
            // key on the table before an XML index can be built.
            CreateXmlIndexes(xmlIndexesToCreate, sqlBuilder, options, parentName, calcParentName);
            // A single error-handling block follows all the batches added above.
            sqlBuilder.AddErrorHandling(options);
        }

        /// <summary>
        /// Uses the same kind routing as the clustered pass; with a null parentName the name is
        /// recomputed per index, so indexes from several parents each target their own.
        /// </summary>
        private void CreateNonClusteredIndexes(ISqlSectionBuilder sqlBuilder, Options options,
                                               string parentName, IEnumerable<Index> nonClusteredIndexesToCreate,
                                               string calcParentName)
        {
            foreach (Index index in nonClusteredIndexesToCreate)
            {
                if (parentName == null)
                    calcParentName = index.Parent.FullyQualifiedName;

                CreateSpecificIndex(sqlBuilder, options, index, calcParentName);
                // Set only after the statements are queued, so an index whose generation throws
                // stays unmarked.
                index.AlreadyDone = true;
            }
        }

        /// <summary>
        /// Scripts the key as an ALTER TABLE add; the print statement and Low message come first,
        /// so the script output names the key before it runs.
        /// </summary>
        private void CreatePrimaryKey(ISqlSectionBuilder sqlBuilder, Options options, Index index, string calcParentName)
        {
            var tempPrintStatement = string.Format("Creating primary key [{0}] on {1}", index.Name, calcParentName);
            sqlBuilder.AddPrintStatement(options, tempPrintStatement);
            m_WorkFields.WorkResult.Messages.Add(
                new Message("PrimaryKeysCreate", null, index.Parent, WarningSeverity.Low, "Create primary key [{0}] on {1}",
                    index.Name, calcParentName));

            sqlBuilder.AddBatch(new AlterTableAddPrimaryKeyStatement(calcParentName, index, options));

            // The disable must follow the add, because the index has to exist before it can be
            // disabled.
            if (index.IsDisabled)
            {
                sqlBuilder.AddBatch(new DisableIndexStatement(calcParentName, index));
            }
        }

        /// <summary>
        /// Statistics go through the same CreateIndexStatement as indexes; besides the Low message,
        /// a Medium warning is recorded because the SAMPLE option is not carried over.
        /// </summary>
        private void CreateStatistics(ISqlSectionBuilder sqlBuilder, Options options, Index index, string calcParentName)
        {
            var tempPrintStatement = string.Format("Creating statistics [{0}] on {1}", index.Name, calcParentName);
            sqlBuilder.AddPrintStatement(options, tempPrintStatement);
            m_WorkFields.WorkResult.Messages.Add(
                new Message("StatisticsCreate", null, index.Parent, WarningSeverity.Low, "Create statistics [{0}] on {1}",
                    index.Name, calcParentName));
            sqlBuilder.AddBatch(new CreateIndexStatement(index, calcParentName, options));
            m_WorkFields.WorkResult.Warnings.Add(
                new Message("StatisticsCreate", "Statistics creation", index.Parent, WarningSeverity.Medium,
                    "Creating statistics [{0}] on {1}. When deploying statistics, the SAMPLE option isn’t supported. If you're deploying statistics that use SAMPLE, you'll need to manually modify the deployment script for those objects.",
                    index.Name, calcParentName));
        }

        private void CreateFullTextIndexes(string parentName, ISqlSectionBuilder sqlBuilder, Options options,
                                           IFeatureChecker targetFeatures)
        {
            // A non-null parentName selects only that object's full-text items; null takes the
            // pass over FullTextViewsAndTablesToAdd instead.
            if (parentName != null)
                CreateFullTextIndexOnNewTableOrView(parentName, sqlBuilder, options, targetFeatures);
            else
                AddFullTextIndexToExistingTableOrView(sqlBuilder, options, targetFeatures);
        }

        private void CreateFullTextIndexOnNewTableOrView(string parentName, ISqlSectionBuilder sqlBuilder,
                                                         Options options, IFeatureChecker targetFeatures)
        {
            // Names are compared with Utils.IdenticalStrings under the current options; for
            // example, with parentName dbo.Doc only planned full-text objects and columns whose
            // owner matches dbo.Doc are passed on.
            IEnumerable<ViewTableSuperClass> viewsAndTablesToAddFullTextIndex =
                m_WorkFields.PlannedChanges.Fulltext.FullTextViewsAndTablesToCreate.Where(
                    x => Utils.IdenticalStrings(x.FullyQualifiedName, parentName, options));
            IEnumerable<IField> fieldsForFulltextIndex =
                m_WorkFields.PlannedChanges.Fulltext.FullTextColumnsToCreate.Where(
                    x => Utils.IdenticalStrings(x.TableOrView.FullyQualifiedName, parentName, options));
            m_FullTextIndexSqlGenerator.BuildFullTextIndexInitialization(options, sqlBuilder, targetFeatures,
                                                                         viewsAndTablesToAddFullTextIndex,
                                                                         fieldsForFulltextIndex);
        }

        private void AddFullTextIndexToExistingTableOrView(ISqlSectionBuilder sqlBuilder, Options options,
                                                           IFeatureChecker targetFeatures)
        {
            ViewsAndTables viewsAndTablesToAddFullTextIndex =
                m_WorkFields.PlannedChanges.Fulltext.FullTextViewsAndTablesToAdd;
            // Keeps only the columns whose table or view is in the FullTextViewsAndTablesToAdd
            // set; columns belonging to objects outside that set are not included.
            IEnumerable<IField> fieldsForFulltextIndex =
                m_WorkFields.PlannedChanges.Fulltext.FullTextColumnsToCreate.Where(
                    x => viewsAndTablesToAddFullTextIndex.Contains(x.TableOrView));
            m_FullTextIndexSqlGenerator.BuildFullTextIndexInitialization(options, sqlBuilder, targetFeatures,
                                                                         viewsAndTablesToAddFullTextIndex,
                                                                         fieldsForFulltextIndex);
        }

        /// <summary>
        /// temporaryConstraintPrefix is passed straight to the statement; CreateSpecificIndex
        /// always passes null.
        /// </summary>
        private void CreateUniqueConstraint(ISqlSectionBuilder sqlBuilder, Options options, string parentName,
                                            Index uniqueConstraint, string temporaryConstraintPrefix)
        {
            // The print statement names only the parent, while the message also carries the
            // constraint name.
            sqlBuilder.AddPrintStatement(options, string.Format("Adding constraints to {0}", parentName));
            m_WorkFields.WorkResult.Messages.Add(new Message("UniqueConstraintsAdd", null, uniqueConstraint.Parent,
                                                             WarningSeverity.Low,
                                                             "Add unique constraint [{0}] to {1}",
                                                             uniqueConstraint.Name, parentName));
            sqlBuilder.AddBatch(new AlterTableAddUniqueConstraintStatement(uniqueConstraint, parentName,
                temporaryConstraintPrefix, options));
        }

        /// <summary>
        /// XmlPrimaryIndex is null for a primary XML index and non-null for a secondary one that
        /// refers to its primary.
        /// </summary>
        private void CreateXmlIndexes(IEnumerable<XmlIndex> xmlIndexesToCreate, ISqlSectionBuilder sqlBuilder, Options options, string parentName, string calcParentName)
        {
            // create the primary XML indexes first as secondary indexes will fail without them.
            var primaryXmlIndexes = xmlIndexesToCreate.Where(v => v.XmlPrimaryIndex == null).ToList();
            CreateXmlIndexes(sqlBuilder, options, parentName, calcParentName, primaryXmlIndexes);

            var secondaryXmlIndexes = xmlIndexesToCreate.Where(v => v.XmlPrimaryIndex != null).ToList();
            CreateXmlIndexes(sqlBuilder, options, parentName, calcParentName, secondaryXmlIndexes);
        }

        /// <summary>
        /// XML indexes go straight to CreateIndex, so the primary key, unique constraint and
        /// statistics routing never applies to them.
        /// </summary>
        private void CreateXmlIndexes(ISqlSectionBuilder sqlBuilder, Options options, string parentName, string calcParentName, IEnumerable<XmlIndex> xmlIndexes)
        {
            // Create Xml Indexes
            foreach (var index in xmlIndexes)
            {
                if (parentName == null)
                    calcParentName = index.Parent.FullyQualifiedName;
                { CreateIndex(sqlBuilder, options, parentName ?? calcParentName, index); }
                index.AlreadyDone = true;
            }
        }

        /// <summary>
        /// Example: with a null parentName and clustered indexes on A and then B, this returns B's
        /// name; with parentName T it returns T, even for an empty list.
        /// </summary>
        public string CreateClusteredIndexes(IEnumerable<RelationalIndex> clusteredIndexesToCreate, ISqlSectionBuilder sqlBuilder, Options options, string parentName)
        {
            var calcParentName = parentName;
            foreach (var index in clusteredIndexesToCreate)
            {
                if (parentName == null)
                    calcParentName = index.Parent.FullyQualifiedName;

                CreateSpecificIndex(sqlBuilder, options, index, calcParentName);
                index.AlreadyDone = true;
            }
            return calcParentName;
        }

        /// <summary>
        /// Precedence runs from primary key to unique constraint, then statistics unless
        /// IgnoreStatistics is fully enabled, then a plain index, so an index flagged both
        /// PrimaryKey and UniqueConstraint is scripted as a primary key.
        /// </summary>
        private void CreateSpecificIndex(ISqlSectionBuilder sqlBuilder, Options options, Index index, string calcParentName)
        {
            var relationalIndex = index as RelationalIndex;
            if (relationalIndex != null && relationalIndex.PrimaryKey)
            {
                CreatePrimaryKey(sqlBuilder, options, index, calcParentName);
            }
            else if (relationalIndex != null && relationalIndex.UniqueConstraint)
            {
                CreateUniqueConstraint(sqlBuilder, options, calcParentName, index, null);
            }
            else if (index.Statistics && !options.AreAllEnabled(Options.IgnoreStatistics))
            {
                // Treat 'index's that are merely statistics ONLY as column statistics - nothing like an index!
                CreateStatistics(sqlBuilder, options, index, calcParentName);
            }
            else
            {
                CreateIndex(sqlBuilder, options, calcParentName, index);
            }
        }

        /// <summary>
        /// Writes a print statement, a Low message and the CREATE batch, plus a disable batch when
        /// the index is marked disabled.
        /// </summary>
        private void CreateIndex(ISqlSectionBuilder sqlBuilder, Options options, string calcParentName, Index index)
        {
            sqlBuilder.AddPrintStatement(options, string.Format("Creating index [{0}] on {1}", index.Name, calcParentName));
            m_WorkFields.WorkResult.Messages.Add(new Message("IndexesCreate", null, index.Parent, WarningSeverity.Low,
                "Create index [{0}] on {1}", index.Name, calcParentName));
            sqlBuilder.AddBatch(new CreateIndexStatement(index, calcParentName, options));

            if (index.IsDisabled)
            {
                sqlBuilder.AddBatch(new DisableIndexStatement(calcParentName, index));
            }
        }

        private void AddFilteredIndexUnsupportedOnTargetWarningIfNecessary(Options options,
                                                                          RelationalIndex index,
                                                                          IFeatureChecker targetFeatures)
        {
            // A null or empty Filter means the index is unfiltered; otherwise a High-severity
            // warning names the index and its parent.
            if (!string.IsNullOrEmpty(index.Filter) && !targetFeatures.SupportsFilteredIndexes)
            {
                m_WorkFields.WorkResult.Warnings.Add(
                    new Message("TargetUnsupportedFilteredIndex", "Filtered index not supported", index, WarningSeverity.High,
                            "The filter condition on index {0} on table {1} is not supported in the target database version.",
                            index.FullyQualifiedName, index.Parent.FullyQualifiedName));
            }
        }
    }
}

/*
 * Writes the full text index part of a sync script in phases. It drops indexed columns, then whole
 * indexes. It alters change tracking, stoplists and search property lists on indexes present on
 * both sides. It creates new indexes, adds their columns and enables them. Drop and alter inputs
 * come from the shared planned changes, while the caller passes the creation inputs. Each public
 * phase returns at once when the options ignore full text indexing. Every queued batch clears
 * CanRollBackOnFailure. A set kept for the life of the instance lets each column be added at most
 * once across calls.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.Shared.SQL;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements.FullText;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators
{
    internal class FullTextIndexSqlGenerator
    {
        private readonly WorkFields m_WorkFields;
        private readonly Canceler m_Canceler;
        private readonly ProgressTracker m_ProgressTracker;

        /// <summary>
        /// Holds columns already scripted by BuildFullTextIndexAddColumns, matched by IField
        /// equality. It is never cleared, so repeated or overlapping calls on one instance skip
        /// those columns.
        /// </summary>
        readonly HashSet<IField> m_FullTextColumnsAlreadyAdded = new HashSet<IField>();

        public FullTextIndexSqlGenerator(WorkFields workFields, Canceler canceler, ProgressTracker progressTracker)
        {
            m_WorkFields = workFields;
            m_Canceler = canceler;
            m_ProgressTracker = progressTracker;
        }

        public void BuildFullTextDropFromTablesAndColumns(Options options, ISqlSectionBuilder sqlBuilder)
        {
            if (options.AreAllEnabled(Options.IgnoreFullTextIndexing))
                return;

            m_Canceler.ThrowIfCancelled();

            // Column removals run before whole-index drops, because an ALTER FULLTEXT INDEX ...
            // DROP needs the index to still exist.
            BuildFullTextIndexDropColumns(options, sqlBuilder);
            BuildFullTextIndexDrops(options, sqlBuilder);
        }

        private void BuildFullTextIndexDropColumns(Options options, ISqlSectionBuilder sqlBuilder)
        {
            foreach (IField column in m_WorkFields.PlannedChanges.Fulltext.FullTextColumnsToDrop)
            {
                sqlBuilder.AddPrintStatement(options, string.Format("Dropping full text indexing from column [{0}] on {1}", column.Name, column.TableOrView.FullyQualifiedName));
                m_WorkFields.WorkResult.Messages.Add(new Message("FullTextIndexingDroppingFromColumn", null, column.TableOrView, WarningSeverity.Low, @"Drop full text indexing from column [{0}] on {1}", column.Name, column.TableOrView.FullyQualifiedName));

                var statement = new AlterFullTextIndexDropColumnStatement(column, column.TableOrView.FullyQualifiedName, options);
                sqlBuilder.AddBatch(statement);
               
                m_ProgressTracker.Increment();
                m_WorkFields.CanRollBackOnFailure = false;
            }

            m_Canceler.ThrowIfCancelled();
        }

        private void BuildFullTextIndexDrops(Options options, ISqlSectionBuilder sqlBuilder)
        {
            foreach (ViewTableSuperClass vtsc in m_WorkFields.PlannedChanges.Fulltext.FullTextViewsAndTablesToDrop)
            {
                sqlBuilder.AddPrintStatement(options, string.Format("Dropping full text indexing from {0}", vtsc.FullyQualifiedName));
                m_WorkFields.WorkResult.Messages.Add(new Message("FullTextIndexingDropFromTable", null, vtsc, WarningSeverity.Low, @"Drop full text indexing from {0}", vtsc.FullyQualifiedName));
                sqlBuilder.AddBatch(new DropFullTextIndexStatement(vtsc, options));
                m_ProgressTracker.Increment();
                m_WorkFields.CanRollBackOnFailure = false;
            }

            m_Canceler.ThrowIfCancelled();
        }


        public void BuildFullTextIndexAlters(ISqlSectionBuilder sqlBuilder, IFeatureChecker sourceFeatures,
            IFeatureChecker targetFeatures, Options options)
        {
            if (options.AreAllEnabled(Options.IgnoreFullTextIndexing))
                return;

            foreach (ViewTableSuperClass source in m_WorkFields.PlannedChanges.Fulltext.FullTextViewsAndTablesToAlter)
            {
                // VtscTarget gives the target-side counterpart. Each alter below writes the
                // source's value so the target comes to match it.
                ViewTableSuperClass target = m_WorkFields.PlannedChanges.VtscTarget(source);
                sqlBuilder.AddPrintStatement(options, string.Format("Altering full text indexing on {0}", source.FullyQualifiedName));
                m_WorkFields.WorkResult.Messages.Add(new Message("FullTextIndexingAlter", null, source, WarningSeverity.Low, @"Alter full text indexing on {0}", source.FullyQualifiedName));
                if (source.FullTextChangeTracking != target.FullTextChangeTracking)
                {
                    sqlBuilder.AddBatch(new AlterFullTextIndexSetChangeTrackingStatement(source.FullyQualifiedName, source.FullTextChangeTracking));
                    sqlBuilder.AddErrorHandling(options);
                    m_WorkFields.CanRollBackOnFailure = false;
                }
                // Stoplists are compared only when both servers support them. Otherwise the
                // stoplist settings are left as they are.
                if (sourceFeatures.SupportsFulltextStoplists && targetFeatures.SupportsFulltextStoplists)
                {
                    // An alter is needed when the stoplist types differ, or when both are
                    // user-defined but their qualified names differ, for example [dbo].[A] against
                    // [dbo].[B]. Short-circuiting means target.FullTextStoplist is read only when
                    // both types are UserDefined.
                    if (source.FullTextStoplistType != target.FullTextStoplistType
                        ||
                        (source.FullTextStoplistType == FullTextStoplistType.UserDefined
                         && !Utils.IdenticalStrings(source.FullTextStoplist.FullyQualifiedName,
                                                    target.FullTextStoplist.FullyQualifiedName, options)))
                    {
                        sqlBuilder.AddBatch(new AlterFullTextIndexSetStoplistStatement(source.FullyQualifiedName, source.FullTextStoplistType, source.FullTextStoplist));
                        sqlBuilder.AddErrorHandling(options);
                        m_WorkFields.CanRollBackOnFailure = false;
                    }
                }
                // A search property list name counts only when the table has a key index for full
                // text. Otherwise, or when no list is set, the name is null.
                string sourceSearchPropertyListName = source.KeyIndexForFullTextIndex != null ? source.FullTextSearchPropertyList?.Name : null;
                string targetSearchPropertyListName = target.KeyIndexForFullTextIndex != null ? target.FullTextSearchPropertyList?.Name : null;
                if (sourceFeatures.SupportsSearchPropertyLists && targetFeatures.SupportsSearchPropertyLists)
                {
                    // There are three cases. Source only sets the source list, target only sets
                    // OFF, and two differing names set the source list. When both are null nothing
                    // is emitted.
                    if ((sourceSearchPropertyListName != null && targetSearchPropertyListName == null)
                        || sourceSearchPropertyListName == null && targetSearchPropertyListName != null
                        || (sourceSearchPropertyListName != null && targetSearchPropertyListName != null
                            && !Utils.IdenticalStrings(sourceSearchPropertyListName, targetSearchPropertyListName, options)))
                    {
                        StringBuilder sql = new StringBuilder();
                        sql.Append("ALTER FULLTEXT INDEX ON ");
                        sql.Append(source.FullyQualifiedName);
                        sql.Append(" SET SEARCH PROPERTY LIST ");
                        // The name is written as a delimited identifier with any ] doubled, so a]b
                        // becomes [a]]b].
                        sql.Append(sourceSearchPropertyListName != null ? "[" + sourceSearchPropertyListName.Replace("]", "]]") + "]" : "OFF");
                        sqlBuilder.AddBatch(new ArbitrarySqlStatement(sql.ToString(), BatchType.DataDefinition, source.ObjectType));
                        sqlBuilder.AddErrorHandling(options);
                        m_WorkFields.CanRollBackOnFailure = false;
                    }
                }
                // Here progress and the cancellation check run once per table, inside the loop.
                m_ProgressTracker.Increment();
                m_Canceler.ThrowIfCancelled();
            }
        }

        public void BuildFullTextIndexInitialization(Options options, ISqlSectionBuilder sqlBuilder, IFeatureChecker targetFeatures, IEnumerable<ViewTableSuperClass> fullTextViewsAndTablesToCreate, IEnumerable<IField> fullTextColumnsToCreate)
        {
            if (options.AreAllEnabled(Options.IgnoreFullTextIndexing))
                return;

            // Indexes must exist before columns can be added to them, and enabling comes last so
            // it follows the columns.
            BuildFullTextIndexCreates(options, sqlBuilder, targetFeatures, fullTextViewsAndTablesToCreate);
            BuildFullTextIndexAddColumns(options, sqlBuilder,fullTextColumnsToCreate);
            BuildFullTextIndexEnables(options, sqlBuilder, fullTextViewsAndTablesToCreate);
        }

        private void BuildFullTextIndexCreates(Options options, ISqlSectionBuilder sqlBuilder, IFeatureChecker targetFeatures, IEnumerable<ViewTableSuperClass> fullTextViewsAndTablesToCreate)
        {
            // The sequence is enumerated here, again in the loop and again in
            // BuildFullTextIndexEnables, so callers should pass a sequence that gives the same
            // items each time.
            if (fullTextViewsAndTablesToCreate.Any())
            {
                sqlBuilder.AddPrintStatement(options, string.Format("Adding full text indexing to tables"));

                foreach (ViewTableSuperClass vtsc in fullTextViewsAndTablesToCreate)
                {
                    m_WorkFields.WorkResult.Messages.Add(new Message("FullTextCatalogsAddingToTable",  null, vtsc, WarningSeverity.Low, @"Add full text indexing to table {0}", vtsc.FullyQualifiedName));
                    // The table or view builds its own create statement for the target server's
                    // features.
                    sqlBuilder.AddBatch(vtsc.GetCreateFullTextIndexStatement(options, targetFeatures));
                    sqlBuilder.AddErrorHandling(options);
                    m_ProgressTracker.Increment();
                    m_WorkFields.CanRollBackOnFailure = false;
                }
            }

            m_Canceler.ThrowIfCancelled();
        }

        /// <summary>
        /// This method is public and does not check the ignore option itself. Only calls through
        /// BuildFullTextIndexInitialization get that check.
        /// </summary>
        public void BuildFullTextIndexAddColumns(Options options, ISqlSectionBuilder sqlBuilder, IEnumerable<IField> fullTextColumnsToCreate)
        {
            if (fullTextColumnsToCreate.Any())
            {
                sqlBuilder.AddPrintStatement(options, string.Format("Adding full text indexing to columns"));
                foreach (IField column in fullTextColumnsToCreate)
                {
                    // A column already added by an earlier call on this instance gets no message,
                    // batch or progress step.
                    if (!m_FullTextColumnsAlreadyAdded.Contains(column))
                    {
                        m_WorkFields.WorkResult.Messages.Add(new Message("FullTextAddColumn",null,column.TableOrView, WarningSeverity.Low, @"Add full text indexing to column [{0}] on {1}", column.Name, column.TableOrView.FullyQualifiedName));

                        var statement = new AlterFullTextIndexAddColumnStatement(column, column.TableOrView.FullyQualifiedName, options);
                        sqlBuilder.AddBatch(statement);
                        sqlBuilder.AddErrorHandling(options);
                        m_ProgressTracker.Increment();
                        m_WorkFields.CanRollBackOnFailure = false;
                        m_FullTextColumnsAlreadyAdded.Add(column);
                    }
                }
            }

            m_Canceler.ThrowIfCancelled();
        }

        private void BuildFullTextIndexEnables(Options options, ISqlSectionBuilder sqlBuilder, IEnumerable<ViewTableSuperClass> fullTextViewsAndTablesToCreate)
        {
            // Enables every index created in this pass, without a message or progress step.
            foreach (ViewTableSuperClass table in fullTextViewsAndTablesToCreate)
            {
                sqlBuilder.AddBatch(new AlterFullTextIndexEnableStatement(table.FullyQualifiedName, options));
                sqlBuilder.AddErrorHandling(options);
                m_WorkFields.CanRollBackOnFailure = false;
            }
        }
    }
}

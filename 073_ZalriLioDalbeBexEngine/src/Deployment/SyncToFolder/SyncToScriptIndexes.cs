/*
 * Turns planned index changes into text edits on a folder of SQL scripts. BuildDrops records a
 * message for each index or statistics object to drop and, when its definition lies outside its
 * parent's script span, queues a deletion of that text. BuildCreates and RewriteInlineAsAlters
 * both hand a collection to BuildCreatesForCollection. That method drops entries that the inlining
 * rules will script inline and drops filestream indexes, then runs fixed passes in this order:
 * clustered, remaining non-relational, unique constraints, nonclustered and statistics, primary
 * XML, and secondary XML. The AlreadyDone flag carries state between these passes. Every edit goes
 * through the shared SyncToScriptRewriter, which gathers edits per file.
 */
using System.Linq;
using System.Text;
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjectCollections;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.SqlServerRules;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators;
using ZalriLio.DalbeBex.Engine.Model;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.Model.XmlIndexes;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.DalbeBex.Engine.ReadFromFolder.DatabaseProject;
using ZalriLio.Shared.Utils;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncToFolder
{
    internal class SyncToScriptIndexes : ISyncToScriptTableFeatures
    {
        /// <summary>
        /// Checked once per dropped index so a long drop run can be stopped between items.
        /// </summary>
        private readonly Canceler m_Canceler;
        /// <summary>
        /// Shared rewriter that collects the per-file edits made by every method here.
        /// </summary>
        private readonly SyncToScriptRewriter m_SyncToScriptRewriter;
        /// <summary>
        /// Gives access to the planned index, table and change-tracking changes, and to the message
        /// list that each scripted change is reported to.
        /// </summary>
        private readonly WorkFields m_WorkFields;

        /// <summary>
        /// All three collaborators are stored as passed, so callers share the same planned changes
        /// and rewrite set with this object.
        /// </summary>
        public SyncToScriptIndexes(WorkFields workFields, SyncToScriptRewriter syncToScriptRewriter, Canceler canceler)
        {
            m_WorkFields = workFields;
            m_SyncToScriptRewriter = syncToScriptRewriter;
            m_Canceler = canceler;
        }

        /// <inheritdoc />
        public void RewriteInlineAsAlters(Options options, Table sourceTable, Table tableToModify, ProgressTracker progressTracker, IFeatureChecker targetFeatures)
        {
            // The collection compares names case-sensitively only when the
            // CaseSensitiveObjectDefinition option is enabled.
            var indexesToCreate = new Indexes(options.AreAllEnabled(Options.CaseSensitiveObjectDefinition));
            // Rules are built from the target database's supported features, so the same index may
            // be inlined for one server version and not another.
            var indexInliningRules = InlineRules.Create(options, tableToModify.Database.GetSupportedFeatures());
            foreach (Index targetIndex in tableToModify.Indexes)
            {
                // True when the index text sits inside the table's own script span, for example an
                // index declared inside the CREATE TABLE body.
                bool isAlreadyDefinedInlineInTarget = targetIndex.ScriptSourceForDefinition.IsCoveredBy(tableToModify.ScriptSource);
                var filestreamUniqueIndex = sourceTable.GetFilestreamUniqueIndexInSource(tableToModify, options);
                // An index counts as inlined if the rules say so, or if its name matches the
                // source table's filestream unique index under the option-driven string
                // comparison.
                bool isInlined = indexInliningRules.WillBeInlined(targetIndex) || (filestreamUniqueIndex != null && Utils.IdenticalStrings(targetIndex.Name, filestreamUniqueIndex.Name, options));
                bool notInlinedAndNotPlannedToBeDropped = !isInlined && !m_WorkFields.PlannedChanges.Indexes.IndexesToDrop.Contains(targetIndex);
                // Only inline target indexes that will not stay inline and are not being dropped
                // are re-emitted, as separate creates built from the source definition.
                if (isAlreadyDefinedInlineInTarget && notInlinedAndNotPlannedToBeDropped)
                {
                    // Looked up by the target index's name, so the emitted SQL reflects the source
                    // table's version of that index.
                    var sourceIndex = sourceTable.Indexes[targetIndex.Name];
                    indexesToCreate.Add(sourceIndex);
                }
            }

            // Reuses the normal create passes, which insert the text after the table's span
            // instead of inside it.
            BuildCreatesForCollection(indexesToCreate, options, tableToModify.Database, tableToModify.Database.DbInfo);
        }

        public void BuildDrops(Options options, ProgressTracker progressTracker, IDatabase targetDatabase, ScriptDatabaseInformation dbInfo)
        {
            // Without planned drops the method returns before any message, rewrite or progress
            // step.
            if (m_WorkFields.PlannedChanges.Indexes.IndexesToDrop.Count == 0)
            {
                return;
            }

            // These are message format strings filled with the index name and the parent's fully
            // qualified name, not SQL.
            string dropStringIndex = "Drop index [{0}] from {1}";
            string dropStringStatistics = "Drop statistics [{0}] from {1}";

            foreach (Index index in m_WorkFields.PlannedChanges.Indexes.IndexesToDrop)
            {
                // Statistics are dropped only when IgnoreStatistics is not fully enabled. When it
                // is enabled, nothing is reported or deleted, but progress still advances.
                if (index.Statistics)
                {
                    if (!options.AreAllEnabled(Options.IgnoreStatistics))
                    {
                        m_WorkFields.WorkResult.Messages.Add(new Message("StatisticsDrop", null, index.Parent, WarningSeverity.Low, dropStringStatistics, index.Name, index.Parent.FullyQualifiedName));
                        // A definition covered by the parent's span is inline in the table script
                        // and gets no separate deletion here. Only standalone definitions are cut.
                        if (!index.Parent.ScriptSource.IsCovering(index.ScriptSourceForDefinition))
                        {
                            // Empty replacement text over a non-empty span makes the rewriter
                            // classify this edit as a Delete.
                            m_SyncToScriptRewriter.AddObjectRewrite(index.ScriptSourceForDefinition, string.Empty, options, dbInfo, targetDatabase);
                        }
                    }
                }
                else
                {
                    m_WorkFields.WorkResult.Messages.Add(new Message("IndexesDrop", null, index.Parent, WarningSeverity.Low, dropStringIndex, index.Name, index.Parent.FullyQualifiedName));
                    if (!index.Parent.ScriptSource.IsCovering(index.ScriptSourceForDefinition))
                    {
                        m_SyncToScriptRewriter.AddObjectRewrite(index.ScriptSourceForDefinition, string.Empty, options, dbInfo, targetDatabase);
                    }
                }

                // Progress and cancellation are handled once per index, after its edit has been
                // queued.
                progressTracker.Increment();
                m_Canceler.ThrowIfCancelled();
            }
        }

        public void BuildCreates(Options options, Database targetDatabase, ScriptDatabaseInformation dbInfo)
        {
            BuildCreatesForCollection(m_WorkFields.PlannedChanges.Indexes.IndexesToCreate, options, targetDatabase, dbInfo);
        }

        private void BuildCreatesForCollection(Indexes indexCollection, Options options, Database targetDatabase, ScriptDatabaseInformation dbInfo)
        {
            // Features come from the target database and shape both the inlining decision and the
            // SQL each index generates.
            IFeatureChecker featureChecker = targetDatabase.GetSupportedFeatures();
            // Any enabled IgnoreIndexes flag suppresses every create pass, including statistics
            // and XML indexes.
            if (options.AreAnyEnabled(Options.IgnoreIndexes))
            {
                return;
            }

            if (indexCollection == null)
            {
                return;
            }

            // ToList fixes one list that every later pass walks. Indexes that will be inlined or
            // are filestream-related are excluded up front, so no pass scripts them.
            var indexes =
                indexCollection.Where(index => !InlineRules.Create(options, featureChecker).WillBeInlined(index)).WithoutFilestreamIndexes(m_WorkFields.PlannedChanges, options).ToList();

            // initialise all indexes as not done
            foreach (var idx in indexes)
            {
                // Every pass below skips items already marked done, so the flags must start
                // cleared for this collection.
                idx.AlreadyDone = false;
            }

            // These are message formats for the work result, not SQL.
            const string pkString = "Create primary key [{0}] on {1}";
            const string indexString = "Create index [{0}] on {1}";
            const string statsString = "Create statistics [{0}] on {1}";


            // script all clustered indexes that weren't created along with the table
            foreach (var relationalIndex in IndexesExtensions.Relational(indexes))
            {
                // First pass: clustered relational indexes that are not unique constraints. They
                // come first so later nonclustered and XML creates follow them in the inserted
                // text.
                if (!relationalIndex.AlreadyDone && !relationalIndex.UniqueConstraint && relationalIndex.Clustered)
                {
                    ViewTableSuperClass sourceParent = relationalIndex.Parent;
                    // The index's parent comes from the source. Its counterpart in the planned
                    // target supplies the file and position to edit. Without a counterpart, the
                    // index is skipped and left not done.
                    ViewTableSuperClass parent = m_WorkFields.PlannedChanges.GetCorrespondingViewOrTable(sourceParent);
                    if (parent != null)
                    {
                        // A zero-width span at the parent's UpperPosition is an insertion point
                        // just after the table definition. Every create for the same table targets
                        // this same point and is passed to ConcatenateInsertion in pass order.
                        ScriptSource lowerInsertionPointFull = new ScriptSource(parent.ScriptSource.FileInfo, parent.ScriptSource.UpperPosition, parent.ScriptSource.UpperPosition);

                        // A primary key is emitted as ALTER TABLE ... ADD after a GO batch
                        // separator, not as CREATE INDEX.
                        if (relationalIndex.PrimaryKey)
                        {
                            m_WorkFields.WorkResult.Messages.Add(new Message("PrimaryKeysCreate", null, relationalIndex.Parent, WarningSeverity.Low, pkString, relationalIndex.Name, sourceParent.FullyQualifiedName));
                            StringBuilder sb = new StringBuilder();
                            sb.Append("\r\nGO\r\nALTER TABLE ");
                            sb.Append(sourceParent.FullyQualifiedName);
                            sb.Append(" ADD ");
                            sb.Append(relationalIndex.GetSQL(options, true, sourceParent.FullyQualifiedName, featureChecker));
                            m_SyncToScriptRewriter.AddObjectRewrite(lowerInsertionPointFull, sb.ToString(), options, dbInfo, targetDatabase);
                            // If the table's change tracking is also being altered, that SQL is
                            // inserted right after the key, at the same point. SQL Server change
                            // tracking needs a primary key on the table.
                            if (relationalIndex.Parent is Table t && m_WorkFields.PlannedChanges.ChangeTrackings.ChangeTrackingToAlter.Contains(t))
                            {
                                StringWriter ctSql = new StringWriter(options, featureChecker);
                                ctSql.AddErrorHandling(options);
                                TableSql.ChangeTrackingSQL(t, ctSql, options);
                                m_SyncToScriptRewriter.AddObjectRewrite(lowerInsertionPointFull, ctSql.ToString(), options, dbInfo, targetDatabase);
                            }
                        }
                        else
                        {
                            m_WorkFields.WorkResult.Messages.Add(new Message("IndexesCreate", null, relationalIndex.Parent, WarningSeverity.Low, indexString, relationalIndex.Name, sourceParent.FullyQualifiedName));

                            StringBuilder sb = new StringBuilder();
                            // A clustered non-key index is emitted as CREATE with no leading GO,
                            // unlike the later passes.
                            sb.Append("\r\nCREATE ");
                            sb.Append(relationalIndex.GetSQL(options, true, sourceParent.FullyQualifiedName, featureChecker));
                            sb.Append("\r\n");
                            m_SyncToScriptRewriter.AddObjectRewrite(lowerInsertionPointFull, sb.ToString(), options, dbInfo, targetDatabase);
                        }

                        // Marked only when a target parent was found, so an unmatched index stays
                        // not done in every later pass as well.
                        relationalIndex.AlreadyDone = true;
                    }
                }
            }

            // script all indexes / unique constraints that weren't created along with table
            if (!options.AreAllEnabled(Options.IgnoreIndexes))
            {
                const string ucAddString = "Add unique constraint [{0}] to {1}";
                foreach (var indexFromSource in indexes)
                {
                    var relationalIndexFromSource = indexFromSource as RelationalIndex;
                    if (!indexFromSource.AlreadyDone && !indexFromSource.Xml)
                    {
                        // && binds tighter than ||, so this matches non-relational indexes, or
                        // relational ones that are clustered and not unique constraints. After the
                        // first pass, this mostly leaves non-relational, non-XML indexes.
                        if (relationalIndexFromSource == null || !relationalIndexFromSource.UniqueConstraint && relationalIndexFromSource.Clustered)
                        {
                            ViewTableSuperClass sourceParent = indexFromSource.Parent;
                            ViewTableSuperClass nextParent = m_WorkFields.PlannedChanges.GetCorrespondingViewOrTable(sourceParent);
                            if (nextParent != null)
                            {
                                ScriptSource lowerInsertionPointFull = new ScriptSource(nextParent.ScriptSource.FileInfo, nextParent.ScriptSource.UpperPosition, nextParent.ScriptSource.UpperPosition);
                                // The same key-or-index branching as the first pass, but here both
                                // forms get a trailing newline and plain indexes also get a
                                // leading GO.
                                if (relationalIndexFromSource != null && relationalIndexFromSource.PrimaryKey)
                                {
                                    m_WorkFields.WorkResult.Messages.Add(new Message("PrimaryKeysCreate", null, indexFromSource.Parent, WarningSeverity.Low, pkString, indexFromSource.Name, sourceParent.FullyQualifiedName));
                                    StringBuilder sb = new StringBuilder();
                                    sb.Append("\r\nGO\r\nALTER TABLE ");
                                    sb.Append(sourceParent.FullyQualifiedName);
                                    sb.Append(" ADD ");
                                    sb.Append(indexFromSource.GetSQL(options, true, sourceParent.FullyQualifiedName, featureChecker));
                                    sb.Append("\r\n");
                                    m_SyncToScriptRewriter.AddObjectRewrite(lowerInsertionPointFull, sb.ToString(), options, dbInfo, targetDatabase);
                                }
                                else
                                {
                                    m_WorkFields.WorkResult.Messages.Add(new Message("IndexesCreate", null, indexFromSource.Parent, WarningSeverity.Low, indexString, indexFromSource.Name, sourceParent.FullyQualifiedName));

                                    StringBuilder sb = new StringBuilder();
                                    sb.Append("\r\nGO");
                                    sb.Append("\r\nCREATE ");
                                    sb.Append(indexFromSource.GetSQL(options, true, sourceParent.FullyQualifiedName, featureChecker));
                                    sb.Append("\r\n");
                                    m_SyncToScriptRewriter.AddObjectRewrite(lowerInsertionPointFull, sb.ToString(), options, dbInfo, targetDatabase);
                                }

                                indexFromSource.AlreadyDone = true;
                            }
                        }
                    }
                }

                // now create any unique constraints
                foreach (var index in IndexesExtensions.Relational(indexes))
                {
                    // This pass checks only UniqueConstraint, not AlreadyDone.
                    if (index.UniqueConstraint)
                    {
                        ViewTableSuperClass sourceParent = index.Parent;
                        ViewTableSuperClass nextParent = m_WorkFields.PlannedChanges.GetCorrespondingViewOrTable(sourceParent);
                        if (nextParent != null)
                        {
                            ScriptSource lowerInsertionPointFull = new ScriptSource(nextParent.ScriptSource.FileInfo, nextParent.ScriptSource.UpperPosition, nextParent.ScriptSource.UpperPosition);
                            m_WorkFields.WorkResult.Messages.Add(new Message("UniqueConstraintsAdd", null, index.Parent, WarningSeverity.Low, ucAddString, index.Name, sourceParent.FullyQualifiedName));

                            StringBuilder sb = new StringBuilder();
                            sb.Append("\r\nGO\r\nALTER TABLE ");
                            sb.Append(sourceParent.FullyQualifiedName);
                            sb.Append(" ADD ");
                            sb.Append(index.GetSQL(options, true, sourceParent.FullyQualifiedName, featureChecker));
                            sb.Append("\r\n");
                            m_SyncToScriptRewriter.AddObjectRewrite(lowerInsertionPointFull, sb.ToString(), options, dbInfo, targetDatabase);
                            index.AlreadyDone = true;
                        }
                    }
                }
            }

            // script all indexes that weren't created along with table
            foreach (var indexFromSource in indexes)
            {
                // Fourth pass: the remaining nonclustered relational indexes that are not unique
                // constraints, plus any non-relational, non-XML index still not done.
                if (!indexFromSource.AlreadyDone && !indexFromSource.Xml)
                {
                    var relationalIndexFromSource = indexFromSource as RelationalIndex;
                    if (relationalIndexFromSource == null || !relationalIndexFromSource.UniqueConstraint && !relationalIndexFromSource.Clustered)
                    {
                        ViewTableSuperClass sourceParent = indexFromSource.Parent;
                        ViewTableSuperClass nextParent = m_WorkFields.PlannedChanges.GetCorrespondingViewOrTable(sourceParent);
                        if (nextParent != null)
                        {
                            ScriptSource lowerInsertionPointFull = new ScriptSource(nextParent.ScriptSource.FileInfo, nextParent.ScriptSource.UpperPosition, nextParent.ScriptSource.UpperPosition);
                            // Statistics are created only when IgnoreStatistics is not fully
                            // enabled. Otherwise they stay not done and get no message.
                            if (indexFromSource.Statistics)
                            {
                                if (!options.AreAllEnabled(Options.IgnoreStatistics))
                                {
                                    m_WorkFields.WorkResult.Messages.Add(new Message("StatisticsCreate", null, indexFromSource.Parent, WarningSeverity.Low, statsString, indexFromSource.Name, sourceParent.FullyQualifiedName));
                                    m_SyncToScriptRewriter.AddObjectRewrite(lowerInsertionPointFull, "\r\nCREATE " + indexFromSource.GetSQL(options, true, sourceParent.FullyQualifiedName, featureChecker) + "\r\n", options, dbInfo, targetDatabase);
                                    indexFromSource.AlreadyDone = true;
                                }
                            }
                            else
                            {
                                // A nonclustered primary key still goes through ALTER TABLE ...
                                // ADD.
                                if (relationalIndexFromSource != null && relationalIndexFromSource.PrimaryKey)
                                {
                                    m_WorkFields.WorkResult.Messages.Add(new Message("PrimaryKeysCreate", null, indexFromSource.Parent, WarningSeverity.Low, pkString, indexFromSource.Name, sourceParent.FullyQualifiedName));
                                    m_SyncToScriptRewriter.AddObjectRewrite(lowerInsertionPointFull, "\r\nGO\r\nALTER TABLE " + sourceParent.FullyQualifiedName +
                                            " ADD " +
                                            indexFromSource.GetSQL(options, true, sourceParent.FullyQualifiedName, featureChecker), options, dbInfo, targetDatabase);
                                }
                                else
                                {
                                    m_WorkFields.WorkResult.Messages.Add(new Message("IndexesCreate", null, indexFromSource.Parent, WarningSeverity.Low, indexString, indexFromSource.Name, sourceParent.FullyQualifiedName));
                                    m_SyncToScriptRewriter.AddObjectRewrite(lowerInsertionPointFull, "\r\nGO\r\nCREATE " + indexFromSource.GetSQL(options, true, sourceParent.FullyQualifiedName, featureChecker) + "\r\n", options, dbInfo, targetDatabase);
                                }

                                indexFromSource.AlreadyDone = true;
                            }
                        }
                    }
                }
            }

            // then script all primary XML indexes
            foreach (XmlIndex idx in IndexesExtensions.Xml(indexes))
            {
                // A primary XML index has no XmlPrimaryIndex of its own. These are scripted before
                // the secondary XML indexes that depend on them.
                if (!idx.AlreadyDone && idx.XmlPrimaryIndex == null)
                {
                    ViewTableSuperClass sourceParent = idx.Parent;
                    ViewTableSuperClass nextParent = m_WorkFields.PlannedChanges.GetCorrespondingViewOrTable(sourceParent);
                    if (nextParent != null)
                    {
                        // SQL Server needs a clustered primary key before a primary XML index, so
                        // the insertion point is placed after the target's key definition when one
                        // is found.
                        var nextParame = GetTargetPrimaryIdx(nextParent);


                        // it's easier to do the sorting int a sensible order manually here because XML indexes can have
                        // circular dependencies if the right order isn't chosen
                        ScriptSource sourceInsertionPoint = null;
                        if (nextParame != null && !ScriptSource.IsNullOrEmpty(nextParame.ScriptSourceForDefinition))
                        {
                            sourceInsertionPoint = new ScriptSource(nextParame.ScriptSourceForDefinition.FileInfo, nextParame.ScriptSourceForDefinition.UpperPosition, nextParame.ScriptSourceForDefinition.UpperPosition);
                        }


                        // Falls back to the end of the table definition when the target has no key
                        // or the key has no script location.
                        if (ScriptSource.IsNullOrEmpty(sourceInsertionPoint))
                        {
                            // insert after the table
                            sourceInsertionPoint = new ScriptSource(nextParent.ScriptSource.FileInfo, nextParent.ScriptSource.UpperPosition, nextParent.ScriptSource.UpperPosition);
                        }

                        m_WorkFields.WorkResult.Messages.Add(new Message("IndexesCreate", null, idx.Parent, WarningSeverity.Low, indexString, idx.Name, sourceParent.FullyQualifiedName));
                        m_SyncToScriptRewriter.AddObjectRewrite(sourceInsertionPoint, "\r\nCREATE " + idx.GetSQL(options, true, sourceParent.FullyQualifiedName, featureChecker) + "\r\n", options, dbInfo, targetDatabase);

                        idx.AlreadyDone = true;
                    }
                }
            }

            // and finally script all secondary XML indexes
            foreach (XmlIndex index in IndexesExtensions.Xml(indexes))
            {
                // A secondary XML index refers to its primary XML index, so it must land after
                // that primary in the script.
                if (!index.AlreadyDone && index.XmlPrimaryIndex != null)
                {
                    ViewTableSuperClass sourceParent = index.Parent;
                    ViewTableSuperClass nextParent = m_WorkFields.PlannedChanges.GetCorrespondingViewOrTable(sourceParent);
                    if (nextParent != null)
                    {
                        ScriptSource lowerInsertionPointFull = null;

                        // find the last primary XML index
                        XmlIndex last = null;
                        // Walks the target parent's primary XML indexes. A candidate replaces the
                        // current one when IsAfter(last, candidate) returns a positive value, so
                        // the latest-placed primary wins.
                        foreach (XmlIndex xip in nextParent.Indexes.Xml)
                        {
                            if (xip.XmlPrimaryIndex == null)
                            {
                                if (last == null || ScriptSource.IsAfter(last.ScriptSourceForDefinition, xip.ScriptSourceForDefinition) > 0)
                                {
                                    last = xip;
                                }
                            }
                        }

                        if (last != null && !ScriptSource.IsNullOrEmpty(last.ScriptSourceForDefinition))
                        {
                            lowerInsertionPointFull = new ScriptSource(last.ScriptSourceForDefinition.FileInfo, last.ScriptSourceForDefinition.UpperPosition, last.ScriptSourceForDefinition.UpperPosition);
                        }

                        // Fallback order: after the last primary XML index, then after the primary
                        // key, then after the table itself.
                        if (ScriptSource.IsNullOrEmpty(lowerInsertionPointFull))
                        {
                            // maybe after the primary key
                            RelationalIndex pk = GetTargetPrimaryIdx(nextParent);
                            if (pk != null && !ScriptSource.IsNullOrEmpty(pk.ScriptSourceForDefinition))
                            {
                                lowerInsertionPointFull = new ScriptSource(pk.ScriptSourceForDefinition.FileInfo, pk.ScriptSourceForDefinition.UpperPosition, pk.ScriptSourceForDefinition.UpperPosition);
                            }
                        }

                        if (ScriptSource.IsNullOrEmpty(lowerInsertionPointFull))
                        {
                            // insert after the table itself
                            lowerInsertionPointFull = new ScriptSource(nextParent.ScriptSource.FileInfo, nextParent.ScriptSource.UpperPosition, nextParent.ScriptSource.UpperPosition);
                        }

                        m_WorkFields.WorkResult.Messages.Add(new Message("IndexesCreate", null, index.Parent, WarningSeverity.Low, indexString, index.Name, sourceParent.FullyQualifiedName));
                        m_SyncToScriptRewriter.AddObjectRewrite(lowerInsertionPointFull, "\r\nCREATE " + index.GetSQL(options, true, sourceParent.FullyQualifiedName, featureChecker) + "\r\n", options, dbInfo, targetDatabase);
                        index.AlreadyDone = true;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first relational index flagged PrimaryKey on the given view or table, or
        /// null if none is flagged.
        /// </summary>
        private static RelationalIndex GetTargetPrimaryIdx(ViewTableSuperClass targetVtsc)
        {
            return targetVtsc.Indexes.Relational.FirstOrDefault(targetIdxs => targetIdxs.PrimaryKey);
        }
    }
}

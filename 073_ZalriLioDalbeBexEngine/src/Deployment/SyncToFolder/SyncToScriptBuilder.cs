using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.DalbeBex.Engine.ReadFromFolder.PathChooser;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncToFolder
{
    /// <summary>
    /// Turns the selected differences and the planned changes into the actions that bring a
    /// scripts folder (the target database) up to date with the source: a new file for each object
    /// only in the source, the object's statements removed for each object only in the folder, and
    /// the object's statement replaced for each object that differs. Indexes, foreign keys and check
    /// constraints of the folder's tables are placed by their own SyncToScript classes.
    /// </summary>
    internal class SyncToScriptBuilder
    {
        private readonly IFileNameGenerator m_Generator;
        private readonly IProgressTrackerProvider m_ProgressTrackerProvider;
        private readonly WorkFields m_WorkFields;
        private readonly Canceler m_Canceler;
        private readonly Options m_Options;
        private readonly IDatabase m_SourceDatabase;
        private readonly Database m_TargetDatabase;
        private readonly ScriptDatabaseInformation m_DbInfo;
        private readonly SyncToScriptRewriter m_SyncToScriptRewriter = new SyncToScriptRewriter();
        private readonly SyncToScriptIndexes m_Indexes;
        private readonly SyncToScriptForeignKeys m_ForeignKeys;
        private readonly SyncToScriptCheckConstraints m_CheckConstraints;

        public SyncToScriptBuilder(IFileNameGenerator generator, IProgressTrackerProvider progressTrackerProvider, WorkFields workFields, Canceler canceler, Options options, IDatabase sourceDatabase, Database targetDatabase, ScriptDatabaseInformation dbInfo)
        {
            // Without a generator the folder's own layout is used, as Work does.
            m_Generator = generator ?? FileNameGeneratorFactory.CreateFromDatabase(targetDatabase);
            m_ProgressTrackerProvider = progressTrackerProvider;
            m_WorkFields = workFields;
            m_Canceler = canceler;
            m_Options = options;
            m_SourceDatabase = sourceDatabase;
            m_TargetDatabase = targetDatabase;
            // The actions record each object's SET settings in this copy, which is written to the
            // folder after them; the caller's information stays as it was.
            m_DbInfo = dbInfo.WithInfoFromSourceDatabase((Database)sourceDatabase);
            m_Indexes = new SyncToScriptIndexes(workFields, m_SyncToScriptRewriter, canceler);
            m_ForeignKeys = new SyncToScriptForeignKeys(workFields, m_SyncToScriptRewriter, canceler, options);
            m_CheckConstraints = new SyncToScriptCheckConstraints(workFields, m_SyncToScriptRewriter, canceler);
        }

        /// <summary>
        /// Drops of table features come first, then the objects, then the features to create:
        /// edits at one point of a file are joined in call order, so a key is added after its table.
        /// </summary>
        public ScriptGenerationResult GenerateFolderSynchronizationActions()
        {
            EngineLogger.Engine.LogInformation("Generating folder synchronization actions start");
            IFeatureChecker targetFeatures = m_TargetDatabase.GetSupportedFeatures();
            ProgressTracker progressTracker = m_ProgressTrackerProvider.GetProgressTracker(m_Options, targetFeatures);
            var differences = m_WorkFields.Differences.Where(d => d.Type != DifferenceType.Equal && (d.Selected || d.SelectedAsDependency || d.SelectedImplicity)).ToList();
            progressTracker.UpperLimit += differences.Count;

            m_Indexes.BuildDrops(m_Options, progressTracker, m_TargetDatabase, m_DbInfo);
            m_ForeignKeys.BuildDrops(m_Options, progressTracker, m_TargetDatabase, m_DbInfo);
            m_CheckConstraints.BuildDrops(m_Options, progressTracker, m_TargetDatabase, m_DbInfo);

            foreach (Difference difference in differences)
            {
                // The folder's object is the one read from the target database; the other is the
                // source's (or its mapped copy's).
                bool firstIsTarget = IsInTarget(difference.ObjectIn1);
                var targetObject = (firstIsTarget ? difference.ObjectIn1 : difference.ObjectIn2) as ScriptableDatabaseObject;
                var sourceObject = (firstIsTarget ? difference.ObjectIn2 : difference.ObjectIn1) as ScriptableDatabaseObject;
                if (targetObject == null && sourceObject != null)
                    AddCreate(sourceObject);
                else if (sourceObject == null && targetObject != null)
                    AddDrop(targetObject);
                else if (sourceObject != null)
                    AddAlter(sourceObject, targetObject, progressTracker, targetFeatures);
                progressTracker.Increment();
                m_Canceler.ThrowIfCancelled();
            }

            m_Indexes.BuildCreates(m_Options, m_TargetDatabase, m_DbInfo);
            m_CheckConstraints.BuildCreates(m_Options, progressTracker, m_TargetDatabase, m_DbInfo);
            m_CheckConstraints.BuildCreatesWithNoCheck(m_Options, progressTracker, m_TargetDatabase, m_DbInfo);
            m_ForeignKeys.BuildCreates(m_Options, progressTracker, m_TargetDatabase, m_DbInfo, targetFeatures);
            m_ForeignKeys.BuildCreatesWithNoCheck(m_Options, progressTracker, m_TargetDatabase, m_DbInfo, targetFeatures);

            m_SyncToScriptRewriter.AddDataToolsIfNecessary(m_TargetDatabase);
            m_SyncToScriptRewriter.AddUpdateDBInfo(new UpdateDBInfoAction(m_DbInfo, m_Options, m_TargetDatabase.ScriptFolderPath));
            EngineLogger.Engine.LogInformation("Generating folder synchronization actions finished");
            // Files are rewritten one by one, so a failure cannot be rolled back.
            return new ScriptGenerationResult(m_WorkFields.WorkResult, m_SyncToScriptRewriter.ToScriptSynchronizationActions(), false);
        }

        private bool IsInTarget(IDatabaseObject obj)
        {
            var scriptable = obj as ScriptableDatabaseObject;
            return scriptable != null && ReferenceEquals(scriptable.Database, m_TargetDatabase);
        }

        /// <summary>
        /// A new object gets a file of its own under its type's folder, named by the generator.
        /// </summary>
        private void AddCreate(ScriptableDatabaseObject sourceObject)
        {
            var actions = m_SyncToScriptRewriter.ToScriptSynchronizationActions().SynchronizationActions;
            string prefix = m_DbInfo.DBWriteToFileOptions.ObjectPrefixes[(int)sourceObject.ObjectType];
            var file = m_Generator.GetFileNameForObjectToScript(m_TargetDatabase.ScriptFolderPath, sourceObject, prefix, actions);
            actions[file.FullName] = new ScriptSynchronizationActionCreateObject(m_DbInfo, m_Options, m_TargetDatabase.ScriptFolderPath, file.FullName, sourceObject);
        }

        /// <summary>
        /// Every statement of the object and its sub-objects is removed, with its SET and permission
        /// statements; a statement inside another of them goes with the outer one. A binary object's
        /// file is removed.
        /// </summary>
        private void AddDrop(ScriptableDatabaseObject targetObject)
        {
            var binaryObject = targetObject as IBinaryObject;
            if (binaryObject != null)
            {
                m_SyncToScriptRewriter.SyncToScriptAddObjectBinaryRewrite(targetObject.ScriptSource, m_Options, m_DbInfo, m_TargetDatabase, binaryObject, true);
                return;
            }
            var sources = targetObject.ScriptSources.GetAllSubScriptSources().Where(ss => !ScriptSource.IsNullOrEmpty(ss))
                .GroupBy(ss => new { ss.FileInfo.FullName, ss.LowerPosition, ss.UpperPosition }).Select(g => g.First()).ToList();
            foreach (var ss in sources.Where(ss => !sources.Any(outer => !ReferenceEquals(outer, ss) && outer.IsCovering(ss))))
            {
                m_SyncToScriptRewriter.AddObjectRewrite(ss, string.Empty, m_Options, m_DbInfo, m_TargetDatabase);
            }
        }

        /// <summary>
        /// The object's statement is replaced by the source's script, and its own SET and permission
        /// statements are removed, since the new script writes them. A table's statement becomes
        /// the source's column list, triggers, bindings, permissions and descriptions; its indexes,
        /// keys and checks that were written inside it are added again as their own statements.
        /// </summary>
        private void AddAlter(ScriptableDatabaseObject sourceObject, ScriptableDatabaseObject targetObject, ProgressTracker progressTracker, IFeatureChecker targetFeatures)
        {
            var binaryObject = sourceObject as IBinaryObject;
            if (binaryObject != null)
            {
                m_SyncToScriptRewriter.SyncToScriptAddObjectBinaryRewrite(targetObject.ScriptSource, m_Options, m_DbInfo, m_TargetDatabase, binaryObject, false);
                return;
            }
            var sourceTable = sourceObject as Table;
            var targetTable = targetObject as Table;
            if (sourceTable != null && targetTable != null)
            {
                string tableSql = TableSql.TableBodySql(sourceTable, m_Options, sourceTable.FullyQualifiedName, null, targetFeatures, null);
                // Its triggers (with their order), column bindings, permissions and descriptions are the
                // source's: the folder's statements of them go and the source's follow the CREATE TABLE,
                // before its own GO.
                foreach (var ss in targetTable.ScriptSource.PermissionsSources.Concat(targetTable.ExtendedProperties.Select(p => p.ScriptSource))
                    .Concat(targetTable.Triggers.SelectMany(t => t.ScriptSources.GetAllSubScriptSources().Concat(t.ExtendedProperties.Select(p => p.ScriptSource))))
                    .Concat(targetTable.Fields.Where(f => !m_Options.AreAllEnabled(Options.IgnoreBindings)).SelectMany(f => new[] { f.ScriptSourceForRule, f.ScriptSourceForDefault })))
                    m_SyncToScriptRewriter.AddObjectRewrite(ss, string.Empty, m_Options, m_DbInfo, m_TargetDatabase);
                string tail = string.Concat(sourceTable.Triggers.SelectMany(t => t.ScriptObject(new SqlSetOptions(), m_Options, targetFeatures)).Concat(sourceTable.GetBindingRegions(m_Options))
                    .Concat(sourceTable.Permissions.ScriptObjectPermissions(m_Options, targetFeatures)).Concat(sourceTable.ExtendedProperties.GetRegion(m_Options, targetFeatures)).Select(r => r.SQL)).TrimEnd();
                if (tail.EndsWith("GO"))
                    tableSql += "\r\nGO\r\n" + tail.Substring(0, tail.Length - 2).TrimEnd();
                m_SyncToScriptRewriter.AddObjectRewrite(targetTable.ScriptSource, tableSql, m_Options, m_DbInfo, m_TargetDatabase);
                // The statements that added columns to it are now in its column list.
                foreach (var ss in targetTable.AddColumnsScriptSources)
                    m_SyncToScriptRewriter.AddObjectRewrite(ss, string.Empty, m_Options, m_DbInfo, m_TargetDatabase);
                foreach (ISyncToScriptTableFeatures features in new ISyncToScriptTableFeatures[] { m_Indexes, m_ForeignKeys, m_CheckConstraints })
                {
                    features.RewriteInlineAsAlters(m_Options, sourceTable, targetTable, progressTracker, targetFeatures);
                }
                return;
            }
            string sql = sourceObject.ScriptObject(new SqlSetOptions(), m_Options, targetFeatures).ToString();
            m_SyncToScriptRewriter.AddObjectRewrite(targetObject.ScriptSource, sql, m_Options, m_DbInfo, m_TargetDatabase);
            foreach (var ss in new[] { targetObject.ScriptSource }.GetAllSubScriptSources().Where(ss => !ReferenceEquals(ss, targetObject.ScriptSource)))
            {
                m_SyncToScriptRewriter.AddObjectRewrite(ss, string.Empty, m_Options, m_DbInfo, m_TargetDatabase);
            }
        }
    }
}

/*
 * Plans and runs the synchronisation of a scripts folder from a database comparison. Operations
 * are planned only when the target is a scripts folder. The plan holds a database information file
 * if none exists, a schema information file per mapped schema, and a SQL file operation per
 * included non-equal difference, followed by optional static-data and migration operations.
 * Execute runs them in that order, reporting progress and checking for cancellation. Enumerating
 * the instance yields the same operations for preview. Construction also sets two static flags on
 * DatabaseScriptsFolder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.Actions.ScriptConfig;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Population.FolderPopulation;
using ZalriLio.Oracle.SchemaCompare.Scripters;
using ZalriLio.Shared.Utils;
using ZalriLio.Oracle.Compare.EngineController.Shared;
using ZalriLio.Oracle.Common;
using Aver = ZalriLio.DalbeBex.Engine.Aver;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ScriptsFolder
{
    public class SyncFolder : Cancellable, IEnumerable<IScriptFileOperation>
    {
        public string ScriptsFolderPath { get; private set; }
        private readonly IList<IExecutableScriptFileOperation> m_ScriptFileOperations;
        private readonly DatabaseComparison m_Comparison;
        private readonly IObjectMapper m_DictionaryObjectMapper;

        internal SyncFolder(
            DatabaseComparison comparison,
            IObjectMapper dictionaryObjectMapper,
            List<KeyValuePair<string, string>> staticData = null,
            string transientPath = null,
            string migrationFile = null)
        {
            m_Comparison = comparison;
            m_DictionaryObjectMapper = dictionaryObjectMapper;
            // For any other target the plan stays empty, ScriptsFolderPath stays null, and
            // Execute's assertion fails.
            if (m_Comparison.Target is ScriptsFolderSchemaCompareDatabase)
            {
                var targetDatabase = (ScriptsFolderSchemaCompareDatabase)m_Comparison.Target;
                this.ScriptsFolderPath = targetDatabase.ScriptsFolderPath;
                m_ScriptFileOperations = GetOperations(targetDatabase, staticData, transientPath, migrationFile);
            }
            else
                m_ScriptFileOperations = new List<IExecutableScriptFileOperation>();
            GetInformationAboutDataSources(comparison);
        }

        private IList<IExecutableScriptFileOperation> GetOperations(ScriptsFolderSchemaCompareDatabase targetDatabase, List<KeyValuePair<string, string>> staticData = null, string transientPath = null, string migrationFile = null)
        {
            var operations = new List<IExecutableScriptFileOperation>();

            // The differences are materialized once, because both the schema step and the SQL step
            // enumerate them.
            var nonEqualDiffs = this.m_Comparison.Where(x => x.Include && x.ComparisonStatus != ComparisonStatus.Equal).ToArray();

            DatabaseInformationFile informationFile;
            // The information file must exist first. The schema step registers folders in it, and
            // the SQL step reads its database version. AddRange drains each lazy iterator, so all
            // schemas are registered before any SQL operation is built.
            operations.AddRange(GetDatabaseInfoFileOperations(targetDatabase, out informationFile));

            operations.AddRange(GetSchemaInfoFileOperations(nonEqualDiffs, informationFile));

            operations.AddRange(GetSqlFileOperations(targetDatabase, nonEqualDiffs, informationFile));

            if (staticData != null)
            {
                operations.AddRange(GetStaticDataFileOperations(staticData, transientPath));
            }

            if (migrationFile != null)
            {
                operations.AddRange(GetMigrationFileOperations(targetDatabase,migrationFile));
            }

            return operations;
        }
        private IEnumerable<IExecutableScriptFileOperation> GetMigrationFileOperations(
            ScriptsFolderSchemaCompareDatabase targetDatabase,
             string migrationFile)
        {
            var operations = new List<IExecutableScriptFileOperation>();

            var namer = new ScriptFileNamer(
                this.m_DictionaryObjectMapper,
                targetDatabase);

            // The cast requires the target's identifier to be a DatabaseIdentifierScriptsFolder,
            // and its path is handed to the migration operation.
            var generatedScriptPath = ((DatabaseIdentifierScriptsFolder)namer.m_Database.Identifier).Path;

            operations.Add(new CreateMigrationOperation(generatedScriptPath,migrationFile));

            return operations;
        }
        private IEnumerable<IExecutableScriptFileOperation> GetDatabaseInfoFileOperations(
            ScriptsFolderSchemaCompareDatabase targetDatabase,
            out DatabaseInformationFile informationFile)
        {
            var operations = new List<IExecutableScriptFileOperation>();
            // An existing XML information file is loaded as it is. Otherwise a create operation is
            // queued with the source's version, while the in-memory file built for planning uses
            // the target's version.
            if (DatabaseInformationFile.HasXmlFileInDirectory(targetDatabase.ScriptsFolderPath))
            {
                informationFile = DatabaseInformationFile.LoadFromDirectory(targetDatabase.ScriptsFolderPath);
            }
            else
            {
                operations.Add(new CreateDatabaseInfoFileOperation(this.m_Comparison.Source.DatabaseVersion));
                informationFile = new DatabaseInformationFile(this.m_Comparison.Target.DatabaseVersion);
            }
            return operations;
        }

        private IEnumerable<IExecutableScriptFileOperation> GetSchemaInfoFileOperations(
            IEnumerable<ISchemaObjectDifference> nonEqualDiffs,
            DatabaseInformationFile informationFile)
        {
            // Each difference contributes the mapped schema of its source object, or of its target
            // object when the source is null. Duplicates are removed, and null or empty schema
            // names are skipped below.
            var schemas = nonEqualDiffs.Select(x =>
                this.m_DictionaryObjectMapper.GetMappedSchema(
                    x.ObjectInSource ?? x.ObjectInTarget)).Distinct();

            foreach (var schema in schemas.Where(x => !string.IsNullOrEmpty(x)))
            {
                var operationCreateSchemaInfoFile = new CreateSchemaInfoFileOperation(schema);
                informationFile.AddSchemaFolder(schema, operationCreateSchemaInfoFile.SchemaFolder);
                yield return operationCreateSchemaInfoFile;
            }
        }

        /// <summary>
        /// One operation is made for each key/value pair, and all of them share the same transient
        /// path.
        /// </summary>
        private static IEnumerable<IExecutableScriptFileOperation> GetStaticDataFileOperations(
            IEnumerable<KeyValuePair<string, string>> staticData,
            string transientPath)
        {
            return staticData.Select(data =>
                new CreateStaticDataInfoFileOperation(data.Key, data.Value, transientPath));
        }

        private IEnumerable<IExecutableScriptFileOperation> GetSqlFileOperations(
            ScriptsFolderSchemaCompareDatabase targetDatabase,
            IEnumerable<ISchemaObjectDifference> nonEqualDiffs,
            DatabaseInformationFile informationFile)
        {
            // One namer serves every difference, so its used-path set spans the whole plan. Each
            // path is recorded as soon as it is computed. Two new objects named EMP in the same
            // schema and type folder therefore become EMP.sql and EMP2.sql.
            var namer = new ScriptFileNamer(
                this.m_DictionaryObjectMapper,
                targetDatabase);

            // Every SQL file operation shares this script information and its new issue
            // collection, and scripts for the information file's database version.
            var scriptInfo = new SyncScriptInformation(
                this.m_Comparison.Options,
                new IssueCollection(),
                this.m_DictionaryObjectMapper,
                informationFile.DatabaseVersion,
                true);

            foreach (var diff in nonEqualDiffs)
            {
                var filePath = namer.GetFilePath(diff);
                namer.AddUsedFilePath(filePath);

                yield return new ScriptFileOperation(
                    filePath,
                    diff,
                    scriptInfo);
            }
        }

        public void Execute()
        {
            Aver.True(this.m_Comparison.Target is ScriptsFolderSchemaCompareDatabase,
                "Attempting to deploy a scripts folder to a {0}",
                this.m_Comparison.Target.GetType());
            for (var i = 0; i < m_ScriptFileOperations.Count; i++)
            {
                var fileOperation = m_ScriptFileOperations[i];
                // The percentage is computed before the operation runs. With four operations the
                // messages show 0, 25, 50 and 75, then "Finished" at 100. Cancellation is checked
                // before each file change, so a cancel stops before the next one.
                StatusMessage(fileOperation.RelativeFilePath, 100 * i / m_ScriptFileOperations.Count);
                CheckCancel();

                fileOperation.Execute(this.ScriptsFolderPath);
            }

            StatusMessage("Finished", 100);
        }

        /// <summary>
        /// This yields the same list that Execute runs, exposed as IScriptFileOperation.
        /// </summary>
        public IEnumerator<IScriptFileOperation> GetEnumerator()
        {
            return this.m_ScriptFileOperations.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Records whether the left and right sources of the comparison are scripts folders.
        /// </summary>
        public void GetInformationAboutDataSources(DatabaseComparison comparison)
        {
            // These flags are static, so each new SyncFolder overwrites the values that earlier
            // instances set.
            DatabaseScriptsFolder.RightSourceScriptFolder = comparison.Target is ScriptsFolderSchemaCompareDatabase;
            DatabaseScriptsFolder.LeftSourceScriptFolder = comparison.Source is ScriptsFolderSchemaCompareDatabase;
        }
    }
}

/*
 * Produces a deployment in two stages: GenerateDeploymentPlan reads a source and a target scripts
 * folder into Database models, compares them, marks each difference selected or not through the
 * caller's filterer, and turns the queued work into plan sections; GenerateSql then renders a plan
 * to SQL for the target database. Both stages build a SqlDeploymentPipelineFactory from the same
 * options, supported features and empty header generator, differing only in the progress tracker
 * they pass. Databases loaded for a plan are kept until the generator is disposed, which disposes
 * them.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using ZalriLio.DalbeBex.Engine.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration;
using ZalriLio.DalbeBex.Engine.IO;
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.Meta;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.Shared.Utils;

namespace ZalriLio.DalbeBex.Engine.ApiHelpers
{
    public class StagedDeploymentSqlGenerator : DisposableBase, IStagedDeploymentSqlGenerator
    {
        /// <summary>
        /// Supplies no header statements, so scripts from this pipeline get no comment header,
        /// whatever productInfo holds.
        /// </summary>
        private class NullScriptHeaderStatementsGenerator : IScriptHeaderStatementsGenerator
        {
            public IEnumerable<Deployment.IDeploymentScriptStatement> GetCommentHeaderStatements(string productInfo)
            {
                return Enumerable.Empty<Deployment.IDeploymentScriptStatement>();
            }
        }

        /// <summary>
        /// Passed unchanged to CreateSectionsToSqlBuilder on every GenerateSql call.
        /// </summary>
        private const bool MigrationsV1ImplementationDetail = true;

        private readonly DeploymentOptions m_DeploymentOptions;
        readonly string m_TargetDatabaseName;
        readonly IFeatureChecker m_Features;
        /// <summary>
        /// Used only by GenerateSql; plan generation uses the tracker taken from the work
        /// variations instead.
        /// </summary>
        readonly ProgressTracker m_ProgressTracker = new ProgressTracker();
        readonly NullScriptHeaderStatementsGenerator m_NullScriptHeaderStatementsGenerator = new NullScriptHeaderStatementsGenerator();

        readonly ICollection<IDisposable> m_Disposables = new List<IDisposable>();

        public StagedDeploymentSqlGenerator(DeploymentOptions deploymentOptions, IDatabase targetDatabaseMetadata)
        {
            m_DeploymentOptions = deploymentOptions;
            // Null when the metadata is not a Database or carries no DatabaseName; that null name
            // is then passed on to the SQL builder.
            m_TargetDatabaseName = (targetDatabaseMetadata as Database)?.GetMetadata<DatabaseName>()?.Name;
            m_Features = targetDatabaseMetadata.GetSupportedFeatures();
        }

        public IDeploymentPlan GenerateDeploymentPlan(DirectoryInfo sourceScriptsFolder, DirectoryInfo targetScriptsFolder, IDifferenceFilterer differenceFilterer)
        {
            // Both folders are read with the same Options, so option-dependent parsing is the same
            // on each side.
            var sourceDatabase = Register(sourceScriptsFolder);
            var targetDatabase = Register(targetScriptsFolder);

            var schemaChangeSectionsGenerator = CompareDatabases(sourceDatabase, targetDatabase, differenceFilterer);
            
            var pocoSections = schemaChangeSectionsGenerator.GenerateSections();

            // The databases are added only after the sections are generated, and then stay alive
            // until Dispose.
            m_Disposables.Add(sourceDatabase);
            m_Disposables.Add(targetDatabase);

            return pocoSections;
        }

        public ISqlGenerationResult GenerateSql(IDeploymentPlan actionSqlSections)
        {
            var sqlDeploymentPipelineFactory = CreateSqlDeploymentPipelineFactory(m_ProgressTracker);

            return sqlDeploymentPipelineFactory.CreateSectionsToSqlBuilder(m_TargetDatabaseName, m_DeploymentOptions, MigrationsV1ImplementationDetail).GenerateSql(actionSqlSections.ToImpl());
        }

        /// <summary>
        /// Builds a new Database model from the folder's scripts; used for both the source and the
        /// target folder.
        /// </summary>
        private Database Register(DirectoryInfo sourceScriptsFolder)
        {
            var database = new Database();
            database.Register(sourceScriptsFolder.FullName, new ScriptDatabaseInformation(), m_DeploymentOptions.Options);
            return database;
        }

        private SchemaChangeSectionsGenerator CompareDatabases(Database source, Database target, IDifferenceFilterer differenceFilterer)
        {
            // Selection has to be set before ProcessDifferences runs, since the queue is built
            // from these differences; SetImplicitlySelectedDifferences then runs on the resulting
            // work variations.
            var differences = source.CompareWith(target, m_DeploymentOptions.Options);
            SelectDifferences(differences, differenceFilterer);

            var builder = new SqlGenerationQueueBuilder();
            var workVariations = builder.ProcessDifferences(differences, null, m_DeploymentOptions.Options, true);
            workVariations.SetImplicitlySelectedDifferences();

            // The section generator is given the tracker from these work variations rather than
            // m_ProgressTracker.
            var progressTracker = ((IProgressTrackerProvider)workVariations).GetProgressTracker(m_DeploymentOptions.Options, m_Features);
            var sqlDeploymentPipelineFactory = CreateSqlDeploymentPipelineFactory(progressTracker);

            return sqlDeploymentPipelineFactory.CreateSchemaChangeSectionsGenerator(workVariations.WorkFields, source, target);
        }

        /// <summary>
        /// Overwrites Selected on every difference with the filterer's answer, so an earlier true
        /// is cleared when the filterer now returns false.
        /// </summary>
        private static void SelectDifferences(Differences differences, IDifferenceFilterer differenceFilterer)
        {
            foreach (var difference in differences)
            {
                difference.Selected = differenceFilterer.ShouldIncludeInDeployment(difference);
            }
        }

        private SqlDeploymentPipelineFactory CreateSqlDeploymentPipelineFactory(ProgressTracker progressTracker)
        {
            return new SqlDeploymentPipelineFactory(
                m_DeploymentOptions.Options,
                m_Features,
                progressTracker,
                m_NullScriptHeaderStatementsGenerator
            );
        }

        /// <summary>
        /// Disposes the databases collected by GenerateDeploymentPlan; when disposing is false
        /// nothing is released.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (var toDispose in m_Disposables)
                {
                    toDispose.Dispose();
                }
            }
        }
    }
}

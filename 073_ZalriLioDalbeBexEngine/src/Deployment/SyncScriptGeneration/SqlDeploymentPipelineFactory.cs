using ZalriLio.DalbeBex.Engine.ApiHelpers;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration
{
    /// <summary>
    /// Makes the two stages of script generation with the same options, target features and
    /// progress tracker: planned changes to script sections, then sections to SQL.
    /// </summary>
    internal class SqlDeploymentPipelineFactory
    {
        private readonly Options m_Options;
        private readonly IFeatureChecker m_TargetFeatures;
        private readonly ProgressTracker m_ProgressTracker;
        private readonly IScriptHeaderStatementsGenerator m_ScriptHeaderStatementsGenerator;
        private readonly Difference m_OnlyDifferenceToInclude;

        public SqlDeploymentPipelineFactory(Options options, IFeatureChecker targetFeatures, ProgressTracker progressTracker,
                                            IScriptHeaderStatementsGenerator scriptHeaderStatementsGenerator, Difference onlyDifferenceToInclude = null)
        {
            m_Options = options;
            m_TargetFeatures = targetFeatures;
            m_ProgressTracker = progressTracker;
            m_ScriptHeaderStatementsGenerator = scriptHeaderStatementsGenerator;
            m_OnlyDifferenceToInclude = onlyDifferenceToInclude;
        }

        public SchemaChangeSectionsGenerator CreateSchemaChangeSectionsGenerator(WorkFields workFields, IDatabase sourceDatabase, IDatabase targetDatabase)
        {
            var sectionsBuilder = new DeploymentScriptSectionsBuilder(workFields, new Canceler(), m_Options, m_TargetFeatures, m_ProgressTracker);
            return new SchemaChangeSectionsGenerator(sectionsBuilder, sourceDatabase, targetDatabase, m_OnlyDifferenceToInclude);
        }

        public SectionsToSqlBuilder CreateSectionsToSqlBuilder(string targetDatabaseName, DeploymentOptions deploymentOptions, bool canRollBackOnFailure)
        {
            return new SectionsToSqlBuilder(m_TargetFeatures, m_ScriptHeaderStatementsGenerator, targetDatabaseName, deploymentOptions, canRollBackOnFailure);
        }
    }

    /// <summary>
    /// Turns the planned changes of one comparison into the three script sections.
    /// </summary>
    internal class SchemaChangeSectionsGenerator
    {
        private readonly DeploymentScriptSectionsBuilder m_SectionsBuilder;
        private readonly IDatabase m_SourceDatabase;
        private readonly IDatabase m_TargetDatabase;
        private readonly Difference m_OnlyDifferenceToInclude;

        public SchemaChangeSectionsGenerator(DeploymentScriptSectionsBuilder sectionsBuilder, IDatabase sourceDatabase, IDatabase targetDatabase, Difference onlyDifferenceToInclude)
        {
            m_SectionsBuilder = sectionsBuilder;
            m_SourceDatabase = sourceDatabase;
            m_TargetDatabase = targetDatabase;
            m_OnlyDifferenceToInclude = onlyDifferenceToInclude;
        }

        public SqlSections GenerateSections()
        {
            return m_SectionsBuilder.GenerateSqlSections(m_SourceDatabase, m_TargetDatabase, m_OnlyDifferenceToInclude);
        }
    }
}

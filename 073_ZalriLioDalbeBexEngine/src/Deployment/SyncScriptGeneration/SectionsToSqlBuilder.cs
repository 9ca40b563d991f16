using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.Engine.ApiHelpers;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements.ErrorHandlingStatements;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration
{
    /// <summary>
    /// Writes a deployment plan as one script: header comment, session options (and USE), the
    /// statements that must run outside the transaction, the transaction with its statements,
    /// the statements that must follow it, the deployment log entry and the closing error
    /// handling. The positions of these parts are recorded in batches from the start.
    /// </summary>
    internal class SectionsToSqlBuilder
    {
        private readonly IFeatureChecker m_TargetFeatures;
        private readonly IScriptHeaderStatementsGenerator m_ScriptHeaderStatementsGenerator;
        private readonly string m_TargetDatabaseName;
        private readonly DeploymentOptions m_DeploymentOptions;
        private readonly bool m_CanRollBackOnFailure;

        public SectionsToSqlBuilder(IFeatureChecker targetFeatures, IScriptHeaderStatementsGenerator scriptHeaderStatementsGenerator,
                                    string targetDatabaseName, DeploymentOptions deploymentOptions, bool canRollBackOnFailure)
        {
            m_TargetFeatures = targetFeatures;
            m_ScriptHeaderStatementsGenerator = scriptHeaderStatementsGenerator;
            m_TargetDatabaseName = targetDatabaseName;
            m_DeploymentOptions = deploymentOptions;
            m_CanRollBackOnFailure = canRollBackOnFailure;
        }

        public SqlGenerationResult GenerateSql(SqlSections sections)
        {
            var options = m_DeploymentOptions.Options;
            var ownTransaction = !options.AreAnyEnabled(Options.NoTransactions, Options.AssumeAlreadyInTransaction);
            var indexes = new ExecutionBlockIndexes();

            var batchBuilder = new ExecutionBlockBatchBuilder();
            var sqlBuilder = batchBuilder.WrapInSectionBuilder(options, m_TargetFeatures);

            sqlBuilder.AddBatches(m_ScriptHeaderStatementsGenerator.GetCommentHeaderStatements(m_DeploymentOptions.ProductInfo));
            var messages = new List<IDeploymentMessage>(sections.AllMessages);
            messages.AddRange(new OptionsAndUseBlockFactory(m_TargetFeatures, m_DeploymentOptions.TransactionIsolationLevel, m_TargetDatabaseName)
                                  .WriteScriptInitializationStatements(options, sqlBuilder).Cast<IDeploymentMessage>());

            indexes.StartOfTopNonTransactionalStatements = batchBuilder.BatchCount();
            sqlBuilder.AddBatches(sections.PreTransactionStatements);

            indexes.StartOfTransactionalStatements = batchBuilder.BatchCount();
            if (ownTransaction)
            {
                sqlBuilder.AddBatch(BeginTransactionStatement.Instance);
                sqlBuilder.AddErrorHandling(options);
            }
            sqlBuilder.AddBatches(sections.WithinTransactionStatements);
            indexes.StaticDataInsertPosition = batchBuilder.BatchCount();
            if (ownTransaction)
            {
                sqlBuilder.AddBatch(CommitTransactionStatement.Instance);
                sqlBuilder.AddErrorHandling(options);
            }
            indexes.EndOfTransactionalStatements = batchBuilder.BatchCount();

            sqlBuilder.AddBatches(sections.PostTransactionStatements);
            if (!options.AreAnyEnabled(Options.NoDeploymentLogging))
            {
                sqlBuilder.AddBatch(new DeploymentLoggingStatement());
            }
            indexes.EndOfDeploymentBeforeErrorHandling = batchBuilder.BatchCount();

            if (!options.AreAnyEnabled(Options.NoErrorHandling))
            {
                sqlBuilder.AddBatch(ErrorHandlingCleanupStatement.Instance);
            }

            return new SqlGenerationResult(messages, sqlBuilder.DeploymentScriptStatements.ToList(), batchBuilder.ExecutionBlock, indexes, m_CanRollBackOnFailure);
        }
    }
}

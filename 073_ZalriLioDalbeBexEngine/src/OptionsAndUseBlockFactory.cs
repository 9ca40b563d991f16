using ZalriLio.Shared.SQL.ExecutionBlock;
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.Engine.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.Sections;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// Builds the opening block of a deployment script: session SET options, an optional USE switch
    /// and transaction setup.
    /// </summary>
    internal class OptionsAndUseBlockFactory
    {
        private readonly string m_TransactionIsolationLevel;
        private readonly IFeatureChecker m_SupportedFeatures;
        private readonly string m_TargetDatabaseName;

        public OptionsAndUseBlockFactory(IFeatureChecker supportedFeatures, string transactionIsolationLevel, string targetDatabaseName)
        {
            // A null or empty isolation level falls back to SERIALIZABLE, so the SET TRANSACTION
            // ISOLATION LEVEL statement never gets an empty value.
            if (String.IsNullOrEmpty(transactionIsolationLevel))
            {
                transactionIsolationLevel = "SERIALIZABLE";
            }
            m_TransactionIsolationLevel = transactionIsolationLevel;
            m_SupportedFeatures = supportedFeatures;
            m_TargetDatabaseName = targetDatabaseName;
        }

        public IExecutionBlock GetOptionsAndUseBlock(Options options, Messages warningsToAddTo)
        {
            var executionBlockBuilder = new ExecutionBlockBatchBuilder();
            var sqlBuilder = executionBlockBuilder.WrapInSectionBuilder(options, m_SupportedFeatures);

            var messages = WriteScriptInitializationStatements(options, sqlBuilder);
            // Only Error severity messages reach the caller's list; the Information message about
            // an unsupported USE statement is dropped here.
            foreach (var message in messages.Where(w => w.WarningSeverity == Shared.ComparisonInterfaces.Deployment.WarningSeverity.Error))
            {
                warningsToAddTo.Add(message);
            }
            return executionBlockBuilder.ExecutionBlock; 
        }

        internal IEnumerable<MessageBase> WriteScriptInitializationStatements(Options options, SectionBuilder sqlBuilder)
        {
            var messages = new List<MessageBase>();

            // Default SET options go first as their own batch, so later batches in this block run
            // under them.
            sqlBuilder.ForceSetOptionsAsBatch(SqlSetOptions.CreateDefault());
            if (options.AreAnyEnabled(Options.AddDatabaseUseStatement))
            {
                // When the target cannot switch databases, the USE batch is skipped and a message
                // is recorded instead of failing generation.
                if (! m_SupportedFeatures.SupportsUseDatabaseStatement)
                {
                    messages.Add(new Message("TargetUnsupportedUseStatement", null,
                        Shared.ComparisonInterfaces.Deployment.WarningSeverity.Information,
                        "The use statement is not supported in the target database version."));
                }
                else
                {
                    sqlBuilder.AddBatch(new UseDatabaseStatement(m_TargetDatabaseName));
                }
            }

            // XACT_ABORT and the isolation level are written only when this script manages its own
            // transaction; either option turns both off.
            if (!options.AreAnyEnabled(Options.NoTransactions, Options.AssumeAlreadyInTransaction))
            {
                sqlBuilder.SetOption(SqlSetOption.XACT_ABORT, true);
                sqlBuilder.AddBatch(new Deployment.SqlScriptStatements.SetTransactionIsolationLevelStatement(m_TransactionIsolationLevel));
            }
            return messages;
        }
    }
}

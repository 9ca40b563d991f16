/*
 * Builds the execution block that opens a deployment script, holding session options, an optional
 * USE of the target database and transaction settings. GetOptionsAndUseBlock wraps a batch builder
 * in a section builder and passes it to WriteScriptInitializationStatements. That method writes
 * the statements in order and returns messages, of which only high-severity ones reach the caller.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements.SessionControlStatements;
using ZalriLio.DalbeBex.Engine.Model;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.Shared.SQL;
using ZalriLio.Shared.SQL.ExecutionBlock;
using ZalriLio.Shared.Utils;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration
{
	internal class OptionsAndUseBlockFactory
	{
		private readonly string m_TransactionIsolationLevel;
		private readonly IFeatureChecker m_SupportedFeatures;
		private readonly string m_TargetDatabaseName;

		public OptionsAndUseBlockFactory(IFeatureChecker supportedFeatures, string transactionIsolationLevel, string targetDatabaseName)
		{
			// A null or empty isolation level falls back to SERIALIZABLE, so the isolation-level
			// statement always receives a value.
			if (string.IsNullOrEmpty(transactionIsolationLevel))
				transactionIsolationLevel = "SERIALIZABLE";
			m_TransactionIsolationLevel = transactionIsolationLevel;
			m_SupportedFeatures = supportedFeatures;
			m_TargetDatabaseName = targetDatabaseName;
		}

		public IExecutionBlock GetOptionsAndUseBlock(Options options, Messages warningsToAddTo)
		{
			var blockBuilder = new ExecutionBlockBatchBuilder();
			var sqlBuilder = blockBuilder.WrapInSectionBuilder(options, m_SupportedFeatures);

			var messages = WriteScriptInitializationStatements(options, sqlBuilder);
			// Lower-severity messages, such as the Low-severity unsupported-USE notice, are
			// dropped here rather than added to warningsToAddTo.
			foreach (var m in messages.Where(w => w.WarningSeverity == WarningSeverity.High))
			{
				warningsToAddTo.Add(m);
			}

			return blockBuilder.ExecutionBlock;
		}

		internal IEnumerable<MessageBase> WriteScriptInitializationStatements(Options options, SectionBuilder sqlBuilder)
		{
			var messages = new List<MessageBase>();

			// First force the use of the default options then call the options that have been specified, they will override the defaults
			sqlBuilder.ForceSetOptionsAsBatch(SqlSetOptions.CreateDefault());

			if (options.AreAnyEnabled(Options.AddDatabaseUseStatement))
			{
				// A target without USE support gets a message and no USE batch, so script
				// generation continues.
				if (!m_SupportedFeatures.SupportsUseDatabaseStatement)
				{
					messages.Add(new Message(
						"TargetUnsupportedUseStatement",
						"USE statement not supported",
						null,
						WarningSeverity.Low,
						"The use statement is not supported in the target database version."));
				}
				else
					sqlBuilder.AddBatch(new UseDatabaseStatement(m_TargetDatabaseName));
			}

			// XACT_ABORT and the isolation level are written only when neither NoTransactions nor
			// AssumeAlreadyInTransaction is enabled; enabling either omits both statements.
			if (!options.AreAnyEnabled(Options.NoTransactions, Options.AssumeAlreadyInTransaction))
			{
				sqlBuilder.SetOption(SqlSetOption.XACT_ABORT, true);
				sqlBuilder
                    .AddBatch(new SetTransactionIsolationLevelStatement(m_TransactionIsolationLevel));
			}

			return messages;
		}
	}
}

/*
 * Builds the SQL statements of a deployment script from deployment options: SET statements for the
 * session options a statement needs, optional TRY/CATCH wrapping, error-handling statements and
 * PRINT statements. Options passed with a call or held by a statement are weighed against the
 * generator's own options. The NoErrorHandling flag suppresses the error-handling output. The
 * returned sequences are meant to run in order, with SET statements placed ahead of the statement
 * that needs them.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements.ErrorHandlingStatements;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration
{
	internal class DeploymentStatementGenerator
	{
		private readonly Options m_DeploymentOptions;

		public DeploymentStatementGenerator(Options deploymentOptions)
		{
			m_DeploymentOptions = deploymentOptions;
		}


		public IEnumerable<IDeploymentScriptStatement> GetPublicBatchStatements(IDeploymentScriptStatement statement)
		{
			// A statement's own options replace the generator's options entirely rather than being
			// merged with them.
			var options = statement.Options ?? m_DeploymentOptions;
			var setStatements = GetSqlSetOptionsStatements(statement.RequiredSqlSetOptions, options);
			return setStatements.Concat(new IDeploymentScriptStatement[] { statement });
		}

		private IEnumerable<IDeploymentScriptStatement> GetSqlSetOptionsStatements(SqlSetOptions sqlSetOptions, Options options)
		{
			return sqlSetOptions.SelectMany(x => GetSetOptionStatements(x.Key, x.Value, options));
		}


		public IEnumerable<IDeploymentScriptStatement> GetSetOptionStatements(SqlSetOption sqlSetOption, bool value, Options options)
		{
			// When quoted identifier and ANSI null settings are ignored, these two options produce
			// no statement at all, whatever their value.
			if (options.AreAnyEnabled(Options.IgnoreQuotedIdentifiersAndAnsiNullSettings) && (sqlSetOption == SqlSetOption.QUOTED_IDENTIFIER || sqlSetOption == SqlSetOption.ANSI_NULLS))
			{
				return Enumerable.Empty<IDeploymentScriptStatement>();
			}
			// XACT_ABORT is tagged as error handling, which the optimizing filter checks when
			// deciding whether an error-handling statement is redundant.
			var batchType = sqlSetOption == SqlSetOption.XACT_ABORT
				? BatchType.ErrorHandling
				: BatchType.SessionControl;
			return new SqlSetStatement[] { new SqlSetStatement(sqlSetOption, value, batchType) };
		}

		public IEnumerable<IDeploymentScriptStatement> GetBatchSetOptionsStatements(SqlSetOptions sqlSetOptions)
		{
			// Options whose value is false are emitted first as one grouped statement, then those
			// whose value is true; an empty group yields nothing.
			SqlSetOption[] onSqlSetOptions = sqlSetOptions.GetOptionsSetTo(false).ToArray();
			SqlSetOption[] offSqlSetOptions = sqlSetOptions.GetOptionsSetTo(true).ToArray();
			if (onSqlSetOptions.Any())
			{
				yield return new SqlSetStatement(onSqlSetOptions, false, BatchType.SessionControl);
			}
			if (offSqlSetOptions.Any())
			{
				yield return new SqlSetStatement(offSqlSetOptions, true, BatchType.SessionControl);
			}
		}

		public IDeploymentScriptStatement GetTryCatchStatement(IDeploymentScriptStatement innerStatement)
		{
			// Only the generator's own options are checked here, unlike
			// GetErrorHandlingStatements, which also adds the caller's options.
			if (m_DeploymentOptions.AreAllEnabled(Options.NoErrorHandling))
			{
				return innerStatement;
			}
			return new TryCatchStatement(innerStatement, new IDeploymentScriptStatement[]
				{
					new RaiseErrorStatement(), 
					new SetNoExecStatement()
				});
		}

		public IEnumerable<IDeploymentScriptStatement> GetErrorHandlingStatements(Options options)
		{
			Options combinedOptions = m_DeploymentOptions.Plus(options);
			if (combinedOptions.AreAllEnabled(Options.NoErrorHandling))
			{
				return Enumerable.Empty<IDeploymentScriptStatement>();
			}
			return new[] { ErrorHandlingSetNoExecStatement.Instance };
		}

		public IEnumerable<IDeploymentScriptStatement> GetPrintStatements(string message)
		{
			return new[] { new PrintStatement(message) };
		}
	}
}

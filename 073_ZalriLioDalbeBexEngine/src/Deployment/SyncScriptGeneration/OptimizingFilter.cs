/*
 * Drops redundant statements from a deployment script as they are fed in one at a time. It keeps a
 * running record of the session SET option values and of every statement it has let through.
 * Results therefore depend on call order, and each instance should see one script from start to
 * end.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements.ErrorHandlingStatements;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration
{
	internal class OptimizingFilter : IDeploymentStatementFilter
	{
		private readonly SqlSetOptions m_SqlSetOptions;
		private readonly List<IDeploymentScriptStatement> m_FilteredStatements = new List<IDeploymentScriptStatement>();

		public OptimizingFilter(SqlSetOptions sqlSetOptions)
		{
			m_SqlSetOptions = sqlSetOptions;
		}

		public IEnumerable<IDeploymentScriptStatement> GetFiltered(IDeploymentScriptStatement statement)
		{
			IDeploymentScriptStatement[] filteredStatements;
			if (ShouldRemoveStatement(statement))
			{
				filteredStatements = new IDeploymentScriptStatement[] { };
			}
			else
			{
				filteredStatements = new[] {statement};
			}
			foreach (var filteredStatement in filteredStatements)
			{
				m_FilteredStatements.Add(filteredStatement);
			}
			return filteredStatements;
		}

		private bool ShouldRemoveStatement(IDeploymentScriptStatement statement)
		{
			return ShouldRemoveSetStatement(statement as SqlSetStatement) ||
			       ShouldRemoveErrorHandlingStatement(statement as ErrorHandlingSetNoExecStatement);
		}

		private bool ShouldRemoveErrorHandlingStatement(ErrorHandlingSetNoExecStatement statement)
		{
			if (statement == null)
			{
				return false;
			}
			// Batch-control statements are skipped when looking back; an error-handling statement
			// with nothing before it, or one that follows another error-handling batch, is
			// dropped.
			var prev = m_FilteredStatements.FindLast(b => b.BatchType != BatchType.BatchControl);
			return prev == null || prev.BatchType == BatchType.ErrorHandling;
		}

		private bool ShouldRemoveSetStatement(SqlSetStatement statement)
		{
			if (statement == null)
			{
				return false;
			}
			// A statement setting several options is always kept; one setting a single option is
			// kept only when MustSet reports that the value must be set.
			bool canSetMultiple = statement.SqlSetOptions.Count() != 1;
			bool setRequired = canSetMultiple || RequiresSetStatement(statement.SqlSetOptions.Single(), statement.On);
			// The tracked state is updated even when the statement is removed, so later
			// single-option statements are judged against it.
			foreach (var sqlSetOption in statement.SqlSetOptions)
			{
				m_SqlSetOptions[sqlSetOption] = statement.On;
			}
			return !setRequired;
		}

		private bool RequiresSetStatement(SqlSetOption sqlSetOption, bool value)
		{
			return m_SqlSetOptions.MustSet(sqlSetOption, value);
		}
	}
}

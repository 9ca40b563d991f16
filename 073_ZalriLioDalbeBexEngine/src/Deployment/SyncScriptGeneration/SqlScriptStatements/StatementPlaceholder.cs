/*
 * Marks a spot in the statement list so the batch count at that point can be recorded. It must be
 * taken out before SQL is generated, because Accept always throws.
 */
using System;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	class StatementPlaceholder : DeploymentScriptStatementBase
	{
		private readonly PlaceholderType m_PlaceholderType;

		public StatementPlaceholder(PlaceholderType placeholderType) : base(BatchType.None, ObjectType.Unknown,
																			Engine.Options.None)
		{
			m_PlaceholderType = placeholderType;
		}

		/// <summary>
		/// For BeforeNonTransactionalStatements the current count is stored: with 12 batches so
		/// far, StartOfTopNonTransactionalStatements becomes 12. Any other placeholder type throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public void UpdateIndexes(ExecutionBlockIndexes indexes, long currentBatchCount)
		{
			switch (m_PlaceholderType)
			{
				case PlaceholderType.BeforeNonTransactionalStatements:
					indexes.StartOfTopNonTransactionalStatements = currentBatchCount;
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		public override string Accept(ISqlGenerator visitor)
		{
			throw new NotSupportedException("This statement should be removed before it reaches a SqlGenerator");
		}
	}
}

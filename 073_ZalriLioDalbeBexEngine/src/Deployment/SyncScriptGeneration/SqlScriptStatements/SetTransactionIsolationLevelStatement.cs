/*
 * Models setting the transaction isolation level from a free-form string and tags it as a
 * transaction-control batch; the string is not checked here.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	class SetTransactionIsolationLevelStatement : DeploymentScriptStatementBase<string>
	{
		public SetTransactionIsolationLevelStatement(string transactionIsolationLevel)
			: base(transactionIsolationLevel, BatchType.TransactionControl)
		{}

		public string TransactionIsolationLevel { get { return Item1; } }

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as SetTransactionIsolationLevelStatement);
		}
	}
}

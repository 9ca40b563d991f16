namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	/// <summary>
	/// Alters a queue's options; only the options that are set are scripted.
	/// </summary>
	internal class AlterQueueStatement : DeploymentScriptStatementBase<string, AlterQueueOptions>
	{
		public AlterQueueStatement(string queueName, AlterQueueOptions alterQueueOptions, Options? options = null)
			: base(queueName, alterQueueOptions, BatchType.DataDefinition, ObjectType.Queue, options)
		{}

		public string QueueName { get { return Item1; } }
		public AlterQueueOptions AlterQueueOptions { get { return Item2; } }

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as AlterQueueStatement);
		}
	}
}

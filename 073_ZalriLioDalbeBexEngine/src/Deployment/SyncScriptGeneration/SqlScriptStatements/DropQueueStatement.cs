namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	/// <summary>
	/// Drops a service broker queue.
	/// </summary>
	internal class DropQueueStatement : DeploymentScriptStatementBase<Queue>
	{
		public DropQueueStatement(Queue queue, Options? options = null)
			: base(queue, BatchType.DataDefinition, ObjectType.Queue, options)
		{}

		public Queue Queue { get { return Item1; } }

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as DropQueueStatement);
		}
	}
}

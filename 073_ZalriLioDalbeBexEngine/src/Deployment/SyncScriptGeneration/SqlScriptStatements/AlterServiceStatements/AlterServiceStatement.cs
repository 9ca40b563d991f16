namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements.AlterServiceStatements
{
	/// <summary>
	/// Moves a service broker service onto its queue (ALTER SERVICE ... ON QUEUE).
	/// </summary>
	internal class AlterServiceStatement : DeploymentScriptStatementBase<Service>
	{
		public AlterServiceStatement(Service service, Options? options = null)
			: base(service, BatchType.DataDefinition, ObjectType.Service, options)
		{}

		public Service Service { get { return Item1; } }

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as AlterServiceStatement);
		}
	}
}

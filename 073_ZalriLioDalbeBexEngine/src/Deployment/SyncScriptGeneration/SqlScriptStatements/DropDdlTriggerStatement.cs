namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	/// <summary>
	/// Drops a database DDL trigger.
	/// </summary>
	internal class DropDdlTriggerStatement : DeploymentScriptStatementBase<DdlTrigger>
	{
		public DropDdlTriggerStatement(DdlTrigger ddlTrigger, Options? options = null)
			: base(ddlTrigger, BatchType.DataDefinition, ObjectType.DdlTrigger, options)
		{}

		public DdlTrigger DdlTrigger { get { return Item1; } }

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as DropDdlTriggerStatement);
		}
	}
}

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	/// <summary>
	/// Alters a database DDL trigger; whether the target copy is encrypted is part of equality.
	/// </summary>
	internal class AlterDdlTriggerStatement : DeploymentScriptStatementBase<DdlTrigger, bool>
	{
		public AlterDdlTriggerStatement(DdlTrigger ddlTrigger, bool targetIsEncrypted, Options? options = null)
			: base(ddlTrigger, targetIsEncrypted, BatchType.DataDefinition, ObjectType.DdlTrigger, options)
		{}

		public DdlTrigger DdlTrigger { get { return Item1; } }
		public bool TargetIsEncrypted { get { return Item2; } }

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as AlterDdlTriggerStatement);
		}
	}
}

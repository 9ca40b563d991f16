namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	/// <summary>
	/// Disables a DML trigger on its parent.
	/// </summary>
	internal class DisableTriggerStatement : DeploymentScriptStatementBase<Trigger>
	{
		public DisableTriggerStatement(Trigger trigger, Options? options = null)
			: base(trigger, BatchType.DataDefinition, ObjectType.Trigger, options)
		{}

		public Trigger Trigger { get { return Item1; } }

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as DisableTriggerStatement);
		}
	}
}

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	/// <summary>
	/// Drops a sequence.
	/// </summary>
	internal class DropSequenceStatement : DeploymentScriptStatementBase<Sequence>
	{
		public DropSequenceStatement(Sequence sequence, Options? options = null)
			: base(sequence, BatchType.DataDefinition, ObjectType.Sequence, options)
		{}

		public Sequence Sequence { get { return Item1; } }

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as DropSequenceStatement);
		}
	}
}

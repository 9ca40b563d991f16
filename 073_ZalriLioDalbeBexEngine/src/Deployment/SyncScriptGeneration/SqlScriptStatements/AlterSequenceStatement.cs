namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	/// <summary>
	/// Alters a sequence to match the source; the target copy says which clauses change.
	/// </summary>
	internal class AlterSequenceStatement : DeploymentScriptStatementBase<Sequence, Sequence>
	{
		public AlterSequenceStatement(Sequence sequence, Sequence targetSequence, Options? options = null)
			: base(sequence, targetSequence, BatchType.DataDefinition, ObjectType.Sequence, options)
		{}

		public Sequence Sequence { get { return Item1; } }
		public Sequence TargetSequence { get { return Item2; } }

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as AlterSequenceStatement);
		}
	}
}

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	/// <summary>
	/// Drops an index from its parent object.
	/// </summary>
	internal class DropIndexStatement : DeploymentScriptStatementBase<Index>
	{
		public DropIndexStatement(Index index, Options? options = null)
			: base(index, BatchType.DataDefinition, ObjectType.Index, options)
		{}

		public Index Index { get { return Item1; } }

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as DropIndexStatement);
		}
	}
}

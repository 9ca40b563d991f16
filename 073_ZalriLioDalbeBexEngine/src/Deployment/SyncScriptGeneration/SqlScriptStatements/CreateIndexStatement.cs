namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	/// <summary>
	/// Creates an index on the named parent object, optionally under a temporary name prefix.
	/// </summary>
	internal class CreateIndexStatement : DeploymentScriptStatementBase<Index, string, string>
	{
		public CreateIndexStatement(Index index, string parentName, Options? options = null, string temporaryConstraintPrefix = null)
			: base(index, parentName, temporaryConstraintPrefix, BatchType.DataDefinition, ObjectType.Index, options)
		{}

		public Index Index { get { return Item1; } }
		public string ParentName { get { return Item2; } }
		public string TemporaryConstraintPrefix { get { return Item3; } }

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as CreateIndexStatement);
		}
	}
}

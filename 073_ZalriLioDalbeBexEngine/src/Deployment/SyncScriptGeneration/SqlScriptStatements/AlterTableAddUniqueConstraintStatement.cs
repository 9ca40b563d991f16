namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	/// <summary>
	/// Adds a unique constraint (held as an index) to the named parent table, optionally under a temporary name prefix.
	/// </summary>
	internal class AlterTableAddUniqueConstraintStatement : DeploymentScriptStatementBase<Index, string, string>
	{
		public AlterTableAddUniqueConstraintStatement(Index uniqueConstraint, string parentName, string temporaryConstraintPrefix, Options? options = null)
			: base(uniqueConstraint, parentName, temporaryConstraintPrefix, BatchType.DataDefinition, ObjectType.Index, options)
		{}

		public Index UniqueConstraint { get { return Item1; } }
		public string ParentName { get { return Item2; } }
		public string TemporaryConstraintPrefix { get { return Item3; } }

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as AlterTableAddUniqueConstraintStatement);
		}
	}
}

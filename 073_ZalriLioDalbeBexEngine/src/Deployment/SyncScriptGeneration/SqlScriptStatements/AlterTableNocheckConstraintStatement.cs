namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	/// <summary>
	/// Stops a table checking a constraint (NOCHECK CONSTRAINT).
	/// </summary>
	internal class AlterTableNocheckConstraintStatement : DeploymentScriptStatementBase<string, string, ICanExistenceCheck>
	{
		public AlterTableNocheckConstraintStatement(string tableName, string constraintName, ICanExistenceCheck constraint, Options? options = null)
			: base(tableName, constraintName, constraint, BatchType.DataDefinition, ObjectType.Constraint, options)
		{}

		public string TableName { get { return Item1; } }
		public string ConstraintName { get { return Item2; } }
		public ICanExistenceCheck Constraint { get { return Item3; } }

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as AlterTableNocheckConstraintStatement);
		}
	}
}

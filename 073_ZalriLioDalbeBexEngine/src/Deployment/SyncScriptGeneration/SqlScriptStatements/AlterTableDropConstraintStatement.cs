namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	/// <summary>
	/// Drops a named constraint from a table. The objects used for the existence test ride along as items, so they count in equality.
	/// </summary>
	internal class AlterTableDropConstraintStatement : DeploymentScriptStatementBase<string, string, ICanExistenceCheck, ICanExistenceCheck>
	{
		public AlterTableDropConstraintStatement(string tableName, string constraintName, ICanExistenceCheck existenceCheckParent, ICanExistenceCheck existenceCheckObject, Options? options = null)
			: base(tableName, constraintName, existenceCheckParent, existenceCheckObject, BatchType.DataDefinition, ObjectType.Constraint, options)
		{}

		public string TableName { get { return Item1; } }
		public string ConstraintName { get { return Item2; } }
		public ICanExistenceCheck ExistenceCheckParent { get { return Item3; } }
		public ICanExistenceCheck ExistenceCheckObject { get { return Item4; } }

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as AlterTableDropConstraintStatement);
		}
	}
}

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	/// <summary>
	/// Makes a table check a constraint again and checks the existing rows against it.
	/// </summary>
	internal class AlterTableWithCheckCheckConstraintStatement : DeploymentScriptStatementBase<string, string>
	{
		public AlterTableWithCheckCheckConstraintStatement(string tableName, string keyName)
			: base(tableName, keyName, BatchType.DataDefinition, ObjectType.Constraint)
		{}

		public string TableName { get { return Item1; } }
		public string KeyName { get { return Item2; } }

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as AlterTableWithCheckCheckConstraintStatement);
		}
	}
}

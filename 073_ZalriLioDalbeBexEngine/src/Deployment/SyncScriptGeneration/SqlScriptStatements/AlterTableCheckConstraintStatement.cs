namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	/// <summary>
	/// Makes a table check a constraint again, without checking existing rows.
	/// </summary>
	internal class AlterTableCheckConstraintStatement : DeploymentScriptStatementBase<string, string>
	{
		public AlterTableCheckConstraintStatement(string tableName, string keyName)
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
			return EqualsImpl(other as AlterTableCheckConstraintStatement);
		}
	}
}

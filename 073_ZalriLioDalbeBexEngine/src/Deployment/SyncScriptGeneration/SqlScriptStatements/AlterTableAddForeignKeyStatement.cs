namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	/// <summary>
	/// Adds a foreign key to the named table.
	/// </summary>
	internal class AlterTableAddForeignKeyStatement : DeploymentScriptStatementBase<string, ForeignKey>
	{
		public AlterTableAddForeignKeyStatement(string tableName, ForeignKey foreignKey, Options? options = null)
			: base(tableName, foreignKey, BatchType.DataDefinition, ObjectType.ForeignKey, options)
		{}

		public string TableName { get { return Item1; } }
		public ForeignKey ForeignKey { get { return Item2; } }

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as AlterTableAddForeignKeyStatement);
		}
	}
}

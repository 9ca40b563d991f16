namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	/// <summary>
	/// Adds a primary key (held as an index) to the named table.
	/// </summary>
	internal class AlterTableAddPrimaryKeyStatement : DeploymentScriptStatementBase<string, Index, string>
	{
		public AlterTableAddPrimaryKeyStatement(string tableName, Index index, Options? options = null, string temporaryConstraintPrefix = null)
			: base(tableName, index, temporaryConstraintPrefix, BatchType.DataDefinition, ObjectType.Index, options)
		{}

		public string TableName { get { return Item1; } }
		public Index Index { get { return Item2; } }
		public string TemporaryConstraintPrefix { get { return Item3; } }

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as AlterTableAddPrimaryKeyStatement);
		}
	}
}

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	/// <summary>
	/// Creates a FileTable under the given name.
	/// </summary>
	internal class CreateFileTableStatement : DeploymentScriptStatementBase<Table, string>
	{
		public CreateFileTableStatement(Table table, string tableName, Options? options = null)
			: base(table, tableName, BatchType.DataDefinition, ObjectType.Table, options)
		{}

		public Table Table { get { return Item1; } }
		public string TableName { get { return Item2; } }

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as CreateFileTableStatement);
		}
	}
}

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	/// <summary>
	/// Creates a table, its constraints named with the rebuild prefix when the table is being rebuilt (null otherwise).
	/// </summary>
	internal class CreateTableStatement : DeploymentScriptStatementBase<Table, string>
	{
		public CreateTableStatement(Table table, string rebuildPrefix, Options? options = null)
			: base(table, rebuildPrefix, BatchType.DataDefinition, ObjectType.Table, options)
		{}

		public Table Table { get { return Item1; } }
		public string RebuildPrefix { get { return Item2; } }

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as CreateTableStatement);
		}
	}
}

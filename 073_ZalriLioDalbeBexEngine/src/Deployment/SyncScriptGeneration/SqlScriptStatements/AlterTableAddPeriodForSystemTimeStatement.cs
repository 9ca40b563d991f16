namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	/// <summary>
	/// Adds the SYSTEM_TIME period over two columns of a table.
	/// </summary>
	internal class AlterTableAddPeriodForSystemTimeStatement : DeploymentScriptStatementBase<string, string, string>
	{
		public AlterTableAddPeriodForSystemTimeStatement(string tableName, string startColumn, string endColumn)
			: base(tableName, startColumn, endColumn, BatchType.DataDefinition, ObjectType.Table)
		{}

		public string TableName { get { return Item1; } }
		public string StartColumn { get { return Item2; } }
		public string EndColumn { get { return Item3; } }

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as AlterTableAddPeriodForSystemTimeStatement);
		}
	}
}

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	/// <summary>
	/// Drops the SYSTEM_TIME period of a table.
	/// </summary>
	internal class AlterTableDropPeriodForSystemTimeStatement : DeploymentScriptStatementBase<string>
	{
		public AlterTableDropPeriodForSystemTimeStatement(string tableName)
			: base(tableName, BatchType.DataDefinition, ObjectType.Table)
		{}

		public string TableName { get { return Item1; } }

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as AlterTableDropPeriodForSystemTimeStatement);
		}
	}
}

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	/// <summary>
	/// Turns system versioning of a table on or off.
	/// </summary>
	internal class AlterTableSetSystemVersioningStatement : DeploymentScriptStatementBase<Table, bool>
	{
		public AlterTableSetSystemVersioningStatement(Table table, bool enable)
			: base(table, enable, BatchType.DataDefinition, ObjectType.Table)
		{}

		public Table Table { get { return Item1; } }
		public bool Enable { get { return Item2; } }

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as AlterTableSetSystemVersioningStatement);
		}
	}
}

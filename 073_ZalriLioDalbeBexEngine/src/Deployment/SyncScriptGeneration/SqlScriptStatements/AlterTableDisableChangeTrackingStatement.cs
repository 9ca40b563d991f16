namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	/// <summary>
	/// Turns change tracking off for a table.
	/// </summary>
	internal class AlterTableDisableChangeTrackingStatement : DeploymentScriptStatementBase<Table>
	{
		public AlterTableDisableChangeTrackingStatement(Table table, Options? options = null)
			: base(table, BatchType.DataDefinition, ObjectType.Table, options)
		{}

		public Table Table { get { return Item1; } }

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as AlterTableDisableChangeTrackingStatement);
		}
	}
}

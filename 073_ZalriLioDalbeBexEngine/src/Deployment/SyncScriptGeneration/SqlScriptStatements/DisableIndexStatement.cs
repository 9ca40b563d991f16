namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	/// <summary>
	/// Disables an index on a table. Only the index's qualified name is kept, as for EnableIndexStatement.
	/// </summary>
	internal class DisableIndexStatement : DeploymentScriptStatementBase<string, string>
	{
		public DisableIndexStatement(string tableName, Index index)
			: base(tableName, index.QualifiedName, BatchType.DataDefinition, ObjectType.Index)
		{}

		public string TableName { get { return Item1; } }
		public string IndexName { get { return Item2; } }

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as DisableIndexStatement);
		}
	}
}

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	/// <summary>
	/// Drops a column from its table.
	/// </summary>
	internal class AlterTableDropColumnStatement : DeploymentScriptStatementBase<IField>
	{
		public AlterTableDropColumnStatement(IField field, Options? options = null)
			: base(field, BatchType.DataDefinition, ObjectType.Column, options)
		{}

		public IField Field { get { return Item1; } }

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as AlterTableDropColumnStatement);
		}
	}
}

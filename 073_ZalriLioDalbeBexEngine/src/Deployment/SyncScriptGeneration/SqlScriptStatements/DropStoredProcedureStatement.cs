namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	/// <summary>
	/// Drops a stored procedure; its name is taken when the statement is made.
	/// </summary>
	internal class DropStoredProcedureStatement : DeploymentScriptStatementBase<string, StoredProcedure>
	{
		public DropStoredProcedureStatement(StoredProcedure sproc, Options? options = null)
			: base(sproc.FullyQualifiedName, sproc, BatchType.DataDefinition, ObjectType.StoredProcedure, options)
		{}

		public string SprocName { get { return Item1; } }
		public StoredProcedure Sproc { get { return Item2; } }

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as DropStoredProcedureStatement);
		}
	}
}

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	/// <summary>
	/// Creates a stored procedure.
	/// </summary>
	internal class CreateStoredProcedureStatement : DeploymentScriptStatementBase<StoredProcedure>
	{
		public CreateStoredProcedureStatement(StoredProcedure storedProcedure, Options? options = null)
			: base(storedProcedure, BatchType.DataDefinition, ObjectType.StoredProcedure, options)
		{}

		public StoredProcedure StoredProcedure { get { return Item1; } }

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as CreateStoredProcedureStatement);
		}
	}
}

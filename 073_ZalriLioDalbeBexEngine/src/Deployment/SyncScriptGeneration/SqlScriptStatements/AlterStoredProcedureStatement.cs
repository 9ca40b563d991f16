namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	/// <summary>
	/// Alters a stored procedure; whether the target copy is encrypted is part of equality.
	/// </summary>
	internal class AlterStoredProcedureStatement : DeploymentScriptStatementBase<StoredProcedure, bool>
	{
		public AlterStoredProcedureStatement(StoredProcedure storedProcedure, bool targetIsEncrypted, Options? options = null)
			: base(storedProcedure, targetIsEncrypted, BatchType.DataDefinition, ObjectType.StoredProcedure, options)
		{}

		public StoredProcedure StoredProcedure { get { return Item1; } }
		public bool TargetIsEncrypted { get { return Item2; } }

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as AlterStoredProcedureStatement);
		}
	}
}

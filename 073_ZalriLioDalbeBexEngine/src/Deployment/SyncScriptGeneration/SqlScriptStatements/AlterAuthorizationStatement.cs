namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	/// <summary>
	/// Gives an object to its owner (ALTER AUTHORIZATION).
	/// </summary>
	internal class AlterAuthorizationStatement : DeploymentScriptStatementBase<DatabaseObjectWithAuthorization>
	{
		public AlterAuthorizationStatement(DatabaseObjectWithAuthorization entity)
			: base(entity, BatchType.DataDefinition, ObjectType.Unknown)
		{}

		public DatabaseObjectWithAuthorization Entity { get { return Item1; } }

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as AlterAuthorizationStatement);
		}
	}
}

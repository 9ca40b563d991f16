namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	/// <summary>
	/// Creates a user-defined type.
	/// </summary>
	internal class CreateTypeStatement : DeploymentScriptStatementBase<UserDefinedType>
	{
		public CreateTypeStatement(UserDefinedType userDefinedType, Options? options = null)
			: base(userDefinedType, BatchType.DataDefinition, ObjectType.Type, options)
		{}

		public UserDefinedType UserDefinedType { get { return Item1; } }

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as CreateTypeStatement);
		}
	}
}
